using System;
using Xunit;
using Zenrovio.Inspire.Framework.SoundEnvironments;

namespace Zenrovio.Inspire.Framework.SoundEnvironments.Tests
{
    public class SoundEnvironmentsTests
    {
        // InternationalAudioFileProvider reads AppSettings.ConfigPath, whose type initializer needs
        // advapi32 (Windows only), so only the logger is tested here.
        [Fact]
        public void VolumeLogNeedsAnIdentifierAndAVolume()
        {
            SoundEnvironmentLogger.LogDemoRoomVolumeLevel(SoundEnvironment.SoundCalibration, "character1,0.5");
            Assert.Throws<IndexOutOfRangeException>(() => SoundEnvironmentLogger.LogDemoRoomVolumeLevel(SoundEnvironment.SoundCalibration, "character1"));
        }
    }
}
