namespace CheckLibrary
{
    /// <summary>
    /// ruleType and execType codes below must match the runner's handling; gaps such as 6 are not
    /// listed.
    /// </summary>
    internal class t_checktool_rule
    {
        /// <summary>
        /// 主键标识
        /// </summary>
        public int ruleId { set; get; }

        /// <summary>
        /// 工具标识 数据校验工具 自动修复工具 ***
        /// </summary>
        public int toolId { set; get; }

        /// <summary>
        /// 产品标识
        /// </summary>
        public string productId { set; get; }

        /// <summary>
        /// 语句字符串
        /// </summary>
        public string ruleStr { set; get; }

        /// <summary>
        /// 语句类型 
        /// 1 修复语句 
        /// 2 创建存储过程
        /// 3 创建触发器
        /// 4 创建函数对象 
        /// 5 删除对象 
        /// 7 查询影响行数
        /// </summary>
        public int ruleType { set; get; }

        /// <summary>
        /// 对象执行方式
        /// 1 只执行一次不管成功或失败 
        /// 2 如果执行失败的话以后不执行了 
        /// 3 执行成功后以后不执行 
        /// 4每次都执行
        /// </summary>
        public int execType { set; get; }

        /// <summary>
        /// 备用
        /// </summary>
        public string memo { set; get; }

        /// <summary>
        /// 采集语句字符串
        /// </summary>
        public string collect_sql { set; get; }
    }
}
