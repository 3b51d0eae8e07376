/*
 * Completion arguments for a real-ear measurement. Each side's status goes to the base, and the
 * side measured and both per-side statuses are kept so callers can ask whether a side is
 * recommended for retry.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
	public class RealEarMeasurementCompletedEventArgs : FeatureCommandCompletedEventArgs
	{
		private readonly Side _SideREMPerformedOn;
		private readonly OneSideREMCompletionStatus _Left;
		private readonly OneSideREMCompletionStatus _Right;

		/// <summary>
		/// Both status objects are dereferenced in the base call, so neither may be null.
		/// </summary>
		public RealEarMeasurementCompletedEventArgs(Side sidePerformedOn,
			OneSideREMCompletionStatus left,
			OneSideREMCompletionStatus right)
			: base(new FeatureCommandCompletionInfo(left.status),
				new FeatureCommandCompletionInfo(right.status))
		{
			_SideREMPerformedOn = sidePerformedOn;
			_Left = left;
			_Right = right;
		}

		public Side SideREMPerformedOn
		{
			get
			{
				return _SideREMPerformedOn;
			}
		}
		/// <summary>
		/// Accepts only Left or Right; Both or any other value throws ArgumentException.
		/// </summary>
		public bool IsSideRecommendedForRetry(Side side)
		{
			switch (side)
			{
				case Side.Right: return _Right.recommendedForRetry;
				case Side.Left: return _Left.recommendedForRetry;
				default:
					throw new ArgumentException("Invalid Side");
			}
		}
	}
}
