/*
 * Checks writing an app setting to the executable's configuration file and reading the member API
 * helper's settings. The add/update test reads the file back from disk rather than through the
 * cached AppSettings, and removes its key afterwards.
 */
using System.Configuration;
using Xunit;
using CommonText = GARNETO.Common.Common.Common;

namespace GARNETO.Common.Tests
{
    public class SettingsTests
    {
        private static string ReadBack(string key)
        {
            // Opening the configuration again reads the saved file, so the check sees what was
            // written rather than what was cached at start-up.
            var setting = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[key];
            return setting == null ? null : setting.Value;
        }

        [Fact]
        public void AppSettingIsAddedThenUpdated()
        {
            // The settings are loaded before the file is rewritten, so no other test reads it half-written.
            Assert.NotNull(ConfigurationManager.AppSettings["AppId"]);
            try
            {
                CommonText.AddUpdateAppSettings("J07_KEY", "first");
                Assert.Equal("first", ReadBack("J07_KEY"));
                // A second call with the same key replaces the value instead of adding another
                // entry.
                CommonText.AddUpdateAppSettings("J07_KEY", "second");
                Assert.Equal("second", ReadBack("J07_KEY"));
            }
            finally
            {
                // Cleanup runs even when an assertion fails, so the key is not left in the file.
                var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                configFile.AppSettings.Settings.Remove("J07_KEY");
                configFile.Save(ConfigurationSaveMode.Modified);
            }
        }

        [Fact]
        public void MemberApiSettingsAreReadOrFallBackToTheDefaults()
        {
            // Each value comes from the test configuration or from the helper's own default.
            Assert.Equal("test-app", WELNOVANMemberHelper.AppId);
            Assert.Equal("https://member-api.example/api/open/do", WELNOVANMemberHelper.ApiURL);
            Assert.Equal("YOUR_APP_SECRET", WELNOVANMemberHelper.AppSecret);
        }
    }
}
