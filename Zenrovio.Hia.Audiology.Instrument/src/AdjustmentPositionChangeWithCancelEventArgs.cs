/*
 * Event data pairing an old and a new adjustment position, both fixed at construction, with a
 * Cancel flag that any handler may set.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
	public class AdjustmentPositionChangeWithCancelEventArgs : EventArgs
	{
		public AdjustmentPositionChangeWithCancelEventArgs(int oldPosition, int newPosition)
		{
			this.OldPosition = oldPosition;
			this.NewPosition = newPosition;
		}
		public int OldPosition { get; private set; }
		public int NewPosition { get; private set; }

		public bool Cancel{ get; set; }
	}
}
