/*
 * Carries an FBCInitProgressIDs step and the Side it concerns as event data, both set once by the
 * constructor.
 */
using System;

namespace Zenrovio.Hia.Audiology.Communications
{
	public class FBCInitProgressEventArgs : EventArgs
	{
		private FBCInitProgressIDs progressID_;
		private Side side_;

		public FBCInitProgressEventArgs(FBCInitProgressIDs ProgressID, Side side)
		{
			progressID_ = ProgressID;
			side_ = side;
		}

		public FBCInitProgressIDs ProgressID
		{
			get { return progressID_; }
		}

		/// <summary>
		/// Exposes the constructor's side argument under the name ProgrammerChannel.
		/// </summary>
		public Side ProgrammerChannel
		{
			get { return side_; }
		}
	}
}
