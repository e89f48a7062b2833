namespace CheckLibrary
{
    /// <summary>
    /// 库的入口：门店程序调用 Start 开始校验，退出时调用 Stop
    /// </summary>
    public static class ToolCheck
    {
        /// <summary>
        /// 设置门店参数和规则执行器；首次使用 Global 时启动定时器
        /// </summary>
        public static void Start(CheckReqParam param)
        {
            Global.CheckRequestParams = param;
            Global.RunCheck = CheckRunner.Run;
        }

        /// <summary>
        /// 停止所有定时器
        /// </summary>
        public static void Stop()
        {
            Global.StopTimer();
        }
    }
}
