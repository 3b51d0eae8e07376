/*
 * Splits a comma-separated configuration string into a serial number, a numeric channel and an
 * optional state key, and turns a list of such strings into a list of parsed objects in the same
 * order.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.HardwareProgrammer
{
	public class VirtualInstConfigID
	{
        char[] CONFIGURATION_DELIMITER = { ',' };
        
        string _serialNumber = String.Empty;
		uint _channel = UInt32.MaxValue;
		string _stateKey = String.Empty;
			
		/// <summary>
		/// For "0,1" this gives serial number "0", channel 1 and an empty state key. A third field
		/// becomes the state key, but four or more fields leave it empty, and fewer than two fields
		/// throw.
		/// </summary>
		public VirtualInstConfigID(string configuration)
		{
			string[] parsedConfiguration = configuration.Split(CONFIGURATION_DELIMITER);
			_serialNumber = parsedConfiguration[0];
			_channel = Convert.ToUInt32(parsedConfiguration[1], System.Globalization.CultureInfo.CurrentCulture);
			if (parsedConfiguration.Length == 3)
			{
				_stateKey = parsedConfiguration[2];
			}
		}
		
		public string SerialNumber
		{
			get { return _serialNumber; }
		}
		
		public uint Channel
		{
			get { return _channel; }
		}
		
		public string StateKey
		{
			get { return _stateKey; }
		}
		
		public static List<VirtualInstConfigID> CreateVirtualInstConfigIDList(List<string> stringList)
		{
			List<VirtualInstConfigID> virtualInstrumentConfigIDList = new List<VirtualInstConfigID>();
			foreach (string virtualInstConfigIDString in stringList)
			{
                virtualInstrumentConfigIDList.Add(new VirtualInstConfigID(virtualInstConfigIDString));
			}
			return virtualInstrumentConfigIDList;
		}
	}
}
