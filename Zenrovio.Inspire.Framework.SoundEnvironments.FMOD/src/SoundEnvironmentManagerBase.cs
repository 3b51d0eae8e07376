/*
 * Holds one shared manager that creates each sound environment through a factory the first time
 * its property is read, then caches it and tracks which environment is active. Callers assign
 * ActiveSoundEnvironment themselves. Stop, mute and unmute act only on that active environment and
 * do nothing when none is set. The disposal methods clear the active reference and dispose and
 * null the cached environments, so the next property read builds a new one. Locales from
 * SetDefaultAudioLocale are read only when the hearing loss simulator or media player environment
 * is first created, so they must be set before that first read to take effect.
 */
using FMODWrapper;
using System;
using Zenrovio.Inspire.Framework.SoundEnvironments;

namespace Zenrovio.Inspire.Framework.SoundEnvironments.FMOD
{
    public class SoundEnvironmentManagerBase
    {
        /// <summary>
        /// Created on the first read of Instance and then returned on every later read.
        /// </summary>
        private static SoundEnvironmentManagerBase staticInstance;

        public static SoundEnvironmentManagerBase Instance
        {
            get
            {
                if (staticInstance == null)
                    staticInstance = new SoundEnvironmentManagerBase();
                return staticInstance;
            }
        }

        /// <summary>
        /// Each read returns the shared FMODEventSystem.Instance. The first time that system
        /// reports the null driver while a handler is attached, the getter raises
        /// FMODEventSystem_UsingNullDriver. If no handler is attached yet, the flag stays false, so
        /// a later read can still notify.
        /// </summary>
        public FMODEventSystem FMODEventSystem
		{
			get
			{
				FMODEventSystem fmodEventSystem = FMODEventSystem.Instance;
				if(!_nullDriverAlreadyNotified && fmodEventSystem.IsUsingNullDriver && FMODEventSystem_UsingNullDriver != null)
				{
					_nullDriverAlreadyNotified = true;
					FMODEventSystem_UsingNullDriver(this, EventArgs.Empty);
				}
				return fmodEventSystem;
			}
		}
		public event EventHandler FMODEventSystem_UsingNullDriver;

		/// <summary>
		/// Set once in the constructor and used by every lazy getter below to build its
		/// environment.
		/// </summary>
		private ISoundEnvironmentFactory _soundEnvironmentFactory;
        private IHearingLossSimulatorSoundEnvironment _hearingLossSimulatorSoundEnvironment;
        private ISoundCalibrationEnvironment _soundCalibrationEnvironment;        
        private ISpeechMappingSoundEnvironment _speechMappingSoundEnvironment;
        private IMediaPlayerSoundEnvironment _mediaPlayerSoundEnvironment;
        private IIndicatorsSoundEnvironment _indicatorsSoundEvironment;
        /// <summary>
        /// No getter here sets this; callers assign it through ActiveSoundEnvironment. Null means
        /// nothing is active, and stop, mute and unmute then return without acting.
        /// </summary>
        private ISoundEnvironmentBase _ActiveEnvironment = null;
        /// <summary>
        /// Stored and returned exactly as given; nothing else in this class updates it.
        /// </summary>
        private SoundEnvironment _LastSoundEnvironment = SoundEnvironment.Undefined;
        private IAudioLocale _defaultAudioLocale = null;
        private const string DEFAULT_LOCALE = "en";
        /// <summary>
        /// Fallback locales used if SetDefaultAudioLocale has not been called before the matching
        /// environment is created.
        /// </summary>
        private string _defaultHLSLocale = "en";
        private string _defaultMediaPlayerLocale = "en";

        /// <summary>
        /// Private, so Instance is the only way to get a manager.
        /// </summary>
        SoundEnvironmentManagerBase()
        {
            _soundEnvironmentFactory = new SoundEnvironmentFactory();
        }

		
		public ISoundCalibrationEnvironment SoundCalibrationEnvironment
        {
            get
            {
                if (_soundCalibrationEnvironment == null)
                {
                    _soundCalibrationEnvironment = _soundEnvironmentFactory.CreateSoundCalibrationEnvironment();
                }

                return _soundCalibrationEnvironment;
            }
        }

        public ISpeechMappingSoundEnvironment SpeechMappingSoundEnvironment
        {
            get
            {
                if (_speechMappingSoundEnvironment == null)
                {
                    _speechMappingSoundEnvironment = _soundEnvironmentFactory.CreateSpeechMappingSoundEnvironment();
                }

                return _speechMappingSoundEnvironment;
            }
        }

        public IHearingLossSimulatorSoundEnvironment HearingLossSimulatorSoundEnvironment
        {
            get
            {
                if (_hearingLossSimulatorSoundEnvironment == null)
                {
                    // The locale is captured here at creation. Changing the default later has no
                    // effect on a cached environment until it is disposed and read again.
                    _hearingLossSimulatorSoundEnvironment = _soundEnvironmentFactory.CreateHearingLossSimulatorSoundEnvironment(DefaultHLSLocale);
                }

                return _hearingLossSimulatorSoundEnvironment;
            }
        }

        public IMediaPlayerSoundEnvironment MediaPlayerSoundEnvironment
        {
            get
            {
                if (_mediaPlayerSoundEnvironment == null)
                {
                    // Captures the media player locale at creation, the same way the hearing loss
                    // simulator getter does.
                    _mediaPlayerSoundEnvironment = _soundEnvironmentFactory.CreateMediaPlayerSoundEnvironment(DefaultMediaPlayerLocale);
                }

                return _mediaPlayerSoundEnvironment;
            }
        }

