/*
 * Turns a DualRealEarMeasurementException into completion results. Each side that was measured has
 * its inner exception classified: none counts as success, a cancel counts as canceled, and
 * response-quality or low-level exceptions count as failed but recommended for retry. Any other
 * exception counts as failed and is added to the results. A side that was not measured is reported
 * as successful. OneSideREMCompletionStatus holds a side's status and retry flag as read-only
 * fields.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
	internal class WrappedDualRealEarMeasurementException : FeatureCommandCompletionResults
	{
		public WrappedDualRealEarMeasurementException(DualRealEarMeasurementException ex, Side side)
		{
			OneSideREMCompletionStatus left;
			OneSideREMCompletionStatus right;

			// With a single side, only that side's inner exception is examined.
			switch (side)
			{
				case Side.Both:
					left = HandleOneSideREMException(Side.Left, ex.LeftException);
					right = HandleOneSideREMException(Side.Right, ex.RightException);
					break;

				case Side.Left:
					right = new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.SuccessfullyCompleted, false);
					left = HandleOneSideREMException(Side.Left, ex.LeftException);
					break;

				case Side.Right:
					right = HandleOneSideREMException(Side.Right, ex.RightException);
					left = new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.SuccessfullyCompleted, false);
					break;

				// Any side other than Both, Left or Right throws ArgumentException.
				default:
					throw new ArgumentException("Invalid Side");
			}

			CompletedEventArgs = new RealEarMeasurementCompletedEventArgs(side, left, right);
		}
		
		private OneSideREMCompletionStatus HandleOneSideREMException(Side side, Exception ex)
		{
			if (ex == null)
			{
				return new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.SuccessfullyCompleted, false);
			}

			if (ex is REMCancelException)
			{
				return new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.Canceled, false);
			}

			if (ex is REMResponseQualityException)
			{
				return new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.Failed, true);
			}

			// Reference-data errors are not retryable; the side is written onto the exception
			// before it is added, so the side travels with the exception.
			if (ex is REM2ccReferenceDataInvalidException)
			{
				(ex as RealEarMeasurementException).Side = side;
				AddException(ex);
				return new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.Failed, false);
			}

			if (ex is REMLowLevelException)
			{
				return new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.Failed, true);
			}

			AddException(ex);
			return new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.Failed, false);
		}
	}

	public class OneSideREMCompletionStatus
	{
		public OneSideREMCompletionStatus(FeatureCommandCompletedStatus status, bool recommendedForRetry)
		{
			this.status = status;
			this.recommendedForRetry = recommendedForRetry;
		}
		public readonly bool recommendedForRetry;
		public readonly FeatureCommandCompletedStatus status;
	}
}
