/*
 * Tests Global's rule cache, refresh-rate handling and tick scheduling end to end against
 * StandInService and a local MariaDB. Global's private static members are reached by reflection,
 * and timer handlers are invoked directly, with Global.StopTimer after each, so ticks happen only
 * when a test asks. RunDue swaps Global.RunCheck for a wrapper that signals completion, so a test
 * can wait for the asynchronous runner before checking the database and the service's lists.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CheckService;
using MySqlConnector;
using Xunit;

namespace CheckLibrary.Tests
{
    /// <summary>
    /// Global is static, so all its tests stay in this one class; each starts with Global's state
    /// made anew, a new stand-in service and ToolCheck.Start. The store database is MariaDB's checktest.
    /// </summary>
    public class GlobalTests : IDisposable
    {
        private readonly StandInService service;

        public GlobalTests()
        {
            // Timers left from the previous test are stopped before the type initializer runs
            // again to give Global fresh static fields.
            Global.StopTimer();
            typeof(Global).TypeInitializer.Invoke(null, null);
            // The service listens on the same ToolCheckApiUrl the library posts to, so every
            // library call in these tests reaches it.
            service = new StandInService(ConfigurationManager.AppSettings["ToolCheckApiUrl"],
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "test-rules.json"));
            // ServerPort is left empty, so Connect uses 3306, the port the Sql helper reaches
            // through MySqlConnector's default.
            ToolCheck.Start(new CheckReqParam
            {
                productId = Product.PRODUCTID_ESHOP5, lockNo = "S001", sn = "SN1", ServerType = SqlServerType.SQLServer_MYSQL,
                ServerName = "127.0.0.1", DbName = "checktest", DbUser = "check", DbPass = "check", Db_Version = "1.0"
            });
        }

        public void Dispose()
        {
            ToolCheck.Stop();
            service.Dispose();
        }

        private static object Sql(string sql, params object[] values)
        {
            using (MySqlConnection conn = new MySqlConnection("Server=127.0.0.1;Database=checktest;User ID=check;Password=check"))
            using (MySqlCommand cmd = new MySqlCommand(sql, conn))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                }
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// The store table t_goods with good 1 at price 5 and good 2 at the given price.
        /// </summary>
        private static void Store(decimal price)
        {
            // The table persists across tests, so each call empties and refills it.
            Sql("CREATE TABLE IF NOT EXISTS t_goods (id INT PRIMARY KEY, price DECIMAL(10,2))");
            Sql("DELETE FROM t_goods");
            Sql("INSERT INTO t_goods VALUES (1, @p0), (2, @p1)", 5m, price);
        }

        private static object Field(string name)
        {
            // GetField returns null for a field renamed in Global, which breaks these tests with a
            // NullReferenceException.
            return typeof(Global).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        private static ConcurrentDictionary<int, CheckToolRuleModelV2> Cache()
        {
            return (ConcurrentDictionary<int, CheckToolRuleModelV2>)Field("ProductRuleCacheList");
        }

        /// <summary>
        /// Runs one tick of a timer handler, then stops the timers it restarts.
        /// </summary>
        private static void Tick(string handler)
        {
            // Handlers are called with null for both sender and event arguments.
            typeof(Global).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null, null });
            Global.StopTimer();
        }

        /// <summary>
        /// One exec-rate tick through the runner that Start set, waiting until the runner is done.
        /// </summary>
        private static void RunDue()
        {
            CheckHandler runner = Global.RunCheck;
            ManualResetEventSlim done = new ManualResetEventSlim();
            Global.RunCheck = list =>
            {
                // finally sets the event even when the runner throws, so the wait below does not
                // run out its 30 seconds.
                try { runner(list); } finally { done.Set(); }
            };
            Tick("CheckRuleExecRateTimer_Elapsed");
            Assert.True(done.Wait(30000));
            Global.RunCheck = runner;
        }

        [Fact]
        public void Start_hands_the_store_and_runner_to_Global_and_Stop_stops_every_timer()
        {
            string[] timers = { "CheckLocalRuleCacheTimer", "CheckRuleExecRateTimer", "RefreshRateValueOnlineUpdateTimer" };
            Assert.Equal("S001", Global.CheckRequestParams.lockNo);
            Assert.NotNull(Global.RunCheck);
            Assert.All(timers, t => Assert.True(((System.Timers.Timer)Field(t)).Enabled));

            ToolCheck.Stop();
            Assert.All(timers, t => Assert.False(((System.Timers.Timer)Field(t)).Enabled));
        }

        [Fact]
        public void Refresh_caches_the_products_rules_and_keeps_timer_and_donow()
        {
            Assert.True(Global.RefreshLocalRulesCache());
            // The test expects test-rules.json to give this product four rules and a refresh rate
            // of 15.
            Assert.Equal(new[] { 1, 2, 3, 4 }, Cache().Keys.OrderBy(k => k));
            Assert.Equal(15, Field("ProductRuleRefreshRate"));

            // Values changed locally must survive the next refresh.
            Cache()[4].timer = 3;
            Cache()[4].donow = "1";
            Assert.True(Global.RefreshLocalRulesCache());
            Assert.Equal(3, Cache()[4].timer);
            Assert.Equal("1", Cache()[4].donow);
        }

        [Fact]
        public void Refresh_with_the_service_down_keeps_the_cache_and_waits_120_minutes()
        {
            Global.RefreshLocalRulesCache();
            // With the listener closed the next request fails, which is expected to give false, a
            // 120-minute rate and an untouched cache.
            service.Dispose();

            Assert.False(Global.RefreshLocalRulesCache());
            Assert.Equal(120, Field("ProductRuleRefreshRate"));
            Assert.Equal(4, Cache().Count);
        }

        [Fact]
        public void Online_refresh_rate_is_taken_above_zero_and_ignored_otherwise()
        {
            Tick("RefreshRateValueOnlineUpdateTimer_Elapsed");
            Assert.Equal(45, Field("ProductRuleRefreshRate"));

            // Zero must be ignored, so the 45 taken before stays.
            service.Rules.settings["local_rule_refresh_rate"] = 0;
            Tick("RefreshRateValueOnlineUpdateTimer_Elapsed");
            Assert.Equal(45, Field("ProductRuleRefreshRate"));
        }

        [Fact]
        public void A_tick_hands_the_rules_due_by_rate_or_donow_to_the_runner()
        {
            Global.RefreshLocalRulesCache();
            BlockingCollection<List<CheckToolRuleModelV2>> handed = new BlockingCollection<List<CheckToolRuleModelV2>>();
            // Replacing the runner captures the due list without touching the database.
            Global.RunCheck = list => handed.Add(list);

            Tick("CheckRuleExecRateTimer_Elapsed");
            List<CheckToolRuleModelV2> due;
            Assert.True(handed.TryTake(out due, 10000));
            // Rules 1 to 3 are expected due and rule 4 held back with its counter at 1, while rule
            // 3's donow is reset once handed over.
            Assert.Equal(new[] { 1, 2, 3 }, due.Select(r => r.ruleId).OrderBy(k => k));
            Assert.Equal(1, Cache()[4].timer);
            Assert.Equal("0", Cache()[3].donow);
        }

        [Fact]
        public void The_runner_repairs_the_store_sends_a_failing_rule_as_0_and_collects()
        {
            Store(-1m);
            Global.RefreshLocalRulesCache();
            RunDue();

            // The -1 price is expected repaired to 0, rule 2 recorded with execFlag 0, and rule
            // 3's collect to find one zero-priced row.
            Assert.Equal(0m, Sql("SELECT price FROM t_goods WHERE id = @p0", 2));
            Assert.Equal(new[] { "1:1", "2:0", "3:1" }, service.List.Select(r => r.ruleId + ":" + r.execFlag).OrderBy(k => k));
            Assert.Equal("[{\"zero_priced\":1}]", service.Collects.Single(c => c.ruleId == 3 && c.id == "S001").collect_result);
        }

        [Fact]
        public void A_once_rule_is_not_run_again_after_the_next_refresh_and_a_listed_rule_is_updated()
        {
            Store(-1m);
            Global.RefreshLocalRulesCache();
            RunDue();
            // Restoring the bad price shows below whether rule 1 runs again.
            Sql("UPDATE t_goods SET price = @p0 WHERE id = @p1", -1m, 2);
            DateTime firstRun = service.List.Single(r => r.ruleId == 2).operdate;

            Global.RefreshLocalRulesCache();
            // Rule 1's recorded row makes GetRules return needExec 0 for it.
            Assert.Equal("0", Cache()[1].needExec);
            RunDue();

            Assert.Equal(-1m, Sql("SELECT price FROM t_goods WHERE id = @p0", 2));
            // No new rows: every rule now carries a pkid, so CheckRunner sends updates instead of
            // inserts, and Save stamps operdate because needUpdateT is 1.
            Assert.Equal(3, service.List.Count);
            Assert.True(service.List.Single(r => r.ruleId == 2).operdate > firstRun);
        }
    }
}
