/*
 * Event data for a firmware upgrade step: a progress ID, a completion percentage and the Side, all
 * fixed by the constructor and read-only afterwards.
 */
using System;

namespace Zenrovio.Hia.Audiology.Communications
{
	public class HAFirmwareUpgradeProgressEventArgs : EventArgs
	{
		private HAFirmwareUpgradeProgressIDs progressID_;
		private Side side_;
		private double percentComplete_;

		/// <summary>
		/// Argument order differs from field order: percentage comes second and side last.
		/// </summary>
		public HAFirmwareUpgradeProgressEventArgs(HAFirmwareUpgradeProgressIDs ProgressID, double percentComplete, Side side)
		{
			progressID_ = ProgressID;
			percentComplete_ = percentComplete;
			side_ = side;
		}

		public HAFirmwareUpgradeProgressIDs ProgressID
		{
			get { return progressID_; }
		}

		public double PercentComplete
		{
			get { return percentComplete_; }
		}

		public Side Side
		{
			get { return side_; }
		}
	}
}
