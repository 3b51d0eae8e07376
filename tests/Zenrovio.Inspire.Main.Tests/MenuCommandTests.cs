using Xunit;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main.Tests
{
    // The jobs of Zenrovio.Inspire.Main's menu: each MenuItem_* command is reached through CommandManager by its menu ID, which loads
    // the command on first use and asks it for its text and states; a click runs the command's handler only while it is
    // loaded and enabled. These commands need no open session.
    public class MenuCommandTests
    {
        private const int Close = 1, PreferencesGeneral = 32801, PreferencesTarget = 32802, PreferencesInformation = 32805,
            PreferencesConfiguration = 32899, About = 32826, Separator = 32853, AboutDSLv5 = 32874, LiveStyleGuide = 32889,
            ShowTranslations = 32891, RecognisedWithoutCommand = 32803, Unknown = 12345;

        private static (string Text, int Enabled, int Checked, int Radio, int Removed) Status(int id)
        {
            string text = null;
            int enabled = -1, check = -1, radio = -1, removed = -1;
            CommandManager.CommandStatus(id, ref text, ref enabled, ref check, ref radio, ref removed);
            return (text, enabled, check, radio, removed);
        }

        [Fact]
        public void ACommandIsLoadedWithItsTextAndStates()
        {
            var status = Status(Close);

            Assert.False(string.IsNullOrEmpty(status.Text));
            Assert.Equal((int)CommandIDEnabled.Enabled, status.Enabled);
            Assert.Equal((int)CommandIDChecked.UnChecked, status.Checked);
            Assert.Equal((int)CommandIDRemoved.NotRemoved, status.Removed);
            Assert.True(CommandManager.CommandExists(Close));
        }

        [Fact]
        public void ASeparatorDrawsAsADash()
        {
            Assert.Equal("-", Status(Separator).Text);
        }

        [Theory]
        [InlineData(RecognisedWithoutCommand)]
        [InlineData(Unknown)]
        public void AnIdWithoutACommandKeepsTheDefaults(int id)
        {
            var status = Status(id);

            Assert.Equal(string.Empty, status.Text);
            Assert.Equal((int)CommandIDEnabled.Enabled, status.Enabled);
            Assert.Equal((int)CommandIDRemoved.NotRemoved, status.Removed);
            Assert.False(CommandManager.CommandExists(id));
        }

        // The string overloads take the command's menu ID as text and find the command loaded under that number.
        [Fact]
        public void ALoadedCommandIsFoundByItsIdAsText()
        {
            Status(Close);

            Assert.True(CommandManager.IsCommandEnabled(Close.ToString()));
            Assert.False(CommandManager.IsCommandEnabled(Unknown.ToString()));
        }

        // A click on an item whose command no status query has loaded runs nothing and loads nothing: the about box's handler
        // would reach the main controller, which is not there (Mono cannot load it), and throw.
        [Fact]
        public void ExecutingACommandNotYetLoadedRunsNoHandler()
        {
            Assert.Null(Record.Exception(() => CommandManager.ExecuteCommand(About)));
            Assert.False(CommandManager.CommandExists(About));
        }

        // The preferences items stay disabled until the application enables them once it is up; while disabled, a click
        // does not run the handler, which would open the WPF preferences dialog (and throw under Mono, which has no WPF).
        [Fact]
        public void PreferencesAreDisabledUntilTheApplicationEnablesThem()
        {
            int[] preferences = { PreferencesGeneral, PreferencesTarget, PreferencesInformation, PreferencesConfiguration };
            foreach (int id in preferences)
            {
                Assert.Equal((int)CommandIDEnabled.Disabled, Status(id).Enabled);
            }

            Assert.Null(Record.Exception(() => CommandManager.ExecuteCommand(PreferencesGeneral)));

            MenuItem_Preferences.SetPreferencesToEnabled();
            foreach (int id in preferences)
            {
                Assert.Equal((int)CommandIDEnabled.Enabled, Status(id).Enabled);
            }
        }

        [Fact]
        public void DeveloperItemsAppearOnlyWhenTheirSettingIsExactlyTrue()
        {
            Assert.Equal((int)CommandIDRemoved.NotRemoved, Status(LiveStyleGuide).Removed);
            Assert.Equal((int)CommandIDRemoved.Removed, Status(ShowTranslations).Removed);
        }

        [Fact]
        public void TheDSLv5AboutBoxIsOnlyInTheSimpleInterface()
        {
            Assert.False(UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.SimpleUI));
            Assert.Equal((int)CommandIDRemoved.Removed, Status(AboutDSLv5).Removed);
        }
    }
}
