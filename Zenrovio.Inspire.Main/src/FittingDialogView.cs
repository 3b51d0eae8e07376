/*
 * Presents a fitting view as a modal dialog whose window is built lazily from the view type the
 * first time it is needed. CreateShellFormView either returns a dedicated dialog class or builds a
 * WPFFittingDialog or AutoPathDialog, and CreateDirector then gives that window a director chosen
 * by the same view type. ShowDialog tracks nesting in a static depth shared by all instances, so
 * only the outermost dialog pauses real-time polling and restores it after closing. Dispose drops
 * the dialog, so a later access builds a fresh one.
 */
using System;
using System.Windows;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.AcousticPlumbing;
using Zenrovio.Inspire.Main.Dialogs;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Main.Directors.Wpf;
using Zenrovio.Inspire.Main.SpeechMapping;
namespace Zenrovio.Inspire.Main
{
    public class FittingDialogView : AbstractFittingView, IDialogView
    {
        private IFittingDialog _Dialog;
        /// <summary>
        /// The getter creates the dialog through CreateShellFormView on first read, so
        /// SupportsFeature and ShowDialog build it on demand, and a view type without a case there
        /// throws on that first read.
        /// </summary>
        private IFittingDialog Dialog
        {
            get
            {
                if (_Dialog == null)
                {
                    _Dialog = CreateShellFormView();
                }

                return _Dialog;
            }
            set
            {
                _Dialog = value;
            }
        }

        public FittingDialogView(InspireFittingController controller, FittingViewType viewType)
            : base(controller, viewType)
        {
        }

        /// <summary>
        /// True only when the argument is a FittingViewType equal to this view's type; any other
        /// object, including null, gives false.
        /// </summary>
        public override bool IsViewType(object type)
        {
            return
                type is FittingViewType &&
                (FittingViewType)type == this.ViewType;
        }

        /// <summary>
        /// Covers the same six auto and update view types that CreateShellFormView routes to
        /// AutoPathDialog.
        /// </summary>
        private static bool IsAutoPath(IView topMostView)
        {
            return
                topMostView.IsViewType(FittingViewType.AutoFit) ||
                topMostView.IsViewType(FittingViewType.AutoChild) ||
                topMostView.IsViewType(FittingViewType.AutoHW) ||
                topMostView.IsViewType(FittingViewType.AutoInfant) ||
                topMostView.IsViewType(FittingViewType.UpdatePerf) ||
                topMostView.IsViewType(FittingViewType.UpdatePerfChild);
        }

        /// <summary>
        /// Asks the dialog, so calling this creates the dialog if it does not exist yet.
        /// </summary>
        public override bool SupportsFeature(FittingFeatures feature)
        {
            return Dialog.IsFeatureAvailable(feature);
        }
        #region IDialogView Members

        /// <summary>
        /// Allows for recursive Dialog use.
        /// </summary>
        private static int _ShowDialogDepth;

