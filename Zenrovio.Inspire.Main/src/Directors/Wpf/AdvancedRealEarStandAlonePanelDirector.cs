/*
 * Hosts the advanced real-ear graphs in a standalone WPF fitting dialog. The constructor creates
 * one services provider and shares it through a child MEF container, the view model and the graph
 * director, then puts the director's two graph hosts into the view. Show does its setup only when
 * not already showing: it shows the graphs, subscribes to close and error events, activates a
 * SideReverter, mutes instruments that report Smartfit support for RealEarSpeech and puts the
 * panel into the dialog. Hide undoes this and restores the saved mute states; Dispose detaches the
 * hosts before the graph director disposes them.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Dialogs;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    internal class AdvancedRealEarStandAlonePanelDirector : FittingDirector
        {
        #region Fields

        private CompositionContainer _Container;
        private SideReverter _SideReverter;
        private AdvancedRealEarGraphDirector _GraphDirector;
        private readonly AdvancedRealEarServicesProvider _AdvancedRealEarServicesProvider;
        private Dictionary<Side, bool> _MuteStateToRestore = new Dictionary<Side, bool>(2);

        #endregion

        #region CONSTRUCTOR

        public AdvancedRealEarStandAlonePanelDirector(WPFFittingDialog parentDialog)
            : base(parentDialog)
            {
            parentDialog.Title = UITranslator.GetString(InspireStringKeys.CloudTools_AREAcoustics);

            _AdvancedRealEarServicesProvider = new AdvancedRealEarServicesProvider(Controller);

            HostPanel = new AdvancedRealEarStandAloneView { Width = 776, Height = 553 };

            DataContextServiceProvider advancedRealEarStandAloneContextProvider = new DataContextServiceProvider(this.State);

            _Container = parentDialog.Controller.CreateFittingChildContainer(advancedRealEarStandAloneContextProvider);
            // The instance created above is registered in the child container, so parts composed
            // there get the same provider as the view model and the graph director.
            AttributedModelServices.ComposeExportedValue<IAdvancedRealEarServicesProvider>(this._Container, this._AdvancedRealEarServicesProvider);
            AdvancedRealEarViewModel = new AdvancedRealEarViewModel(AdvancedRealEarViewModel.AdvancedRealEarContainerType.StandAlone,
                this._AdvancedRealEarServicesProvider, advancedRealEarStandAloneContextProvider, advancedRealEarStandAloneContextProvider);

            HostPanel.DataContext = AdvancedRealEarViewModel;
            HostPanel.Loaded += HostPanel_Loaded;

            // Built after the view model because its constructor reads FeatureSupportedSide and
            // AREContainerType while it creates the decorators.
            this._GraphDirector = new AdvancedRealEarGraphDirector(Controller, AdvancedRealEarViewModel, this._AdvancedRealEarServicesProvider);
            HostPanel.RightGraphHost = this._GraphDirector.GetGraphHost(Side.Right);
            HostPanel.LeftGraphHost = this._GraphDirector.GetGraphHost(Side.Left);

            // Called last, after HostPanel and the graph hosts are in place.
            this.InitializeDirector();
            }

        void HostPanel_Loaded(object sender, RoutedEventArgs e)
            {
            // Runs on every Loaded event of the panel, which in WPF can fire again if the panel is
            // loaded again.
            WPFUtilities.DisableHardwareAcceleration(this.HostPanel);
            }

        public override void Dispose()
            {
            // The view lets go of both hosts before the graph director disposes them, and the
            // container is disposed after the director.
            HostPanel.RightGraphHost = null;
            HostPanel.LeftGraphHost = null;

            _GraphDirector.Dispose();
            _GraphDirector = null;

            _Container.Dispose();
            base.Dispose();
            }

        protected AdvancedRealEarViewModel AdvancedRealEarViewModel { get; private set; }
        private AdvancedRealEarStandAloneView HostPanel { get; set; }

        private IFeatureCommandExecutor AdvancedRealEarCommandExecutor
            {
            get
                {
                return Controller.Model.FittingDataManager.AdvancedRealEarMeasurementManager.AdvancedRealEarCommandExecutor;
                }
            }

        #endregion

        #region DIRECTOR METHODS

        public override void Show()
            {
            // A repeated Show skips this setup, which would otherwise subscribe the handlers twice
            // and add the same mute keys again, but still calls base.Show.
            if (!IsShowing)
                {
                _GraphDirector.Show();

                AdvancedRealEarViewModel.CloseCommandExecuted += AdvancedRealEarStandAlonePanelDirector_CloseCommandExecuted;
                AdvancedRealEarCommandExecutor.UnexpectedExceptionEaten += AdvancedRealEarMeasurementManager_UnexpectedExceptionEaten;

                this._SideReverter = new SideReverter(this.AdvancedRealEarViewModel);
                this._SideReverter.ActivateViewModel();

                // Mute the matching instruments and remember their mute state to restore it in Hide()
                foreach (Side side in new SideHelper(this.State.SupportedSide).SingleSideIterator)
                    {
                    var instrument = this.State.FittingDataManager.GetInstrument(side);
                    // Only sides that report Smartfit support for RealEarSpeech are muted and
                    // recorded; other sides keep their state and are not touched by Hide.
                    if (instrument.RemSideManager.GetSupportedStatus(Hia.Audiology.Definition.AudiologyFeature.RealEarSpeech)
                        == RemSideManager.SupportedStatuses.Smartfit)
                        {
                        var muteManager = instrument.MuteSideManager;
                        // Add throws if a side is already present. Hide empties this dictionary
                        // after restoring, so each Show starts with no side listed.
                        this._MuteStateToRestore.Add(side, muteManager.InstrumentMuted);
                        muteManager.SetMuteState(true);
                        }
                    }
                ((WPFFittingDialog)Dialog).Content = HostPanel;
                }
            
            base.Show();
            }

        public override void Hide()
            {
            AdvancedRealEarViewModel.CloseCommandExecuted -= AdvancedRealEarStandAlonePanelDirector_CloseCommandExecuted;
            AdvancedRealEarCommandExecutor.UnexpectedExceptionEaten -= AdvancedRealEarMeasurementManager_UnexpectedExceptionEaten;

            // Restore the mute state of the instrument(s) if we muted it in Show()
            foreach (var keyValue in this._MuteStateToRestore)
                {
                // Restores the recorded value rather than unmuting; example: an instrument already
                // muted before Show stays muted after Hide.
                this.State.FittingDataManager.GetInstrument(keyValue.Key).MuteSideManager.SetMuteState(keyValue.Value);
                }
            this._MuteStateToRestore.Clear();
            
            // The graph director puts the saved memory back before the SideReverter reverts the
            // side.
            this._GraphDirector.Hide();
            this._SideReverter.RevertSideAndDeactivateViewModel();
            base.Hide();
            }
        #endregion

        private void AdvancedRealEarStandAlonePanelDirector_CloseCommandExecuted(object sender, System.EventArgs e)
            {
            // Closes the dialog only when one is attached.
            if (Dialog != null)
                Dialog.ForceClose();
            }
        #region Error handling

        void AdvancedRealEarMeasurementManager_UnexpectedExceptionEaten(object sender, UnexpectedExceptionEatenEventArgs e)
            {
            string logMessage = string.Empty;
            // A null argument still yields a message, translated for a null exception.
            if (e != null)
                logMessage = AdvancedRealEarExceptionHandler.GetTranslatedErrorMessage(e.Exception);
            else
                logMessage = AdvancedRealEarExceptionHandler.GetTranslatedErrorMessage(null);
            // An error box is shown for each exception the executor reports.
            SimpleCustomWpfMessageBox.Show(
                        logMessage,
                        UITranslator.GetString(InspireStringKeys.InspireGlobal_Mode_AdvancedRealEar),
                        MessageBoxButtons.OK,
                        CustomMessageBoxIcon.Error);
            }

        #endregion
        }
    }