        /// <summary>
        /// Lets callers check whether the media player exists without the getter creating one as a
        /// side effect.
        /// </summary>
        public bool IsMediaPlayerSoundEnvironmentNull
        {
            get { return _mediaPlayerSoundEnvironment == null; }
        }

        public IIndicatorsSoundEnvironment IndicatorsSoundEnvironment
        {
            get
            {
                if (_indicatorsSoundEvironment == null)
                {
                    _indicatorsSoundEvironment
                        = _soundEnvironmentFactory.CreateIndicatorsSoundEnvironment();
                }
                return _indicatorsSoundEvironment;
            }
        }

        public bool IsIndicatorsSoundEnvironmentNull
        {
            get { return _indicatorsSoundEvironment == null; }
        }

        /// <summary>
        /// Returns false when nothing is active, even when asked about SoundEnvironment.Undefined,
        /// although ActiveSoundEnvironmentType reports Undefined in that case.
        /// </summary>
        public bool IsCurrentSoundEnvironment(SoundEnvironment soundEnvironment)
        {
            return (_ActiveEnvironment != null) &&
                (_ActiveEnvironment.SoundEnvironment == soundEnvironment);
        }

        public ISoundEnvironmentBase ActiveSoundEnvironment
        {
            get
            {
                return _ActiveEnvironment;
            }
            set
            {
                _ActiveEnvironment = value;
            }
        }

        public SoundEnvironment ActiveSoundEnvironmentType
        {
            get
            {
                if (_ActiveEnvironment == null)
                {
                    return SoundEnvironment.Undefined;
                }
                else
                {
                    return _ActiveEnvironment.SoundEnvironment;
                }
            }
        }

        public SoundEnvironment LastSoundEnvironment
        {
            get { return _LastSoundEnvironment; }
            set { _LastSoundEnvironment = value; }
        }

        public void StopCurrentEnvironment()
        {
            if (_ActiveEnvironment != null)
            {
                _ActiveEnvironment.Stop();
            }
        }

        public void MuteCurrentEnvironment()
        {
            if (_ActiveEnvironment != null)
                _ActiveEnvironment.MuteAll();
        }
        public void UnMuteCurrentEnvironment()
        {
            if (_ActiveEnvironment != null)
                _ActiveEnvironment.UnMuteAll();
        }

        /// <summary>
        /// The other environments are released first, which also clears the active reference. The
        /// media player is disposed and nulled last.
        /// </summary>
        public void DisposeAllSoundEnvironments()
        {
            DisposeAllSoundEnvironmentsExceptMediaPlayer();

            if (_mediaPlayerSoundEnvironment != null)
            {
                _mediaPlayerSoundEnvironment.Dispose();
                _mediaPlayerSoundEnvironment = null;
            }
        }

        /// <summary>
        /// Clears the active reference without calling Stop on it. It then disposes and nulls each
        /// environment that was created, so the next getter read creates a new one. The media
        /// player and indicators environments stay cached.
        /// </summary>
        public void DisposeAllSoundEnvironmentsExceptMediaPlayer()
        {
            _ActiveEnvironment = null;

            if (_soundCalibrationEnvironment != null)
            {
                _soundCalibrationEnvironment.Dispose();
                _soundCalibrationEnvironment = null;
            }

            if (_hearingLossSimulatorSoundEnvironment != null)
            {
                _hearingLossSimulatorSoundEnvironment.Dispose();
                _hearingLossSimulatorSoundEnvironment = null;
            }

            if (_speechMappingSoundEnvironment != null)
            {
                _speechMappingSoundEnvironment.Dispose();
                _speechMappingSoundEnvironment = null;
            }
        }

		/// <summary>
		/// Static, so the null-driver event is raised at most once, however many reads of
		/// FMODEventSystem follow.
		/// </summary>
		private static bool _nullDriverAlreadyNotified = false;

        /// <summary>
        /// Copies both locale strings at once. A null locale throws NullReferenceException when its
        /// properties are read.
        /// </summary>
        public void SetDefaultAudioLocale(IAudioLocale locale)
        {
			_defaultAudioLocale = locale;
            _defaultHLSLocale = _defaultAudioLocale.HLSLocale;
            _defaultMediaPlayerLocale = _defaultAudioLocale.MediaPlayerLocale;
        }

        private string DefaultHLSLocale
        {
            get { return _defaultHLSLocale; }
        }

        private string DefaultMediaPlayerLocale
        {
            get { return _defaultMediaPlayerLocale; }
        }

    }

    /// <summary>
    /// Speech mapping environment that always passes the SpeechMapping kind and a fixed string to
    /// the base. The second constructor also forwards a locale.
    /// </summary>
    internal class SpeechMappingSoundEnvironment
        : SoundEnvironmentBase, ISpeechMappingSoundEnvironment
    {
        public SpeechMappingSoundEnvironment()
            : base(SoundEnvironment.SpeechMapping, "InspireDesigner/SpeechMapping")
        {
        }

        public SpeechMappingSoundEnvironment(string locale)
            : base(SoundEnvironment.SpeechMapping, "InspireDesigner/SpeechMapping", locale)
        {
        }

		public void SetSoundDistance(float distance, bool refresh) { }
    }

    /// <summary>
    /// Supplies the two locale strings that SetDefaultAudioLocale copies into the manager.
    /// </summary>
    public interface IAudioLocale
    {
        string HLSLocale { get; }
        string MediaPlayerLocale { get; }
    }
}
