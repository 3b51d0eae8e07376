using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Zenrovio.DataTracking;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using Zenrovio.Inspire.OfficeSystem;
using AudioEnums = Zenrovio.Hia.Audiology.Side;
using AudioPointType = Zenrovio.Hia.Audiology.AudiogramPointType;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    /// <summary>
    /// ViewAudiogram Dialog View Model
    /// </summary>
    public class ViewAudiogramViewModel : AudiogramViewModelBase
    {
        #region Member variables
        /// <summary>
        /// Left instrument config of the aid
        /// </summary>
        AudiologyInstrumentConfig _leftConfig = AudiologyInstrumentConfig.Empty;

        /// <summary>
        /// Right instrument config of the aid
        /// </summary>
        AudiologyInstrumentConfig _rightConfig = AudiologyInstrumentConfig.Empty;

        /// <summary>
        /// WPF Dialog
        /// </summary>
        IWPFDialog _wpfDialog = null;

        /// <summary>
        /// Indicates if right side is Considered Deaf
        /// </summary>
        bool _isRightConsideredDeaf;

        /// <summary>
        /// Indiactes if left side is Considered Deaf
        /// </summary>
        bool _isLeftConsideredDeaf;

        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewAudiogramViewModel"/> class.
        /// </summary>
        /// <param name="communicationsViewModel">Instance of Communications View Model</param>
        /// <param name="dialog">Dialog Interface</param>
        public ViewAudiogramViewModel(CommunicationsViewModel communicationsViewModel, IWPFDialog dialog)
        {
            if (dialog == null)
            {
                throw new ArgumentNullException("dialog not set");
            }

            if (communicationsViewModel == null)
            {
                throw new ArgumentNullException("communicationsViewModel not set");
            }

            _communicationsViewModel = communicationsViewModel;
            _detectedDevicesViewModel = communicationsViewModel.DetectedDevicesViewModel;

            _wpfDialog = dialog;

            this.OkCommand = new Shared.Controls.WPF.DelegateCommand(this.ExecuteOK);
            this.EditAudiogramCommand = new Shared.Controls.WPF.DelegateCommand(this.ExecuteEditAudiogram);
            this.UsePredictedDataCommand = new Shared.Controls.WPF.DelegateCommand(this.ExecuteUsePredictedData);

            // Audiograms are loaded before the UI refresh, since deafness and the curves read
            // them.
            UpdateAudiograms();

            // update the UI
            this.UpdateUIProperties();

            // The flag is cleared again in UnsubscribeFromEvents, which every close path calls
            // first.
            AudiogramManager.Instance.IsShowingAudiogramDialog = true;

            this.Initialize();
        }

        /// <summary>
        /// Updates the audiogram based on various conditions.
        /// </summary>
        protected override void UpdateAudiograms()
        {
            base.UpdateAudiograms();
            DetermineDeafness();
        }

        /// <summary>
        /// OK Command Method
        /// </summary>
        /// <param name="parameter">Command Parameter</param>
        private void ExecuteOK(object parameter)
        {
            UnsubscribeFromEvents();
            if (_wpfDialog != null)
            {
                _wpfDialog.PerformClose();
            }     
        }

        /// <summary>
        /// Edit Aduigorm Command Method
        /// </summary>
        /// <param name="parameter">Command Parameter</param>
        private void ExecuteEditAudiogram(object parameter)
        {
            TrackData.EditAudiogramClicked();
            try
            {
                if (OfficeSystemRoot.Instance.InvokeAudiogram())
                {
                    // The dialog stays open after editing only while a fitting session is running
                    // and the audiogram is still invalid or the dialog was raised for that reason;
                    // otherwise it closes.
                    if ((IsAudiogramInvalid == false && IsAlertDialogDueToInvalidAudiogram == false) || AreWeInAFittingSession == false)
                    {
                        this.UnsubscribeFromEvents();
                        _wpfDialog.PerformClose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Something went wrong! Let the user know....
                _communicationsViewModel.FittingProxy.DisplayMessageBox(UITranslator.GetString(InspireStringEnums.InspireStringKeys.Error_Title_GHGDB),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.GenericError_Msg_GHGAK),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    CustomMessageBoxIcon.Error);

                // Failures while opening the office audiogram module are shown to the user and
                // logged, so the dialog stays open.
                BasicLogManager.GetLogger(this.GetType()).Info(string.Format(CultureInfo.InvariantCulture, "Error showing Noah Audiogram Module: {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Use Predicted Data Command Method
        /// </summary>
        /// <param name="parameter">Command Parameter</param>
        private void ExecuteUsePredictedData(object parameter)
        {
            if (IsAlertDialogDueToInvalidAudiogram)
            {
                // The flag is true only when neither ear has an air or bone threshold curve
                // outside the estimated points, and it is only tracked when the dialog was opened
                // because the audiogram was invalid.
                bool hasNonGainMeasure = _leftAudiogramWithoutEstimatedPoints.GetATLOrBoneThresholdCurve(AudioEnums.Left, _leftFittingFormula).Count() == 0 &&
                    _rightAudiogramWithoutEstimatedPoints.GetATLOrBoneThresholdCurve(AudioEnums.Right, _rightFittingFormula).Count() == 0;
                TrackData.TrackUseEstimatedAudiogramData(hasNonGainMeasure);
            }

            // Estimated data is accepted for both ears at once, whichever side raised the warning.
            AudiogramManager.Instance.SetIsUsingEstimatedAudiogramData(AudioEnums.Binaural, _rightAudiogram, _leftAudiogram, _rightFittingFormula, _leftFittingFormula);
            UnsubscribeFromEvents();

            if (_wpfDialog != null)
            {
                _wpfDialog.PerformClose();
            }
        }

        /// <summary>
        /// Unsubscribe From Events
        /// </summary>
        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();
            AudiogramManager.Instance.IsShowingAudiogramDialog = false;
        }

        #endregion

        #region NOAH Related Properties

        /// <summary>
        /// Gets a value indicating whether the OfficeSystem Supports the Noah Audiogram.
        ///  In GH, if ReqKey is not present, no Noah Audiogram or Audiogram Settings are displayed. 
        /// </summary>
        public bool OfficeSystemSupportsNoahAudiogram
        {
            get
            {
                return OfficeSystemRoot.Instance.OfficeSystemSupportsNoahAudModule;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Enable Noah Audiogram or not
        /// </summary>
        public bool EnableNoahAud
        {
            get
            {
                return OfficeSystemRoot.Instance.OfficeSystemHasNoahAudModuleInstalled;
            }
        }

        /// <summary>
        /// Gets the X-Axis 
        /// </summary>
        public string XAxis
        {
            get
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MeasurementFrequency);
            }
        }

        /// <summary>
        /// Gets the Y-Axis
        /// </summary>
        public string YAxis
        {
            get
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MeasurementGainHl);
            }
        }

        /// <summary>
        /// Gets the LeftAudiogramSource
        /// </summary>
        public string LeftAudiogramSource
        {
            get
            {
                return _leftAudiogramSource;
            }
        }

        /// <summary>
        /// Gets the RightAudiogramSource
        /// </summary>
        public string RightAudiogramSource
        {
            get
            {
                return _rightAudiogramSource;
            }
        }

        #endregion

        #region Audiogram related Properties

        #region Public Accessors
        /// <summary>
        /// Gets all left ac points
        /// </summary>
        public SortedList<int, double> AllLeftACPoints
        {
            get
            {
                if (!ShowEstimatedDataForLeftSide)
                {
                    return LeftACCurve;
                }
                else
                {
                    return GetAudiogramCurveAsSortedList(AudioEnums.Left, "AC", AudioPointType.Normal, true);
                }
            }
        }

        /// <summary>
        /// Gets measured left ac points
        /// </summary>
        public SortedList<int, double> LeftACCurve
        {
            get
            {
                return GetAudiogramCurveAsSortedList(AudioEnums.Left, "AC", AudioPointType.Normal, false);
            }
        }

        /// <summary>
        /// Gets all right ac points
        /// </summary>
        public SortedList<int, double> AllRightACPoints
        {
            get
            {
                if (!ShowEstimatedDataForRightSide)
                {
                    return RightACCurve;
                }
                else
                {
                    return GetAudiogramCurveAsSortedList(AudioEnums.Right, "AC", AudioPointType.Normal, true);
                }
            }
        }

        /// <summary>
        /// Gets measured right ac points with null where points are not measured
        /// </summary>
        public SortedList<int, double> RightACCurve
        {
            get
            {
                return GetAudiogramCurveAsSortedList(AudioEnums.Right, "AC", AudioPointType.Normal, false);
            }
        }

        /// <summary>
        /// Gets measured left bc points with null where points are not measured
        /// </summary>
        public SortedList<int, double> LeftBCCurve
        {
            get
            {
                return GetAudiogramCurveAsSortedList(AudioEnums.Left, "BC", AudioPointType.Normal, false);
            }
        }

        /// <summary>
        /// Gets measured right bc points with null where points are not measured
        /// </summary>
        public SortedList<int, double> RightBCCurve
        {
            get
            {
                return GetAudiogramCurveAsSortedList(AudioEnums.Right, "BC", AudioPointType.Normal, false);
            }
        }

        /// <summary>
        /// Gets all left ucl points
        /// </summary>
        public SortedList<int, double> AllLeftUCLPoints
        {
            get
            {
                if (!ShowEstimatedDataForLeftSide)
                {
                    return LeftUCLCurve;
                }
                else
                {
                    return GetAudiogramCurveAsSortedList(AudioEnums.Left, "UCL", AudioPointType.Normal, true);
                }
            }
        }

        /// <summary>
        /// Gets measured left ucl points with null where points are not measured
        /// </summary>
        public SortedList<int, double> LeftUCLCurve
        {
            get
            {
                return GetAudiogramCurveAsSortedList(AudioEnums.Left, "UCL", AudioPointType.Normal, false);
            }
        }

        /// <summary>
        /// Gets all right ucl points
        /// </summary>
        public SortedList<int, double> AllRightUCLPoints
        {
            get
            {
                if (!ShowEstimatedDataForRightSide)
                {
                    return RightUCLCurve;
                }
                else
                {
                    return GetAudiogramCurveAsSortedList(AudioEnums.Right, "UCL", AudioPointType.Normal, true);
                }
            }
        }

        /// <summary>
        /// Gets measured right ucl points with null where points are not measured
        /// </summary>
        public SortedList<int, double> RightUCLCurve
        {
            get
            {
                return GetAudiogramCurveAsSortedList(AudioEnums.Right, "UCL", AudioPointType.Normal, false);
            }
        }

        /// <summary>
        /// Gets estimated left ac points with null where points are not estimated
        /// </summary>
        public SortedList<int, double> EstimatedLeftACCurve
        {
            get
            {
                return GetAudiogramCurveAsSortedList(AudioEnums.Left, "AC", AudioPointType.Estimated, false);
            }
        }

        /// <summary>
        /// Gets estimated right ac points with null where points are not estimated
        /// </summary>
        public SortedList<int, double> EstimatedRightACCurve
        {
            get
            {
                return GetAudiogramCurveAsSortedList(AudioEnums.Right, "AC", AudioPointType.Estimated, false);
            }
        }

        /// <summary>
        /// Gets estimated left bc points with null where points are not estimated
        /// </summary>
        public SortedList<int, double> EstimatedLeftBCCurve
        {
            get
            {
                return GetAudiogramCurveAsSortedList(AudioEnums.Left, "BC", AudioPointType.Estimated, false);
            }
        }

        /// <summary>
        /// Gets estimated right bc points with null where points are not estimated
        /// </summary>
        public SortedList<int, double> EstimatedRightBCCurve
        {
            get
            {
                return GetAudiogramCurveAsSortedList(AudioEnums.Right, "BC", AudioPointType.Estimated, false);
            }
        }

        /// <summary>
        /// Gets estimated left ucl points with null where points are not estimated
        /// </summary>
        public SortedList<int, double> EstimatedLeftUCLCurve
        {
            get
            {
                return GetAudiogramCurveAsSortedList(AudioEnums.Left, "UCL", AudioPointType.Estimated, false);
            }
        }

        /// <summary>
        /// Gets estimated right ucl points with null where points are not estimated
        /// </summary>
        public SortedList<int, double> EstimatedRightUCLCurve
        {
            get
            {
                return GetAudiogramCurveAsSortedList(AudioEnums.Right, "UCL", AudioPointType.Estimated, false);
            }
        }

        /// <summary>
        /// Gets measured left ac no response points with null where points are not measured no response
        /// </summary>
        public SortedList<int, double> LeftACCurveNoResponse
        {
            get
            {
                return GetAudiogramCurveAsSortedList(AudioEnums.Left, "AC", AudioPointType.NoResponse, false);
            }
        }

        /// <summary>
        /// Gets measured right ac no response points with null where points are not measured no response
        /// </summary>
        public SortedList<int, double> RightACCurveNoResponse
        {
            get
            {
                return GetAudiogramCurveAsSortedList(AudioEnums.Right, "AC", AudioPointType.NoResponse, false);
            }
        }

        /// <summary>
        /// Gets measured left bc no response points with null where points are not measured no response
        /// </summary>
        public SortedList<int, double> LeftBCCurveNoResponse
        {
            get
            {
                return GetAudiogramCurveAsSortedList(AudioEnums.Left, "BC", AudioPointType.NoResponse, false);
            }
        }

        /// <summary>
        /// Gets measured right bc no response points with null where points are not measured no response
        /// </summary>
        public SortedList<int, double> RightBCCurveNoResponse
        {
            get
            {
                return GetAudiogramCurveAsSortedList(AudioEnums.Right, "BC", AudioPointType.NoResponse, false);
            }
        }

        /// <summary>
        /// Gets measured left ucl no response points with null where points are not measured no response
        /// </summary>
        public SortedList<int, double> LeftUCLCurveNoResponse
        {
            get
            {
                return GetAudiogramCurveAsSortedList(AudioEnums.Left, "UCL", AudioPointType.NoResponse, false);
            }
        }

        /// <summary>
        /// Gets measured right ucl no response points with null where points are not measured no response
        /// </summary>
        public SortedList<int, double> RightUCLCurveNoResponse
        {
            get
            {
                return GetAudiogramCurveAsSortedList(AudioEnums.Right, "UCL", AudioPointType.NoResponse, false);
            }
        }

        /// <summary>
        /// Gets a value indicating whether To Show right Consider Deaf Button or not
        /// </summary>
        public bool ShowRightConsiderDeafButton
        {
            get
            {
                return ShowConsiderDeafButton(AudioEnums.Right);
            }
        }

        /// <summary>
        /// Gets a value indicating whether To Show left Consider Deaf Button or not
        /// </summary>
        public bool ShowLeftConsiderDeafButton
        {
            get
            {
                return ShowConsiderDeafButton(AudioEnums.Left);
            }
        }

        /// <summary>
        /// To show Consider Deaf Button
        /// </summary>
        /// <param name="side">Side</param>
        /// <returns>True or false</returns>
        bool ShowConsiderDeafButton(AudioEnums side)
        {
            // The button only appears for the Pelvitix translation audience and only on a side
            // with an instrument.
            return UITranslator.Context.targetAudience == "Pelvitix" &&
                GetInstrumentForSideOrNull(side) != null;
        }

        /// <summary>
        /// Gets a value indicating whether Pelvitix target in Translations
        /// </summary>
        public bool IsPelvitix
        {
            get
            {
                return ShowRightConsiderDeafButton || ShowLeftConsiderDeafButton;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the audiogram has been marked as considered deaf for right side.
        /// </summary>
        public bool IsRightConsideredDeaf
        {
            get
            {
                return _isRightConsideredDeaf;
            }

            set
            {
                _isRightConsideredDeaf = value;
                // The manager is told first, then the audiograms are reloaded and the bindings
                // refreshed, so the checkbox shows the state the reloaded data gives, which may
                // differ from the value just set.
                AudiogramManager.Instance.SetDeafnessForSide(AudioEnums.Right, _isRightConsideredDeaf, _rightAudiogram, _leftAudiogram);
                UpdateAudiograms();
                UpdateUIProperties();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the audiogram has been marked as considered deaf for left side.
        /// </summary>
        public bool IsLeftConsideredDeaf
        {
            get
            {
                return _isLeftConsideredDeaf;
            }

            set
            {
                _isLeftConsideredDeaf = value;
                // The left audiogram goes first here and the right first in the right-side setter:
                // the side being changed always leads.
                AudiogramManager.Instance.SetDeafnessForSide(AudioEnums.Left, _isLeftConsideredDeaf, _leftAudiogram, _rightAudiogram);
                UpdateAudiograms();
                UpdateUIProperties();
            }
        }

        /// <summary>
        /// Determines Deafness
        /// </summary>
        void DetermineDeafness()
        {
            // Deafness is recomputed only for sides whose button is shown; hidden sides keep their
            // last value.
            if (this.ShowLeftConsiderDeafButton)
            {
                this._isLeftConsideredDeaf = IsAudiogramDeaf(this._leftAudiogram.GetBoneThresholdCurve(AudioEnums.Left));
            }

            if (this.ShowRightConsiderDeafButton)
            {
                this._isRightConsideredDeaf = IsAudiogramDeaf(this._rightAudiogram.GetBoneThresholdCurve(AudioEnums.Right));
            }
        }

        /// <summary>
        /// Determines is audiogram is Deaf
        /// </summary>
        /// <param name="audiogram">Audiogram Curve</param>
        /// <returns>True or false</returns>
        bool IsAudiogramDeaf(AudiogramCurve audiogram)
        {
            // An ear counts as deaf only when every bone-conduction point is a no-response point
            // at exactly 120; any measured or estimated point, or any other level, keeps it not
            // deaf. An empty curve passes All and so counts as deaf.
            return audiogram.Values.All(p => p.Value == 120 && p.AudiogramPointType == AudioPointType.NoResponse);
        }

        /// <summary>
        /// Gets a value indicating whether Audiogram is invalid or not
        /// </summary>
        public bool IsAudiogramInvalid
        {
            get
            {
                return GetIsAudiogramInvalid(AudioEnums.Binaural);
            }
        }

        /// <summary>
        /// Gets a value indicating whether Audiogram is Wariings
        /// </summary>
        public bool ShowAudiogramWarning
        {
            get
            {
                return IsAudiogramInvalid && AreWeInAFittingSession;
            }
        }

        /// <summary>
        /// Gets a value indicating whether To Show Estimated Data For Right Side or not
        /// </summary>
        public bool ShowEstimatedDataForRightSide
        {
            get
            {
                // Estimated points are shown only for a non-CROS instrument during a fitting
                // session with an invalid audiogram; a CROS side always shows measured points
                // only.
                IAudiologyInstrument instrument = GetInstrumentForSideOrNull(AudioEnums.Right);
                return instrument != null &&
                    instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Cros &&
                    ShowAudiogramWarning;
            }
        }

        /// <summary>
        /// Gets a value indicating whether To Show Estimated Data For Left Side or not
        /// </summary>
        public bool ShowEstimatedDataForLeftSide
        {
            get
            {
                IAudiologyInstrument instrument = GetInstrumentForSideOrNull(AudioEnums.Left);
                return instrument != null &&
                    instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Cros &&
                    ShowAudiogramWarning;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Gets Right Primary Fitting Range
        /// </summary>
        public System.Windows.Media.PointCollection RightPrimaryFittingRange
        {
            get
            {
                return GetPrimaryFittingRange(AudioEnums.Right, true);
            }
        }

        /// <summary>
        /// Gets Left Primary Fitting Range
        /// </summary>
        public System.Windows.Media.PointCollection LeftPrimaryFittingRange
        {
            get
            {
                return GetPrimaryFittingRange(AudioEnums.Left, true);
            }
        }

        /// <summary>
        /// Gets Right Secondary Fitting Range
        /// </summary>
        public System.Windows.Media.PointCollection RightSecondaryFittingRange
        {
            get
            {
                return GetPrimaryFittingRange(AudioEnums.Right, false);
            }
        }

        /// <summary>
        /// Gets Left Secondary Fitting Range
        /// </summary>
        public System.Windows.Media.PointCollection LeftSecondaryFittingRange
        {
            get
            {
                return GetPrimaryFittingRange(AudioEnums.Left, false);
            }
        }

        /// <summary>
        /// Gets Primary Fitting Range
        /// </summary>
        /// <param name="side">Side</param>
        /// <param name="primary">Primary</param>
        /// <returns>Return Polygon Points</returns>
        System.Windows.Media.PointCollection GetPrimaryFittingRange(AudioEnums side, bool primary)
        {
            AudiologyInstrumentConfig instrumentConfig;
            GraphControl graphControl;

            if (side == AudioEnums.Left)
            {
                instrumentConfig = _leftConfig;
                graphControl = LeftGraph;
            }
            else
            {
                instrumentConfig = _rightConfig;
                graphControl = RightGraph;
            }

            //Matrix was null on a SE device, added this check
            if (instrumentConfig == null || instrumentConfig.Matrix == null || graphControl == null)
            {
                return null;
            }

            FittingRange fittingRange;
            try
            {
                // A failing range lookup is swallowed and treated like a missing config, so a
                // device with no usable range shows only the audiogram.
                fittingRange = ProductSelectionSideBase.GetFittingRange(instrumentConfig);
            }
            catch
            {
                return null;
            }

            Curve upperLine = fittingRange.UpperCurve;
            Curve lowerLine = fittingRange.LowerCurve;

            System.Windows.Media.PointCollection polyPoints = new System.Windows.Media.PointCollection();

            // Both casts assume the graph uses a logarithmic frequency axis and a linear level
            // axis; with other axis types these stay null and ToPix throws.
            LogarithmicAxis xAxis = graphControl.XAxis as LogarithmicAxis;
            LinearAxis yAxis = graphControl.YAxis as LinearAxis;

            if (primary)
            {
                for (int i = 0; i < upperLine.Count; i++)
                {
                    polyPoints.Add(new System.Windows.Point(xAxis.ToPix(upperLine.Keys[i]), yAxis.ToPix(upperLine.Values[i])));
                }
            }

            // The lower curve is added in reverse so that, after the upper curve runs left to
            // right, the outline comes back right to left and the polygon does not cross itself.
            for (int i = lowerLine.Count - 1; i >= 0; i--)
            {
                polyPoints.Add(new System.Windows.Point(xAxis.ToPix(lowerLine.Keys[i]), yAxis.ToPix(lowerLine.Values[i])));
            }

            if (!primary)
            {
                for (int i = 0; i < lowerLine.Count; i++)
                {
                    // For the secondary range the lower curve is walked a second time at
                    // int.MinValue, which drops the shape to the bottom edge of the graph, so the
                    // area below the lower curve is filled instead of a band.
                    polyPoints.Add(new System.Windows.Point(xAxis.ToPix(lowerLine.Keys[i]), yAxis.ToPix(int.MinValue)));
                }
            }

            if (polyPoints.Count > 0)
            {
                // Repeating the first point closes the outline. With a curve of 3 upper and 3
                // lower points the primary polygon holds 7 points.
                polyPoints.Add(polyPoints[0]);
            }

            return polyPoints;
        }

        /// <summary>
        /// Update Detected Instrument Configurations
        /// </summary>
        public void UpdateDetectedInstrumentConfigurations()
        {
            if (_detectedDevicesViewModel != null &&
                _detectedDevicesViewModel.DevicesDetected != null)
            {
                for (int i = 0; i < _detectedDevicesViewModel.DevicesDetected.Count; i++)
                {
                    WiredDetectedAid detectedInstrument = _detectedDevicesViewModel.DevicesDetected[i] as WiredDetectedAid;
                    if (detectedInstrument != null && detectedInstrument.IsAlreadyInFitting)
                    {
                        // A binaural aid fills both configs. When several aids are found the last
                        // one in the list wins for each side.
                        if (detectedInstrument.Side == AudioEnums.Left || detectedInstrument.Side == AudioEnums.Binaural)
                        {
                            _leftConfig = detectedInstrument.InstrumentConfig;
                        }

                        if (detectedInstrument.Side == AudioEnums.Right || detectedInstrument.Side == AudioEnums.Binaural)
                        {
                            _rightConfig = detectedInstrument.InstrumentConfig;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update UI Properties
        /// </summary>
        public override void UpdateUIProperties()
        {
            // Configs are refreshed before the evaluation and notifications so the fitting ranges
            // raised below use the current aids.
            UpdateDetectedInstrumentConfigurations();
            EvaluateDialogForInvalidAudiogram();

            RaisePropertyChanged(() => this.IsAudiogramInvalid);
            RaisePropertyChanged(() => this.ShowAudiogramWarning);
            RaisePropertyChanged(() => this.ShowEstimatedDataForRightSide);
            RaisePropertyChanged(() => this.ShowEstimatedDataForLeftSide);
            RaisePropertyChanged(() => this.ShowLeftConsiderDeafButton);
            RaisePropertyChanged(() => this.ShowRightConsiderDeafButton);
            RaisePropertyChanged(() => this.IsLeftConsideredDeaf);
            RaisePropertyChanged(() => this.IsRightConsideredDeaf);
            RaisePropertyChanged(() => this.LeftACCurve);
            RaisePropertyChanged(() => this.RightACCurve);
            RaisePropertyChanged(() => this.LeftBCCurve);
            RaisePropertyChanged(() => this.RightBCCurve);
            RaisePropertyChanged(() => this.LeftUCLCurve);
            RaisePropertyChanged(() => this.RightUCLCurve);
            RaisePropertyChanged(() => this.LeftACCurveNoResponse);
            RaisePropertyChanged(() => this.RightACCurveNoResponse);
            RaisePropertyChanged(() => this.LeftBCCurveNoResponse);
            RaisePropertyChanged(() => this.RightBCCurveNoResponse);
            RaisePropertyChanged(() => this.LeftUCLCurveNoResponse);
            RaisePropertyChanged(() => this.RightUCLCurveNoResponse);
            RaisePropertyChanged(() => this.AllLeftUCLPoints);
            RaisePropertyChanged(() => this.AllRightUCLPoints);
            RaisePropertyChanged(() => this.AllLeftACPoints);
            RaisePropertyChanged(() => this.AllRightACPoints);
            RaisePropertyChanged(() => this.EstimatedLeftACCurve);
            RaisePropertyChanged(() => this.EstimatedLeftBCCurve);
            RaisePropertyChanged(() => this.EstimatedLeftUCLCurve);
            RaisePropertyChanged(() => this.EstimatedRightACCurve);
            RaisePropertyChanged(() => this.EstimatedRightBCCurve);
            RaisePropertyChanged(() => this.EstimatedRightUCLCurve);
            RaisePropertyChanged(() => this.LeftAudiogramSource);
            RaisePropertyChanged(() => this.RightAudiogramSource);
            RaisePropertyChanged(() => this.RightPrimaryFittingRange);
            RaisePropertyChanged(() => this.LeftPrimaryFittingRange);
            RaisePropertyChanged(() => this.RightSecondaryFittingRange);
            RaisePropertyChanged(() => this.LeftSecondaryFittingRange);
        }

        /// <summary>
        /// Evaluate Dialog For Invalid Audiogram
        /// </summary>
        void EvaluateDialogForInvalidAudiogram()
        {
            // A dialog opened because of an invalid audiogram closes itself as soon as the
            // audiogram becomes valid.
            if (IsAlertDialogDueToInvalidAudiogram && IsAudiogramInvalid == false)
            {
                IsAlertDialogDueToInvalidAudiogram = false;
                this.UnsubscribeFromEvents();
                if (_wpfDialog != null)
                {
                    _wpfDialog.PerformClose();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is alert dialog due to invalid audiogram.
        /// </summary>
        public bool IsAlertDialogDueToInvalidAudiogram { get; set; }

        public ICommand OkCommand { get; private set; }
        public ICommand EditAudiogramCommand { get; private set; }
        public ICommand UsePredictedDataCommand { get; private set; }
        public GraphControl RightGraph { get; set; }
        public GraphControl LeftGraph { get; set; }

        #endregion
        #endregion
    }
}
