/*
 * Carries a discovered peripheral together with its advertisement data and connectable flag. Both
 * references are required, and ToString prints a one-line summary.
 */
using System;
using System.Collections.Generic;

namespace Telriria.Programmer.Events
{
	public class BLEPeripheralDiscoverEvent : EventArgs
	{
		public IBLEPeripheral Peripheral { get; }
		public IDictionary<string, byte[]> AdvertisementData { get; }
		public bool IsConnectable { get; }

		public BLEPeripheralDiscoverEvent(IBLEPeripheral peripheral,
										  IDictionary<string, byte[]> advertisementData, bool isConnectable)
		{
			// A null peripheral or a null advertisement dictionary throws ArgumentNullException
			// here, which lets ToString read both without checking.
			Peripheral = peripheral ?? throw new ArgumentNullException("peripheral");
			AdvertisementData = advertisementData ?? throw new ArgumentNullException("advertisementData");
			IsConnectable = isConnectable; 
		}

		/// <summary>
		/// A peripheral with an empty name prints as "NoName".
		/// </summary>
		public override string ToString() =>
			$"[Peripheral name: {(Peripheral.Name.Length > 0 ? Peripheral.Name : "NoName")}; UUID: {Peripheral.UUID}; Connectable: {IsConnectable}; Advertisement: {AdvertisementData.PrintDictionary()}]";
	}
}
