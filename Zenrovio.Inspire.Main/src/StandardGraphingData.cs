/*
 * Adapts one side's fitting state to a graph control. Changes in fitting data, instrument
 * connection, memories, display mode and directional status become property-change notifications
 * for the graph's bound properties, and the graph's reads for curves, axis labels, watermark text
 * and auto-center bounds are answered on demand. The constructor subscribes at once through
 * Activate, and Dispose removes the subscriptions through DeActivate before base disposal. Most
 * handlers only raise a notification, and the values are computed when the graph reads them from
 * the associated context, the fitting state and the controller's display-mode mediator. The
 * ModelCurves getter and the fitting-data handler share a flag, so a graph that once read null
 * curves is notified again.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main;
using System;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.Main.RealTimeCapture;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Provides graphing data to a graph control, encapsulating all pertinent events that can affect a graph.
    /// </summary>
    public class StandardGraphingData : GraphingDataBase
    {
        /// <summary>
        /// True while the handlers from Activate are attached. It keeps Activate and DeActivate
        /// from subscribing or unsubscribing twice, so a ReActivate after an earlier Activate does
        /// nothing.
        /// </summary>
        private bool _activated;
        private InspireFittingController _controller;
        /// <summary>
        /// Initializes an instance of <see cref="StandardGraphingData"/>.
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="side"></param>
        public StandardGraphingData(InspireFittingController controller, Side side)
            : base(controller, side)
        {
            _controller = controller;

            // Subscribes during construction, after the base constructor has already run. On a
            // side for which IsSideSupported is false, nothing is attached, and DeActivate will
            // detach nothing either.
            Activate();
        }

        /// <summary>
        /// Instantiate event handlers to listen for changes in the associated fitting state context that will affect graphs.
        /// </summary>
        protected void Activate()
        {
            // Both the flag and the side check must pass. Each event below is paired with one
            // removal in DeActivate, so an event added here needs a matching line there, or the
            // handler stays attached after Dispose.
            if (!_activated && IsSideSupported)
            {
                _activated = true;

                FittingState.SideChanged += FittingState_SideChanged;
                FittingState.FittingDataManager.BinauralFittingDataChanged += FittingDataManager_BinauralFittingDataChanged;
                AssociatedContext.FittingInstrument.SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
                AssociatedContext.CurrentMemoryEnabledChanged += AssociatedContext_CurrentMemoryEnabledChanged;
                AssociatedContext.AnyMemoryEnabledChanged += AssociatedContext_AnyMemoryEnabledChanged;
                FittingState.FittingDataManager.EnvironmentManager.ExternalLinkedMemoriesChanged += EnvironmentManager_ExternalLinkedMemoriesChanged;
                AssociatedContext.FittingInstrument.ModelAndTargetParameters.RealEarModeChanged += ModelAndTargetParameters_RealEarModeChanged;
                AssociatedContext.FittingInstrument.AcousticPlumbingSideManager.AcousticPlumbingItemChanged += AcousticPlumbingSideManager_AcousticPlumbingItemChanged;
                FittingState.FittingDataManager.AudiogramChanged += FittingDataManager_AudiogramChanged;
                FittingState.MemoryChanged += FittingState_MemoryChanged;
                FittingState.ShowRMSValueChanged += FittingState_ShowRMSValueChanged;
                Controller.GraphDisplayModeMediator.ShowingGainChanged += GraphDisplayModeMediator_ShowingGainChanged;
                Controller.GraphDisplayModeMediator.CurrentGraphDisplayTypeChanged += GraphDisplayModeMediator_CurrentGraphDisplayTypeChanged;
                MaxStableGainDataProvider.DirectionalStatusChanged += MaxStableGainDataProvider_DirectionalStatusChanged;
                Controller.GraphDisplayModeMediator.ShowingMultiCurveChanged += GraphDisplayModeMediator_ShowingMultiCurveChanged;
            }
        }

        /// <summary>
        /// Remove all event handlers created in <see cref="Activate"/>.
        /// </summary>
        protected virtual void DeActivate()
        {
            // Uses the same side check as Activate, so it removes exactly the handlers Activate
            // added. The flag makes a second call, such as Dispose after an explicit DeActivate, a
            // no-op.
            if (_activated && IsSideSupported)
            {
                _activated = false;

                FittingState.SideChanged -= FittingState_SideChanged;
                FittingState.FittingDataManager.BinauralFittingDataChanged -= FittingDataManager_BinauralFittingDataChanged;
                AssociatedContext.FittingInstrument.SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
                AssociatedContext.CurrentMemoryEnabledChanged -= AssociatedContext_CurrentMemoryEnabledChanged;
                AssociatedContext.AnyMemoryEnabledChanged -= AssociatedContext_AnyMemoryEnabledChanged;
                FittingState.FittingDataManager.EnvironmentManager.ExternalLinkedMemoriesChanged -= EnvironmentManager_ExternalLinkedMemoriesChanged;
                AssociatedContext.FittingInstrument.ModelAndTargetParameters.RealEarModeChanged -= ModelAndTargetParameters_RealEarModeChanged;
                AssociatedContext.FittingInstrument.AcousticPlumbingSideManager.AcousticPlumbingItemChanged -= AcousticPlumbingSideManager_AcousticPlumbingItemChanged;
                FittingState.FittingDataManager.AudiogramChanged -= FittingDataManager_AudiogramChanged;
                FittingState.MemoryChanged -= FittingState_MemoryChanged;
                FittingState.ShowRMSValueChanged -= FittingState_ShowRMSValueChanged;
                Controller.GraphDisplayModeMediator.ShowingGainChanged -= GraphDisplayModeMediator_ShowingGainChanged;
                Controller.GraphDisplayModeMediator.CurrentGraphDisplayTypeChanged -= GraphDisplayModeMediator_CurrentGraphDisplayTypeChanged;
                MaxStableGainDataProvider.DirectionalStatusChanged -= MaxStableGainDataProvider_DirectionalStatusChanged;
                Controller.GraphDisplayModeMediator.ShowingMultiCurveChanged -= GraphDisplayModeMediator_ShowingMultiCurveChanged;
            }
        }

        /// <summary>
        /// Method to permit the graphing class to change the state of its event handlers.
        /// </summary>
        public void ReActivate()
        {
            // Re-attaches the handlers after DeActivate has removed them. While they are still
            // attached, the guard in Activate makes this call change nothing.
            Activate();
        }

        private void GraphDisplayModeMediator_ShowingMultiCurveChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(ModelCurves));
        }

        private void MaxStableGainDataProvider_DirectionalStatusChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(IsDirectionalOnly));
        }

        private void GraphDisplayModeMediator_CurrentGraphDisplayTypeChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(GraphDisplayType));
        }

        private void GraphDisplayModeMediator_ShowingGainChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("ShowingGain");
        }
        private void FittingState_ShowRMSValueChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(RMSLabel));
        }
        private void FittingState_MemoryChanged(int memoryIndex, Side side)
        {
            OnPropertyChanged(nameof(CurrentMemoryIndex));
        }
        private void FittingDataManager_AudiogramChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(Audiogram));
        }

        private void ModelAndTargetParameters_RealEarModeChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(RealEarMode));
        }

        private void AcousticPlumbingSideManager_AcousticPlumbingItemChanged(object sender, SideEventArgs e)
        {
            OnPropertyChanged(nameof(IsOpenEar));
        }

        private void EnvironmentManager_ExternalLinkedMemoriesChanged(object sender, EventArgs e)
        {
            // Raised only while the multi-curve view is on; in single-curve mode a change to
            // linked memories raises no notification.
            if (Controller.GraphDisplayModeMediator.ShowingMultiCurve)
            {
                OnPropertyChanged(nameof(ModelCurves));
            }
        }

        private void AssociatedContext_AnyMemoryEnabledChanged(object sender, EventArgs e)
        {
            // Same rule as the linked-memories handler: no notification outside the multi-curve
            // view.
            if (Controller.GraphDisplayModeMediator.ShowingMultiCurve)
            {
                OnPropertyChanged(nameof(ModelCurves));
            }
        }
        private void AssociatedContext_CurrentMemoryEnabledChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(IsCurrentMemoryEnabled));
        }

        private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            // The watermark text is derived from the instrument's connection state, so it is
            // raised together with the connection flag.
            OnPropertyChanged(nameof(CanCommunicateWithLiveInstrument));
            OnPropertyChanged(nameof(ConnectionStatusWatermarkText));
        }

        private void FittingDataManager_BinauralFittingDataChanged(object sender, FittingDataManager.BinauralFittingDataChangedEventArgs e)
        {
            // The event arguments stay in the inherited field only while the notifications below
            // are raised, and are reset to null at the end of this handler.
            activeBinauralFittingDataChangedEventArgs = e;

            // Also raised when the last ModelCurves read returned null, even if this side's model
            // did not change. The flag is cleared first, so only a new null read re-arms it.
            // Example: curves were null at startup and later only the targets change; the graph is
            // still told to fetch ModelCurves again.
            if (e.GetModelChanged(Side) || _modelCurvesWereNull)
            {
                _modelCurvesWereNull = false;
                OnPropertyChanged(nameof(ModelCurves));
            }
            if (e.GetTargetsChanged(Side))
            {
                OnPropertyChanged(nameof(TargetCurves));
            }
            // The RMS label is refreshed here only while RMS display is on; switching the display
            // itself is handled by FittingState_ShowRMSValueChanged.
            if (e.GetRMSErrorChanged(Side) && FittingState.ShowRMSValue)
            {
                OnPropertyChanged(nameof(RMSLabel));
            }
            if (e.AutoCenterRequired)
            {
                OnPropertyChanged("AutoCenterStrategy");
            }

            // Raised on every fitting-data change, whichever side or part changed.
            OnPropertyChanged("CurrentContextSettings");

            activeBinauralFittingDataChangedEventArgs = null;
        }

        private void FittingState_SideChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(CurrentSide));
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            // Detaches every handler Activate added before the base object is disposed.
            DeActivate();
            base.Dispose();
        }

        /// <inheritdoc />
        public override MainstayModelCurves ModelCurves
        {
            get
            {
                MainstayModelCurves modelCurves = null;
                // Gain mode reads gain curves and any other mode reads output curves; the result
                // is checked for null just below.
                if (Controller.GraphDisplayModeMediator.ShowingGain)
                {
                    modelCurves = AssociatedContext.FittingInstrument.GetModelCurves<ModelGainCurves>();
                }
                else
                {
                    modelCurves = AssociatedContext.FittingInstrument.GetModelCurves<ModelOutputCurves>();
                }

                // Remembered so that the next fitting-data change raises ModelCurves again, even
                // when the model itself did not change.
                _modelCurvesWereNull = (modelCurves == null);

                return modelCurves;
            }
        }
        /// <inheritdoc />
        public override string YAxisLabelValue
        {
            get
            {
                return Controller.GraphDisplayModeMediator.GetGraphDisplayModeTitle(Side);
            }
        }

        /// <inheritdoc />
        public override string ConnectionStatusWatermarkText
        {
            get
            {
                // Result by case: a simulated side that was originally live shows the
                // connected-without-telemetry text, and a simulated side that was never live shows
                // nothing. A live side that cannot communicate shows the disconnected text, and a
                // communicating live side shows nothing.
                string status = string.Empty;

                if (FittingState.FittingDataManager.GetInstrument(Side).Source == Inspire.Framework.FittingLogicCore.FittingInstrumentSource.ViewOnly)
                    status = string.Empty;

                if (FittingState.IsSideSimulated(Side))
                {
                    if (AssociatedContext.WasSideOriginallyLive)
                    {
                        status = UITranslator.GetString(InspireStringKeys.DetailsConnectedNoTelemetry);
                    }
                }
                else if (!FittingState.FittingDataManager.GetInstrument(Side).CanCommunicateWithLiveInstrument)
                {
                    status = UITranslator.GetString(InspireStringKeys.DetailsDisconnected);
                }

                return status;
            }
        }

        private AutoCenterStrategyBase GetAutoCenterStrategy()
        {
            AutoCenterStrategyBase strategy;

            // Multi-curve takes precedence over the gain setting, giving four curve types. For
            // example, multi-curve on with gain off selects ModelMulticurveOutputCurves, and
            // multi-curve off with gain on selects ModelGainCurves.
            if (Controller.GraphDisplayModeMediator.ShowingMultiCurve)
            {
                if (Controller.GraphDisplayModeMediator.ShowingGain)
                {
                    strategy = FittingState.CalculateAutoCenterStrategy<ModelMulticurveGainCurves>();
                }
                else
                {
                    strategy = FittingState.CalculateAutoCenterStrategy<ModelMulticurveOutputCurves>();
                }
            }
            else if (Controller.GraphDisplayModeMediator.ShowingGain)
            {
                strategy = FittingState.CalculateAutoCenterStrategy<ModelGainCurves>();
            }
            else
            {
                strategy = FittingState.CalculateAutoCenterStrategy<ModelOutputCurves>();
            }

            return strategy;
        }

        /// <inheritdoc />
        public override void CalculateAutoCenter()
        {
            // Stores the strategy's bounds without any visibility rules applied; the overload
            // below applies the visibility criteria first.
            AutoCenterStrategyBase strategy = GetAutoCenterStrategy();

            _centeredYAxisMin = strategy.YAxisMin;
            _centeredYAxisMax = strategy.YAxisMax;
        }

        /// <inheritdoc />
        public override void CalculateAutoCenter(bool softVisible, bool averageVisible, bool loudVisible, bool maxOutputVisible)
        {
            AutoCenterStrategyBase strategy = GetAutoCenterStrategy();

            // The bounds are read only after the criteria have been applied, so they reflect which
            // soft, average, loud and maximum-output curves are visible.
            AutoCenterResponseVisibilityCriteria criteria = new AutoCenterResponseVisibilityCriteria(softVisible, averageVisible, loudVisible, maxOutputVisible);
            strategy.ApplyCriteriaRules(criteria);

            _centeredYAxisMin = strategy.YAxisMin;
            _centeredYAxisMax = strategy.YAxisMax;
        }
        /// <inheritdoc />
        public override int CurrentMemoryIndex
        {
            get { return AssociatedContext.CurrentMemoryIndex; }
            // The setter goes through the controller's model while the getter reads the associated
            // context. The change reaches the graph through FittingState_MemoryChanged, not
            // through this setter.
            set { Controller.Model.SetCurrentMemory(value); }
        }
        /// <inheritdoc />
        public override string XAxisLabelValue
        {
            get
            {
                string xAxisLabel = string.Empty;

                // Only the Quiet and Speech stimuli have a label; any other stimulus leaves the
                // X-axis label empty.
                switch (FittingState.FittingDataManager.GetInstrument(Side).Instrument.Model.InputStimulus)
                {
                    case InputStimulus.Quiet:
                        xAxisLabel = UITranslator.GetString(InspireStringKeys.CounselGPInputStimulusQuiet);
                        break;
                    case InputStimulus.Speech:
                        xAxisLabel = UITranslator.GetString(InspireStringKeys.CounselGPInputStimulusSpeech);
                        break;
                }

                return xAxisLabel;
            }
        }
        /// <inheritdoc />
        public override IResponseCurvesVisibilityManager CreateResponseCurvesVisibilityManager(FittingViews.WPF.FittingGraphs.IResponseCurvesVisibilityUpdatesClient updatesClient, bool onFittingReport)
        {
            // Each call creates a new manager, and the fitting-report flag is passed through
            // unchanged.
            return new ResponseCurvesVisibilityManager(updatesClient, FittingState, Controller, AssociatedContext, onFittingReport);
        }
        /// <inheritdoc />
        public override ITargetCurvesVisibilityManager CreateTargetCurvesVisibilityManager(FittingViews.WPF.FittingGraphs.ITargetCurvesVisibilityUpdatesClient updatesClient, bool onFittingReport)
        {
            // Built from this side's instrument and from the controller's real-time and
            // display-mode mediators, the same inputs the input-stimulus manager below receives.
            return new TargetCurvesVisibilityManager(updatesClient, Controller.RealTimePresentationMediator, Controller.GraphDisplayModeMediator, FittingState.FittingDataManager.GetInstrument(Side), onFittingReport);
        }
        /// <inheritdoc />
        public override IInputStimulusCurvesVisibilityManager CreateInputStimulusCurvesVisibilityManager(FittingViews.WPF.FittingGraphs.IInputStimulusCurvesVisibilityUpdatesClient updatesClient)
        {
            return new InputStimulusCurvesVisibilityManager(updatesClient, Controller.RealTimePresentationMediator, Controller.GraphDisplayModeMediator, FittingState.FittingDataManager.GetInstrument(Side));
        }

        /// <inheritdoc />
        public override bool IsDirectionalOnly => MaxStableGainDataProvider.IsDirectionalOnly;
    }
}
