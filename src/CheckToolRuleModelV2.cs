/*
 * Holds one rule as the rule service sends it and as Global caches it, along with runtime
 * scheduling fields. The constructor sets each string flag to "0", so a rule that arrives without
 * a flag reads as "0". Global uses timer and execRate for scheduling: timer counts one-minute
 * ticks up to execRate, and a donow of "1" makes the rule due on the next tick. A cache refresh
 * copies timer and donow onto the new instance of the same ruleId.
 */
using System;

namespace CheckLibrary
{
    /// <summary>
    /// Marked Serializable. Global passes RunCheck the result of GeneralHelper.Clone on these
    /// objects, not the cached instances it keeps changing.
    /// </summary>
    [Serializable]
    class CheckToolRuleModelV2
    {
        public CheckToolRuleModelV2()
        {
            isSelectSql= "0";
            needCollect = "0";
            needExec = "0";
            needUpdateT = "0";
            needUpdateExecFlag = "0";
            hasExeced = "0";
            needUpdateDbV = "0";
            // With donow at "0", a newly loaded rule waits for its execRate count unless something
            // sets donow to "1".
            donow = "0";
        }

        public decimal? pkid { set; get; }

        /// <summary>
        /// 规则id
        /// </summary>
        public int ruleId { set; get; }

        public int toolId { set; get; }

        public string productId { set; get; }

        /// <summary>
        /// 执行语句或者对象
        /// </summary>
        public string ruleStr { set; get; }
        public string addStr { set; get; }
        public int ruleType { set; get; }

        public int execType { set; get; }

        public int execFlag { set; get; }

        public string db_v { set; get; }

        public string memo { set; get; }

        public string isSelectSql { set; get; }

        /// <summary>
        /// 1采集 0不采集
        /// </summary>
        public string needCollect { set; get; }

        /// <summary>
        /// 是否需要执行规则
        /// </summary>
        public string needExec { set; get; }

        /// <summary>
        /// 是否需要更新到执行表的时间
        /// </summary>
        public string needUpdateT { set; get; }

        public string needUpdateExecFlag { set; get; }

        public string needUpdateDbV { set; get; }

        public string hasExeced { set; get; }

        /// <summary>
        /// 类型
        /// </summary>
        public string type { set; get; }

        /// <summary>
        /// 计时器
        /// </summary>
        public int timer { set; get; }

        /// <summary>
        /// 执行间隔
        /// </summary>
        public int execRate { set; get; }

        /// <summary>
        /// 采集语句
        /// </summary>
        public string collect_sql { get; set; }
        /// <summary>
        /// 立即执行标志
        /// </summary>
        public string donow { get; set; }
    }
}
