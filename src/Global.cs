/*
 * Keeps the process-wide rule cache, keyed by ruleId, and three timers that the static constructor
 * starts when the class is first used. One timer runs each minute and reloads the cache through
 * ToolCheckWebApi once ProductRuleRefreshRate minutes have passed since LatestRefreshTime. Another
 * also runs each minute; it advances each cached rule's timer and passes the due rules, as clones,
 * to RunCheck asynchronously. A third runs every 30 minutes and reads the refresh rate from a
 * system value. The host sets RunCheck and CheckRequestParams, and StopTimer ends all three timers
 * for good.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace CheckLibrary
{
    /// <summary>
    /// 当前进程采用的规则缓存
    /// </summary>
    class Global
    {
        /// <summary>
        /// 产品对应的规则列表
        /// </summary>
        private static ConcurrentDictionary<int, CheckToolRuleModelV2> ProductRuleCacheList = new ConcurrentDictionary<int, CheckToolRuleModelV2>();

        /// <summary>
        /// 产品规则刷新频率 单位 分钟 默认30分钟
        /// </summary>
        private static volatile int ProductRuleRefreshRate = 30;

        /// <summary>
        /// 规则缓存定时器 线上修改刷新时间
        /// </summary>
        static System.Timers.Timer RefreshRateValueOnlineUpdateTimer;

        /// <summary>
        /// 最近刷新规则缓存的时间
        /// </summary>
        private static volatile string LatestRefreshTime = "";

        /// <summary>
        /// 已经开始插入4-2的语句
        /// </summary>
        public static volatile string alreadystart = "0";
        /// <summary>
        /// 已经插入4-2的那条语句
        /// </summary>
        public static volatile string superid = "0";
        /// <summary>
        /// 已将执行第4-2语句
        /// </summary>
        public static volatile string Hasinsert = "0";
        /// <summary>
        /// Runs once, on first access to any static member of Global. Assigning RunCheck or
        /// CheckRequestParams therefore already starts the timers, so a tick can arrive before both
        /// are set.
        /// </summary>
        static Global()
        {
            InitTimer();
        }

        /// <summary>
        /// 规则缓存定时器
        /// </summary>
        static System.Timers.Timer CheckLocalRuleCacheTimer;
        /// <summary>
        /// Its handler adds one to each rule's timer per tick, so execRate counts ticks of about
        /// one minute plus the time each pass takes.
        /// </summary>
        static System.Timers.Timer CheckRuleExecRateTimer;

        /// <summary>
        /// 初始化时间器
        /// </summary>
        private static void InitTimer()
        {
            CheckLocalRuleCacheTimer = new System.Timers.Timer();
            // AutoReset is true, but each handler stops its timer on entry and restarts it through
            // RestartTimer, so one pass does not normally overlap the next.
            CheckLocalRuleCacheTimer.AutoReset = true;
            CheckLocalRuleCacheTimer.Interval = 60000; //1分钟
            CheckLocalRuleCacheTimer.Elapsed += CheckLocalRuleCacheTimer_Elapsed;
            CheckLocalRuleCacheTimer.Start();


            CheckRuleExecRateTimer = new System.Timers.Timer();
            CheckRuleExecRateTimer.AutoReset = true;
            CheckRuleExecRateTimer.Interval = 60000; //1分钟
            CheckRuleExecRateTimer.Elapsed += CheckRuleExecRateTimer_Elapsed;
            CheckRuleExecRateTimer.Start();

            RefreshRateValueOnlineUpdateTimer = new System.Timers.Timer();
            RefreshRateValueOnlineUpdateTimer.AutoReset = true;
            // 1,800,000 ms is 30 minutes, so the first online rate check comes half an hour after
            // start, not at start.
            RefreshRateValueOnlineUpdateTimer.Interval = 1800000;//30分钟
            RefreshRateValueOnlineUpdateTimer.Elapsed += RefreshRateValueOnlineUpdateTimer_Elapsed;
            RefreshRateValueOnlineUpdateTimer.Start();

        }

        /// <summary>
        /// StopTimer 之后为 true，正在执行的定时器处理完后不再重新启动
        /// </summary>
        private static bool TimerStopped = false;
        /// <summary>
        /// Shared by StopTimer and RestartTimer. A handler that finishes while StopTimer runs
        /// either restarts first and is then disabled, or sees TimerStopped and stays stopped.
        /// </summary>
        private static readonly object TimerLocker = new object();

        /// <summary>
        /// 停止规则缓存定时器
        /// </summary>
        public static void StopTimer()
        {
            lock (TimerLocker)
            {
                TimerStopped = true;
                CheckLocalRuleCacheTimer.Enabled = false;
                CheckRuleExecRateTimer.Enabled = false;

                RefreshRateValueOnlineUpdateTimer.Enabled = false;
            }
        }

        /// <summary>
        /// 定时器处理完后重新启动；StopTimer 之后不再启动
        /// </summary>
        private static void RestartTimer(System.Timers.Timer timer)
        {
            lock (TimerLocker)
            {
                if (!TimerStopped)
                {
                    timer.Start();
                }
            }
        }

        /// <summary>
        /// Stops its own timer while working so a slow pass cannot overlap the next tick; both
        /// paths restart it unless StopTimer was called meanwhile.
        /// </summary>
        private static void CheckRuleExecRateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                CheckRuleExecRateTimer.Stop();

                List<CheckToolRuleModelV2> rulelist = new List<CheckToolRuleModelV2>();
                // Locked against a cache refresh, which carries these counters over to new copies.
                lock (ProductRuleCacheList)
                {
                    foreach (var item in ProductRuleCacheList)
                    {
                        var info = item.Value;
                        // Example: with execRate 5, timer reaches 5 on the fifth tick, the rule is
                        // queued and timer returns to 0. An execRate of 0 or less makes the rule
                        // due on every tick, and a donow of "1" makes it due on the next tick
                        // whatever the count.
                        info.timer = info.timer + 1;
                        if (info.timer >= info.execRate || info.donow == "1")
                        {
                            rulelist.Add(GeneralHelper.Clone<CheckToolRuleModelV2>(info));
                            // The counters are reset even when RunCheck is null, so a due run is
                            // used up without being executed.
                            info.timer = 0;
                            info.donow = "0";
                        }
                    }
                }

                if (rulelist.Count > 0 && RunCheck != null)
                {
                    // BeginInvoke runs the handler on a thread-pool thread, so a long check does
                    // not delay this tick; the string is only the async state object.
                    RunCheck.BeginInvoke(rulelist, null, "RunCheck");
                }

                RestartTimer(CheckRuleExecRateTimer);
            }
            catch (Exception)
            {
                // Here the exception is dropped without logging, unlike in the other two handlers;
                // the timer still restarts.
                RestartTimer(CheckRuleExecRateTimer);
            }
        }

        /// <summary>
        /// 规则缓存定时器执行
        /// </summary>
        private static void CheckLocalRuleCacheTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                CheckLocalRuleCacheTimer.Stop();

                // The check runs each minute, so a refresh happens up to about a minute after the
                // rate has elapsed.
                if (NeedRefreshLocalRulesCache())
                {
                    RefreshLocalRulesCache();
                }

                RestartTimer(CheckLocalRuleCacheTimer);
            }
            catch (Exception ex)
            {
                LogHelper.Logger(ex.Message);
                RestartTimer(CheckLocalRuleCacheTimer);
            }
        }

        /// <summary>
        /// online规则刷新时间
        /// </summary>
        private static void RefreshRateValueOnlineUpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                RefreshRateValueOnlineUpdateTimer.Stop();

                ToolCheckWebApi apiObj = new ToolCheckWebApi();
                int refreshRate = apiObj.GetSystemValue("local_rule_refresh_rate");
                // Only a positive value that differs from the current one is applied. A successful
                // cache refresh later overwrites the rate with the value in its own reply msg, so
                // this value holds only until then.
                if (ProductRuleRefreshRate != refreshRate && refreshRate > 0)
                {
                    ProductRuleRefreshRate = refreshRate;
                    LogHelper.WriteTextLog("local_rule_refresh_rate", refreshRate.ToString());
                }

                RestartTimer(RefreshRateValueOnlineUpdateTimer);
            }
            catch (Exception ex)
            {
                LogHelper.Logger(ex.Message);
                RestartTimer(RefreshRateValueOnlineUpdateTimer);
            }
        }

        /// <summary>
        /// 判断当前时间是否需要刷新时间
        /// </summary>
        /// <returns></returns>
        public static bool NeedRefreshLocalRulesCache()
        {
            bool needRefresh = false;
            try
            {
                //自动刷新频率
                if (ProductRuleRefreshRate > 0 && LatestRefreshTime != "")
                {
                    DateTime lastTime = DateTime.Parse(LatestRefreshTime);
                    DateTime now = DateTime.Now;
                    TimeSpan ts = now - lastTime;
                    double diff = ts.TotalMinutes;

                    if (diff >= ProductRuleRefreshRate)
                    {
                        needRefresh = true;
                    }
                }
                //如果从来没有刷新时间 即第一次执行刷新
                if (ProductRuleRefreshRate > 0 && LatestRefreshTime == "")
                {
                    // An empty LatestRefreshTime means no load has yet succeeded or thrown, so the
                    // first tick loads.
                    needRefresh = true;
                }
            }
            catch (Exception)
            {
            }
            // A parse failure falls into the empty catch and returns false.
            return needRefresh;
        }

        /// <summary>
        /// 刷新缓存
        /// </summary>
        /// <returns></returns>
        public static bool RefreshLocalRulesCache()
        {
            bool res = true;
            try
            {
                ToolCheckWebApi apiObj = new ToolCheckWebApi();
                // CheckRequestParams must be assigned by now. If it is null, this throws and the
                // catch below puts the next attempt 120 minutes away.
                var ret = apiObj.GetRuleByProductId_V3(CheckRequestParams.productId, CheckRequestParams.lockNo, CheckRequestParams.ServerType);
                // A reply with success false or no rules leaves the cache, the rate and
                // LatestRefreshTime unchanged. NeedRefreshLocalRulesCache then stays true, so the
                // load is retried on the next one-minute tick.
                if (ret.success && ret.data.Count > 0)
                {
                    //获取query params 列表
                    var newlist = ret.data;

                    // Copy and swap under the exec-rate tick's lock, so no tick falls between them.
                    lock (ProductRuleCacheList)
                    {
                        //获取当前LocalRulse的列表
                        foreach (var item in ProductRuleCacheList)
                        {
                            // Carries each remaining rule's counters into its new copy. For
                            // example, a rule at timer 3 of execRate 5 keeps 3, so a refresh
                            // neither restarts its wait nor drops a pending donow. Rules missing
                            // from the reply are dropped, and new ones keep whatever timer and
                            // donow they arrived with.
                            var q = newlist.FirstOrDefault(e => e.ruleId == item.Value.ruleId);
                            if (q != null)
                            {
                                q.timer = item.Value.timer;
                                q.donow = item.Value.donow;
                            }
                        }

                        if (newlist.Count > 0)
                        {
                            // Clearing then re-adding happens under the lock, so the exec-rate
                            // timer never sees a partly filled cache.
                            ProductRuleCacheList.Clear();
                            foreach (var item in newlist)
                            {
                                // If the reply repeats a ruleId, TryAdd keeps the first entry and
                                // ignores the later ones.
                                ProductRuleCacheList.TryAdd(item.ruleId, item);
                            }
                        }
                    }

                    LatestRefreshTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                    // msg carries the next refresh rate in minutes: "45" gives 45, and text that
                    // is not an integer gives 120. TryParse leaves 0 on failure, hence the
                    // reassignment. A parsed 0 or negative value turns automatic refresh off.
                    int refreshRate = 120;
                    if (!int.TryParse(ret.msg, out refreshRate))
                    {
                        refreshRate = 120;
                    }
                    ProductRuleRefreshRate = refreshRate;
                }
            }
            catch (Exception e)
            {
                // On error, log it, stamp the time and use 120 minutes so a failing service is
                // retried after two hours rather than every minute.
                LogHelper.Logger(e.Message);
                ProductRuleRefreshRate = 120;
                LatestRefreshTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                res = false;
            }

            // Returns false only when an exception was caught; an unsuccessful or empty reply
            // still returns true.
            return res;
        }

        /// <summary>
        /// Receives lists of due rules from the exec-rate timer. It is called through BeginInvoke,
        /// so it runs off the timer thread and may overlap a later call.
        /// </summary>
        public static CheckHandler RunCheck;

        /// <summary>
        /// Read on each cache refresh for productId, lockNo and ServerType. It is volatile, so the
        /// timer threads see a reference the host assigns on another thread.
        /// </summary>
        public static volatile CheckReqParam CheckRequestParams;
    }
}
