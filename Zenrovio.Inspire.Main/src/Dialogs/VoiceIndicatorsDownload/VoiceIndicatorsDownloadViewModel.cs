/*
 * Drives the dialog that downloads voice indicators for one or both sides. The constructor
 * subscribes to the download manager's command events. Outside a fitting it starts the download at
 * once; inside a fitting it waits for OK. OK disables both buttons and begins the command for the
 * stored side. Completion clears the static progress flag and closes, while Cancel resets the
 * language adjustment and closes. Closing unsubscribes before raising CloseCommandExecuted, so the
 * handlers stay attached from construction until the dialog closes.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Globalization;
using System.Linq.Expressions;

namespace Zenrovio.Inspire.Main.Dialogs.VoiceIndicatorsDownload
{
    public class VoiceIndicatorsDownloadViewModel : PropertyChangedViewModel
    {
        // local members
        private bool _isInProgress;
        private Side _side;
        private string _language;
        private bool _isInFitting;
        private bool _isIndicatorUpdateRequired;
        private VoiceIndicatorsDownloadManager _manager;

        public bool IsInFitting
        {
            get { return _isInFitting; }
            private set { _isInFitting = value; }
        }


        public DelegateCommand OkCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }

        public VoiceIndicatorsDownloadViewModel(Side side, string language, bool isInFitting, bool isIndicatorUpdateRequired)
        {
            _side = side;
            _language = language;
            _isInFitting = isInFitting;
            _isIndicatorUpdateRequired = isIndicatorUpdateRequired;
            this.OkEnabled = true;
            this.CancelEnabled = true;

            this.OkCommand = new DelegateCommand(ExecuteOk);
            this.CancelCommand = new DelegateCommand(ExecuteCancel);

            // Fetched through the session's fitting controller, so the dialog works on the manager
            // of the current fitting data.
            _manager = AppController.Instance.SessionController.FittingController.Model.FittingDataManager.VoiceIndicatorsDownloadManager;

            // Handlers are attached before the automatic start below, so its completion is
            // received.
            Setup();

            // Outside a fitting the user is not asked; the download begins as if OK had been
            // pressed.
            if (!this.IsInFitting)
            {
                ExecuteOk(null);
            }
        }

        public bool IsInProgress
        {
            get { return _isInProgress; }
            set 
            {
                _isInProgress = value;

                RaisePropertyChanged(() => this.IsInProgress);
            }
        }

        // NOTE: Temporarily added for VO2 Beta to handle 'hit SetPotentiometers twice' issue
        public static bool IsInProgressGlobal { get; set; }


        private void ExecuteOk(object parameter)
        {
            IsInProgress = true;
            // NOTE: Temporarily added for VO2 Beta to handle 'hit SetPotentiometers twice' issue
            VoiceIndicatorsDownloadViewModel.IsInProgressGlobal = true;
            
            // OkEnabled and CancelEnabled are plain auto-properties without notification, so each
            // change is announced by hand.
            OkEnabled = false;
            RaisePropertyChanged(() => this.OkEnabled);
            this.CancelEnabled = false;
            RaisePropertyChanged(() => this.CancelEnabled);

            // Begin starts the command; the dialog closes only when FeatureCommandCompleted
            // arrives.
            _manager.VoiceIndicatorsCommandManager.Begin(_side);
        }

        private void ExecuteCancel(object parameter)
        {
            // Undoes the pending language adjustment for this side before closing.
            _manager.ResetVoiceLanguageAdjustment(_side);
            Close();
        }

        public event EventHandler CloseCommandExecuted;

        private void Close()
        {
            // Unsubscribing first keeps the manager from calling the handlers of a closed dialog.
            TearDown();
            if (this.CloseCommandExecuted != null)
            {
                this.CloseCommandExecuted(this, new EventArgs());
            }
        }

        public string Message
        {
            // Checked in order: a required update wins, then a download outside a fitting, then
            // the plain download text; each fills a localized template using the current culture.
            get
            {
                // NOTE: This case needs a special message (instructions on what to do)
                if (_isIndicatorUpdateRequired)
                {
                    // Bilateral
                    string sideDependantString = _side == Side.Both ?
                     // Left and right
                     UITranslator.GetString(InspireStringEnums.InspireStringKeys.DIALOG_DOWNLOAD_VOICE_INDICATOR_CONNECTED_BOTH) :
                     // Either left or right
                     UITranslator.GetString(InspireStringEnums.InspireStringKeys.DIALOG_DOWNLOAD_VOICE_INDICATOR_CONNECTED_ONE);

                    // The generic template takes the both-sides or one-side phrase as its
                    // argument.
                    return String.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.DIALOG_DOWNLOAD_VOICE_INDICATOR_CONNECTED_GENERIC),
                        sideDependantString);
                }

                if (!this.IsInFitting)
                {
                  // NOTE: When the user connects new hardware they have no say on what the language will be.
                  // This dialog 'forces' a new language (either a different one or currently selected one)
                  // upon them. This message is saying that a new language is being downloaded.
                  return String.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.DIALOG_DOWNLOAD_VOICE_INDICATOR_HARDWARE_CHANGED_LANGUAGE),
                   _language);
                }
                // Inside a fitting with no required update, the plain template names the language.
                return String.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.DIALOG_DOWNLOAD_VOICE_INDICATOR),
                 _language);
            }
        }

        public bool OkEnabled
        { get; set; }

        public bool CancelEnabled
        { get; set; }


        private void Setup()
        {
            _manager.VoiceIndicatorsCommandManager.FeatureCommandCompleted += VoiceIndicatorsCommandManager_FeatureCommandCompleted;
            _manager.VoiceIndicatorsCommandManager.UnexpectedExceptionEaten +=new UnexpectedExceptionEatenEventHandler(VoiceIndicatorsCommandManager_UnexpectedExceptionEaten);
        }

        private void TearDown()
        {
            _manager.VoiceIndicatorsCommandManager.FeatureCommandCompleted -= VoiceIndicatorsCommandManager_FeatureCommandCompleted;
            // Removing with a new delegate instance works because delegates compare equal by
            // target and method.
            _manager.VoiceIndicatorsCommandManager.UnexpectedExceptionEaten -= new UnexpectedExceptionEatenEventHandler(VoiceIndicatorsCommandManager_UnexpectedExceptionEaten);
        }

        void VoiceIndicatorsCommandManager_UnexpectedExceptionEaten(object sender, UnexpectedExceptionEatenEventArgs e)
        {
            // Any value that is not a single side is treated as both sides for the instrument
            // lookup.
            Side side = _side;
            if (!side.IsSingleSide())
            {
                side = Side.Both;
            }
            var instrument = AppController.Instance.SessionController.FittingController.Model.FittingDataManager.GetInstrument(side).Instrument;
            // Only reports the error; this handler does not call Close, so the dialog stays open.
            CommonFittingDataFunctions.ShowVoiceIndicatorDownloadErrorMessage(instrument);
        }

        void VoiceIndicatorsCommandManager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            // NOTE: Temporarily added for VO2 Beta to handle 'hit SetPotentiometers twice' issue
            VoiceIndicatorsDownloadViewModel.IsInProgressGlobal = false;

            // The static flag is cleared before closing, so other code reading IsInProgressGlobal
            // sees the download as finished.
            Close();
        }

    }
    }
