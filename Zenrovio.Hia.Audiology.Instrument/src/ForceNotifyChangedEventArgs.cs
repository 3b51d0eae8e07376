/*
 * Event data holding the kind of forced change being reported, fixed at construction.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
	public class ForceNotifyChangedEventArgs : EventArgs
	{
		public ForceNotifyChangedEventArgs(ForcedChangeType changeType)
		{
			this.ChangeType = changeType;
		}

		public ForcedChangeType ChangeType { get; private set; }
	}
}
