/*
 * Appends timestamped lines to a per-day text file; Logger tags its lines Error.
 */
using System;
using System.IO;

namespace CheckLibrary
{
    /// <summary>
    /// 文本日志，写入运行程序目录下的 Log 文件夹，每天一个文件
    /// </summary>
    internal class LogHelper
    {
        private static readonly object locker = new object();

        /// <summary>
        /// 记录异常信息
        /// </summary>
        public static void Logger(string message)
        {
            WriteTextLog("Error", message);
        }

        /// <summary>
        /// 写一行带时间的日志
        /// </summary>
        public static void WriteTextLog(string action, string message)
        {
            // Any failure, such as a locked or read-only file, is swallowed, so logging never
            // throws into the caller.
            try
            {
                // The shared lock keeps concurrent callers from appending to the same file at
                // once.
                lock (locker)
                {
                    DateTime now = DateTime.Now;
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                    // CreateDirectory does nothing when Log already exists, so calling it on every
                    // write is harmless.
                    Directory.CreateDirectory(path);
                    File.AppendAllText(Path.Combine(path, now.ToString("yyyyMMdd") + ".txt"),
                        now.ToString("yyyy-MM-dd HH:mm:ss") + " " + action + ": " + message + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
