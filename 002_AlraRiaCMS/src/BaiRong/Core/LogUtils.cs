/*
 * Appends timestamped lines to App_Data/alraria.log under the application root, creating the
 * folder when needed. A static lock serializes writes within this process.
 */
using System;
using System.IO;
using System.Web;

namespace BaiRong.Core
{
    //日志写入网站 App_Data 下的 alraria.log
    public class LogUtils
    {
        private static readonly object logLock = new object();

        public static void AddLog(string message)
        {
            string directory = Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data");
            Directory.CreateDirectory(directory);
            lock (logLock)
            {
                File.AppendAllText(Path.Combine(directory, "alraria.log"), string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, message, Environment.NewLine));
            }
        }

        public static void AddErrorLog(Exception ex)
        {
            // The exception's ToString includes its type, message and stack trace.
            AddLog("错误：" + ex);
        }
    }
}
