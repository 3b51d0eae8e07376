/*
 * Provides the common behaviour of the data logging panels; three concrete directors supply the
 * environmental detection, self-check and summary content. The constructor creates a child
 * composition container and exports a binaural-support flag into it. It fills this object's
 * imports, including those of derived classes, and only then asks the derived class for its
 * content panel. InitializeDirector decides, from the previously created compatible director,
 * whether the next Show must switch the fitting to binaural. Show and Hide mirror each other: they
 * toggle IsInDataLogging and activate or deactivate the host and content view models. They also
 * add or remove the host panel in InspireView. ShowCompletely first checks data log end dates and
 * may warn once.
 */
#region Module Namespaces

using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;
using Zenrovio.Inspire.Main.Dialogs;

#endregion

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Data Logging director class
    /// </summary>
    [InheritedExport()]
    public abstract class DataLoggingDirector : FittingDirector
    {
        #region Members

        /// <summary>
        /// Set by InitializeDirector and consumed by the next Show that finds the director not
        /// showing, so the binaural switch happens at most once per initialization.
        /// </summary>
        bool _IsSwitchToBinauralRequiredOnNextShow;
        CompositionContainer _Container;
        #endregion

        #region CTOR

        /// <summary>
        /// The steps must stay in this order: composition must populate HostViewModel and the
        /// derived imports before the DataContext and the content panel are assigned.
        /// </summary>
        public DataLoggingDirector(InspireFittingController controller)
            : base(controller)
        {
            IsInDataLogging = true;
            HostPanel = new DataLoggingHostView();         
    
            _Container = _Controller.CreateFittingChildContainer();
            // The value of the virtual property is read once, here. It is registered under the
            // same contract name as the property's Export attribute, so parts composed from this
            // container can import it.
            _Container.ComposeExportedValue("isBinauralFeatureSupportIdentical", IsBinauralFeatureSupportIdentical);
            // Fills the [Import] properties, including those declared on derived classes, which
            // CreateContentPanel reads next.
            _Container.SatisfyImportsOnce(this);
            HostPanel.DataContext = HostViewModel;
            // This virtual call runs before any derived constructor body. It works because the
            // derived imports were already filled by SatisfyImportsOnce.
            HostPanel.ContentPanel = CreateContentPanel();
            InitializeDirector();
        }

        #endregion

        #region Properties

        [Import]
        DataContextServiceProvider ServiceProvider { get; set; }

        [Import]
        protected DataLoggingHostViewModel HostViewModel { get; private set; }

        /// <summary>
        /// Data logging host panel
        /// </summary>
        DataLoggingHostView HostPanel { get; set; }

        /// <summary>
        /// Gets whether the binaural feature support is identical on both sides.
        /// </summary>
        [Export("isBinauralFeatureSupportIdentical")]
        public virtual bool IsBinauralFeatureSupportIdentical
        {
            get { return true; }
        }

        #endregion

        #region Methods
        public override void Dispose()
        {
            // The base is disposed first, and the child container afterwards.
            base.Dispose();
            _Container.Dispose();
        }

        public override FittingDirectorType FittingDirectorType
        {
            get { return FittingDirectorType.DataLoggingWpf; }
        }

        /// <summary>
        /// Initializes what this director needs.
        /// </summary>
        protected override void InitializeDirector()
        {
            // Guards against running the binaural check and the registration twice.
            if (Initialized == true)
            {
                return;
            }

            base.InitializeDirector();

            try
            {
                // The director created just before this one decides the side handling. The switch
                // is needed only when the previous one was not a data logging director, the model
                // supports binaural, and the current side is one ear. For example, coming from
                // another screen with Left selected on a binaural fitting sets the flag. Moving
                // between two data logging panels leaves the current side alone.
                Director director = Controller.GetMostRecentlyCreatedCompatibleDirector(this);
                if (!(director is DataLoggingDirector)
                    && Controller.Model.SupportedSide == Side.Binaural
                    && Controller.Model.CurrentSide != Side.Binaural)
                {
                    // CheckSeparateZeroBinauralSupport copied from DataLoggingHostViewModel BB121413
                    _IsSwitchToBinauralRequiredOnNextShow = true;
                }
                else
                {
                    _IsSwitchToBinauralRequiredOnNextShow = false;
                }
            }
            finally
            {
                // The finally block makes this director the most recent one even if the check
                // throws, so the next director compares against it.
                Controller.SetMostRecentlyCreatedCompatibleDirector(this);
            }
        }

        /// <summary>
        /// Shows the fitting panel
        /// </summary>
        public override void Show()
        {
            // Set on every call, even when the panel is already showing.
            IsInDataLogging = true;

            if (!IsShowing)
            {
                if (_IsSwitchToBinauralRequiredOnNextShow)
                {
                    Controller.Model.CurrentSide = Side.Binaural;
                    _IsSwitchToBinauralRequiredOnNextShow = false;
                }

                // BB65956 - select instrument for which cros is active for data log manipulation
                GenericPair<IAudiologyInstrument> pair = Controller.Model.GetGenericInstrumentPair();

                SideHelper sideHelper = new Hia.Audiology.SideHelper(Controller.Model.SupportedSide);

                // The first single side whose instrument is a CROS/BiCROS base becomes the current
                // side. This overrides a binaural switch made just above.
                foreach (Side side in sideHelper.SingleSideIterator)
                {
                    IAudiologyInstrument instrument = pair.GetValue(side);

                    if (instrument != null &&
                        instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Base)
                    {
                        Controller.Model.CurrentSide = side;
                        break;
                    }
                }

                HostViewModel.IsActive = true;

                // The content view model is activated only when it derives from
                // DataLoggingViewModelBase.
                if (HostPanel.ContentPanel.DataContext is DataLoggingViewModelBase)
                {
                    ((DataLoggingViewModelBase)HostPanel.ContentPanel.DataContext).Active = true;
                }

                // BB66179
                HostViewModel.SelectAllMemory();
            }

            // The host panel is added on every Show, whether or not it was already showing.
            InspireView.AddContent(HostPanel);

            base.Show();
        }

        /// <summary>
        /// Checks validity of end-dates of data-log statistics and displays a message-box if validity is somehow lost.
        /// </summary>
        public override void ShowCompletely()
        {
            bool dataLogDatesAreValid = true;

            // For a binaural fitting both sides are checked. For Left or Right, only that side is
            // checked.
            if (Controller.Model.CurrentSide == Side.Left || Controller.Model.CurrentSide == Side.Binaural)
            {
                if (State.LeftContext.FittingInstrument.DataLogSideManager.DataLog != null)
                {
                    // recalculate if the date is not valid
                    IDataLogV1 dataLog = (IDataLogV1)State.LeftContext.FittingInstrument.DataLogSideManager.DataLog;
                    // The && short-circuits. For example, if the left log stays invalid, the right
                    // log's DataLogDatesAreValid is not called, so its statistics are not
                    // recalculated.
                    dataLogDatesAreValid = dataLogDatesAreValid && DataLogDatesAreValid(dataLog);
                }
            }

            if (Controller.Model.CurrentSide == Side.Right || Controller.Model.CurrentSide == Side.Binaural)
            {
                if (State.RightContext.FittingInstrument.DataLogSideManager.DataLog != null)
                {
                    IDataLogV1 dataLog = (IDataLogV1)State.RightContext.FittingInstrument.DataLogSideManager.DataLog;
                    dataLogDatesAreValid = dataLogDatesAreValid && DataLogDatesAreValid(dataLog);
                }
            }

            // The warning appears only once per application instance, because the AppController
            // flag is set after the first showing.
            if (!dataLogDatesAreValid &&
                !AppController.Instance.ValidDatesWarningShown)
            {
                SimpleCustomWpfMessageBox.Show(
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.PLEASE_PERFORM_A_DEVICE_COMMUNICATION_DATA_WARNING),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.VALID_DATES_DATA),
                    MessageBoxButtons.OK,
                    CustomMessageBoxIcon.Warning);

                AppController.Instance.ValidDatesWarningShown = true;
            }

            // The panel is shown whether or not the dates were valid.
            Show();
        }

        /// <summary>
        /// Checks whether the end-date of the IDataLogV1 indicates validity.
        /// </summary>
        /// <param name="dataLog">IDataLogV1</param>
        /// <returns>True if valid, false if not</returns>
        private static bool DataLogDatesAreValid(IDataLogV1 dataLog)
        {
            // Statistics are recalculated only when the end date is invalid. The result is
            // whatever EndDateIsValid reports afterwards. A null log counts as invalid.
            if (dataLog != null)
            {
                if (!dataLog.EndDateIsValid)
                {
                    dataLog.RecalculateStatistics();
                }

                return dataLog.EndDateIsValid;
            }

            return false;
        }

        /// <summary>
        /// Hides the fitting panel
        /// </summary>
        public override void Hide()
        {
            // Reset binaural BB40375
            if (Controller.FittingModel.LeftFittingInstrument.Instrument != null &&
                Controller.FittingModel.LeftFittingInstrument.Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Unknown)
            {
                // The binaural side button gesture runs only when a left instrument exists and its
                // CROS/BiCROS type is known.
                Controller.Gesture_SelectBinauralSideButtonClicked();
            }

            IsInDataLogging = false;

            // The host panel is removed before the view models are deactivated, in the reverse
            // order of Show.
            InspireView.RemoveContent(HostPanel);

            HostViewModel.IsActive = false;

            if (HostPanel.ContentPanel.DataContext is DataLoggingViewModelBase)
            {
                ((DataLoggingViewModelBase)HostPanel.ContentPanel.DataContext).Active = false;
            }

            base.Hide();
        }

        /// <summary>
        /// Checks if the given fitting feature is availble in a data logging panel.
        /// </summary>
        /// <param name="feature">FittingFeature</param>
        /// <returns>True if the given fitting feature is availble, false if the feature is not availble.</returns>
        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            // Compressed data logs and both real ear measurement features are turned off in these
            // panels. Every other feature is decided by the base.
            if (feature == FittingFeatures.DataLogCompressed)
            {
                return false;
            }

            if (feature == FittingFeatures.RealEarMeasurement_DataLogging ||
                feature == FittingFeatures.RealEarMeasurement)
            {
                return false;
            }

            return base.IsFeatureAvailable(feature);
        }

        /// <summary>
        /// Called from the base constructor after imports are satisfied. The returned panel becomes
        /// HostPanel.ContentPanel, and its DataContext is what Show and Hide activate.
        /// </summary>
        protected abstract ContentControl CreateContentPanel();
        #endregion
    }

    /// <summary>
    /// Environmental detection panel director
    /// </summary>
    public class DataLoggingEnvironmentalDetectionPanelDirector : DataLoggingDirector
    {
        #region Imports

        [Import]
        public DataLoggingEnvironmentalDetectionView DataLoggingEnvironmentalDetectionView { get; set; }

        [Import]
        public DataLoggingEnvironmentalDetectionViewModel DataLoggingEnvironmentalDetectionViewModel { get; set; }

        #endregion

        #region CTOR

        public DataLoggingEnvironmentalDetectionPanelDirector(InspireFittingController controller)
            : base(controller)
        { }

        #endregion

        #region FittingDirector Methods

        protected override ContentControl CreateContentPanel()
        {
            // Both the view and its view model come from the imports filled in the base
            // constructor.
            var panel = DataLoggingEnvironmentalDetectionView;
            panel.DataContext = DataLoggingEnvironmentalDetectionViewModel;
            return panel;
        }

        #endregion
    }

    /// <summary>
    /// Selfcheck panel director
    /// </summary>
    public class DataLoggingSelfCheckPanelDirector : DataLoggingDirector
    {
        #region Imports

        [Import]
        public DataLoggingSelfCheckView DataLoggingSelfCheckView { get; set; }

        [Import]
        public DataLoggingSelfCheckViewModel DataLoggingSelfCheckViewModel { get; set; }

        #endregion

        #region CTOR

        public DataLoggingSelfCheckPanelDirector(InspireFittingController controller)
            : base(controller)
        { }

        #endregion

        #region FittingDirector Methods

        protected override ContentControl CreateContentPanel()
        {
            // Pairs the imported view with the imported view model; both are set by
            // SatisfyImportsOnce before this runs.
            DataLoggingSelfCheckView panel = DataLoggingSelfCheckView;
            panel.DataContext = DataLoggingSelfCheckViewModel;
            return panel;
        }

        #endregion
    }

    /// <summary>
    /// Summary panel director class
    /// </summary>
    public class DataLoggingSummaryPanelDirector : DataLoggingDirector
    {
        #region Imports

        [Import]
        public DataLoggingSummaryView DataLoggingSummaryView { get; set; }

        [Import]
        public DataLoggingSummaryViewModel DataLoggingSummaryViewModel { get; set; }

        #endregion

        #region CTOR

        public DataLoggingSummaryPanelDirector(InspireFittingController controller)
            : base(controller)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called when the content panel is unloaded.
        /// Deactivates the responder to the online volume sensor events.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="routedEventArgs">Event args</param>
        private void ContentPanelOnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // The handler unsubscribes itself first, so each subscription made in
            // CreateContentPanel runs once. Each side's volume measurement is deactivated only if
            // it exists.
            DataLoggingSummaryView.Unloaded -= ContentPanelOnUnloaded;

            if (DataLoggingSummaryViewModel.UserVolumeData.RightMeasurement != null)
            {
                DataLoggingSummaryViewModel.UserVolumeData.RightMeasurement.Deactivate();
            }

            if (DataLoggingSummaryViewModel.UserVolumeData.LeftMeasurement != null)
            {
                DataLoggingSummaryViewModel.UserVolumeData.LeftMeasurement.Deactivate();
            }
        }

        /// <summary>
        /// Inherited abstract method in DataLoggingDirector
        /// </summary>
        /// <returns>DataLoggingSummaryView</returns>
        protected override ContentControl CreateContentPanel()
        {
            DataLoggingSummaryView panel = DataLoggingSummaryView;
            // Hooks Unloaded so the online volume measurements stop when the summary view leaves
            // the visual tree.
            panel.Unloaded += ContentPanelOnUnloaded;
            panel.DataContext = DataLoggingSummaryViewModel;
            return panel;
        }
        #endregion

    }
}
