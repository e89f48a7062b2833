/*
 * Two row shapes for check-list records. CheckListModel holds one rule's execution state for a
 * store id and a machine sn, and ResponseListModel returns a list of them. CheckListUpdateModel
 * holds the fields for updating an existing row, found by pkid, and DataCollectModelV2.listUpdate
 * gathers these.
 */
namespace CheckLibrary
{
    internal class CheckListModel
    {
        public decimal pkid { set; get; }

        public int ruleId { set; get; }

        public int toolId { set; get; }

        /// <summary>
        /// 门店号
        /// </summary>
        public string id { set; get; }

        /// <summary>
        /// 机器唯一标识
        /// </summary>
        public string sn { set; get; }

        public int execFlag { set; get; }

        public string ruleStr { get; set; }

        public int ruleType { set; get; }

        public int execType { set; get; }
    }

    /// <summary>
    /// Its need* fields are strings, not bools, like the flags on CheckToolRuleModelV2, which start
    /// as "0".
    /// </summary>
    internal class CheckListUpdateModel
    {
        public decimal pkid { set; get; }

        public int execFlag { set; get; }

        /// <summary>
        /// 适用数据库版本
        /// </summary>
        public string db_v { set; get; }

        /// <summary>
        /// 是否当前updateTime
        /// </summary>
        public string needUpdateTime { set; get; }

        /// <summary>
        /// 是否需要更新执行到第几步
        /// </summary>
        public string needUpdateExecFlag { set; get; }

        public string needUpdateDbV { set; get; }
    }
}
