/*
 * Creates each kind of sound environment. Only the hearing loss simulator and media player
 * environments take a locale string.
 */
using System;

namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    public interface ISoundEnvironmentFactory
    {
         ISoundCalibrationEnvironment CreateSoundCalibrationEnvironment();
        IHearingLossSimulatorSoundEnvironment CreateHearingLossSimulatorSoundEnvironment(String locale);
        ISpeechMappingSoundEnvironment CreateSpeechMappingSoundEnvironment();
        IMediaPlayerSoundEnvironment CreateMediaPlayerSoundEnvironment(string locale);
        IIndicatorsSoundEnvironment CreateIndicatorsSoundEnvironment();
    }
}