        public void ShowDialog()
        {
            RealTimeManager.RealTimeRestorePoint realTimeState = null;
            InspireFittingController controller = this.Controller as InspireFittingController;

            // Only the outermost call, and only while the real-time manager reports polling for
            // Side.Both, saves state: auto start/stop is disabled first so polling is not
            // restarted while the dialog is open, then a restore point is captured.
            if (_ShowDialogDepth == 0 && controller != null && controller.Model != null
                && controller.Model.FittingDataManager.RealTimeManager.IsRealTimeCurrentlyPolling(Side.Both))
            {
                controller.RealTimePresentationMediator.DisableAutoStartStop();
                realTimeState = controller.Model.FittingDataManager.RealTimeManager.CreateRestorePoint(true);
            }

            // Incremented before the try so the decrement in finally always balances it, even if
            // showing the dialog throws.
            _ShowDialogDepth++;
            controller.GraphDisplayModeMediator.RefreshGraphDisplayMode(this);
            
            try
            {
                IFittingDialog dialog = Dialog;
                // A WPFFittingDialog flagged as aborted is not shown; AutoPathDialog also counts
                // here, since CreateDirector accepts it as a WPFFittingDialog. Dialogs of every
                // other type are always shown.
                bool isAborted = dialog is WPFFittingDialog && ((WPFFittingDialog)dialog).Aborted;
                if (!isAborted)
                    dialog.ShowFittingDialog();
            }
            finally
            {
                _ShowDialogDepth--;
                // Restores only when this is the outermost call and it captured a restore point.
                // If the current side changed while the dialog was open, the restore point is
                // redirected to the model's current side so polling resumes where the user now is;
                // auto start/stop is re-enabled after restoring, reversing the order used before
                // showing.
                if (_ShowDialogDepth == 0 && realTimeState != null)
                {
                    if (realTimeState.RequestedSide != this.Model.CurrentSide)
                        realTimeState.OverrideRequestedSide(this.Model.CurrentSide);
                    controller.Model.FittingDataManager.RealTimeManager.Restore(realTimeState);
                    controller.RealTimePresentationMediator.EnableAutoStartStop();
                }
                // Post-close actions run after every close, nested calls included, not just the
                // outermost one.
                if (Dialog is IPostCloseActions)
                    ((IPostCloseActions)Dialog).PerformPostCloseActions();
                // The graph display mode is refreshed again only when the active view is a fitting
                // view.
                if (AppController.Instance.ActiveView is IFittingView)
                    controller.GraphDisplayModeMediator.RefreshGraphDisplayMode(this);
            }
        }

        public void ForceClose()
        {
            // Uses the field rather than the Dialog property, so nothing happens when no dialog
            // has been created, instead of creating one just to close it.
            _Dialog?.ForceClose();
        }

        #endregion

        #region WPF Form Framework

        #region Create View + Director

