/*
 * Tests of preference storage. OK in UserSettingsForm must flip ElvoNoSwitchNotification both in
 * Properties.Settings and in settings.json under Program.userProfileAppDir. SettingManager.Load
 * must restore a broken settings.json from its .bak copy and apply the value it holds.
 */
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using SSAssistant;
using SSAssistant.Managers;
using Xunit;

namespace Tests
{
    public class SettingsTests
    {
        private static readonly string settingsFile = Path.Combine(Program.userProfileAppDir, "settings.json");

        public SettingsTests()
        {
            // xUnit builds a new instance per test, so the folder exists before any file below is
            // written.
            Directory.CreateDirectory(Program.userProfileAppDir);
        }

        [Fact]
        public void PreferencesOkWritesTheNotificationSwitchIntoSettingsJson()
        {
            bool before = SSAssistant.Properties.Settings.Default.ElvoNoSwitchNotification;
            Ui.Run(() =>
            {
                using (var form = new UserSettingsForm())
                {
                    form.Shown += (s, e) =>
                    {
                        // The stored value is flipped, so a write is proven whatever the value was
                        // before.
                        Ui.Field<CheckBox>(form, "chkElvoNoSwitchNotification").Checked = !before;
                        Ui.Field<Button>(form, "btnOK").PerformClick();
                    };
                    Assert.Equal(DialogResult.OK, form.ShowDialog());
                }
            });

            Assert.Equal(!before, JObject.Parse(File.ReadAllText(settingsFile))["ElvoNoSwitchNotification"].Value<bool>());
            Assert.Equal(!before, SSAssistant.Properties.Settings.Default.ElvoNoSwitchNotification);
        }

        [Fact]
        public void LoadOfABrokenFileRollsBackToTheBackupAndLoadsIt()
        {
            bool current = SSAssistant.Properties.Settings.Default.ElvoNoSwitchNotification;
            // The backup holds the opposite value in lowercase JSON, and the main file breaks off
            // mid-literal, so only a rollback can give the flipped value and identical file texts.
            string backup = "{\"ElvoNoSwitchNotification\":" + (!current).ToString().ToLower() + "}";
            File.WriteAllText(settingsFile + ".bak", backup);
            File.WriteAllText(settingsFile, "{\"ElvoNoSwitchNotification\": tru");

            SettingManager.Load();

            Assert.Equal(backup, File.ReadAllText(settingsFile));
            Assert.Equal(backup, File.ReadAllText(settingsFile + ".bak"));
            Assert.Equal(!current, SSAssistant.Properties.Settings.Default.ElvoNoSwitchNotification);
        }
    }
}
