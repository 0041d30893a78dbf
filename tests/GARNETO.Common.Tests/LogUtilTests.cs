using System;
using System.IO;
using Xunit;

namespace GARNETO.Common.Tests
{
    public class LogUtilTests
    {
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

            // The default folder is BaseDirectory + "log", as the code joins them.
            string defaultDirectory = AppDomain.CurrentDomain.BaseDirectory + "log";
            string daily = File.ReadAllText(Path.Combine(defaultDirectory, DateTime.Now.ToString("yyyyMMdd") + ".txt"));
            foreach (string text in new[] { "Message:e1-", "m2-", "Message:e3-", "m3-" })
            {
                Assert.Contains(text + stamp, daily);
            }
            Assert.Contains("m4-" + stamp, File.ReadAllText(Path.Combine(defaultDirectory, stamp + ".txt")));
        }
    }
}
