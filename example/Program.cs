/*
 * Reads the store's identity and database settings from appSettings into a CheckReqParam, hands it
 * to ToolCheck.Start, then blocks on Console.ReadLine so the checks keep running until Enter,
 * after which ToolCheck.Stop halts them.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using CheckLibrary;

namespace Example
{
    /// <summary>
    /// 门店程序的部分：按 App.config 组装 CheckReqParam，启动校验，回车后停止
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // A key missing from appSettings yields null for that field, and nothing here checks
            // for it.
            NameValueCollection settings = ConfigurationManager.AppSettings;
            ToolCheck.Start(new CheckReqParam
            {
                lockNo = settings["lockNo"],
                sn = settings["sn"],
                productId = settings["productId"],
                ServerType = settings["ServerType"],
                ServerName = settings["ServerName"],
                ServerPort = settings["ServerPort"],
                DbName = settings["DbName"],
                DbUser = settings["DbUser"],
                DbPass = settings["DbPass"],
                Db_Version = settings["Db_Version"]
            });
            Console.WriteLine("Checks started; the first rules run in one to two minutes. Press Enter to stop.");
            Console.ReadLine();
            ToolCheck.Stop();
        }
    }
}
