using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using static Zenrovio.Inspire.Framework.FittingLogicCore.AudiogramManager;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Main.RealTimeCapture;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using System.ComponentModel;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// The IGraphingData interface.
	/// </summary>
	public interface IGraphingData : INotifyPropertyChanged
	{
		/// <summary>
		/// Determines the RMS label.
		/// </summary>
		string RMSLabel { get; }

		/// <summary>
		/// Determines if the directionally only.
		/// </summary>
		bool IsDirectionalOnly { get; }

		/// <summary>
		/// Determines if the side is supported.
		/// </summary>
		bool IsSideSupported { get; }

		/// <summary>
		/// Returns the model curves from the controller.
		/// </summary>
		MainstayModelCurves ModelCurves { get; }

        /// <summary>
        /// Returns the model multicurve curves from the controller.
        /// </summary>
	    MulticurveCurves ModelMulticurveCurves { get; }

        /// <summary>
        /// Gets Verify Loudness curves.
        /// </summary>
	    VerifyLoudnessCurves ModelVerifyLoudnessCurves { get;  }

		/// <summary>
		/// Gets or sets the TargetCurves.
		/// </summary>
		Dictionary<InputLevel,Curve> TargetCurves { get; } 

		/// <summary>
		/// Determines if we show UCLFromTarget.
		/// </summary>
		bool ShowUCLFromTarget { get; }

		/// <summary>
		/// Determines if UCLFromTarget is measured.
		/// </summary>
		bool IsUCLMeasured { get; }

		/// <summary>
		/// The instrument interface.
		/// </summary>
		IAudiologyInstrument Instrument { get; }

		/// <summary>
		/// The opposite side instrument interface.
		/// </summary>
		IAudiologyInstrument OtherSideInstrument { get; }

		/// <summary>
		/// Determines which Side we are on.
		/// </summary>
		Side Side { get; set; }

		/// <summary>
		/// Gets or sets the CurrentSide.
		/// </summary>
		Side CurrentSide { get; set; }
		/// <summary>
		/// Gets or sets the XAxisLabelValue.
		/// </summary>
		string XAxisLabelValue { get; }

		/// <summary>
		/// Gets or sets the YAxisLabelValue
		/// </summary>
		string YAxisLabelValue { get; }

		/// <summary>
		/// Disposes the GraphData.
		/// </summary>
		void Dispose();

		/// <summary>
		/// Returns the audiogram.
		/// </summary>
		Audiogram Audiogram { get; }

		/// <summary>
		/// Determines if the audiogram is in situ
		/// </summary>
		bool IsAudiogramInSitu { get; }

		/// <summary>
		/// Determines if the open ear response is on.
		/// </summary>
		bool IsOpenEar { get; }

		/// <summary>
		/// Determines if the current memory is enabled.
		/// </summary>
		bool IsCurrentMemoryEnabled { get; }

		/// <summary>
		/// Determines if we can communicate with the live instrument.
		/// </summary>
		bool CanCommunicateWithLiveInstrument { get; }

		/// <summary>
		/// Determines if the side is from the cloud.
		/// </summary>
		bool IsSideFromCloud { get; }

		/// <summary>
		/// Gets or sets the CurrentMemoryIndex.
		/// </summary>
		int CurrentMemoryIndex { get; set; }
		/// <summary>
		/// Gets the CurrentSettings.
		/// </summary>
		string CurrentSettings { get; }
		/// <summary>
		/// Returns the current memory.
		/// </summary>
		IMemory CurrentMemory { get; }
		/// <summary>
		/// Returns the ATL curve.
		/// </summary>
		Curve ATLCurve { get; }
		/// <summary>
		/// Returns the UCL curve.
		/// </summary>
		Curve UCLCurve { get; }

        /// <summary>
        /// Retrieves the curve for a particular audiogram curve type.
        /// </summary>
        /// <param name="audiogramCurveType">Type of audiogram curve from the audidogram manager.</param>
        /// <returns>The requested curve.</returns>
        /// 
		Curve GetAudiogramCurve(AudiogramCurveType audiogramCurveType);
        /// <summary>
        /// Returns the frequencies from the specified frequency list that aren't in the raw ATL curve.
        /// </summary>
        /// <param name="frequencies">The frequency list to examine.</param>
        /// <returns>The list of frequencies not contained in the raw ATL curve.</returns>
        IEnumerable<int> GetFrequenciesNotContainedInRawATLCurve(IEnumerable<int> frequencies);
        /// <summary>
        /// Retrieves the appropriate curve for the specified level.
        /// </summary>
        /// <param name="level">The level (in dB) for the curve.</param>
        /// <returns>The curve for the specified level.</returns>
        Curve GetDataForInputStimulusCurve(int level);
        /// <summary>
        /// Determines if it is using a custom real ear response.
        /// </summary>
        bool IsUsingCustomRealEar { get; }

        /// <summary>
        /// Determines if it is using an advanced measured real ear response.
        /// </summary>
        bool IsUsingAdvancedMeasuredRealEar { get; }

		/// <summary>
		/// Determines the connection status watermark text to show below the autocenter button.
		/// </summary>
		string ConnectionStatusWatermarkText { get; }

        /// <summary>
        /// Determines whether the audiograms for the two sides of a binaural site have compatible circuits (needed for binaural sites).
        /// </summary>
        bool BinauralCircuitsIncompatible{ get; }
        /// <summary>
        /// Whether the audiogram being used is not audiogram unavailable in simulated fittings. Also not null.
        /// </summary>
        bool IsAudiogramValid { get; }
        /// <summary>
        /// Calculates the auto center for the graph.
        /// </summary>
        void CalculateAutoCenter();
        /// <summary>
        /// Calculates the auto center for the graph with given parameters.
        /// </summary>
        /// <param name="softVisible">The amount of soft input levels visible.</param>
        /// <param name="averageVisible">The amount of average input levels visible.</param>
        /// <param name="loudVisible">The amount of loud input levels visible.</param>
        /// <param name="maxOutputVisible">The amount of maxOutput input levels visible.</param>
        void CalculateAutoCenter(bool softVisible,bool averageVisible, bool loudVisible, bool maxOutputVisible);
        /// <summary>
        /// Calculates the auto center for the Verify Loudness graph with given parameters.
        /// </summary>
        /// <param name="softVisible"></param>
        /// <param name="averageVisible"></param>
        /// <param name="loudVisible"></param>
        /// <param name="maxOutputVisible"></param>
        void CalculateAutoCenterVerifyLoudness(bool softVisible, bool averageVisible, bool loudVisible, bool maxOutputVisible);
		/// <summary>
		/// The centered Y axis max.
		/// </summary>
		int CenteredYAxisMax { get; }
		/// <summary>
		/// The centered Y axis min.
		/// </summary>
		int CenteredYAxisMin { get; }
		/// <summary>
		/// Determines if the side was originally live.
		/// </summary>
		bool WasSideOriginallyLive { get; }
		/// <summary>
		/// Determines if the fitting instrument source is live.
		/// </summary>
		bool IsFittingInstrumentSourceLive { get; }
		/// <summary>
		/// Adds a tracked object to the controller.
		/// </summary>
		/// <param name="objectToTrack">The object to track.</param>
		/// <param name="disposalRule">The disposal rule of the tracked object.</param>
		void AddTrackedObjectToController(object objectToTrack, DisposalRule disposalRule);
		/// <summary>
		/// Determines if can show FDA warning.
		/// </summary>
		bool CanShowFDAWarning { get; }
        /// <summary>
        /// Calls FittingDataManager.BinaualFittingDataChangedEvents.AddDeferredAction.
        /// </summary>
        /// <param name="function">Function to execute after the event.</param>
        void AddDeferredActionToBinauralFittingDataChangedEvent(Framework.FittingLogicCore.FittingDataManager.BinauralFittingDataChangedEventArgs.DeferredFunction function);

        /// <summary>
        /// Returns whether the specified fitting feature is supported in the current fitting state.
        /// </summary>
        /// <param name="feature">The fitting feature to test.</param>
        /// <returns>Whether the specified fitting feature is supported.</returns>
        bool SupportsFeature(FittingFeatures feature);
        /// <summary>
        /// Returns the RealTimePresentationMediator object for the given side.
        /// </summary>
        RealTimePresentationMediator RealTimePresentationMediator { get; }

        /// <summary>
        /// Returns the RealTimeManager from the state.
        /// </summary>
        RealTimeManager RealTimeManager { get; }

        /// <summary>
        /// Returns the RealTimeCaptureManager.
        /// </summary>
        RealTimeCaptureManager RealTimeCaptureManager { get; }

        /// <summary>
        /// No null guarantee is given by this interface, so callers check the value before use.
        /// </summary>
        RealEarMeasurementManager RealEarMeasurementManager { get; }

        /// <summary>
        /// Kept separate from RealEarMeasurementManager. It follows the same null rule: callers
        /// check before use.
        /// </summary>
        AdvancedRealEarMeasurementManager AdvancedRealEarMeasurementManager { get; }

        /// <summary>
        /// The updates client receives visibility changes. onFittingReport selects behaviour for
        /// the fitting report rather than the live graph. The result is IDisposable and must be
        /// disposed by whoever holds it.
        /// </summary>
        IResponseCurvesVisibilityManager CreateResponseCurvesVisibilityManager(IResponseCurvesVisibilityUpdatesClient updatesClient, bool onFittingReport);

        /// <summary>
        /// Bound to a single decorator instead of an updates client, so its lifetime should not
        /// outlast that decorator.
        /// </summary>
        ResponseRegionsVisibilityManager CreateResponseRegionsVisibilityManager(AdjustmentCurveWithRegionDecorator decorator);

        /// <summary>
        /// Takes the same onFittingReport flag as the response curve manager. Pass matching values
        /// when both serve one graph.
        /// </summary>
        AudiogramCurveVisibilityManager CreateAudiogramCurveVisibilityManager(IAudiogramCurvesVisibilityUpdatesClient updatesClient, bool onFittingReport);

        /// <summary>
        /// Takes the same onFittingReport flag as the other visibility managers, so pass the same
        /// value for one graph.
        /// </summary>
        ITargetCurvesVisibilityManager CreateTargetCurvesVisibilityManager(ITargetCurvesVisibilityUpdatesClient updatesClient, bool onFittingReport);

        /// <summary>
        /// Has no fitting report flag, so it always behaves the same regardless of where the graph
        /// is shown.
        /// </summary>
        IInputStimulusCurvesVisibilityManager CreateInputStimulusCurvesVisibilityManager(IInputStimulusCurvesVisibilityUpdatesClient updatesClient);

        /// <summary>
        /// Bound to a single Verify Loudness decorator. Create one manager for each decorator.
        /// </summary>
        VerifyLoudnessCurvesVisibilityManager CreateVerifyLoudnessCurvesVisibilityManager(VerifyLoudnessResponseCurveDecorator decorator);
    }
}
