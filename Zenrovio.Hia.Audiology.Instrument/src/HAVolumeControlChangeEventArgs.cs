/*
 * Event data carrying the new volume control value, fixed at construction.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
	public class HAVolumeControlChangeEventArgs : EventArgs
	{
		public HAVolumeControlChangeEventArgs(int newValue)
		{
			this.NewValue = newValue;
		}

		public int NewValue { get; private set; }
	}
}
