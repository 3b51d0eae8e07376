/*
 * Builds the choice of printable reports for a custom print dialog, picks one to be selected, and
 * runs Print or Print Preview for it through the print manager. The constructor creates the three
 * commands and then calls CreateReports, which builds six ReportViewModel entries in a fixed
 * order, each with its option list, two availability flags and a back-reference to this view
 * model. It then selects either the requested report or one derived from the active view and
 * fitting state. OnSelectedReportChanged refreshes SelectedReport and the Ok and Preview commands,
 * which can run only while a selected report is also enabled. Both actions log a tracking event
 * built from the selected report's options before printing.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AutoRealEar;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.CustomPrintDialog
{
    public class PrintViewModel : PropertyChangedViewModel
    {
        private readonly FittingController _controller;
        private readonly IWPFDialog _dialog;
        private readonly IPrintManager _printManager;

        private DelegateCommand _okCommannd;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _printPreviewCommand;

        /// <summary>
        /// A null defaultReport makes CreateReports derive the selection from the active view. The
        /// commands are created before CreateReports, so they already exist if selecting a report
        /// leads to OnSelectedReportChanged.
        /// </summary>
        public PrintViewModel(FittingController controller, IWPFDialog dialog, IPrintManager printManager, Report? defaultReport = null)
        {
            _controller = controller;
            _dialog = dialog;
            _printManager = printManager;

            OkCommand = new DelegateCommand(ExecuteOk, CanExecuteOk);
            CancelCommand = new DelegateCommand(ExecuteCancel);
            PrintPreviewCommand = new DelegateCommand(ExecutePrintPreview, CanExecutePrintPreview);

            CreateReports(defaultReport);
        }

        /// <summary>
        /// CreateReports replaces this whole list, so any earlier ReportViewModel instances are
        /// dropped.
        /// </summary>
        public IEnumerable<ReportViewModel> Reports { get; set; }

        /// <summary>
        /// Returns the first entry flagged IsSelected, or null when none is. The Ok and Preview
        /// commands are gated on a selected and enabled entry, so their handlers read it without a
        /// null check.
        /// </summary>
        public ReportViewModel SelectedReport => Reports.FirstOrDefault(r => r.IsSelected);

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is true when a current client supports the
        /// audiogram report, or when the active view is not the welcome view and is either the
        /// counseling tools view or isInFitting is true. For example, with no client, a non-welcome
        /// view and isInFitting false, the result is true only in counseling tools.
        /// </summary>
        public static bool SupportsAnyReport(bool isInFitting)
        {
            return (OfficeSystemRoot.Instance.HasCurrentClient && OfficeSystemRoot.Instance.SupportsAudiogramReport)
                   || !(AppController.Instance.ActiveView is IWelcomeView)
                    && (AppController.Instance.ActiveView.IsViewType(CounselingToolsViewType.CounselingToolsView)
                || isInFitting);
        }

        /// <summary>
        /// Outside a fitting this is false. Otherwise it is true when either side's instrument has
        /// the SoundPoint remote control feature, and a side with a null instrument counts as
        /// false. CreateDeviceGuide uses it to decide whether accessory options are built.
        /// </summary>
        public bool DeviceGuideSupportsOptionalAccessories
        {
            get
            {
                if (!_controller.IsInFitting)
                {
                    return false;
                }

                GenericPair<FittingInstrument> pair = new GenericPair<FittingInstrument>(_controller.Model.LeftFittingInstrument, _controller.Model.RightFittingInstrument);

                return pair.Either((fi, side) => 
                {
                    IAudiologyInstrument instrument = fi.Instrument;

                    if (instrument == null)
                    {
                        return false;
                    }

                    return instrument.Has(AudiologyFeature.SoundPointRemoteControl);
                });
            }
        }

        /// <summary>
        /// Raises the SelectedReport change and re-queries both gated commands, so the Ok and
        /// Preview buttons follow the current selection.
        /// </summary>
        internal void OnSelectedReportChanged()
        {
            RaisePropertyChanged(() => SelectedReport);
            OkCommand.FireCanExecuteChanged();
            PrintPreviewCommand.FireCanExecuteChanged();
        }

        /// <summary>
        /// Later checks overwrite earlier ones. Inside a fitting the priority is data log, then
        /// verification, then device guide, then hearing loss simulator. The else branch, with its
        /// null check, keeps a counseling-tools choice from being replaced by the audiogram report.
        /// If the chosen entry is disabled, the fitting report is used instead. For example, on the
        /// device guide view with an excluded product family, IsDeviceGuideEnabled gives false, so
        /// the fitting report is returned. First never fails here because CreateReports always
        /// builds all six types.
        /// </summary>
        private ReportViewModel GetDefaultReportOption()
        {
            var activeView = AppController.Instance.ActiveView;
            ReportViewModel reportOption = null;

            if (activeView.IsViewType(CounselingToolsViewType.CounselingToolsView))
            {
                reportOption = Reports.First(r => r.ReportType == Report.HearingLossSimulatorReport);
            }

            if (_controller.IsInFitting)
            {
                if (activeView.IsViewType(FittingViewType.AdjustDeviceGuideView))
                {
                    reportOption = Reports.First(r => r.ReportType == Report.DeviceGuide);
                }

                // This uses the same three-part condition as CreateVerification's enabled flag, so
                // the verification report is only picked when it can also be enabled.
                if (activeView.IsViewType(FittingViewType.AdjustVerificationView) && _controller.Model.FittingDataManager.RealTimeCaptureManager.AreAnyCapturedCurvesVisible(_controller.Model.CurrentSide) && _controller.Model.CurrentContext.IsCurrentMemoryEnabled)
                {
                    reportOption = Reports.First(r => r.ReportType == Report.VerificationReport);
                }

                if (ViewTypeIsDataLog(activeView))
                {
                    reportOption = Reports.First(r => r.ReportType == Report.DataLogReport);
                }
            }
            else if (reportOption == null && OfficeSystemRoot.Instance.HasCurrentClient && OfficeSystemRoot.Instance.SupportsAudiogramReport)
            {
                reportOption = Reports.First(r => r.ReportType == Report.AudiogramReport);
            }

            if (reportOption != null && reportOption.IsEnabled)
            {
                return reportOption;
            }

            return Reports.First(r => r.ReportType == Report.FittingReport);
        }

        /// <summary>
        /// isInFittingView depends only on the active view's type, whereas several builders also
        /// check _controller.IsInFitting. An explicit defaultReport must be one of the six types
        /// built here, because First throws InvalidOperationException otherwise. An explicit
        /// defaultReport is selected even if it is disabled, in which case Ok and Preview stay
        /// unavailable.
        /// </summary>
        public void CreateReports(Report? defaultReport)
        {
            bool isInFittingView = AppController.Instance.ActiveView is IFittingView;

            Reports = new List<ReportViewModel> { CreateFittingOffice(isInFittingView), CreateDeviceGuide(isInFittingView), CreateDataLog(isInFittingView), CreateVerification(isInFittingView), CreateHearingLoss(), CreateAudiogram() };
            
            if (defaultReport != null)
            {
                Reports.First(x => x.ReportType == defaultReport.Value).IsSelected = true;
            }
            else
            {
                GetDefaultReportOption().IsSelected = true;
            }
        }

        private ReportViewModel CreateAudiogram()
        {
            // The fourth argument takes the audiogram support flag and the fifth takes whether a
            // client is current, mirroring the first clause of SupportsAnyReport.
            return new ReportViewModel(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OutputTypeCustomAudiogram), null, string.Empty, OfficeSystemRoot.Instance.SupportsAudiogramReport, OfficeSystemRoot.Instance.HasCurrentClient, Report.AudiogramReport, this);
        }

        private ReportViewModel CreateHearingLoss()
        {
            // The fourth argument is fixed true, and the fifth comes from the counseling tools
            // controller two parents above the fitting controller.
            return new ReportViewModel(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OutputTypeCustomSimulatorReport), null, string.Empty, true, _controller.Parent.Parent.CounselingToolsController.CanCreateHearingLossSimulatorReport, Report.HearingLossSimulatorReport, this);
        }

        private ReportViewModel CreateVerification(bool isInFittingView)
        {
            // All three must hold: a fitting view, visible captured curves on the current side,
            // and an enabled current memory.
            bool enabled = isInFittingView && _controller.Model.FittingDataManager.RealTimeCaptureManager.AreAnyCapturedCurvesVisible(_controller.Model.CurrentSide) && _controller.Model.CurrentContext.IsCurrentMemoryEnabled;
            // bool.Parse accepts only "True" or "False" (case-insensitive, surrounding whitespace
            // allowed) and throws FormatException for any other theme string.
            return new ReportViewModel(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OutputTypeCustomVerification), null, string.Empty, bool.Parse(StringThemeManager.GetString(ThemeString.SupportsVerificationReport)), enabled, Report.VerificationReport, this);
        }

        /// <summary>
        /// Public and static so the fitting report's options can be built from any controller. The
        /// notes option's second flag is true only when the fitting comments contain non-whitespace
        /// text.
        /// </summary>
        public static List<ReportOption> GetFittingOfficeReportOptions(FittingController controller)
        {
            var options = new List<ReportOption>
            {
                new ReportOption(UITranslator.GetString(InspireStringEnums.InspireStringKeys.SectionCustomerNotes), true, !string.IsNullOrWhiteSpace(controller.Model.FittingComments), false, "Include fitting comments"),
                new ReportOption(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OptionOutputTypeCustomNumericData), true, true, false, "Include numeric info"),
                new ReportOption(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OptionOutputTypeCustomGraphicalData), true, true, false, "Include graphs")
            };

            // The feature must be supported by the model, and either the office root supports it
            // or the user preference to scan the network is set.
            bool supportsAutoREM =
                controller.Model.SupportsFeature(FittingFeatures.AutoRealEarMeasurement) &&
                (OfficeSystemManager.CurrentRoot.SupportsAutoRealEar ||
                 new AutoRealEarAccessUserPreferencesFacade().ScanNetworkForVerifits);

            // Becomes true as soon as any iterated side has an instrument in auto-active mode and
            // both of its saved graph images exist. The loop stops at the first match. A null data
            // manager makes the comparison false.
            bool includeAutoREMTargetMatchGraph = false;
            foreach (Side side in new SideHelper(controller.Model.CurrentSide).SingleSideIterator)
            {
                FittingInstrument fittingInstrument = controller.Model.GetFittingInstrument(side);
                bool isAutoRemActive = fittingInstrument.Instrument != null && fittingInstrument.AutoRealEarMeasurementDataManager?.GetRealEarMeasurementMode() == RealEarMode.AutoActive;
                bool measurementGraphAndLegendPngExist = AutoRealEarViewModel.DoesMeasurementGraphAndLegendPngExist(side);
                if (isAutoRemActive && measurementGraphAndLegendPngExist)
                {
                    includeAutoREMTargetMatchGraph = true;
                    break;
                }
            }

            // The fourth flag is true only when the feature is supported and a graph is available,
            // so the option starts checked only when it can actually be produced.
            options.Add(new ReportOption(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OptionOutputTypeCustomAutoRemTargetMatch), 
                supportsAutoREM, includeAutoREMTargetMatchGraph, supportsAutoREM && includeAutoREMTargetMatchGraph, "Include REM Target Match Graphs"));

            return options;
        }

        private ReportViewModel CreateFittingOffice(bool isInFittingView)
        {
            // The fifth argument is the fitting-view flag, so the fitting report is enabled only
            // from a fitting view.
            return new ReportViewModel(UITranslator.GetString(InspireStringEnums.InspireStringKeys.GeneralFittingOffice), GetFittingOfficeReportOptions(_controller), string.Empty, true, isInFittingView, Report.FittingReport, this);
        }

        private ReportViewModel CreateDeviceGuide(bool isInFittingView)
        {
            // Accessory options are added only inside a fitting whose instruments have the
            // SoundPoint feature, while tips and language are always considered.
            var options = new List<ReportOption>();
            if (_controller.IsInFitting)
            {
                var pair = new GenericPair<FittingInstrument>(_controller.Model.LeftFittingInstrument, _controller.Model.RightFittingInstrument);

                // Optional Accessories
                if (DeviceGuideSupportsOptionalAccessories)
                {
                    // load simulated data for non-data-connected instruments
                    if (pair.Either((fi, side) => fi.Source == FittingInstrumentSource.ChosenFromSimulation))
                    {
                        // Simulated pairing data is loaded before the pairing queries below, so a
                        // simulated instrument can report accessories. The loading happens on both
                        // sides once either side is simulated.
                        pair.ForEach(i => i.Instrument?.AccessoryPairingManager?.LoadSimulatedData());
                    }

                    bool hasMFA = pair.Either((fi, side) => fi.Instrument?.AccessoryPairingManager?.IsAccessoryPaired(StreamingAccessory.MultiFunctionRemote) == true);
                    bool hasRC = pair.Either((fi, side) => fi.Instrument?.AccessoryPairingManager?.IsRemoteControlPaired == true);
                    bool hasTVStream = pair.Either((fi, side) => fi.Instrument?.AccessoryPairingManager?.IsAccessoryPaired(StreamingAccessory.TVStreamer) == true);
                    bool hasMiniRemoteMic = pair.Either((fi, side) => fi.Instrument?.AccessoryPairingManager?.IsAccessoryPaired(StreamingAccessory.SimpleMic) == true);
                    bool hasNuance = pair.Either((fi, side) => fi.Instrument?.AccessoryPairingManager?.IsAccessoryPaired(StreamingAccessory.NuanceTableMic) == true);
                    bool isNuanceTableMicSupported = pair.Either((fi, side) => fi.Instrument?.AccessoryPairingManager?.IsNuanceTableMicSupported == true);
                    bool isMiniRemoteMicSupported = pair.Either((fi, side) => fi.Instrument?.AccessoryPairingManager?.IsMiniRemoteMicSupported == true);

                    // Both remote control options take hasRC as their fourth flag.
                    options.Add(new ReportOption(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OptionOutputTypeCustomAccessoryRemoteControl), true, true, hasRC, "Include remote control"));
                    options.Add(new ReportOption(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OptionOutputTypeCustomAccessoryRemoteControl2), true, true, hasRC, "Include remote control 2.0"));
                    options.Add(new ReportOption(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OptionOutputTypeCustomAccessoryTVStreamer), true, true, hasTVStream, "Include TV Streamer"));
                    options.Add(new ReportOption(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OptionOutputTypeCustomAccessoryMFA), true, true, hasMFA, "Include MFA"));
                    // The last argument is the opposite of the Nuance option's, so exactly one of
                    // the two microphone options gets true there.
                    options.Add(new ReportOption(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OptionOutputTypeCustomAccessoryMiniRemoteMic), isMiniRemoteMicSupported, true, hasMiniRemoteMic, "Include Mini Remote Mic", !isNuanceTableMicSupported));
                    options.Add(new ReportOption(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OptionOutputTypeCustomAccessoryNuance), isNuanceTableMicSupported, true, hasNuance, "Include Nuance", isNuanceTableMicSupported));
                }
            }

            // Tips for Success
            options.Add(new ReportOption(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OptionOutputTypeCustomDeviceGuideTipsForSuccess), true, true, true, "Include tips for success"));

            // The factory may return null, and in that case the report has no language option.
            ListReportOption<LanguageListItem> languageOption = DeviceGuideLanguageOptionFactory.BuildPrintLanguageReportOption();

            if (languageOption != null)
            {
                options.Add(languageOption);
            }

            return new ReportViewModel(UITranslator.GetString(InspireStringEnums.InspireStringKeys.GeneralDeviceGuide), options, string.Empty, true, IsDeviceGuideEnabled(isInFittingView), Report.DeviceGuide, this);
        }

        /// <summary>
        /// The data log report carries a single gain adaptation option with every flag set to true.
        /// </summary>
        private ReportViewModel CreateDataLog(bool isInFittingView)
        {
            var options = new List<ReportOption>
            {
                new ReportOption(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OptionOutputTypeCustomGainAdaptation), true, true, true, "Include Gain Adaptation data")
            };

            return new ReportViewModel(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OptionOutputTypeCustomDataLog), options, string.Empty, true, IsDataLogReportSupported(isInFittingView), Report.DataLogReport, this);
        }

        /// <summary>
        /// Returns true when at least one side with an instrument supports data logging, has
        /// logging enabled and has logged enough data. A null DataLogEnabled adjustment counts as
        /// enabled, as does position 1. A fitting view and model support for the data log feature
        /// are prerequisites.
        /// </summary>
        private bool IsDataLogReportSupported(bool isInFittingView)
        {
            if (!isInFittingView || !_controller.Model.SupportsFeature(FittingFeatures.DataLog))
            {
                return false;
            }

            var pair = new GenericPair<FittingInstrument>(_controller.Model.LeftFittingInstrument, _controller.Model.RightFittingInstrument);

            foreach (var fi in pair.Enumerate())
            {
                if (fi.Instrument == null)
                {
                    continue;
                }

                IInstrumentAdjustment datalogEnabled = fi.Instrument.Adjustments["DataLogEnabled"];

                bool isDatalogEnabled = datalogEnabled == null || datalogEnabled.Position == 1;

                if (fi.DataLogSideManager.IsDataLogSupported && isDatalogEnabled && ((IDataLogV1)fi.DataLogSideManager.DataLog).SufficientDataLogged())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false outside a fitting view, or when any present instrument belongs to one of
        /// the excluded product families. The third family is excluded only when its style is not
        /// LinkBte. If both instruments are null, the loop skips them and the result is true.
        /// </summary>
        private bool IsDeviceGuideEnabled(bool isInFittingView)
        {
            if (!isInFittingView)
            {
                return false;
            }

            var pair = new GenericPair<FittingInstrument>(_controller.Model.LeftFittingInstrument, _controller.Model.RightFittingInstrument);

            foreach (var fi in pair.Enumerate())
            {
                if (fi.Instrument == null)
                {
                    continue;
                }

                ProductFamily productFamily = fi.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily;

                if (productFamily.IsTopazOneProductFamily() || productFamily.IsTopazTwoProductFamily() || (productFamily.IsTopazThreeProductFamily() && fi.Instrument.Definition.AudiologyInstrumentConfig.Style != Style.LinkBte) || productFamily.IsOpalOneProductFamily())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each command property raises a change notification through SetProperty when it is
        /// replaced.
        /// </summary>
        public DelegateCommand OkCommand
        {
            get { return _okCommannd; }
            set { SetProperty(ref _okCommannd, value, () => OkCommand); }
        }

        public DelegateCommand CancelCommand
        {
            get { return _cancelCommand; }
            set { SetProperty(ref _cancelCommand, value, () => CancelCommand); }
        }

        public DelegateCommand PrintPreviewCommand
        {
            get { return _printPreviewCommand; }
            set { SetProperty(ref _printPreviewCommand, value, () => PrintPreviewCommand); }
        }

        private void ExecuteCancel(object obj)
        {
            _dialog.PerformClose();
        }

        /// <summary>
        /// Same rule as CanExecuteOk: some entry must be both selected and enabled.
        /// </summary>
        bool CanExecutePrintPreview(object arg)
        {
            return Reports.Any(r => r.IsSelected && r.IsEnabled);
        }
        private void ExecutePrintPreview(object obj)
        {
            DoDataTracking("Print Preview");
            // Preview leaves the dialog open, unlike Ok.
            _printManager.PrintPreview(SelectedReport.ReportType, SelectedReport.Options);
        }

        /// <summary>
        /// A report without options logs an empty dictionary. Options within one report need
        /// distinct DataTrackingName values, because Dictionary.Add throws ArgumentException on a
        /// duplicate key.
        /// </summary>
        private void DoDataTracking(string button)
        {
            Dictionary<string, string> options = new Dictionary<string, string>();

            if (SelectedReport.Options != null)
            {
                foreach (var option in SelectedReport.Options)
                {
                    options.Add(option.DataTrackingName, option.DataTrackingValue);
                }
            }

            DataTracking.TrackData.TrackPrintButtonClicked(button, GetDataTrackingId(SelectedReport.ReportType), options);
        }

        private bool CanExecuteOk(object arg)
        {
            return Reports.Any(r => r.IsSelected && r.IsEnabled);
        }

        private void ExecuteOk(object obj)
        {
            DoDataTracking("Print");

            // Print's result decides whether the dialog closes, so after a false result the user
            // can change the selection and try again.
            if (_printManager.Print(SelectedReport.ReportType, SelectedReport.Options))
            {
                _dialog.PerformClose();
            }
        }

        /// <summary>
        /// Any view that is not a fitting view yields false.
        /// </summary>
        private static bool ViewTypeIsDataLog(IView activeView)
        {
            var activeFittingView = activeView as IFittingView;
            return activeFittingView != null && FittingController.ViewTypeIsDataLog(activeFittingView.ViewType);
        }

        /// <summary>
        /// Maps each report type to its tracking label and covers lifestyle and order reports even
        /// though this dialog never builds them. Any other value is logged as "Unknown report".
        /// </summary>
        private string GetDataTrackingId(Report reportType)
        {
            switch (reportType)
            {
                case Report.DeviceGuide:
                    return "Device Guide";
                case Report.FittingReport:
                    return "Fitting report";
                case Report.DataLogReport:
                    return "Data Log report";
                case Report.VerificationReport:
                    return "Verification report";
                case Report.HearingLossSimulatorReport:
                    return "Hearing loss simulator report";
                case Report.LifestyleReport:
                    return "LifeStyle report";
                case Report.OrderReport:
                    return "Order report";
                case Report.AudiogramReport:
                    return "Audiogram report";
                default:
                    return "Unknown report";
            }
        }
    }
}
