/*
 * Carries the old and the requested position of an adjustment change before it takes place; both
 * values are fixed at construction and cannot be changed.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
	public class AdjustmentPositionChangeAttemptingEventArgs : EventArgs
	{
		readonly int _oldPosition;
		readonly int _attemptedPosition;

		public AdjustmentPositionChangeAttemptingEventArgs(int oldPosition, int attemptedPosition)
		{
			this._attemptedPosition = attemptedPosition;
			this._oldPosition = oldPosition;
		}

		public int AttemptedPosition
		{
			get
			{
				return this._attemptedPosition;
			}
		}

		public int OldPosition
		{
			get
			{
				return this._oldPosition;
			}
		}
	}
}
