/*
 * One collection result to insert, per rule, store id and machine sn, tagged with product, tool,
 * schema version and operation time; DataCollectModelV2.collectInsert gathers these. operdate is a
 * DateTime, so it is DateTime.MinValue until set.
 */
using System;

namespace CheckLibrary
{
    internal class t_checktool_collect
    {
        public int ruleId { set; get; }

        public string id { set; get; }

        public string sn { set; get; }

        public int toolId { set; get; }

        public string productId { set; get; }
        /// <summary>
        /// 操作日期
        /// </summary>
        public DateTime operdate { set; get; }

        /// <summary>
        /// 数据库架构版本
        /// </summary>
        public string db_v { set; get; }

        /// <summary>
        /// 采集结果
        /// </summary>
        public string collect_result { set; get; }
    }
}
