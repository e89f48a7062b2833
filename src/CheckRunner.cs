/*
 * Runs a batch of due rules against the store database and reports the outcome in one upload. For
 * each rule an execution statement may run, recorded as execFlag 1 or 0: as an update when the
 * rule already has a pkid, as a new list row otherwise. A collect query may also run, and its
 * result table is stored as JSON. Every statement opens its own connection built from
 * Global.CheckRequestParams, and the batch is posted through ToolCheckWebApi only when it holds
 * something.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using MySqlConnector;
using Newtonsoft.Json;

namespace CheckLibrary
{
    /// <summary>
    /// 在门店数据库上执行到期规则，并把执行结果和采集结果上传到校验服务
    /// </summary>
    internal class CheckRunner
    {
        /// <summary>
        /// 每条规则单独处理，一条失败记日志后继续下一条
        /// </summary>
        public static void Run(List<CheckToolRuleModelV2> rulelist)
        {
            CheckReqParam param = Global.CheckRequestParams;
            DataCollectModelV2 collect = new DataCollectModelV2();
            foreach (CheckToolRuleModelV2 rule in rulelist)
            {
                try
                {
                    if (rule.needExec == "1")
                    {
                        int execFlag = 1;
                        // The inner catch turns a failing statement into execFlag 0 that is still
                        // reported; only errors outside it, such as in the collect query, reach
                        // the outer catch and leave that rule's collect entry out.
                        try
                        {
                            Execute(param, rule.ruleStr, null);
                        }
                        catch (Exception ex)
                        {
                            execFlag = 0;
                            LogHelper.Logger("rule " + rule.ruleId + ": " + ex.Message);
                        }

                        if (rule.pkid.HasValue)
                        {
                            collect.listUpdate.Add(new CheckListUpdateModel { pkid = rule.pkid.Value, execFlag = execFlag, db_v = param.Db_Version, needUpdateTime = rule.needUpdateT, needUpdateExecFlag = rule.needUpdateExecFlag, needUpdateDbV = rule.needUpdateDbV });
                        }
                        else
                        {
                            collect.listInsert.Add(new t_checktool_list { ruleId = rule.ruleId, id = param.lockNo, sn = param.sn, toolId = rule.toolId, productId = param.productId, operdate = DateTime.Now, db_v = param.Db_Version, execFlag = execFlag });
                        }
                    }

                    if (rule.needCollect == "1")
                    {
                        DataTable table = new DataTable();
                        // If this throws, the execution entry already added for this rule stays in
                        // the batch; only the collect row is lost.
                        Execute(param, rule.collect_sql, table);
                        // Newtonsoft writes a DataTable as an array of row objects, so one row
                        // whose column zero_priced is 1 becomes [{"zero_priced":1}].
                        collect.collectInsert.Add(new t_checktool_collect { ruleId = rule.ruleId, id = param.lockNo, sn = param.sn, toolId = rule.toolId, productId = param.productId, operdate = DateTime.Now, db_v = param.Db_Version, collect_result = JsonConvert.SerializeObject(table) });
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Logger("rule " + rule.ruleId + ": " + ex.Message);
                }
            }

            if (collect.listUpdate.Count > 0 || collect.listInsert.Count > 0 || collect.collectInsert.Count > 0)
            {
                // An exception from the upload is not caught here and leaves Run.
                new ToolCheckWebApi().SaveDataCollect_V2(collect);
            }
        }

        /// <summary>
        /// 执行语句；table 不为空时把查询结果读入 table
        /// </summary>
        private static void Execute(CheckReqParam param, string sql, DataTable table)
        {
            // Connection and command are disposed after each statement, so nothing is shared
            // between rules.
            using (DbConnection conn = Connect(param))
            using (DbCommand cmd = conn.CreateCommand())
            {
                conn.Open();
                cmd.CommandText = sql;
                if (table == null)
                {
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    table.Load(cmd.ExecuteReader());
                }
            }
        }

        /// <summary>
        /// 有 ConnStr 时直接使用，否则按服务器、端口（默认3306）、数据库、用户、密码拼接
        /// </summary>
        private static DbConnection Connect(CheckReqParam param)
        {
            string port = string.IsNullOrEmpty(param.ServerPort) ? "3306" : param.ServerPort;
            // Any ServerType other than SQLServer_MYSQL falls through to SQL Server.
            if (param.ServerType == SqlServerType.SQLServer_MYSQL)
            {
                // A non-empty ConnStr wins over every other field, ServerPort included; a
                // non-numeric port makes uint.Parse throw, which Run logs as that rule's failure.
                return new MySqlConnection(string.IsNullOrEmpty(param.ConnStr)
                    ? new MySqlConnectionStringBuilder { Server = param.ServerName, Port = uint.Parse(port), Database = param.DbName, UserID = param.DbUser, Password = param.DbPass }.ConnectionString
                    : param.ConnStr);
            }
            return new SqlConnection(string.IsNullOrEmpty(param.ConnStr)
                ? new SqlConnectionStringBuilder { DataSource = param.ServerName + "," + port, InitialCatalog = param.DbName, UserID = param.DbUser, Password = param.DbPass }.ConnectionString
                : param.ConnStr);
        }
    }
}
