using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telriria.Programmer.Events;

namespace Telriria.Programmer
{
	/// <summary>
	/// BLE Service. This object represents the services that the peripheral offers.
	/// </summary>
	public interface IBLEService
	{
		/// <summary>
		/// Characteristics that this service offers
		/// </summary>
		IEnumerable<IBLECharacteristic> Characteristics { get; }
		/// <summary>
		/// The service's Universally Unique Identifier (UUID).
		/// </summary>
		UUID ID { get; }
		/// <summary>
		/// The services that this service includes.
		/// </summary>
		IEnumerable<IBLEService> IncludedServices { get; }
		/// <summary>
		/// <code>TRUE</code> if the type of the ownd peripheral's service is primary.
		/// </summary>
		bool IsPrimary { get; }
		/// <summary>
		/// The owner peripheral of this service.
		/// </summary>
		IBLEPeripheral Peripheral { get; }
		/// <summary>
		/// Triggered when the service has an error while discovering its included services
		/// </summary>
		event EventHandler<BLEPeripheralErrorEventArgs> OnServiceIncludedServicesUpdatedEvent;
		/// <summary>
		/// Triggered when the service has an error while discovering its characteristics
		/// </summary>
		event EventHandler<BLEPeripheralErrorEventArgs> OnServiceCharacteristicsUpdatedEvent;
		/// <summary>
		/// Discovers the characteristics of this service.
		/// </summary>
		/// <param name="uuids">An array of service UUIDs.</param>
		/// <exception cref="BLEException" description="This exception is thrown when the peripheral manager cannot send the discover service request.">
		/// </exception>
		/// <exception cref="BLEException" description="This exception is thrown when the peripheral is not connected and in a running state.">
		/// </exception>
		Task DiscoverCharacteristics(params UUID[] uuids);
		/// <summary>
		/// Discovers included services of the service. If no uuids are provided, all included services will be discovered.
		/// </summary>
		/// <param name="serviceUUIDs">An array of service UUIDs.</param>
		/// <exception cref="BLEException" description="This exception is thrown when the peripheral manager cannot send the included discover services request.">
		/// </exception>
		/// <exception cref="BLEException" description="This exception is thrown when the peripheral is not connected and in a running state.">
		/// </exception>
		Task DiscoverIncludedServices(params UUID[] serviceUUIDs);
		/// <returns>An integer number.</returns>
		int GetHashCode();
		/// <param name="obj">An object.</param>
		/// <returns><code>TRUE</code> if equal, <code>FALSE</code> otherwise.</returns>
		bool Equals(object obj);
	}
}
