/*
 * Shared base for real-ear measurement proxies. It supplies the readiness and instrument-support
 * checks and a template EndFeatureImpl. That method calls the derived RealEarCommandEnd and turns
 * its outcome into completion results with a status for each side. A
 * DualRealEarMeasurementException is logged and resolved side by side through
 * WrappedDualRealEarMeasurementException. REMCancelException marks both sides canceled, and any
 * other exception marks both failed and carries the exception. GetSideIndicator gives derived
 * classes localized side text for their progress messages.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
	internal abstract class BaseRealEarMeasurementCommandProxy : AsynchronousFeatureCommandProxy
	{
		private bool _CancelPendingCommandsOnFailed;

		/// <summary>
		/// Derived classes finish the running device operation here; the type of any exception
		/// thrown decides the completion status in EndFeatureImpl.
		/// </summary>
		protected abstract void RealEarCommandEnd(IBinauralFeatureCommandServices featureCommandServices, IAsyncResult asyncResult);

		public BaseRealEarMeasurementCommandProxy()
			: base()
		{
		}

		public override bool IsFeatureCommandReady(ReadCompleteState readCompleteState)
		{
			return readCompleteState.IsRealEarMeasurementReady;
		}
		//IsInstrumentValidForFeature:set(AudiologyFeature.RealEarMeasurement)  INSPIRE FW
		public override bool IsInstrumentValidForFeature(FittingInstrument fi)
		{
			// Valid only when the instrument's definition reports real-ear measurement support.
			return fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RealEarMeasurement);
		}

		/// <summary>
		/// Never rethrows: every outcome becomes completion results for the side the feature ran
		/// on.
		/// </summary>
		protected override FeatureCommandCompletionResults EndFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
		{
			try
			{
				RealEarCommandEnd(featureCommandServices, _AsyncResult);

				return new FeatureCommandCompletionResults(
					new RealEarMeasurementCompletedEventArgs(
						_SideFeatureRunningOn,
						new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.SuccessfullyCompleted, false),
						new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.SuccessfullyCompleted, false)),
					new Exception[0]);
			}
			catch (DualRealEarMeasurementException ex)
			{
				// The dual exception is logged at Info level with the proxy's error message, then
				// resolved per side.
				BasicLogManager.GetLogger(GetType()).Info(GetUnexpectedErrorMessage(), ex);
				return new WrappedDualRealEarMeasurementException(ex, _SideFeatureRunningOn);
			}
			catch (REMCancelException)
			{
				return new FeatureCommandCompletionResults(
					new RealEarMeasurementCompletedEventArgs(
						_SideFeatureRunningOn, new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.Canceled, false),
						new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.Canceled, false)),
					new Exception[0]);
			}
			catch (Exception ex)
			{
				return new FeatureCommandCompletionResults(
					new RealEarMeasurementCompletedEventArgs(
						_SideFeatureRunningOn, new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.Failed, false),
						new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.Failed, false)),
					new Exception[] { ex });
			}
		}

		public override void CancelPendingCommandsOnFailed(bool flag)
		{
			_CancelPendingCommandsOnFailed = flag;
		}

		public override bool IsCancelPendingCommandsOnFailed()
		{
			return _CancelPendingCommandsOnFailed;
		}

		/// <summary>
		/// Marks both sides failed, not recommended for retry, and attaches no exceptions.
		/// </summary>
		public override FeatureCommandCompletionResults GetFailedCompletionResults(Side side)
		{
			return new FeatureCommandCompletionResults(
					new RealEarMeasurementCompletedEventArgs(
						side, new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.Failed, false),
						new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.Failed, false)),
					new Exception[0]);
		}
		/// <summary>
		/// Maps Both, Right and Left to localized text; any other side value yields an empty
		/// string.
		/// </summary>
		protected string GetSideIndicator(Side side)
		{
			string sideIndicator = string.Empty;
			switch (side)
			{
				case Side.Both:
					sideIndicator = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ProgressAdvancedReLeftAndRight);
					break;

				case Side.Right:
					sideIndicator = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ProgressAdvancedReRight);
					break;

				case Side.Left:
					sideIndicator = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ProgressAdvancedReLeft);
					break;
				default:
					break;
			}
			return sideIndicator;
		}
	}
}
