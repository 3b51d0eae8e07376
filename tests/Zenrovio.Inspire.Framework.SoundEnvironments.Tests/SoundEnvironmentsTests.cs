using log4net.Appender;
using Xunit;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.SoundEnvironments;

namespace Zenrovio.Inspire.Framework.SoundEnvironments.Tests
{
    public class SoundEnvironmentsTests
    {
        // InternationalAudioFileProvider reads AppSettings.ConfigPath, whose type initializer needs
        // advapi32 (Windows only), so only the logger is tested here.
        [Fact]
        public void VolumeLogNamesTheSceneTheCharacterAndItsVolume()
        {
            var appender = new MemoryAppender();
            LoggingConfigurator.Configure(appender, BasicLogLevel.Info);

            SoundEnvironmentLogger.LogDemoRoomVolumeLevel(SoundEnvironment.SoundCalibration, "character1,0.5");

            Assert.Equal("DemoRoom Volume Log ~ scene:SOUNDCALIBRATION movie character: character1 volume level: 0.5",
                Assert.Single(appender.GetEvents()).RenderedMessage);
        }
    }
}
