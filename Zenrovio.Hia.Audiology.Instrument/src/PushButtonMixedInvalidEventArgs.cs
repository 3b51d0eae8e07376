/*
 * Event data naming which kind of push button mix was invalid. The type is marked obsolete with a
 * warning, not a compile error.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
	[Obsolete("Push button mixed event is not longer used.  Please remove from client code.")]
	public class PushButtonMixedInvalidEventArgs : EventArgs
	{
		public PushButtonMixedInvalidEventArgs(PushButtonMixedInvalidTypes type)
		{
			this.InvalidPushButtonType = type;
		}

		public PushButtonMixedInvalidTypes InvalidPushButtonType { get; private set; }
	}
}
