using System;

namespace CheckLibrary
{
    /// <summary>
    /// mst_tool_check数据列表
    /// </summary>
    internal class t_checktool_list
    {
        /// <summary>
        /// decimal matches the numeric key type used by CheckListModel and CheckListUpdateModel.
        /// </summary>
        public decimal pkid { set; get; }

        /// <summary>
        /// 校验规则id
        /// </summary>
        public int ruleId { set; get; }

        /// <summary>
        /// 门店号
        /// </summary>
        public string id { set; get; }

        /// <summary>
        /// 机器唯一标识
        /// </summary>
        public string sn { set; get; }

        public int toolId { set; get; }

        public string productId { set; get; }

        /// <summary>
        /// Combined with execFlag, records how far and when a rule last ran for this store and
        /// machine.
        /// </summary>
        public DateTime operdate { set; get; }

        public string db_v { set; get; }

        /// <summary>
        /// 执行到第几步 注意：执行第一步的时候为末尾开始执行，第二步之后从头开始执行
        /// </summary>
        public int execFlag { set; get; }

        /// <summary>
        /// 备用
        /// </summary>
        public string memo { set; get; }
    }
}
