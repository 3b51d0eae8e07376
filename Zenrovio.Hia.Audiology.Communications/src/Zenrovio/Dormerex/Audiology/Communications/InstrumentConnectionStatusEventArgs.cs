using System;

namespace Zenrovio.Hia.Audiology.Communications
{
	/// <summary>
	/// EventArgs built for the InstrumentConnectionStatusChanged Event
	/// </summary>
	public class InstrumentConnectionStatusEventArgs : EventArgs
    {
		#region Data members
		/// <summary>side of the instrument</summary>
		public readonly Side Side;

		/// <summary>connection status of the instrument</summary>
		public readonly InstrumentConnectionStatus InstrumentConnectionStatus;
		#endregion Data members

		#region Con/Destructors
		/// <summary>
		/// Constructs EventArgs for the InstrumentConnectionsStatusChanged Event
		/// </summary>
		/// <param name="argSide">Side</param>
		/// <param name="argStatus">new status of the Instrument</param>
		internal InstrumentConnectionStatusEventArgs(Side argSide, InstrumentConnectionStatus argStatus)
		{			
			// Both values are enums passed by the caller and stored without validation; only code
			// in this assembly can create these args.
			this.Side = argSide;
			this.InstrumentConnectionStatus = argStatus;			
		}
#endregion
    }
}
