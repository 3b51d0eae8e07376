/*
 * Event data holding a REMProgressID step and the Side it concerns, both read-only after
 * construction.
 */
using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    public class REMProgressEventArgs : EventArgs
	{
		private REMProgressID _progressID;
		private Side _side;

        public REMProgressEventArgs(REMProgressID progressID, Side side)
		{
			_progressID = progressID;
			_side = side;
		}

		public REMProgressID ProgressID
		{
			get { return _progressID; }
		}

		public Side Side
		{
			get { return _side; }
		}
	}
}
