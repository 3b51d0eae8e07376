using System;

namespace Zenrovio.Hia.Audiology.Communications
{
	/// <summary>
	/// EventArgs built for the WirelessAidsDiscoveredEvent
	/// </summary>
	public class WirelessAidsDiscoveredEventArgs : EventArgs
    {
		#region Data members
		
		/// <summary>Nodes discovered in the area</summary>
		public readonly WirelessAidDiscoveryInfo[] Nodes;
		
		/// <summary>error, if any that caused the Discovery to fail</summary>
		public readonly Exception Error;
		#endregion Data members

		#region Con/Destructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="nodes">array of nodes scanned</param>
		/// <param name="ex">exception that occurred, if any</param>
		internal WirelessAidsDiscoveredEventArgs(WirelessAidDiscoveryInfo[] nodes, Exception ex)
		{
			// Both fields are stored as given; neither is checked for null, so listeners should
			// test Error before trusting Nodes.
			this.Nodes = nodes;
			this.Error = ex;
		}
		#endregion
    }
}
