using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using CheckService;
using Xunit;

namespace CheckLibrary.Tests
{
    /// <summary>
    /// Global is static, so all its tests stay in this one class; each starts with Global's state
    /// made anew, its timers stopped, and a new stand-in service.
    /// </summary>
    public class GlobalTests : IDisposable
    {
        private readonly StandInService service;

        public GlobalTests()
        {
            Global.StopTimer();
            typeof(Global).TypeInitializer.Invoke(null, null);
            Global.StopTimer();
            service = new StandInService(ConfigurationManager.AppSettings["ToolCheckApiUrl"],
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "test-rules.json"));
            Global.CheckRequestParams = new CheckReqParam { productId = Product.PRODUCTID_ESHOP5, lockNo = "S001", sn = "SN1", ServerType = SqlServerType.SQLServer_MYSQL };
        }

        public void Dispose()
        {
            service.Dispose();
        }

        private static object Field(string name)
        {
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
            typeof(Global).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null, null });
            Global.StopTimer();
        }

        [Fact]
        public void Refresh_caches_the_products_rules_and_keeps_timer_and_donow()
        {
            Assert.True(Global.RefreshLocalRulesCache());
            Assert.Equal(new[] { 1, 2, 3, 4 }, Cache().Keys.OrderBy(k => k));
            Assert.Equal(15, Field("ProductRuleRefreshRate"));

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

            service.Rules.settings["local_rule_refresh_rate"] = 0;
            Tick("RefreshRateValueOnlineUpdateTimer_Elapsed");
            Assert.Equal(45, Field("ProductRuleRefreshRate"));
        }
    }
}
