// Stand-in for the check service, not the real one: serves the rules and settings of a JSON file
// over HTTP and keeps the execution list in memory, so that the library can run on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using CheckLibrary;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CheckService
{
    /// <summary>
    /// 规则文件：刷新频率、系统参数、规则（sqlType 为数据库类型）
    /// </summary>
    internal class RulesFile
    {
        public string refreshRate { set; get; }

        public Dictionary<string, int> settings { set; get; }

        public List<StandInRule> rules { set; get; }
    }

    internal class StandInRule : CheckToolRuleModelV2
    {
        public string sqlType { set; get; }
    }

    /// <summary>
    /// HttpListener on the given prefix; the method name is the path after it.
    /// </summary>
    internal class StandInService : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public RulesFile Rules { set; get; }

        /// <summary>
        /// 执行列表
        /// </summary>
        public List<t_checktool_list> List { set; get; }

        /// <summary>
        /// 采集结果
        /// </summary>
        public List<t_checktool_collect> Collects { set; get; }

        public StandInService(string prefix, string rulesFile)
        {
            Rules = JsonConvert.DeserializeObject<RulesFile>(File.ReadAllText(rulesFile));
            List = new List<t_checktool_list>();
            Collects = new List<t_checktool_collect>();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                object reply = Answer(context.Request.Url.AbsolutePath.Trim('/'), body);
                byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
                context.Response.StatusCode = reply == null ? 404 : 200;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private object Answer(string method, string body)
        {
            switch (method)
            {
                case "GetRuleByProductId_V3":
                    return GetRules(JsonConvert.DeserializeObject<ReqRuleParamModelV2>(body));
                case "GetSystemValue":
                    int value;
                    Rules.settings.TryGetValue((string)JObject.Parse(body)["key"], out value);
                    return new ResponseDataModel { data = value };
                case "SaveDataCollect_V2":
                    return Save(JsonConvert.DeserializeObject<DataCollectModelV2>(body));
                default:
                    return null;
            }
        }

        /// <summary>
        /// 该产品、该数据库类型的规则；needExec 由门店的执行记录和 execType 决定
        /// </summary>
        private ResponseRuleModelV2 GetRules(ReqRuleParamModelV2 req)
        {
            ResponseRuleModelV2 ret = new ResponseRuleModelV2 { msg = Rules.refreshRate };
            foreach (StandInRule rule in Rules.rules.Where(r => r.productId == req.productId && r.sqlType == req.sqlType))
            {
                t_checktool_list row = List.LastOrDefault(r => r.id == req.lockNo && r.ruleId == rule.ruleId);
                rule.pkid = row == null ? (decimal?)null : row.pkid;
                rule.execFlag = row == null ? 0 : row.execFlag;
                rule.hasExeced = row == null ? "0" : "1";
                bool run = row == null || rule.execType == 4
                    || (rule.execType == 2 && row.execFlag != 0) || (rule.execType == 3 && row.execFlag != 1);
                rule.needExec = run ? "1" : "0";
                rule.needCollect = string.IsNullOrEmpty(rule.collect_sql) ? "0" : "1";
                rule.needUpdateT = "1";
                rule.needUpdateExecFlag = "1";
                rule.needUpdateDbV = "1";
                ret.data.Add(rule);
            }
            return ret;
        }

        /// <summary>
        /// 新增执行记录（新 pkid），按标志更新已有记录，保存采集结果；每行打印到控制台
        /// </summary>
        private ResponseModel Save(DataCollectModelV2 data)
        {
            foreach (t_checktool_list row in data.listInsert)
            {
                row.pkid = List.Count + 1;
                List.Add(row);
                Console.WriteLine("list insert: " + JsonConvert.SerializeObject(row));
            }
            foreach (CheckListUpdateModel update in data.listUpdate)
            {
                t_checktool_list row = List.FirstOrDefault(r => r.pkid == update.pkid);
                if (row == null)
                {
                    continue;
                }
                if (update.needUpdateExecFlag == "1")
                {
                    row.execFlag = update.execFlag;
                }
                if (update.needUpdateDbV == "1")
                {
                    row.db_v = update.db_v;
                }
                if (update.needUpdateTime == "1")
                {
                    row.operdate = DateTime.Now;
                }
                Console.WriteLine("list update: " + JsonConvert.SerializeObject(row));
            }
            foreach (t_checktool_collect row in data.collectInsert)
            {
                Collects.Add(row);
                Console.WriteLine("collect: " + JsonConvert.SerializeObject(row));
            }
            return new ResponseModel();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
