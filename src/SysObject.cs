/*
 * Describes one database object tied to a rule: its name, its type, the SQL text that defines it
 * and its execType mode, plus the owning rule and tool ids.
 */
namespace CheckLibrary
{
    internal class SysObject
    {
        public int ruleId { set; get; }

        public string name { set; get; }

        public string type { set; get; }

        public string sqlTxt { set; get; }

        /// <summary>
        /// 对象执行方式
        /// 1 只执行一次不管成功或失败 
        /// 2 如果执行失败的话以后不执行了 
        /// 3 执行成功后以后不执行 
        /// 4每次都执行
        /// </summary>
        public int execType { set; get; }

        public int toolId { set; get; }
    }
}