        /// <summary>
        /// Creates the dialog for the view type.
        /// </summary>
        private IFittingDialog CreateShellFormView()
        {
            // XPhysiologicMeasures and SpeechMapping share SpeechMappingWizardForm and differ only
            // in its constructor flag.
            switch (this.ViewType)
            {
                case FittingViewType.AFI_Corruption:
                    return new AFICorruptionDialog();
                case FittingViewType.FeatureSensitivity:
                    return new FeatureSensitivityDialog();
                case FittingViewType.FeedbackCancellation:
                    return new FeedbackCancellationDialog();
                case FittingViewType.RealEarMeasurement:
                    return new RealEarMeasurementDialog();
                case FittingViewType.XPhysiologicMeasures:
                    return new SpeechMappingWizardForm(true);
                case FittingViewType.SpeechMapping:
                    return new SpeechMappingWizardForm(false);
                case FittingViewType.ReceiverUpdate:
                    return new ReceiverUpdateDialog();

                // These types share the generic WPFFittingDialog, whose behaviour comes from the
                // director, so each one must also have a case in CreateDirector or creation throws
                // ArgumentException.
                case FittingViewType.InitialExperienceManager:
                case FittingViewType.SelfDiagnosis:
                case FittingViewType.UserControlSettings:
                case FittingViewType.PerformanceUpdate:
                case FittingViewType.SetToShipSettings:
                case FittingViewType.SoundEnhancementDetails:
                case FittingViewType.AcousticAnalyzerMusicDetails:
                case FittingViewType.AcousticAnalyzerComfortDetails:
                case FittingViewType.AcousticAnalyzerDirectionalityDetails:
                case FittingViewType.AutoRealEarMeasurement:
                case FittingViewType.DSLIOOptions:
                case FittingViewType.AcousticOptions:
                case FittingViewType.DAISettings:
                case FittingViewType.DeviceAccessSettings:
                case FittingViewType.ExperienceManager:
                case FittingViewType.ReceiverChange:
                case FittingViewType.ReceiverChangeDLTD:
                case FittingViewType.AdvancedRealEarStandAlonePanel:
                case FittingViewType.SwapFit:
                case FittingViewType.HearingAidLockCode:
                case FittingViewType.AcousticOptionsHighPower:
                case FittingViewType.WirelessSettingConflictResolution:
                case FittingViewType.IndicatorConflictResolution:
                case FittingViewType.FittingFormulaConflictResolution:
                case FittingViewType.FittingSummaryComments:
                case FittingViewType.BluetoothCompanionImplantSettings:
                case FittingViewType.BluetoothPhoneAdapter:
                case FittingViewType.IroBluetoothPairing:
                case FittingViewType.ConnexxtorPairing:
                case FittingViewType.ReceiverChangeHighPower:
                case FittingViewType.TinnitusFittingWizard:
                case FittingViewType.MidNeckLoopSettings:
                case FittingViewType.MidFrequencyManagementSettings:
                    WPFFittingDialog dialog = new WPFFittingDialog((InspireFittingController)this.Controller);
                    dialog.Director = CreateDirector(dialog, this.ViewType);
                    return dialog;

                // The six auto and update types get an AutoPathDialog, which CreateDirector
                // accepts in place of a WPFFittingDialog.
                case FittingViewType.AutoFit:
                case FittingViewType.AutoHW:
                case FittingViewType.AutoChild:
                case FittingViewType.AutoInfant:
                case FittingViewType.UpdatePerf:
                case FittingViewType.UpdatePerfChild:
                    AutoPathDialog autoPathDialog = new AutoPathDialog((InspireFittingController)this.Controller);
                    autoPathDialog.Director = CreateDirector(autoPathDialog, this.ViewType);
                    return autoPathDialog;

                case FittingViewType.NoiseMgr:
                case FittingViewType.FitSoundSpace:
                    WPFFittingDialog wpfDialog = new WPFFittingDialog((InspireFittingController)this.Controller);
                    // Size depends on primary screen height: above 808 the dialog opens at 924 by
                    // 768, otherwise at 821 by 700, which also serves as the minimum size; a
                    // screen height of 1080 gives 924 by 768, and one of 768 gives 821 by 700.
                    wpfDialog.Height = System.Windows.SystemParameters.FullPrimaryScreenHeight > 808 ? 768 : 700;
                    wpfDialog.Width = System.Windows.SystemParameters.FullPrimaryScreenHeight > 808 ? 924 : 821;
                    wpfDialog.MinHeight = 700;
                    wpfDialog.MinWidth = 821;
                    wpfDialog.Title = UITranslator.GetString("SoundSpace_MainDialogTitle");
                    wpfDialog.Icon = IconLoader.IconImageSource;
                    wpfDialog.SizeToContent = System.Windows.SizeToContent.Manual;
                    // Set before the director is created because CreateDirector turns it back off
                    // for NoiseMgr, so only FitSoundSpace keeps it true.
                    wpfDialog.RequiresForceClose = true;
                    wpfDialog.ShowSystemMenu = true;
                    wpfDialog.ResizeMode = System.Windows.ResizeMode.CanResize;
                    wpfDialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                    wpfDialog.WindowState = WindowState.Normal;
                    wpfDialog.Director = CreateDirector(wpfDialog, this.ViewType);

                    return wpfDialog;

                default:
                    // Any view type not listed fails here, on the first read of Dialog.
                    throw new Exception("Dialog view creation unimplemented for " + this.ViewType.ToString());
            }
        }

