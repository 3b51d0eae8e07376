using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telriria.Programmer.Core.RPC.Model;
using Telriria.Programmer.Events;

namespace Telriria.Programmer
{
	// All Events raised from a service instance are relative to that BLE service only.
	// All changes done to this service will notify the parent peripheral and update the BLE context

	public sealed class BLEService : IBLEService
	{
		public UUID ID { get; internal set; }
		public BLEPeripheral Peripheral { get; internal set; }

		public List<BLECharacteristic> Characteristics { get; internal set; } = null;
		public List<BLEService> IncludedServices { get; internal set; } = null;

		public bool IsPrimary { get; internal set; }

		IEnumerable<IBLECharacteristic> IBLEService.Characteristics => Characteristics;
		IEnumerable<IBLEService> IBLEService.IncludedServices => IncludedServices;
		IBLEPeripheral IBLEService.Peripheral => Peripheral;


		#region Public API

		// Events
		// Fired when a discovery operation is completed on the included services
		public event EventHandler<BLEPeripheralErrorEventArgs> OnServiceIncludedServicesUpdatedEvent;

		// Fired when a discovery operation is completed on the characteristics
		public event EventHandler<BLEPeripheralErrorEventArgs> OnServiceCharacteristicsUpdatedEvent;

		// Methods API
		public Task DiscoverCharacteristics(params UUID[] uuids) => Peripheral.DiscoverCharacteristicsForService(uuids, ID);
		public Task DiscoverIncludedServices(params UUID[] serviceUUIDs) => Peripheral.DiscoverIncludedServices(this, serviceUUIDs);
		#endregion

		/// <summary>
		/// Throws if Characteristics has been set to null, since Count is read without a null
		/// check.
		/// </summary>
		public override string ToString() => $"[Service ID: {ID}; Characteristics count: {Characteristics.Count}]";

		internal BLEService(UUID ID)
		{
			this.ID = ID;
			Characteristics = new List<BLECharacteristic>();
			IncludedServices = new List<BLEService>();
		}

		internal Task DiscoverDescriptors(UUID charateristicID) => Peripheral.DiscoverDescriptorsForCharateristic(charateristicID, ID);
		
		internal Task WriteCharacteristicValue(UUID characteristicID, byte[] data, bool withResponse, bool fast = false) =>
			Peripheral.WriteCharacteristicValue(ID, characteristicID, data, withResponse, fast);

		internal Task ReadCharacteristicValue(UUID characteristicID, bool fast = false) => Peripheral.ReadCharacteristicValue(ID, characteristicID, fast);
		internal Task SetNotifyValueEnabled(UUID characteristicID, bool enabled, bool fast = false) => Peripheral.SetNotifyValueEnabled(ID, characteristicID, enabled, fast);

		internal Task WriteDescriptorValue(UUID charateristicID, UUID descriptorID, byte[] data) =>
			Peripheral.WriteDescriptorValue(ID, charateristicID, descriptorID, data);

		internal Task ReadDescriptorValue(UUID characteristicID, UUID descriptorID) => Peripheral.ReadDescriptorValue(ID, characteristicID, descriptorID);

		/// <summary>
		/// Merges included services first, then characteristics; both match entries by ID equality,
		/// not by reference.
		/// </summary>
		internal void MergeWithService(BLEService sourceService)
		{
			MergeIncludedServices(sourceService.IncludedServices);
			MergeCharacteristics(sourceService.Characteristics);
		}

		internal void MergeIncludedServices(List<BLEService> servicesToMerge)
		{
			if (IncludedServices == null)
				IncludedServices = new List<BLEService>();

			// The list itself is the lock object, so replacing IncludedServices with a new list
			// elsewhere would split callers onto different locks.
			lock (IncludedServices)
			{
				// If the current services has some old data that are no longer valid remove them
				for (int i = IncludedServices.Count - 1; i >= 0; i--)
				{
					// Iterates backwards so RemoveAt(i) does not shift the entries still to be
					// visited.
					var currentService = IncludedServices.ElementAt(i);
					// The == operator compares by ID, so this finds the incoming service with the
					// same UUID even when it is a different instance.
					var newService = servicesToMerge.Find(svc => svc == currentService);

					if (newService != null)
					{
						currentService.MergeWithService(newService);
					}
					else
					{
						// These services are not ready yet because they didn't finish the discover process yet.
						// These services have been probably added on the backing list by another packet on a 
						// delayed read operation which has a different callback than this one.

						// Remove this service from list because it doesn't belong to the new merged services
						IncludedServices.RemoveAt(i);
					}
				}

				// Only services whose ID is not already present are adopted, so duplicate IDs in
				// the incoming list add one entry.
				foreach (BLEService curSvc in servicesToMerge)
				{
					if (!IncludedServices.Exists(svc => curSvc == svc))
					{
						// This service is valid so my add it to the currentBLEServices
						curSvc.Peripheral = Peripheral;
						IncludedServices.Add(curSvc);
					}
				}
			}
		}

		internal void MergeCharacteristics(List<BLECharacteristic> charateristicsToMerge)
		{
			if (Characteristics == null)
				Characteristics = new List<BLECharacteristic>();

			lock (Characteristics)
			{
				// Unlike included services, characteristics missing from the incoming list are
				// kept, so this pass only merges and never shrinks the list.
				for (int i = Characteristics.Count - 1; i >= 0; i--)
				{
					var currentCharateristic = Characteristics.ElementAt(i);
					var newCharateristic = charateristicsToMerge.Find(svc => svc == currentCharateristic);

					if (newCharateristic != null)
					{
						currentCharateristic.MergeWithCharateristic(newCharateristic);
					}
					// Note: We should never remove characteristics because they are created
					// only once and not discovered again
				}

				foreach (BLECharacteristic curChar in charateristicsToMerge)
				{
					// A newly adopted characteristic is re-parented to this service so its read
					// and write calls route through this service's ID.
					if (!Characteristics.Exists(svc => curChar == svc))
					{
						curChar.Service = this;
						Characteristics.Add(curChar);
					}
				}
			}
		}

		internal void FireOnServiceIncludedServicesUpdatedEvent(ErrorMessage optionalError)
		{
			OnServiceIncludedServicesUpdatedEvent?.Invoke(this, new BLEPeripheralErrorEventArgs(optionalError));
		}

		internal void FireOnServiceCharacteristicsUpdatedEvent(ErrorMessage optionalError)
		{
			Core.Log.LogManager.InternalLogger.DebugFormat("OnPeripheralUpdated: Firing Service {0} Chars updated with number of characteristics: {1}.", ID, Characteristics?.Count);
			OnServiceCharacteristicsUpdatedEvent?.Invoke(this, new BLEPeripheralErrorEventArgs(optionalError));
		}

		/// <summary>
		/// Equality is by ID only; two services with the same UUID on different peripherals compare
		/// equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			var other = obj as BLEService;
			if (other == null)
				return false;

			return other.ID == ID;
		}

		public static bool operator ==(BLEService lhs, BLEService rhs)
		{
			if (ReferenceEquals(lhs, null))
			{
				if (ReferenceEquals(rhs, null))
				{
					return true;
				}

				// Only the left side is null.
				return false;
			}

			// Equals handles case of null on right side.
			return lhs.Equals(rhs);
		}

		public static bool operator !=(BLEService lhs, BLEService rhs)
		{
			return !(lhs == rhs);
		}

		/// <summary>
		/// Hash follows ID so it stays consistent with Equals; changing ID while the service sits
		/// in a hashed collection would lose it.
		/// </summary>
		public override int GetHashCode() => ID.GetHashCode();
	}
}
