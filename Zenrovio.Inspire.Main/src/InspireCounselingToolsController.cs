using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Managers;
using Zenrovio.Inspire.Main.MediaPlayer;
using Zenrovio.Inspire.Main.Msi_Support;
using Zenrovio.Inspire.Framework.SoundEnvironments;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using System.Windows.Forms;
using InspireStringKeys = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.Main
{
    internal class InspireCounselingToolsController : CounselingToolsController
    {
        #region Private Constants...

        /// <summary>
        /// Feature name passed to the on-demand installer; it must match the installer's feature
        /// name exactly.
        /// </summary>
        private const string COUNSELINGTOOLS_FEATURE = "CounselingTools";

        #endregion Private Constants

        /// <summary>
        /// Constructor
        /// </summary>
        public InspireCounselingToolsController()
        {
        }

        #region Spotlight Effects or Music

        // NOTE! Currently there is only one IsMuted variable - there is no way to mute Spotlight but leave music turned on.

        private bool _isMuted;
        public override bool IsMuted
        {
            get { return _isMuted; }
            // Mute is applied before the field is stored, so PlaySound and StopAll read the new
            // state only after the sound environment has been muted or unmuted.
            set
            {
                Mute(value);
                _isMuted = value;
            }
        }

        private bool _initialized;
        public override void InitializeSounds()
        {
            // The flag makes repeat calls do nothing, so the media player handlers are never
            // subscribed twice.
            if (!_initialized)
            {
                // The flag is set even when the sound card check fails, so the error dialog is
                // shown only once until UninitializeSounds runs.
                _initialized = true;
                if (VolumeController.IsSoundCardValid)
                {
                    MediaPlayerManager.Instance.PlayStateChanged += MediaPlayerManager_PlayStateChanged;
                    MediaPlayerManager.Instance.IsMediaPlayerShowingChanged += MediaPlayerManager_MediaPlayerShowingChanged;
                    MediaPlayerManager.Instance.Stop(); // stop playing music
                    // Music stops first, then the counseling music setting becomes active without
                    // touching the simulator sounds.
                    SoundEnvironmentManager.Instance.SetActiveSoundEnvironment(SoundEnvironment.CounselingMusicSettingOnly, false);
                }
                else
                {
                    InspireController.ShowSoundCardErrorDialog();
                }
            }
        }

        public override void UninitializeSounds()
        {
            if (_initialized)
            {
                _initialized = false;
                // Handlers were only attached when the sound card was valid, so detaching is done
                // under the same check.
                if (VolumeController.IsSoundCardValid)
                {
                    MediaPlayerManager.Instance.PlayStateChanged -= MediaPlayerManager_PlayStateChanged;
                    MediaPlayerManager.Instance.IsMediaPlayerShowingChanged -= MediaPlayerManager_MediaPlayerShowingChanged;
                    MediaPlayerManager.Instance.Stop(); // stop music when leaving
                    SoundEnvironmentManager.Instance.HearingLossSimulatorSoundEnvironment.Stop();
                    // Restoring the previous environment comes last, after both music and
                    // simulator sounds have stopped.
                    SoundEnvironmentManager.Instance.RestoreLastSoundEnvironment();
                }
            }
        }
        
        public override void DisableEffect(Side currentSide)
        {
            HearingLossEffectManager.RefreshEffect(false, null, currentSide);
        }

        public override void UpdateEffect(Side currentSide, FittingAudiogram currentAudiogram)
        {
            // A null audiogram, or an audiogram with no data, leaves the current effect as it is
            // rather than turning it off.
            if (Model.SuspendEffectUpdate || currentAudiogram == null)
            {
                return;
            }
            Audiogram audiogram = currentAudiogram.Audiogram;
            if (audiogram != null)
            {
                HearingLossEffectManager.RefreshEffect(true, audiogram, currentSide);
            }
        }

        public override void StopSound(string hearingLossSimulatorSoundType)
        {
            // The sound is deactivated in the environment before the base stop runs.
            SoundEnvironmentManager.Instance.HearingLossSimulatorSoundEnvironment.SetIsActive(hearingLossSimulatorSoundType, false);
            base.StopSound(hearingLossSimulatorSoundType);
        }

        public override void StopAll()
        {
            if (IsMuted)
            {
                // We have to unmute the sound because if the Sound Environment Manager is keeping track of this muted state,
                //  when we stop and then restart the sound the volume will be muted.
                SoundEnvironmentManager.Instance.HearingLossSimulatorSoundEnvironment.UnMuteAll();
            }
            SoundEnvironmentManager.Instance.HearingLossSimulatorSoundEnvironment.Stop();
            base.StopAll();
        }

        protected override void PlaySound(string hearingLossSimulatorSoundType)
        {
            SoundEnvironmentManager.Instance.HearingLossSimulatorSoundEnvironment.SetIsActive(hearingLossSimulatorSoundType, true);
            // A new sound plays muted when the controller is muted, because the environment's mute
            // state is set again on every play.
            if (IsMuted)
            {
                SoundEnvironmentManager.Instance.HearingLossSimulatorSoundEnvironment.MuteAll();
            }
            base.PlaySound(hearingLossSimulatorSoundType);
        }

        public override bool NavigateToHearingLossSimulator()
        {
            Func<bool> navigateMethod = () => NavigateToView(CounselingToolsViewType.HearingLossSimulator);
            // The flag below is cleared whenever navigation fails or the user declines to install.
            Boolean success = InstallSafeNavigation(navigateMethod);

            // This instance of the Counseling Tools has ALREADY navigated to the HLS
            // once and has been confirmed if the user needs the Install prompt once. 
            // Hence, after initially confirming, this instance can just sends the user to
            // the WindowManager if/when it goes back to the HLS ASSUMING that this counseling 
            // tools has been installed. Previously, a REALLY annoying bug would prompt users 
            // repeatedly to "install" when navigating back and forth between the HLS and
            // Audiogram Screens multiple times because when under the hood the Controller 
            // was RE-INITIALIZED.
            _thisControllerHasAlreadyBeenToHearingLossSimulator = success;

            return success;
        }

        private Boolean InstallSafeNavigation(Func<Boolean> navigateMethod)
        {
            try
            {
                // Cancelling the MSI install is caught below; the installed check is then
                // repeated, so a cancelled install results in no navigation and no error.
                if (!IsCounselingToolsInstalled())
                {
                    string title = UITranslator.GetString(InspireStringKeys.AGCounselingToolsNotInstalledInspireTitle);
                    string body = UITranslator.GetString(InspireStringKeys.AGCounselingToolsNotInstalledInspireBody);
                    var answer = SimpleCustomWpfMessageBox.Show(body, title, MessageBoxButtons.YesNo, CustomMessageBoxIcon.Question, "", null, false);

                    // Any answer other than Yes, including closing the dialog, stops navigation.
                    if (!answer.Equals(CustomMessageBoxResult.Yes))
                    {
                        return false; // Don't navigate.
                    }
                    else
                    {
                        InstallCounselingToolsOnDemand();
                    }
                }
            }
            catch (MsiInstallationCancelledException)
            {
            }

            // The installed state is checked again because the install may have failed or been
            // cancelled.
            return IsCounselingToolsInstalled() ? navigateMethod() : false;
        }

        public static void InstallCounselingToolsOnDemand()
        {
            // When the feature is already installed, there is no tracking event and no installer
            // call.
            if (IsCounselingToolsInstalled())
            {
                return;
            }

            DataTracking.TrackData.CounselingToolsInstalled();

            MsiInstallationSupport msiInstallOnDemand = MsiInstallOnDemand.Get();

            msiInstallOnDemand.InstallRequestedFeature(COUNSELINGTOOLS_FEATURE);
        }


        private void MediaPlayerManager_PlayStateChanged(object sender, EventArgs e)
        {
            // The effect is refreshed only when playback starts, not when it pauses or stops.
            if (MediaPlayerManager.Instance.PlayState == PlayState.Playing)
            {
                OnUpdateEffect();
            }
        }

        private void MediaPlayerManager_MediaPlayerShowingChanged(object sender, EventArgs e)
        {
            OnUpdateEffect();
        }

        public override void PrintReport()
        {
            // Invoke Print Out of Audiogram graphs...
            MenuItem_Zenrovio_Print audGraphPrint = new MenuItem_Zenrovio_Print();
            audGraphPrint.Action();
        }

        #region Private Methods ...

        private void Mute(bool muted)
        {
            if (muted)
            {
                SoundEnvironmentManager.Instance.HearingLossSimulatorSoundEnvironment.MuteAll();
            }
            else
            {
                SoundEnvironmentManager.Instance.HearingLossSimulatorSoundEnvironment.UnMuteAll();
            }
        }

        public override void Dispose()
        {
            // Sounds are uninitialized before base disposal, so event handlers are detached and
            // playback has stopped.
            UninitializeSounds();
            base.Dispose();
        }
        #endregion Private Methods

        #endregion Spotlight Effects or Music
    }
}
