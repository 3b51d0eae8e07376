/*
 * Hosts the set-to-ship settings view in a fitting dialog. The constructor builds a nested
 * services provider that reaches the controller's communication services and the fitting data
 * manager's set-to-ship manager, registers it in a data-context provider over the fitting state,
 * and hands both to the view model bound to the panel. Show wires the view model's cancel event
 * and places the panel in the dialog, Hide unwires and deactivates it, and a cancel request posts
 * a UI reset and force-closes the dialog.
 */
using System.ComponentModel.Composition;
using System.Globalization;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.ShippedSettings;
using Zenrovio.Inspire.Main.Dialogs;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    internal class SetToShipSettingsDirector : FittingDirector
    {
        /// <summary>
        /// Handles launching the set to ship settings view
        /// </summary>
        #region Constructors and Finalizer


        public SetToShipSettingsDirector(WPFFittingDialog parentDialog) : base(parentDialog)
        {
            parentDialog.Title = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.SetToShipSettings_SetToShip));

            // The Uid gives the dialog an identifier that does not change with the translated
            // title.
            parentDialog.Uid = "ClearSettingsAndResetDeviceDialog";

            // Setup the views
            SetToShipSettingsServices = new SetToShipSettingsServicesProvider(this.Controller);

            DataContextServiceProvider dataContextProvider = new DataContextServiceProvider(State);
            // The data-context provider exposes the same services instance the view model
            // receives, so anything resolving ISetToShipSettingsServicesProvider from it shares
            // that instance.
            dataContextProvider.AddService<ISetToShipSettingsServicesProvider>(SetToShipSettingsServices);

            // Width is fixed at 700 while a NaN height lets WPF size the panel's height to its
            // content.
            HostPanel = new SetToShipSettingsPanel() {Width = 700, Height = double.NaN};

            //Setup the ViewModel and related sub-ViewModels
            this.SetToShipSettingsViewModel = new SetToShipSettingsViewModel(SetToShipSettingsServices,
                                                                             dataContextProvider);

            // The DataContext is set here and set again on each Show, because Hide clears it.
            this.HostPanel.DataContext = this.SetToShipSettingsViewModel;

            // Runs once, after the view model and panel are ready, unlike directors that
            // initialize on first show.
            InitializeDirector();

        }
        #endregion

        #region Properties

        /// <summary>
        /// The SetToShipSettingsViewModel this director manages
        /// </summary>
        protected SetToShipSettingsViewModel SetToShipSettingsViewModel { get; private set; }

        /// <summary>
        /// The host Panel that is the root view of this director
        /// </summary>
        private SetToShipSettingsPanel HostPanel { get; set; }

        private IFeatureCommandExecutor SetToShipSettingsCommandExecutor
        {
            get { return Controller.Model.FittingDataManager.SetToShipSettingsManager.SetToShipSettingsCommandManager; }
        }

        /// <summary>
        /// The Export attribute lets MEF composition take this services provider from the director
        /// as an exported part.
        /// </summary>
        [Export]
        public SetToShipSettingsServicesProvider SetToShipSettingsServices { get; private set; }
        #endregion

        #region ViewController Membership

        /// <summary>
        /// Show the view
        /// </summary>
        public override void Show()
        {
            // The guard stops a repeated Show from adding the cancel handler twice; base.Show runs
            // either way.
            if (!IsShowing)
            {
                this.SetToShipSettingsViewModel.CancelCommandExecuted += SetToShipSettingsViewModel_CancelCommandExecuted;
                this.SetToShipSettingsViewModel.IsActive = true;

                this.HostPanel.DataContext = this.SetToShipSettingsViewModel;
                ((Dialogs.WPFFittingDialog)this.Dialog).Content = this.HostPanel;
            }
            base.Show();
        }

        /// <summary>
        /// Hide the view.
        /// </summary>
        public override void Hide()
        {
            // The handler is removed before the view model is unbound and made inactive, so a late
            // cancel cannot reach this director.
            this.SetToShipSettingsViewModel.CancelCommandExecuted -= SetToShipSettingsViewModel_CancelCommandExecuted;
            this.HostPanel.DataContext = null;

            this.SetToShipSettingsViewModel.IsActive = false;

            base.Hide();
        }

        #endregion

        #region Event Handlers



        /// <summary>
        /// The UI reset is posted through the application's BeginInvoke rather than called
        /// directly, and it is posted whether or not a dialog is present.
        /// </summary>
        private void SetToShipSettingsViewModel_CancelCommandExecuted(object sender, CloseCommandEventArgs e)
        {
                //Reset UI after set to ship
                AppController.Instance.BeginInvoke.BeginInvoke(new System.Action(AppController.Instance.ResetAfterIdentityChange));
        	

            // Dialog is checked for null because the reset above does not depend on it.
            if (Dialog != null)
            {
                // close the window.
                Dialog.ForceClose();
            }

        }
        #endregion
        /// <summary>
        /// Exposes interface to provide services needed by the SetToShipSettings view model.
        /// </summary>
        internal class SetToShipSettingsServicesProvider : ISetToShipSettingsServicesProvider
        {
            private readonly InspireFittingController _Controller;

            public SetToShipSettingsServicesProvider(InspireFittingController controller)
            {
                // Only the controller is held; every member below resolves its result through it
                // at the time of the call.
                _Controller = controller;
            }

            #region ISetToShipSettingsServicesProvider Members

            public bool IsWireless
            {
                // Each read asks the programmer services again, so nothing is cached between
                // reads.
                get { return _Controller.CommServices.GetInterface<IProgrammerServices>().IsProgrammerWireless(); }
            }

            public ISideConnectionServices GetSideConnectionService(Side side)
            {
                // Returns the connection services for the requested side from the controller's
                // communication services.
                return _Controller.CommServices.GetSideInterface<ISideConnectionServices>(side);
            }

            public IFeatureCommandExecutor SetToShipSettingsCommandExecutor
            {
                // Chains through SetToShipSettingsManager and FittingDataManager below, so it
                // follows whatever manager the controller's model holds at that moment.
                get { return SetToShipSettingsManager.SetToShipSettingsCommandManager; }
            }

            public SetToShipSettingsManager SetToShipSettingsManager
            {
                get { return FittingDataManager.SetToShipSettingsManager; }
            }

            private FittingDataManager FittingDataManager
            {
                // Read from _Controller.Model on every access instead of being stored in the
                // constructor.
                get { return _Controller.Model.FittingDataManager; }
            }

            #endregion

        }
    }
}
