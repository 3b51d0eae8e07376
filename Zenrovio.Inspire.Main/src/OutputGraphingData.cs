/*
 * Graphing data for one side of the fitting report, with its own memory index that is independent
 * of the instrument's current memory. ModelCurves builds fresh gain or output curves for that
 * index on every read. ReportGraphingDataAutoCenterMediator holds the left and right instances so
 * either side can auto-center against both sides' curves and soft and loud targets, which are
 * gathered into a ReportAutoCenterData. AutoCenterMediator must be set before the four-flag
 * CalculateAutoCenter runs.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.WaveForm;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.Remoting;

namespace Zenrovio.Inspire.Main
{
    //ReportGraphingData Class: Handles the management of graphing and provide all necessary
    //communication between interactions with the graph to values of respective sides.
    public class ReportGraphingData : GraphingDataBase
    {
        /// <summary>
        /// Report-local memory selection; it feeds ModelCurves and IsDirectionalOnly and is not
        /// written back to the instrument.
        /// </summary>
        private int _currentMemoryIndex;


        #region ReportAutoCenter Proprety
        /// <summary>
        /// Shared with the other side's instance; Dispose sets it to null.
        /// </summary>
        public ReportGraphingDataAutoCenterMediator AutoCenterMediator { get; set; }
        #endregion
        #region Constructor

        public ReportGraphingData(InspireFittingController controller, Side side)
            : base(controller, side)
        {
        }

        #endregion


        public override void Dispose()
        {
            this.AutoCenterMediator = null;
            base.Dispose();
        }


        #region Required override methods
        public override int CurrentMemoryIndex
        {
            get
            {
                return _currentMemoryIndex;
            }
            // Raises change notifications for the index and for the four properties derived from
            // it, even when the value is unchanged.
            set
            {
                _currentMemoryIndex = value;
                OnPropertyChanged("CurrentMemoryIndex");
                OnPropertyChanged("ModelCurves");
                OnPropertyChanged("TargetCurves");
                OnPropertyChanged("CurrentSettings");
                OnPropertyChanged("IsDirectionalOnly");
            }
        }
        #endregion

        #region ModelCurves Properties
        /// <summary>
        /// Model for graphing curves.  The mediator uses only one model for both sides.
        /// </summary>
        public override MainstayModelCurves ModelCurves
        {
            // Builds a new curves object on every get, so callers such as GetAutoCenterData get
            // fresh data; ViewMode.OutPut gives output curves and any other mode gives gain
            // curves.
            get
            {
                if (AssociatedContext != null)
                {
                    if (Instrument.Model.ViewMode == Zenrovio.Hia.Audiology.ViewMode.OutPut)
                        return new ModelOutputCurves(Instrument, CurrentMemoryIndex, Instrument.Model.InputStimulus, Instrument.Model.Coupler);
                    else
                        return new ModelGainCurves(Instrument, CurrentMemoryIndex, Instrument.Model.InputStimulus, Instrument.Model.Coupler);
                }
                return null;
            }
        }

        #endregion

        #region Y Axis Label
        public override string XAxisLabelValue
        {
            get
            {
                string axisLabel = string.Empty;

                // Stimuli other than sinusoid and speech leave the label empty.
                switch (Instrument.Model.InputStimulus)
                {
                    case InputStimulus.Sinusoid:
                        axisLabel = UITranslator.GetString(InspireStringKeys.GRAPH_AXIS_TITLE_FREQUENCY);
                        break;

                    case InputStimulus.Speech:
                        axisLabel = UITranslator.GetString(InspireStringKeys.GRAPH_AXIS_TITLE_INPUT);
                        break;
                }
                return axisLabel;
            }
        }

        public override string YAxisLabelValue
        {
            get
            {
                return Controller.GraphDisplayModeMediator.GetGraphDisplayModeTitle(Side);
            }
        }

        public override string ConnectionStatusWatermarkText
        {
            get
            {
                string watermarkText = String.Empty;
                // A watermark is shown only for offline contexts; live and other sources give an
                // empty string.
                if (AssociatedContext.ContextInitializeCondition == FittingInstrumentSource.Offline)
                {
                    watermarkText = UITranslator.GetString(InspireStringKeys.STAT_CONNECT_PLEASE_CONNECT);
                }
                return watermarkText;
            }
        }
        #endregion
        

        #region Auto-center code
        /// <summary>
        /// These are variables that control the Y axis of the graph.  Whenever a
        /// property is changed, the graph must adjust the Y axis and the Auto
        /// Center feature must be updated.
        /// </summary>
        public override void CalculateAutoCenter()
        {
            // Uses the model's output-curve strategy whatever the view mode, and applies no
            // visibility filter.
            AutoCenterStrategyBase autoCenteredStrategy = FittingState.CalculateAutoCenterStrategy<ModelOutputCurves>();
            _centeredYAxisMin = autoCenteredStrategy.YAxisMin;
            _centeredYAxisMax = autoCenteredStrategy.YAxisMax;
        }

        public override void CalculateAutoCenter(bool softVisible, bool averageVisible, bool loudVisible, bool maxOutputVisible)
        {
            // Throws if AutoCenterMediator has not been assigned.
            ReportAutoCenterData data = AutoCenterMediator.GetAutoCenterData();

            AutoCenterStrategyBase strategy = null;
            // The casts require both sides' ModelCurves to match this side's view mode; a null
            // side passes through the cast, while a mismatched type throws InvalidCastException.
            if (Instrument.Model.ViewMode == ViewMode.Gain)
            {
                strategy = AssociatedContext.FittingDataManager.CalculateAutoCenter<ModelGainCurves>(data.LeftTargetSoft, data.LeftTargetLoud,
                    data.RightTargetSoft, data.RightTargetLoud, (ModelGainCurves)data.LeftCurves, (ModelGainCurves)data.RightCurves);
            }
            else
            {
                strategy = AssociatedContext.FittingDataManager.CalculateAutoCenter<ModelOutputCurves>(data.LeftTargetSoft, data.LeftTargetLoud,
                    data.RightTargetSoft, data.RightTargetLoud, (ModelOutputCurves)data.LeftCurves, (ModelOutputCurves)data.RightCurves);
            }

            AutoCenterResponseVisibilityCriteria visibilityCriteria = new AutoCenterResponseVisibilityCriteria(softVisible, averageVisible, loudVisible, maxOutputVisible);
            // Narrowed by the visibility flags before the bounds are copied out.
            strategy.ApplyCriteriaRules(visibilityCriteria);

            _centeredYAxisMin = strategy.YAxisMin;
            _centeredYAxisMax = strategy.YAxisMax;
        }
        #endregion

        public override IResponseCurvesVisibilityManager CreateResponseCurvesVisibilityManager(IResponseCurvesVisibilityUpdatesClient updatesClient, bool onFittingReport)
        {
            // Report-specific response manager; unlike the audiogram manager it takes no
            // display-mode mediator.
            return new ReportResponseCurvesVisibilityManager(updatesClient, RealTimePresentationMediator, FittingState.FittingDataManager.GetInstrument(Side), onFittingReport);
        }

        /// <summary>
        /// This will return the correct ReportTargetCurvesVisibilityManager for this class.
        /// </summary>
        /// <param name="updatesClient"></param>
        /// <param name="onFittingReport"></param>
        /// <returns></returns>
        public override ITargetCurvesVisibilityManager CreateTargetCurvesVisibilityManager(ITargetCurvesVisibilityUpdatesClient updatesClient,
            bool onFittingReport)
        {
            return new ReportTargetCurvesVisibilityManager(updatesClient, RealTimePresentationMediator, 
                FittingState.FittingDataManager.GetInstrument(Side), onFittingReport);
        }

        public override IInputStimulusCurvesVisibilityManager CreateInputStimulusCurvesVisibilityManager(IInputStimulusCurvesVisibilityUpdatesClient updatesClient)
        {
            // Input stimulus curves are not offered on the report, so this always throws.
            throw new NotSupportedException();
        }

        public override bool IsDirectionalOnly
        {
            // Asks about the report's own memory index, not the instrument's current memory.
            get { return this.MaxStableGainDataProvider.IsMemoryDirectionalOnly(this.CurrentMemoryIndex); }
        }
    }

    /// <summary>
    /// Links the left and right report instances so that each can read the other's curves and
    /// targets during auto-centering.
    /// </summary>
    public class ReportGraphingDataAutoCenterMediator
    {
        private ReportGraphingData _leftGraphingData;
        private ReportGraphingData _rightGraphingData;

        

        public ReportGraphingDataAutoCenterMediator(ReportGraphingData leftGraphingData, ReportGraphingData rightGraphingData)
        {
            _leftGraphingData = leftGraphingData;
            _rightGraphingData = rightGraphingData;
        }

        /// <summary>
        /// Soft maps to the LL target and loud to the UL target. A side with no targets leaves its
        /// two target fields null, and a missing key in a non-null dictionary throws
        /// KeyNotFoundException.
        /// </summary>
        public ReportAutoCenterData GetAutoCenterData()
        {
            ReportAutoCenterData data = new ReportAutoCenterData();

            MainstayModelCurves leftCurves = _leftGraphingData.ModelCurves;
            MainstayModelCurves rightCurves = _rightGraphingData.ModelCurves;

            data.LeftCurves = leftCurves;
            data.RightCurves = rightCurves;

            //Add Left Soft Target.
            Dictionary<InputLevel, Curve> leftTargetCurves = _leftGraphingData.TargetCurves;
            if (leftTargetCurves != null)
            {
                data.LeftTargetSoft = leftTargetCurves[InputLevel.LL];
                data.LeftTargetLoud = leftTargetCurves[InputLevel.UL];
            }

            //Add Right Soft Target.
            Dictionary<InputLevel, Curve> rightTargetCurves = _rightGraphingData.TargetCurves;
            if (rightTargetCurves != null)
            {
                data.RightTargetSoft = rightTargetCurves[InputLevel.LL];
                data.RightTargetLoud = rightTargetCurves[InputLevel.UL];
            }

            return data;
        }
    }

    /// <summary>
    /// Plain holder for one auto-center pass; any field may be null when that side has no context
    /// or no targets.
    /// </summary>
    public class ReportAutoCenterData
    {
        public ReportAutoCenterData()
        {
        }

        public Curve LeftTargetSoft { get; set; }
        public Curve LeftTargetLoud { get; set; }

        public Curve RightTargetSoft { get; set; }
        public Curve RightTargetLoud { get; set; }

        public MainstayModelCurves LeftCurves { get; set; }
        public MainstayModelCurves RightCurves { get; set; }
    }
}
