using System;
using System.IO;
using System.Threading;

namespace CheckService
{
    class Program
    {
        /// <summary>
        /// 参数：监听前缀，默认 http://127.0.0.1:5080/；规则取本程序旁的 rules.json
        /// </summary>
        static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            new StandInService(prefix, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "rules.json"));
            Console.WriteLine("Check service stand-in listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