        private FittingDirector CreateDirector(WPFFittingDialog wpfDialog, FittingViewType viewType)
        {
            switch (viewType)
            {
                case FittingViewType.UserControlSettings:
                    // The user-controls director is also told whether the model supports
                    // SelfCheckRESM.
                    return new UserControlsDialogDirector(wpfDialog, viewType, Model.SupportsFeature(FittingFeatures.SelfCheckRESM));
                case FittingViewType.ConnexxtorPairing:
                    return new RemoteProgrammingDirector(wpfDialog);
                case FittingViewType.AdvancedRealEarStandAlonePanel:
                    return new AdvancedRealEarStandAlonePanelDirector(wpfDialog);
                case FittingViewType.SetToShipSettings:
                    return new SetToShipSettingsDirector(wpfDialog);
                case FittingViewType.PerformanceUpdate:
                    return new PerformanceUpdateDirector(wpfDialog);
                case FittingViewType.AcousticOptions:
                    // AcousticOptions, AcousticOptionsHighPower and MidNeckLoopSettings share one
                    // director type and differ only in its boolean arguments: false/false,
                    // true/false and true/true.
                    return new AcousticOptionsDirector(wpfDialog, false, null, false);
                case FittingViewType.AcousticOptionsHighPower:
                    return new AcousticOptionsDirector(wpfDialog, true, null, false);
                case FittingViewType.MidNeckLoopSettings:
                    return new AcousticOptionsDirector(wpfDialog, true, null, true);
                case FittingViewType.ReceiverChange:
                    // The three receiver-change types share one director with flag pairs
                    // true/false, false/false and true/true.
                    return new ReceiverChangeDirector(wpfDialog, true,false);
                case FittingViewType.ReceiverChangeHighPower:
                    return new ReceiverChangeDirector(wpfDialog, false, false);
                case FittingViewType.ReceiverChangeDLTD:
                    return new ReceiverChangeDirector(wpfDialog, true, true);
                case FittingViewType.DAISettings:
                    return new DAISettingsDirector(wpfDialog);
                case FittingViewType.DeviceAccessSettings:
                    return new DeviceAccessSettingsDirector(wpfDialog);
                case FittingViewType.WirelessSettingConflictResolution:
                    return new WirelessSettingConflictResolutionDirector(wpfDialog);
                case FittingViewType.IndicatorConflictResolution:
                    return new IndicatorConflictResolutionDirector(wpfDialog);
                case FittingViewType.NoiseMgr:
                    wpfDialog.RequiresForceClose = false;
                    return new SubjectiveSpacePanelDirector(wpfDialog, FittingViewType.NoiseMgr);
                case FittingViewType.SwapFit:
                    return new SwapFitDirector(wpfDialog);
                case FittingViewType.ExperienceManager:
                    return new ExperienceManagerDirector(wpfDialog);
                case FittingViewType.HearingAidLockCode:
                    return new HearingAidLockCodeDirector(wpfDialog);
                case FittingViewType.FitSoundSpace:
                    return new SubjectiveSpacePanelDirector(wpfDialog, FittingViewType.FitSoundSpace);
                case FittingViewType.FittingFormulaConflictResolution:
                    return new FittingFormulaConflictResolutionDirector(wpfDialog);
                case FittingViewType.FittingSummaryComments:
                    return new FittingSummaryCommentsDirector(wpfDialog);
                case FittingViewType.SoundEnhancementDetails:
                    return new SoundEnhancementDetailsDirector(wpfDialog);
                case FittingViewType.AcousticAnalyzerComfortDetails:
                    // If either side supports SoundManager the SoundManager comfort director is
                    // used, otherwise the acoustic analyzer one; the cast gives both branches of
                    // the conditional a common type.
                    return LeftOrRightSupportAudiologyFeature(wpfDialog.Controller, AudiologyFeature.SoundManager) ? (AcousticAnalyzerDetailsDirector) 
                        new SoundManagerComfortDetailsDirector(wpfDialog) : new AcousticAnalyzerComfortDetailsDirector(wpfDialog);
                case FittingViewType.AcousticAnalyzerMusicDetails:
                    return new AcousticAnalyzerMusicDetailsDirector(wpfDialog);
                case FittingViewType.AcousticAnalyzerDirectionalityDetails:
                    return new AcousticAnalyzerDirectionalityDetailsDirector(wpfDialog, LeftOrRightSupportAudiologyFeature(wpfDialog.Controller,AudiologyFeature.SoundManager));
                case FittingViewType.AutoFit:
                    // AutoFit and UpdatePerf always use Adult; AutoChild and UpdatePerfChild pass
                    // the model's group with an extra true argument; AutoInfant and AutoHW replace
                    // Adult with Child, so a model group of Adult becomes Child and any other
                    // group passes through. The third argument is true for UpdatePerf,
                    // UpdatePerfChild and AutoHW.
                    return new AutoFitDialogDirector(wpfDialog, PediatricGroup.Adult, false);
                case FittingViewType.AutoChild:
                    return new AutoFitDialogDirector(wpfDialog, Model.PediatricGroup, false, true);
                case FittingViewType.AutoInfant:
                    return new AutoFitDialogDirector(wpfDialog, Model.PediatricGroup == PediatricGroup.Adult ? PediatricGroup.Child : Model.PediatricGroup, false);
                case FittingViewType.UpdatePerf:
                    return new AutoFitDialogDirector(wpfDialog, PediatricGroup.Adult, true);
                case FittingViewType.UpdatePerfChild:
                    return new AutoFitDialogDirector(wpfDialog, Model.PediatricGroup, true, true);
                case FittingViewType.AutoHW:
                    return new AutoFitDialogDirector(wpfDialog, Model.PediatricGroup == PediatricGroup.Adult ? PediatricGroup.Child : Model.PediatricGroup, true);
                case FittingViewType.SelfDiagnosis:
                    return new SelfCheckDirector(wpfDialog);
                case FittingViewType.InitialExperienceManager:
                    return new InitialExperienceManagerDirector(wpfDialog);
                case FittingViewType.DSLIOOptions:
                        return new DSLIOOptionsDirector(wpfDialog);
                    
                // The three Bluetooth types share one director, which receives the view type and
                // whether either side supports CompanionImplant.
                case FittingViewType.IroBluetoothPairing:
                case FittingViewType.BluetoothPhoneAdapter:
                case FittingViewType.BluetoothCompanionImplantSettings:
                    return new ParisBluetoothPairingInstructionsDirector(wpfDialog, viewType,LeftOrRightSupportAudiologyFeature(wpfDialog.Controller,AudiologyFeature.CompanionImplant));
                case FittingViewType.AutoRealEarMeasurement:
                    return new AutoRealEarDirector(wpfDialog);
                case FittingViewType.TinnitusFittingWizard:
                    return new TinnitusFittingWizardDirector(wpfDialog);
                case FittingViewType.MidFrequencyManagementSettings:
                    return new MidFrequencyManagementSettingsDirector(wpfDialog);
                default:
                    throw new ArgumentException("Unable to create fitting dialog director for view type " + viewType.ToString());
            }
        }
        /// <summary>
        /// The null-conditional chain yields null when the controller, an instrument wrapper or its
        /// instrument is missing, and null compared with true is false, so that side counts as
        /// unsupported; the result is true if either side supports the feature.
        /// </summary>
        private bool LeftOrRightSupportAudiologyFeature(InspireFittingController inspireFittingController, AudiologyFeature audiologyFeature)
        {
            return (inspireFittingController?.LeftInstrument?.Instrument?.Definition.SupportsAudiologyFeature(audiologyFeature) == true) ||
                inspireFittingController?.RightInstrument?.Instrument?.Definition.SupportsAudiologyFeature(audiologyFeature) == true;
        }
        #endregion

        public override void Dispose()
        {
            // Disposes the dialog only if it was created and is not already disposed, then clears
            // the field so a later Dialog read builds a new one; the base call then marks this
            // view disposed.
            if (_Dialog != null && !_Dialog.IsDisposed)
            {
                _Dialog.Dispose();
                _Dialog = null;
            }

            base.Dispose();
        }

        #endregion
    }
}
