/*
 * Public entry point that creates each internal FMOD-backed environment and returns it through its
 * interface. Every call builds a new instance, and its constructor loads events from the shared
 * event system at once, so SoundEnvironmentManagerBase.Instance must already hold an FMOD event
 * system.
 */
namespace Zenrovio.Inspire.Framework.SoundEnvironments.FMOD
{
    public class SoundEnvironmentFactory : ISoundEnvironmentFactory
    {
        #region ISoundEnvironment Members

        public ISoundCalibrationEnvironment CreateSoundCalibrationEnvironment()
        {
            return new SoundCalibrationEnvironment();
        }

        /// <summary>
        /// "en" uses only the base group. Another locale adds a suffixed override group when the
        /// event system has one.
        /// </summary>
        public IHearingLossSimulatorSoundEnvironment CreateHearingLossSimulatorSoundEnvironment(string locale)
        {
            return new HearingLossSimulatorSoundEnvironment(locale);
        }

        public ISpeechMappingSoundEnvironment CreateSpeechMappingSoundEnvironment()
        {
            return new SpeechMappingSoundEnvironment();
        }

        public ISpeechMappingSoundEnvironment CreateSpeechMappingSoundEnvironment(string locale)
        {
            return new SpeechMappingSoundEnvironment(locale);
        }

        /// <summary>
        /// The media player applies the same rule: non-"en" locales look for a suffixed
        /// audio-player group.
        /// </summary>
        public IMediaPlayerSoundEnvironment CreateMediaPlayerSoundEnvironment(string locale)
        {
            return new MediaPlayerSoundEnvironment(locale);
        }

        public IIndicatorsSoundEnvironment CreateIndicatorsSoundEnvironment()
        {
            return new IndicatorsSoundEnvironment();
        }

        #endregion
    }
}
