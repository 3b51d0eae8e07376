/*
 * Carries the positions of an adjustment change that has been attempted: the position it started
 * from, the position asked for and the position that results. Only the resulting position can be
 * changed after construction, so a handler may overwrite it.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
	public class AdjustmentPositionChangeAttemptedEventArgs : EventArgs
	{
		readonly int _oldPosition;
		readonly int _attemptedPosition;
		int _newPosition;

		public AdjustmentPositionChangeAttemptedEventArgs(int oldPosition, int attemptedPosition, int newPosition)
		{
			this._attemptedPosition = attemptedPosition;
			this._oldPosition = oldPosition;
			this._newPosition = newPosition;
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

		public int NewPosition
		{
			get
			{
				return this._newPosition;
			}
			set
			{
				this._newPosition = value;
			}
		}
	}
}
