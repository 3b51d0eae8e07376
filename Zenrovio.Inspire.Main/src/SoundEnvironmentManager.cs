using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.SoundEnvironments;
using Zenrovio.Inspire.Framework.SoundEnvironments.FMOD;
using Zenrovio.Shared.Controls.WPF;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// The sound environment manager is a singleton that should be used to keep track of the active sound environment.  All code that requires a 
    /// query / lookup / change to the current sound environment should use this single manager.
    /// </summary>
    public class SoundEnvironmentManager
    {
        /// <summary>
        /// Lazy creation with no locking; this assumes all access comes from the UI thread.
        /// </summary>
        private static SoundEnvironmentManager _Instance = null;

        /// <summary>
        /// Gets the instance of the SoundEnvironmentManager singleton.
        /// </summary>
        public static SoundEnvironmentManager Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new SoundEnvironmentManager();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Gets the FMOD EventSystem.  This should be the only instance of an EventSystem, and will be created if it does not already exist.
        /// </summary>
        public static FMODWrapper.FMODEventSystem FMODEventSystem
        {
            // Every member here forwards to SoundEnvironmentManagerBase.Instance, so this class
            // only adds the switching policy in SetActiveSoundEnvironment.
            get { return SoundEnvironmentManagerBase.Instance.FMODEventSystem; }
        }

        public ISoundCalibrationEnvironment SoundCalibrationEnvironment
        {
            get { return SoundEnvironmentManagerBase.Instance.SoundCalibrationEnvironment; }
        }

        public ISpeechMappingSoundEnvironment SpeechMappingSoundEnvironment
        {
            get { return SoundEnvironmentManagerBase.Instance.SpeechMappingSoundEnvironment; }
        }

        public IHearingLossSimulatorSoundEnvironment HearingLossSimulatorSoundEnvironment
        {
            get { return SoundEnvironmentManagerBase.Instance.HearingLossSimulatorSoundEnvironment; }
        }

        public IMediaPlayerSoundEnvironment MediaPlayerSoundEnvironment
        {
            get { return SoundEnvironmentManagerBase.Instance.MediaPlayerSoundEnvironment; }
        }

        public bool IsMediaPlayerSoundEnvironmentNull
        {
            get { return SoundEnvironmentManagerBase.Instance.IsMediaPlayerSoundEnvironmentNull; }
        }

        private bool IsCurrentSoundEnvironment(SoundEnvironment soundEnvironment)
        {
            return SoundEnvironmentManagerBase.Instance.IsCurrentSoundEnvironment(soundEnvironment);
        }

        public SoundEnvironment ActiveSoundEnvironmentType
        {
            get { return SoundEnvironmentManagerBase.Instance.ActiveSoundEnvironmentType; }
        }

        public ISoundEnvironmentBase ActiveSoundEnvironment
        {
            get { return SoundEnvironmentManagerBase.Instance.ActiveSoundEnvironment; }
            set { SoundEnvironmentManagerBase.Instance.ActiveSoundEnvironment = value; }
        }

        public void SetActiveSoundEnvironment(SoundEnvironment soundEnvironment)
        {
            SetActiveSoundEnvironment(soundEnvironment, false);
        }

        /// <summary>
        /// This function can be called to restore a sound environment that was disposed as a result 
        /// of switching to the media player.  This function will be called from universal display 
        /// when coming out of the media player.
        /// </summary>
        public void RestoreLastSoundEnvironment()
        {
            // NotSet means there is nothing to return to, for example after leaving Verify or
            // SpeechMapping.
            if (SoundEnvironmentManagerBase.Instance.LastSoundEnvironment != SoundEnvironment.NotSet)
            {
                // check to see if the controller is inspire or tt
                var ic = AppController.Instance.ActiveController as InspireFittingController;
                var tt = AppController.Instance.ActiveController as InspireCounselingToolsController;
                // HearingLossSimulator is restored only while the counseling tools controller is
                // active; in any other controller it is left off.
                if (tt != null && SoundEnvironmentManagerBase.Instance.LastSoundEnvironment == SoundEnvironment.HearingLossSimulator)
                {
                    SetActiveSoundEnvironment(SoundEnvironmentManagerBase.Instance.LastSoundEnvironment);
                    return;
                }

                // SpeechMapping is restored only when no environment is active at that moment, as
                // after switching from SpeechMapping to Verify (or then to the media player), which
                // matches the LastSoundEnvironment value stored when switching from SpeechMapping
                // to Verify.
                if (SoundEnvironmentManagerBase.Instance.LastSoundEnvironment == SoundEnvironment.SpeechMapping &&
                    SoundEnvironmentManagerBase.Instance.ActiveSoundEnvironment == null)
                { SetActiveSoundEnvironment(SoundEnvironmentManagerBase.Instance.LastSoundEnvironment); }
            }
        }

        /// <summary>
        /// This function calls clears the sound environment; this is a convenience method for passing a 
        /// specific parameter to SetActiveSoundEnvironment.
        /// </summary>
        public void StopAndResetSoundEnvironment()
        {
            // Forcing a switch to the current environment makes it stop, dispose and reinitialize
            // even though the type does not change.
            if (SoundEnvironmentManagerBase.Instance.ActiveSoundEnvironment != null)
            { SetActiveSoundEnvironment(SoundEnvironmentManagerBase.Instance.ActiveSoundEnvironment.SoundEnvironment, true); }
        }

        /// <summary>
        /// This function allows the caller to set which sound environment is to be active.
        /// </summary>
        /// <param name="soundEnvironment">The soundEnvironment<see cref="SoundEnvironment" />.</param>
        /// <param name="force">The force<see cref="bool" />.</param>
        public void SetActiveSoundEnvironment(SoundEnvironment soundEnvironment, bool force)
        {
            // The wait cursor set here is always restored in the finally block, including on the
            // early return below.
            InspireController.Instance.View.SetCursor(CursorType.WaitCursor);

            RealTimeManager realTimeManager = null;
            try
            {
                if (CurrentViewManager.Instance.IsInFitting)
                {
                    FittingModel fittingModel = CurrentViewManager.Instance.BoundFittingState;
                    if (fittingModel != null)
                    {
                        realTimeManager = fittingModel.FittingDataManager.RealTimeManager;
                    }
                }

                // The suspend is issued before the same-environment check, so even a call that
                // changes nothing suspends and then resumes the timers.
                if (realTimeManager != null)
                {
                    // If we can, make sure to suspend timers in order to prevent ActiveViewExplorer
                    //   from <sometimes> showing Suspended when transitioning between sound environments.
                    realTimeManager.UserForceRTDSuspend();
                }

                if (IsCurrentSoundEnvironment(soundEnvironment) && (force == false))
                { return; }

                if (SoundEnvironmentManagerBase.Instance.ActiveSoundEnvironment != null)
                {
                    // Going from SpeechMapping to Verify keeps SpeechMapping as the environment to
                    // return to, so RestoreLastSoundEnvironment can bring it back.
                    if (SoundEnvironmentManagerBase.Instance.ActiveSoundEnvironment.SoundEnvironment == SoundEnvironment.SpeechMapping && soundEnvironment == SoundEnvironment.Verify)
                    {
                        SoundEnvironmentManagerBase.Instance.LastSoundEnvironment = SoundEnvironment.SpeechMapping;
                    }
                    else
                    {
                        SoundEnvironmentManagerBase.Instance.LastSoundEnvironment = SoundEnvironmentManagerBase.Instance.ActiveSoundEnvironment.SoundEnvironment;
                        // Otherwise Verify and SpeechMapping are never kept as a return target, so
                        // leaving them by any other route clears the restore point.
                        if (SoundEnvironmentManagerBase.Instance.LastSoundEnvironment == SoundEnvironment.Verify ||
                            SoundEnvironmentManagerBase.Instance.LastSoundEnvironment == SoundEnvironment.SpeechMapping)
                        {
                            SoundEnvironmentManagerBase.Instance.LastSoundEnvironment = SoundEnvironment.NotSet;
                        }
                    }
                }

                // The old environment must be stopped and cleared before disposal so nothing is
                // left playing through a disposed environment.
                if (SoundEnvironmentManagerBase.Instance.ActiveSoundEnvironment != null)
                {
                    SoundEnvironmentManagerBase.Instance.ActiveSoundEnvironment.Stop();
                    SoundEnvironmentManagerBase.Instance.ActiveSoundEnvironment = null;
                }

                // These types release every environment, including the media player; all the
                // others keep the media player alive.
                if ((soundEnvironment == SoundEnvironment.Demo) || (soundEnvironment == SoundEnvironment.Sample) ||
                    (soundEnvironment == SoundEnvironment.Tinnitus) || (soundEnvironment == SoundEnvironment.None) ||
                    (soundEnvironment == SoundEnvironment.MediaPlayer))
                {
                    DisposeAllSoundEnvironments();
                }
                else
                {
                    DisposeAllSoundEnvironmentsExceptMediaPlayer();
                }

                // Only these three types get an active environment object; Demo, Sample, Tinnitus,
                // None, MediaPlayer and Verify leave it null.
                switch (soundEnvironment)
                {
                    case SoundEnvironment.SoundCalibration:
                        SoundEnvironmentManagerBase.Instance.ActiveSoundEnvironment = SoundCalibrationEnvironment;
                        break;
                    case SoundEnvironment.HearingLossSimulator:
                        SoundEnvironmentManagerBase.Instance.ActiveSoundEnvironment = HearingLossSimulatorSoundEnvironment;
                        break;
                    case SoundEnvironment.SpeechMapping:
                        SoundEnvironmentManagerBase.Instance.ActiveSoundEnvironment = SpeechMappingSoundEnvironment;
                        break;
                }

                // Initialize runs only after disposal, so the new environment never overlaps the
                // old one.
                if (SoundEnvironmentManagerBase.Instance.ActiveSoundEnvironment != null)
                {
                    SoundEnvironmentManagerBase.Instance.ActiveSoundEnvironment.Initialize();
                }
            }
            finally
            {
                // Allow timers to work again as it's not neccessary to suspend them in this case, and will mess up the
                //   ability to update the tiles for Observation/Deferred Fine Tuning.
                if (realTimeManager != null)
                {
                    // When switching sound environments, we should make sure that the timer is NOT suspended.
                    // This new call will properly handle being suspended before pressing Verify and NOT being
                    //   suspended after pressing Verify.
                    realTimeManager.UserForceRTDResume();
                }
                InspireController.Instance.View.RestoreCursor(CursorType.WaitCursor);
            }
        }

        public void StopCurrentEnvironment()
        {
            SoundEnvironmentManagerBase.Instance.StopCurrentEnvironment();
        }

        public void MuteCurrentEnvironment()
        {
            SoundEnvironmentManagerBase.Instance.MuteCurrentEnvironment();
        }

        public void UnMuteCurrentEnvironment()
        {
            SoundEnvironmentManagerBase.Instance.UnMuteCurrentEnvironment();
        }

        public void DisposeAllSoundEnvironments()
        {
            SoundEnvironmentManagerBase.Instance.DisposeAllSoundEnvironments();   
        }

        public void DisposeAllSoundEnvironmentsExceptMediaPlayer()
        {
            SoundEnvironmentManagerBase.Instance.DisposeAllSoundEnvironmentsExceptMediaPlayer();
        }
    }
}
