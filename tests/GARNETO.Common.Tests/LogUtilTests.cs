using System;
using System.IO;
using Xunit;

namespace GARNETO.Common.Tests
{
    public class LogUtilTests
    {
        /// <summary>
        /// Today's default log file: its name is the date plus the suffix, in BaseDirectory + "log" as the code joins them.
        /// </summary>
        internal static string ReadDefaultLog(string suffix = "")
        {
            return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory + "log", DateTime.Now.ToString("yyyyMMdd") + suffix + ".txt"));
        }

        [Fact]
        public void EveryFormWritesMessageAndExceptionText()
        {
            string directory = Path.Combine(Path.GetTempPath(), "garneto-log-" + Guid.NewGuid().ToString("N"));
            LogUtil.WriteLog(new InvalidOperationException("boom"), "other text", "named", directory);
            string named = File.ReadAllText(Path.Combine(directory, "named.txt"));
            Assert.Contains("Message:boom", named);
            Assert.Contains("other text", named);
            Assert.Contains("Source:", named);

            string stamp = Guid.NewGuid().ToString("N");
            LogUtil.WriteLog(new Exception("e1-" + stamp));
            LogUtil.WriteLog("m2-" + stamp);
            LogUtil.WriteLog(new Exception("e3-" + stamp), "m3-" + stamp);
            LogUtil.WriteLog(null, "m4-" + stamp, stamp);

            string daily = ReadDefaultLog();
            foreach (string text in new[] { "Message:e1-", "m2-", "Message:e3-", "m3-" })
            {
                Assert.Contains(text + stamp, daily);
            }
            Assert.Contains("m4-" + stamp, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory + "log", stamp + ".txt")));

            // A folder below a file can't be made, and here the fallback folder can't be written either: the message is dropped.
            LogUtil.WriteLog(new Exception("lost"), "", "lost", Path.Combine(directory, "named.txt", "below"));
        }
    }
}
