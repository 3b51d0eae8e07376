/*
 * Shows the user-controls settings view in a fitting dialog, wrapped in a scroll viewer and sized
 * to fit the primary screen. Each activation creates a new child composition container and takes
 * the view model and data-context provider from it, adding a legacy configuration view model when
 * neither instrument supports the audioframe configuration setting. A binaural instrument change
 * accepts pending edits and rebuilds the view model. Closing either records whether an
 * environment-change conflict was accepted, or logs a first-run response and sets a prompt flag
 * for the side the view model reports.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.UserControls;
using Zenrovio.Inspire.Main.Dialogs;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy;
using DualMonauralVolumeControlViewModel = Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy.DualMonauralVolumeControlViewModel;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    public class UserControlsDialogDirector : FittingDirector
    {
        #region Fields
        private CompositionContainer _Container;
        private FittingViewType _fittingViewType;
        private readonly bool _supportsTinnitus;

        #endregion

        #region Constructors and Finalizer
        /// <summary>
        /// C-tor
        /// </summary>
        /// <param name="parentDialog"></param>
        /// <param name="type"></param>
        /// <param name="supportsTinnitus"></param>
        public UserControlsDialogDirector(WPFFittingDialog parentDialog, FittingViewType type, bool supportsTinnitus)
            : base(parentDialog)
        {
            _supportsTinnitus = supportsTinnitus;
            _fittingViewType = type;

            // Configure the Dialog
            parentDialog.Title = UITranslator.GetString(InspireStringKeys.UserControlsTask_Name_show);
            ((DependencyObject) parentDialog).SetValue(AutomationProperties.AutomationIdProperty, "UserControlsDialog");

            // Setup the views
            _Container = _Controller.CreateFittingChildContainer();
            // This first container supplies only the view; each ActivateViewModel assigns a new
            // container to _Container for the view model.
            UserControlsView userControlsView = _Container.GetExportedValue<UserControlsView>();

            // The vertical bar appears only when needed, so a height capped below the view's
            // height still reaches every control.
            ScrollViewer scrollViewer = new ScrollViewer();
            scrollViewer.Content = userControlsView;
            scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;


            UserControl dialogContents = new UserControl();
            dialogContents.Content = scrollViewer;


            // A fixed view height gives the Math.Min below a concrete value to compare against the
            // screen.
            userControlsView.Height = 665;
            HostPanel = dialogContents;

            // Set the Size for the dialog (important asthe window can get long because of the # of controls')
            HostPanel.Width = 850;
            // Example: on a 900-pixel primary screen the cap is 800, so the panel keeps 665; on a
            // 700-pixel screen it drops to 600 and the scroll viewer takes up the rest.
            HostPanel.Height = Math.Min(userControlsView.Height, SystemParameters.PrimaryScreenHeight - 100);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Return the ViewModel as a UserControlsViewModel
        /// </summary>
        protected UserControlsViewModel UserControlSettingsViewModel { get; private set; }
        /// <summary>
        /// The host Panel that is the root view of this director
        /// </summary>
        private UserControl HostPanel { get; set; }

        private DataContextServiceProvider ServiceProvider { get; set; }

        #endregion

        #region ViewController Membership

        /// <summary>
        /// Show the view
        /// </summary>
        public override void Show()
        {
            // Content and the instrument-change handler are attached before activation, and only
            // on the first Show, so the handler is never added twice.
            if (!IsShowing)
            {
                ((Dialogs.WPFFittingDialog)Dialog).Content = HostPanel;

                State.FittingDataManager.BinauralInstrumentChanged += FittingDataManager_BinauralInstrumentChanged;

                ActivateViewModel();
            }
            base.Show();
        }

        /// <summary>
        /// Hide the view.
        /// </summary>
        public override void Hide()
        {
            // Unsubscribing first keeps an instrument change from rebuilding a view model that is
            // being deactivated.
            State.FittingDataManager.BinauralInstrumentChanged -= FittingDataManager_BinauralInstrumentChanged;
            DeactivateViewModel();
            base.Hide();
        }

        public override void Dispose()
        {
            // Disposes only the container currently held, which is the one from the most recent
            // activation.
            _Container?.Dispose();

            base.Dispose();
        }
        #endregion

        #region Event Handlers

        protected void FittingDataManager_BinauralInstrumentChanged(object sender, EventArgs e)
        {
            // Pending edits are accepted on the old view model before it is torn down; the rebuild
            // then makes a new container and view model for the changed instruments.
            UserControlSettingsViewModel.AcceptChanges();

            DeactivateViewModel();
            ActivateViewModel();
        }

        #endregion
        #region ViewModel Membership

        private void ActivateViewModel()
        {
            _Container = _Controller.CreateFittingChildContainer();

            // Parts composed from this container that import the ShowSelfCheckAdjustment contract
            // receive false.
            AttributedModelServices.ComposeExportedValue(_Container, "ShowSelfCheckAdjustment", false);

            UserControlSettingsViewModel = _Container.GetExportedValue<UserControlsViewModel>();
            // The incompatibility result is computed and pushed into both the view model and its
            // configuration view model.
            UserControlSettingsViewModel.CircuitsAreIncompatible = AreCircuitsIncompatible();
            UserControlSettingsViewModel.ConfigurationViewModel.CircuitsAreIncompatible = AreCircuitsIncompatible();

            // The legacy dual monaural volume control view model is added only when neither side
            // supports the audioframe configuration setting.
            if (!DoesEitherSideSupportFeature(AudiologyFeature.AudioframeConfigurationSetting))
            {
                DualMonauralVolumeControlViewModel dualMonauralVolumeControlViewModel = _Container.GetExportedValue<DualMonauralVolumeControlViewModel>();
                UserControlSettingsViewModel.CreateLegacyConfigurationViewModel(dualMonauralVolumeControlViewModel);
            }

            // The data-context provider comes from the same new container, so it matches this view
            // model.
            ServiceProvider = _Container.GetExportedValue<DataContextServiceProvider>();

            UserControlSettingsViewModel.CloseCommandExecuted += PushButtonSettingsViewModel_CloseCommandExecuted;
            UserControlSettingsViewModel.IsActive = true;

            HostPanel.DataContext = UserControlSettingsViewModel;
            // Printing is attached to the configuration view model on every activation, since each
            // one is new.
            UserControlSettingsViewModel.ConfigurationViewModel.PrintCommand = new DelegateCommand(ExecutePrint);
        }

        private bool AreCircuitsIncompatible()
        {
            // Returns false when the state's supported side is Binaural and both definitions
            // support the audioframe configuration setting; otherwise the state's
            // BinauralCircuitsIncompatible flag decides. Example: binaural with only the left
            // supporting it returns BinauralCircuitsIncompatible.
            if (State.SupportedSide == Side.Binaural &&
                State.LeftFittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature
                    .AudioframeConfigurationSetting) &&
                State.RightFittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature
                    .AudioframeConfigurationSetting))
            {
                return false;
            }

            return State.BinauralCircuitsIncompatible;
        }

        private void DeactivateViewModel()
        {
            UserControlSettingsViewModel.CloseCommandExecuted -= PushButtonSettingsViewModel_CloseCommandExecuted;

            HostPanel.DataContext = null;
            UserControlSettingsViewModel.IsActive = false;
        }

        private void PushButtonSettingsViewModel_CloseCommandExecuted(object sender, CloseCommandEventArgs e)
        {
            // Stays None during an environment-change check, so the prompt flag below is only set
            // on the ordinary close path.
            Side featureSupportedSide = Side.None;

            if (Controller.EnvironmentChangeObserver.IsCheckEnvironmentChangeInProgress)
            {
                // A close that was not canceled counts as accepting the cap switch conflict.
                Controller.EnvironmentChangeObserver.WasLastCapSwitchConflictAccepted = !e.IsCanceled;
            }
            else
            {
                DataTrackingDialogResponse(e);
                featureSupportedSide = UserControlSettingsViewModel.FeatureSupportedSide;
            }

            if (Dialog != null)
            {
                // Close the window
                Dialog.ForceClose();
            }

            // The dialog is closed before the prompt flag is written for the side the view model
            // reported.
            if (featureSupportedSide != Side.None)
            {
                State.FittingDataManager.SetTouchMemoryAndVolumeControlConfigurationPromptFlag(featureSupportedSide);
            }
        }

        private bool DoesEitherSideSupportFeature(AudiologyFeature audiologyFeature)
        {
            // A side whose instrument is null is skipped rather than counted; one supporting side
            // is enough for true.
            if ((this._Controller.LeftInstrument.Instrument != null && this._Controller.LeftInstrument.Instrument.Definition.SupportsAudiologyFeature(audiologyFeature))
                || (this._Controller.RightInstrument.Instrument != null && this._Controller.RightInstrument.Instrument.Definition.SupportsAudiologyFeature(audiologyFeature)))
            {
                return true;
            }
            return false;
        }

        private void DataTrackingDialogResponse(CloseCommandEventArgs e)
        {
            var currentSide = _State.CurrentSide;
            if (_State.CurrentSide == Side.Binaural)
            {
                // In binaural mode the left instrument stands for both sides when deciding whether
                // to log.
                currentSide = Side.Left;
            }

            FittingInstrument selectedInstrument = _State.FittingDataManager.GetInstrument(currentSide);
            IFittingMdaV1 currentFittingMda = (IFittingMdaV1) selectedInstrument.Instrument.FittingMDA;

            // Logs only for instruments whose source is a device and whose touch-memory and
            // volume-control prompt has not occurred; the response is Cancel for a canceled close,
            // otherwise OK.
            if (selectedInstrument.Source == FittingInstrumentSource.Device
                && currentFittingMda.TouchMemoryAndVolumeControlConfigurationPromptOccurred == false)
            {
                if (e.IsCanceled)
                {
                    TrackData.UserControlsFirstRunDialogResponse("Cancel");
                }
                else
                {
                    TrackData.UserControlsFirstRunDialogResponse("OK");
                }
            }
        }


        private void ExecutePrint(object paramater)
        {
            // The command parameter is ignored; each execution creates a new print menu item and
            // runs its action.
            MenuItem_Zenrovio_Print printService = new MenuItem_Zenrovio_Print();
            printService.Action();
        }
        #endregion

    }
}
