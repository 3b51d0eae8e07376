/*
 * Starts an advanced real-ear measurement only after a comfort check passes. For each requested
 * side, the instrument model's predicted output at every enabled input level must stay far enough
 * below the maximum target curve. The parameters come in through SetAdvancedRealEarParameters, so
 * that call must come before BeginFeatureImpl, because both the comfort check and the begin call
 * read them. If the check fails, canceled completion results are stored for
 * GetFailedCompletionResults to return, and AdvancedRealEarComfortLevelException is thrown before
 * any measurement command is sent. Otherwise BeginFeatureImpl subscribes a progress handler, which
 * EndFeatureImpl or CancelFeatureImpl removes. The handler turns device progress IDs into
 * localized, side-tagged progress messages.
 */
using System;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
	internal class AdvancedRealEarMeasurementCommandProxy : BaseRealEarMeasurementCommandProxy
	{
		#region Private Variables

		/// <summary>
		/// Flag set by CancelPendingCommandsOnFailed and read back by
		/// IsCancelPendingCommandsOnFailed.
		/// </summary>
		private bool _CancelPendingCommandsOnFailed;
		readonly FittingInstrument _LeftInstrument;
		readonly FittingInstrument _RightInstrument;
		readonly ICommunicationsServiceProvider _CommServices;
		/// <summary>
		/// Loud input level used for the loud output prediction, because no loud level is passed
		/// in.
		/// </summary>
		private const int FWHardcodedLoudLevel = 80;
		/// <summary>
		/// Set only by CreateDiscomfortException and reset at each begin; when null, the base
		/// failed results are used.
		/// </summary>
		private FeatureCommandCompletionResults _FeatureCommandCompletionResults;

		#endregion Private Variables

		#region Properties

		internal bool SoftLevelEnable { get; private set; }

		internal bool AverageLevelEnable { get; private set; }

		internal bool LoudLevelEnable { get; private set; }

		internal double SoftLevel { get; private set; }

		internal double AverageLevel { get; private set; }

		/// <summary>
		/// Always 80, whatever the caller chose; SetAdvancedRealEarParameters takes no loud level.
		/// </summary>
		internal double LoudLevel { get { return FWHardcodedLoudLevel; } }

		internal int RightMemoryIndex { get; private set; }

		internal int LeftMemoryIndex { get; private set; }

		#endregion Properties

		#region Constructors

		public AdvancedRealEarMeasurementCommandProxy(FittingInstrument leftInstrument, FittingInstrument rightInstrument, ICommunicationsServiceProvider commServices)
		{
			_LeftInstrument = leftInstrument;
			_RightInstrument = rightInstrument;
			_CommServices = commServices;
		}

		#endregion

		/// <summary>
		/// Stores the level choices and per-side memory indexes read by the comfort check and the
		/// begin call; call it before the feature is begun.
		/// </summary>
		internal void SetAdvancedRealEarParameters(bool softLevelEnable,
			bool averageLevelEnable,
			bool loudLevelEnable,
			double softLevel,
			double averageLevel,
			int rightMemoryIndex,
			int leftMemoryIndex)
		{
			SoftLevelEnable = softLevelEnable;
			AverageLevelEnable = averageLevelEnable;
			LoudLevelEnable = loudLevelEnable;
			SoftLevel = softLevel;
			AverageLevel = averageLevel;
			RightMemoryIndex = rightMemoryIndex;
			LeftMemoryIndex = leftMemoryIndex;
		}
		/// <summary>
		/// Any side other than Right, including Both, gets the left memory index.
		/// </summary>
		internal int GetMemoryIndex(Side side)
		{
			return side == Side.Right ? RightMemoryIndex : LeftMemoryIndex;
		}
		/// <summary>
		/// Called by the base EndFeatureImpl, which turns any exception thrown here into per-side
		/// completion results.
		/// </summary>
		protected override void RealEarCommandEnd(IBinauralFeatureCommandServices featureCommandServices, IAsyncResult asyncResult)
		{
			string msg = "Advanced Real Ear Command End";
			Zenrovio.DataTracking.TrackData.AdvancedRealEarStep(msg);
			FireProgressEvent(msg);
			featureCommandServices.FeatureCommandAgent.EndPerformAdvancedRealEarMeasurement(_AsyncResult);
		}

		protected override IAsyncResult BeginFeatureImpl(IBinauralFeatureCommandServices featureCommandServices, Side side)
		{
			// Cleared so that a comfort failure from an earlier run is not returned by
			// GetFailedCompletionResults for this run.
			_FeatureCommandCompletionResults = null;
			foreach (var fitSide in new SideHelper(side).SingleSideIterator)
			{
				var fittingInstrument = GetFittingInstrument(fitSide);

				// A missing instrument or target fails the side before any output curve is
				// computed.
				if (fittingInstrument.Instrument == null)
				{
					throw new RealEarMeasurementException(fitSide, "Instrument is null in ARE Measurement feature", null);
				}
				if (fittingInstrument.Target == null)
				{
					throw new RealEarMeasurementException(fitSide, "Target is null in ARE Measurement feature", null);
				}

				int memoryIndex = GetMemoryIndex(fitSide);
				var outputCurves = new System.Collections.Generic.Dictionary<InputLevel, Curve>();
				// Only enabled levels get a predicted output curve; with none enabled the
				// dictionary stays empty and the side passes the check.
				if (SoftLevelEnable) outputCurves.Add(InputLevel.Soft, fittingInstrument.Instrument.Model.GetAcousticOutput(memoryIndex, ModelConsumerType.Sound, SoftLevel));
				if (AverageLevelEnable) outputCurves.Add(InputLevel.Average, fittingInstrument.Instrument.Model.GetAcousticOutput(memoryIndex, ModelConsumerType.Sound, AverageLevel));
				if (LoudLevelEnable) outputCurves.Add(InputLevel.Loud, fittingInstrument.Instrument.Model.GetAcousticOutput(memoryIndex, ModelConsumerType.Sound, LoudLevel));

				// The comfort check looks only at these five frequencies.
				var freq = new[] { 500, 1000, 2000, 3000, 4000 };
				Curve targetCurve = fittingInstrument.Target.MaxTargetCurve;

				foreach (var outputCurve in outputCurves)
				{
					double aggregateDelta = 0;

					foreach (int f in freq)
					{
						double delta = targetCurve[f] - outputCurve.Value[f];

						// Any single frequency with 3 dB or less of headroom below the target
						// fails the check at once; for example, target 100 and output 97 gives
						// delta 3 and throws.
						if (delta <= 3)
							throw CreateDiscomfortException(side);

						aggregateDelta += delta;
					}

					// The headroom must also average more than 10. For example, deltas 5, 6, 8, 12
					// and 14 sum to 45 and average 9, so the check throws; five deltas of 12
					// average 12 and pass.
					if (aggregateDelta / freq.Length <= 10)
						throw CreateDiscomfortException(side);
				}
			}

			// Subscribed here and removed in EndFeatureImpl or CancelFeatureImpl, so progress
			// events reach this proxy only while a measurement is running.
			featureCommandServices.RealEarMeasurementProgress += CommunicationsMgr_RealEarMeasurementProgress;
			var progressMsg = string.Format(System.Globalization.CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.InformationMessage_PerformingAdvancedRealEar), GetSideIndicator(side));
			Zenrovio.DataTracking.TrackData.AdvancedRealEarStep(progressMsg);
			FireProgressEvent(progressMsg);
			// Only the soft and average levels are passed to the agent; the loud level is not part
			// of the begin call.
			return featureCommandServices.FeatureCommandAgent.BeginPerformAdvancedRealEarMeasurement(side, null, null, SoftLevelEnable, AverageLevelEnable, LoudLevelEnable, SoftLevel, AverageLevel);

		}

		protected override FeatureCommandCompletionResults EndFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
		{
			featureCommandServices.RealEarMeasurementProgress -= CommunicationsMgr_RealEarMeasurementProgress;
			return base.EndFeatureImpl(featureCommandServices);
		}

		protected override void CancelFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
		{
			featureCommandServices.RealEarMeasurementProgress -= CommunicationsMgr_RealEarMeasurementProgress;
			featureCommandServices.FeatureCommandAgent.CancelAdvancedRealEarMeasurement(_AsyncResult);
		}

		private FittingInstrument GetFittingInstrument(Side side)
		{
			return side == Side.Left ? _LeftInstrument : _RightInstrument;
		}

		public override string GetUnexpectedErrorMessage()
		{
			return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Error_AdvancedRealEarFailed);
		}

		public override void CancelPendingCommandsOnFailed(bool flag)
		{
			_CancelPendingCommandsOnFailed = flag;
		}

		public override bool IsCancelPendingCommandsOnFailed()
		{
			return _CancelPendingCommandsOnFailed;
		}

		public override FeatureCommandCompletionResults GetFailedCompletionResults(Side side)
		{
			// Returns the canceled results from a failed comfort check when there are any, and
			// otherwise the base results that mark both sides failed.
			return _FeatureCommandCompletionResults ?? base.GetFailedCompletionResults(side);
		}

		private Exception CreateDiscomfortException(Side side)
		{
			// Both sides are marked canceled and not recommended for retry, and no exceptions are
			// attached.
			_FeatureCommandCompletionResults = new FeatureCommandCompletionResults(
				new RealEarMeasurementCompletedEventArgs(
					side,
					new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.Canceled, false),
					new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.Canceled, false)),
				new Exception[0]);

			return new AdvancedRealEarComfortLevelException(UITranslator.GetString(InspireStringEnums.InspireStringKeys.ErrorHeader_AdvancedRealEarFailed));
		}

		/// <summary>
		/// Maps each known progress ID to a localized message key; an unknown ID returns early and
		/// no progress is reported.
		/// </summary>
		void CommunicationsMgr_RealEarMeasurementProgress(REMProgressEventArgs eventArgs)
		{
			InspireStringEnums.InspireStringKeys ies;

			switch (eventArgs.ProgressID)
			{
				case REMProgressID.ApplySoundFadeIn:
					ies = InspireStringEnums.InspireStringKeys.Progress_Advanced_Real_Ear_Progress_Begin_Sound_Fade_In;
					break;
				case REMProgressID.StopPlaying:
					ies = InspireStringEnums.InspireStringKeys.Progress_Advanced_Real_Ear_Progress_Stop_Playing;
					break;
				case REMProgressID.InitializingMeasurement:
					ies = InspireStringEnums.InspireStringKeys.Progress_Advanced_Real_Ear_Progress_Initializing;
					break;
				case REMProgressID.SilenceMeasurement:
					ies = InspireStringEnums.InspireStringKeys.Progress_Advanced_Real_Ear_Progress_SilenceMeasurement;
					break;
				case REMProgressID.ApplyHAER:
					ies = InspireStringEnums.InspireStringKeys.Progress_Advanced_Real_Ear_Progress_Apply_HAER;
					break;
				case REMProgressID.WaitingForInput:
					ies = InspireStringEnums.InspireStringKeys.Progress_Advanced_Real_Ear_Progress_WaitingForInput;
					break;
				case REMProgressID.ApplySoundFadeOut:
					ies = InspireStringEnums.InspireStringKeys.Progress_Advanced_Real_Ear_Progress_Fade_Out_Sound;
					break;
				case REMProgressID.Finalizing:
					ies = InspireStringEnums.InspireStringKeys.Progress_Advanced_Real_Ear_Progress_Finalizing;
					break;
				default:
					return;
			}

			// The side text is formatted into the localized message and then sent both to data
			// tracking and as a progress event.
			string side = GetSideIndicator(eventArgs.Side);

			string msg = string.Format(System.Globalization.CultureInfo.CurrentCulture, UITranslator.GetString(ies), side);
			Zenrovio.DataTracking.TrackData.AdvancedRealEarStep(msg);
			FireProgressEvent(msg);
		}
	}
}
