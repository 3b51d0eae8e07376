/*
 * Wraps a USB-attached BLE programmer as a transceiver. It finds the physical unit by serial
 * number and opens and initializes it with a key derived from that serial. It then scans for
 * nearby aid advertisements and creates, tracks and tears down aid connections. _lockObject guards
 * the device handle, the initialized flag and the LED worker, while static locks serialize scans
 * and BLE connection setup across every instance. Open must succeed before scanning or connecting
 * does anything useful; Close, a USB disconnect event or Dispose releases the device, and the
 * fitting callbacks drive a per-side state machine that sets the two LEDs through a background
 * worker.
 */
using BLEInterfaces;
using Nibelung.CPD;
using Nibelung.CPD.Device;
using Nibelung.Domain;
using Nibelung.ReSound.NoahLink;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace BLE.NoahLinkWireless
{
	public class NoahLinkWirelessBLETransceiver : BLETransceiver, IDisposable
	{
		/// <summary>
		/// Minimum firmware version; HasRequiredCapabilities compares the device's firmware against
		/// it, so 2.16 fails while 2.17 or any later version passes.
		/// </summary>
		public static System.Version LowestSupportedVersion = new Version(2, 17);

		/// <summary>
		/// Default RSSI threshold used when no scan settings are supplied; with filtering on, a
		/// device heard at -70 is dropped and one at -55 is kept.
		/// </summary>
		private static int DEFAULT_RSSI_FILTER = -62;

		/// <summary>
		/// Static, so BLE connection setup is serialized across all transceiver instances in the
		/// process, not just within this one.
		/// </summary>
		private static readonly object _connectionLock = new object();

		/// <summary>
		/// Static, so only one scan runs at a time across all instances.
		/// </summary>
		private static readonly object _scanLock = new object();

		/// <summary>
		/// Per-instance lock guarding _cpDevice, _deviceInitialized and _ledControlWorker against
		/// concurrent Open, Close, disconnect events and LED requests.
		/// </summary>
		private readonly object _lockObject = new object();
		
		/// <summary>
		/// Set once Initialize has returned in Open; cleared by Close, by a USB disconnect and by a
		/// failed Open.
		/// </summary>
		private bool _deviceInitialized;
		private CPDevice _cpDevice;

		/// <summary>
		/// Per-side fitting state, read by OnEnterFitting to decide whether the other side's LED
		/// must change too.
		/// </summary>
		private FittingState LeftSideFittingState;
		private FittingState RightSideFittingState;

		/// <summary>
		/// Recreated on each successful Open and disposed by Close or Dispose; every LED pattern
		/// request is posted through it.
		/// </summary>
		private NoahlinkWirelessAsyncronousLedControl _ledControlWorker;

		/// <summary>
		/// Cached result of GetEnumeratedDevice, released together with _cpDevice.
		/// </summary>
		private IEnumeratedDevice _enumeratedDevice;

		private BleScanSettings defaultBleScanSettings;

		public NoahLinkWirelessBLETransceiver(BLETransceiverInfo info, BleScanSettings bleScanSettings) : base(info, bleScanSettings)
		{
		}

		/// <summary>
		/// Convenience constructor that applies the default RSSI threshold with filtering enabled.
		/// </summary>
		public NoahLinkWirelessBLETransceiver(BLETransceiverInfo info) : this(info, new BleScanSettings
		{
			RssiFilterThreshold = DEFAULT_RSSI_FILTER,
			PerformRssiFiltering = true
		})
		{
		}

		/// <summary>
		/// Returns the cached device for this transceiver's serial number, re-enumerating when
		/// nothing is cached or the cached one reports itself invalid; throws
		/// TransceiverNotRespondingException when no attached unit has a matching serial.
		/// </summary>
		private IEnumeratedDevice GetEnumeratedDevice()
		{
			var device = _enumeratedDevice;

			// An invalid cached entry is dropped so the enumeration below runs again.
			if (device != null && device.DeviceInfo?.IsInvalid == true)
			{
				_enumeratedDevice = null;
			}

			if (_enumeratedDevice == null)
			{
				using (var detector = new NoahlinkWirelessHardwareDetector())
				{
					var allDevices = detector.GetEnumeratedDevices();
					bool failed = false;

					try
					{
						// This takes the one we want and leaves the unwanted ones up for disposal in the finally block.
						_enumeratedDevice = allDevices.FirstOrDefault(d => d?.DeviceInfo?.SerialNumber == _info?.SerialNumber);
					}
					catch
					{
						failed = true;
						throw;
					}
					finally
					{
						// Dispose of whatever didn't get taken out of the list above.
						foreach (var item in allDevices)
						{
							try
							{
								// When the lookup threw, every enumerated device is disposed,
								// including one already picked; otherwise only the non-matching
								// ones are, so the kept device stays usable.
								if (failed || _enumeratedDevice != item)
								{
									item?.Dispose();
								}
							}
							catch
							{
							}
						}
					}
				}

				// Null here means no enumerated device had a matching serial number.
				if (_enumeratedDevice == null)
				{
					throw new TransceiverNotRespondingException("Noahlink Wirless with serial number {0} is not available", _info?.SerialNumber);
				}
			}

			return _enumeratedDevice;
		}

		/// <summary>
		/// Blocks until the LED worker acknowledges the pause; does nothing before Open has
		/// initialized the device, and any failure is swallowed so callers can pause
		/// unconditionally.
		/// </summary>
		public void PauseLedControl()
		{
			lock (_lockObject)
			{
				if (_deviceInitialized)
				{
					try
					{
						_ledControlWorker?.PauseLedStateModificationsAndWaitUntilAcknowledged();
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Counterpart to PauseLedControl with the same initialized check and swallowed failures.
		/// </summary>
		public void ResumeLedControl()
		{
			lock (_lockObject)
			{
				if (_deviceInitialized)
				{
					try
					{
						_ledControlWorker?.ResumeLedStateModifications();
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Lazily built with the default threshold; the setter ignores null, so this getter never
		/// returns null.
		/// </summary>
		public override BleScanSettings DefaultBleScanSettings
		{
			get
			{
				if (defaultBleScanSettings == null)
				{
					defaultBleScanSettings = new BleScanSettings
					{
						RssiFilterThreshold = DEFAULT_RSSI_FILTER,
						PerformRssiFiltering = true
					};
				}

				return defaultBleScanSettings;
			}
			set
			{
				if (value != null && value != defaultBleScanSettings)
				{
					defaultBleScanSettings = value;
				}
			}
		}

		/// <summary>
		/// Reads without taking _lockObject; true only when a device handle exists and
		/// initialization completed.
		/// </summary>
		public override bool IsOpen()
		{
			var cpDevice = _cpDevice;

			return cpDevice != null && _deviceInitialized;
		}

		/// <summary>
		/// Raised by the device when the USB link drops; releases the device and its enumeration so
		/// the next Open enumerates afresh, then resets the LEDs and both side states.
		/// </summary>
		private void CpDevice_OnUSBDisconnect(object sender, USBDisconnectEventArgs e)
		{
			LogString("OnUSBDisconnect for serial number {0} reason {1}", _info.SerialNumber, e.Reason);

			lock (_lockObject)
			{
				try
				{
					if (_cpDevice != null)
					{
						_cpDevice.OnUSBDisconnect -= CpDevice_OnUSBDisconnect;
						_cpDevice.Dispose();
						_cpDevice = null;

						_enumeratedDevice?.Dispose();
						_enumeratedDevice = null;
					}
				}
				catch (Exception ex)
				{
					LogString("OnUSBDisconnect exception while disposing of CPDevice for {0}: {1}", _info.SerialNumber, ex);
				}

				// Cleared even when disposal threw, so IsOpen reports false from here on.
				_deviceInitialized = false;

				// initial condition in case fitting running during system standby
				SetLedPattern(LedPattern.SlowFlash, LedPattern.SlowFlash);
				// SetLedPattern re-enters _lockObject on the same thread, which Monitor allows,
				// and it posts only while _cpDevice is non-null, so after a successful disposal
				// above only these side states actually change.
				SetSideState(FittingState.NotInFitting, FittingState.NotInFitting);
			}
		}

		/// <summary>
		/// Opens and initializes the device only when it is not already open. Apart from
		/// ObjectDisposedException, failures are logged rather than thrown, so callers must check
		/// IsOpen afterwards.
		/// </summary>
		public override void Open(CancellationToken cancellationToken = default)
		{
			LogString("{0}() called on serial number {1}", nameof(Open), _info.SerialNumber);

			lock (_lockObject)
			{
				if (disposedValue)
				{
					throw new ObjectDisposedException(nameof(NoahLinkWirelessBLETransceiver));
				}

				try
				{
					if (_cpDevice == null || !_deviceInitialized)
					{
						LogString("{0}() -  Attempting open programmer {1} procedure...", nameof(Open), _info.SerialNumber);

						if (_cpDevice == null)
						{
							var enumeratedDevice = GetEnumeratedDevice();

							// An unavailable device is held by another process; it is released
							// before throwing.
							if (enumeratedDevice.IsAvailable)
							{
								_cpDevice = new CPDevice(enumeratedDevice);
							}
							else
							{
								enumeratedDevice?.Dispose();
								throw new TransceiverNotRespondingException("Noahlink Wireless with serial number {0} is in use by another process.", _info.SerialNumber);
							}
						}

						// Must check that the serial number is set as the IRK is relying on this.
						if (!String.IsNullOrEmpty(_info?.SerialNumber))
						{
							using (SHA256 sha256 = SHA256.Create())
							{
								// The key is fixed per serial: SHA-256 of the ASCII serial gives
								// 32 bytes, and each of the first 16 is XORed in place with the
								// byte 16 positions later, e.g. byte 0 becomes hash[0] XOR
								// hash[16]. The first 16 results form the key, so reopening the
								// same unit yields the same key.
								var seedBytes = sha256.ComputeHash(Encoding.ASCII.GetBytes(_info.SerialNumber));

								// XOR the front and back halves of the hash to get the IRK.
								var xoredResults = seedBytes;

								var bytesToTake = 16;

								for (int i = 0; i < bytesToTake; i++)
								{
									xoredResults[i] = (byte)(xoredResults[i] ^ xoredResults[i + bytesToTake]);
								}

								_cpDevice.Initialize(xoredResults.Take(16).ToArray());
							}
						}
						else
						{
							LogString("SerialNumber property is not set on the BLETransceiverInfo instance stored by the NoahLinkWirelessBLETransceiver instance, using random IRK.");
							// Without a serial the key is random, so it differs on each Open.
							_cpDevice.Initialize(SecurityHelpers.GenerateIrk());
						}

						// Set before the policy and event hookup, so if either of those throws,
						// the catch below clears it again.
						_deviceInitialized = true;

						_cpDevice.SetConnectionPolicy(
							ConnectionErrorPolicy.SendErrorsToClient,
							ConnectionErrorPolicy.NoAggregateProblemListener,
							10);

						// Subscribed only on this path; Close, Dispose and the disconnect handler
						// each unsubscribe before releasing the device.
						_cpDevice.OnUSBDisconnect += CpDevice_OnUSBDisconnect;
					}
					else
					{
						LogString("{0}() - CPDevice for {1} is already valid, no attempt to reopen. Initialized={2}, Invalid={3}", nameof(Open), _info.SerialNumber, _deviceInitialized, _cpDevice?.DeviceInfo?.IsInvalid);
					}
				}
				catch (Exception ex)
				{
					LogString("{0}() - Exception received while trying to open programmer {1}: {2}", nameof(Open), _info.SerialNumber, ex);

					// Not rethrown; if Initialize failed after the device was created, _cpDevice
					// stays assigned and the next Open skips creation and retries initialization.
					_deviceInitialized = false;
				}

				// Also true when Open found the device already open, so every successful call
				// replaces the LED worker with a fresh one bound to the device's LED interface.
				if (_deviceInitialized)
				{
					_ledControlWorker?.Dispose();
					_ledControlWorker = new NoahlinkWirelessAsyncronousLedControl(_cpDevice.LED);
					_ledControlWorker.StartWorkerAndWaitForWorkerToSpinUp();
				}
			}
		}

		/// <summary>
		/// Disconnects every aid, then cancels any pending connection, turns the LEDs off and
		/// releases the device and its enumeration.
		/// </summary>
		public override void Close()
		{
			LogString("{0}() called on serial number {1}.", nameof(Close), _info.SerialNumber);

			lock (_lockObject)
			{
				// Iterates a copy so removing each connection inside the loop does not invalidate
				// the enumeration.
				foreach (var connection in Connections.ToList())
				{
					try
					{
						connection.Disconnect();
					}
					catch (Exception ex)
					{
						LogString("Exception while disconnecting aid {0} during transceiver close. {1}", connection.Address, ex);
					}
					// Removed even when Disconnect threw, so one failing aid cannot keep the
					// transceiver from closing.
					Connections.Remove(connection);
				}

				if (_cpDevice != null)
				{
					// The worker is disposed first; the LEDs are then switched off directly
					// through the device before it is released.
					_ledControlWorker?.Dispose();

					try
					{
						_cpDevice.CancelConnection();
						_cpDevice.OnUSBDisconnect -= CpDevice_OnUSBDisconnect;
						_cpDevice.LED.SetLedsOff();
						_cpDevice.Dispose();
						_cpDevice = null;
						_enumeratedDevice?.Dispose();
						_enumeratedDevice = null;
					}
					catch (Exception ex)
					{
						LogString("{0}() - Exception : {1}", nameof(Close), ex);
					}
				}

				_deviceInitialized = false;
			}
			
			Connections.Clear();
		}

		/// <summary>
		/// Reports the programmer's open state, not whether any aid is connected.
		/// </summary>
		public override bool IsConnected()
		{
			return IsOpen();
		}

		/// <summary>
		/// Wraps any failure, including a missing device, in TransceiverNotRespondingException
		/// whose message is the formatted log text.
		/// </summary>
		public override Version GetFirmwareVersion()
		{
			try
			{
				return GetEnumeratedDevice().DeviceInfo.FirmwareVersionNumber;
			}
			catch (Exception ex)
			{
				var exceptionString = LogString("Exception when calling {0}(): {1}", nameof(GetFirmwareVersion), ex);
				throw new TransceiverNotRespondingException(exceptionString, ex);
			}
		}

		public override int GetMaxAllowedConnections()
		{
			return 2;
		}

		public override void SetRSSIFilterValue(int rssiFilterValue)
		{
			DefaultBleScanSettings.RssiFilterThreshold = rssiFilterValue;
		}

		/// <summary>
		/// Returns an empty list while any connection is in a fitting or when the device is not
		/// open; otherwise scans for the configured duration and filters the results. Entering
		/// discovery sets both sides to Discovery and fast-flashes both LEDs even if the device
		/// turns out not to be open.
		/// </summary>
		public override IEnumerable<IBleDiscoveryInfo> ScanForDevices(BleScanSettings bleScanSettingsOverride = null)
		{
			BLELogging.LogString("{0} called.", nameof(ScanForDevices));

			var bleScanSettings = bleScanSettingsOverride ?? DefaultBleScanSettings;

			if (IsActiveFitting())
			{
				BLELogging.LogString("Attempting to discover aids while already in a fitting. Returning empty list.");
				return new List<IBleDiscoveryInfo>();
			}

			Dictionary<BLEAddress, NoahlinkWirelessBleDiscoveryInfo> results = new Dictionary<BLEAddress, NoahlinkWirelessBleDiscoveryInfo>();

			lock (_scanLock)
			{
				OnEnterDiscovery();

				if (IsOpen())
				{

					try
					{
						// WaitForScan blocks for the scan duration taken from the settings.
						_cpDevice.StartScanning(true, TimeSpan.FromMilliseconds(bleScanSettings.ScanDurationInMilliseconds)).WaitForScan();

						foreach (var discoveredDevice in _cpDevice.ScannedDevices.ToList())
						{
							if (string.IsNullOrWhiteSpace(discoveredDevice.Address))
							{
								// no reason to keep this
								continue;
							}
							// Public and identity addresses are both treated as public; the
							// address is the dictionary key, so the first sighting wins and later
							// duplicates are skipped.
							var address = new BLEAddress(discoveredDevice.Address, discoveredDevice.AddressType == BleAddressType.Public || discoveredDevice.AddressType == BleAddressType.IdentityAddress);
							if (results.ContainsKey(address))
							{
								continue;
							}

							// With the default threshold of -62, an RSSI of -63 is dropped and -62
							// is kept.
							if (bleScanSettings.PerformRssiFiltering &&
								discoveredDevice.RSSI < bleScanSettings.RssiFilterThreshold)
							{
								continue;
							}

							// When restricted, a device is kept if its address is recognized as a
							// known public address, or it lists the ship service UUID among
							// complete 128-bit UUIDs, or its advertisement carries company
							// identifier 0xBA; anything else is skipped.
							if (bleScanSettings.IncludeOnlyZenrovioDevices)
							{
								var completeServices = discoveredDevice.AdData.DataTypes.GetByType<Nibelung.Domain.DataTypes.CompleteUuid128DataType>();

								if (!address.GetIsKnownZenrovioPublicAddress())
								{
									if (completeServices == null || !completeServices.Any(service => service.Uuids.Contains(NoahlinkWirelessUuids.SsiShipService)))
									{
										// The != true comparison also skips devices with no
										// advertisement data or no company code.
										if (discoveredDevice.AdData?.DataTypes?.GetCompanyIdentifierCode()?.Equals(0xBA) != true)
										{
											continue;
										}
									}
								}
							}

							LogString("Discovered device at address {0} and RSSI {1}", address, discoveredDevice.RSSI);
							var discoveredDeviceInfo = new NoahlinkWirelessBleDiscoveryInfo(discoveredDevice);
							results.Add(address, discoveredDeviceInfo);
						}
					}
					catch (Exception ex)
					{
						// Errors are logged and the devices collected so far are still returned.
						LogString($"Exception caught while scanning for devices: {{0}}", ex);
					}
				}

				

				LogString("{0} found {1} BLE device(s).", nameof(ScanForDevices), results.Count);
				return results.Values.ToList();
			}
		}

		/// <summary>
		/// Maps its arguments onto BleScanSettings, restricted to recognized devices and using the
		/// default RSSI threshold, and converts the results to BLEDiscoveryInfo.
		/// </summary>
		[Obsolete("DiscoverDevices is deprecated. Please use ScanForDevices() along with BleScanSettings instead")]
		public override List<BLEDiscoveryInfo> DiscoverDevices(
			 bool performRSSIFiltering, // [In] If true, filter device discoveries by RSSIFilterValue
			 int durationMs = 2000, // [In] Timeout value in milliseconds.
			 bool returnOnFirstFound = false, // [In] If true return on first device found
			 List<string> deviceAddressFilter = null // [In] A list of BLE device addresses to include
			 )
		{
			BLELogging.LogString("{0} called.", nameof(DiscoverDevices));

			if (IsActiveFitting())
			{
				BLELogging.LogString("Attempting to discover aids while already in a fitting. Returning empty list.");
				return new List<BLEDiscoveryInfo>();
			}

			// Use the old data to create a new command to call the new ScanForDevice method

			var defaults = DefaultBleScanSettings;

			var bleScanSettings = new BleScanSettings
			{
				PerformRssiFiltering = performRSSIFiltering,
				RssiFilterThreshold = DEFAULT_RSSI_FILTER,
				ScanDurationInMilliseconds = durationMs,
				ReturnOnFirstMatchingDeviceFound = returnOnFirstFound,
				DeviceMacAddressFilter = deviceAddressFilter,
				IncludeOnlyZenrovioDevices = true
			};

			var results = ScanForDevices(bleScanSettings);

			var discoveredDevicesToReturn = new List<BLEDiscoveryInfo>();

			try
			{
				// Each result keeps its original discovery info in ExtraData, which
				// SetDeviceConnectionTimeStatus reads below; a conversion failure yields an empty
				// list rather than an exception.
				discoveredDevicesToReturn = results.Select(di => new BLEDiscoveryInfo(di.Address, di.SignalStrength) { ExtraData = di }).ToList();
			}
			catch (Exception ex)
			{
				LogString("{0} had an exception creating the list: {1} - {2}", nameof(DiscoverDevices), ex.Message, ex.StackTrace);
			}

			SetDeviceConnectionTimeStatus(discoveredDevicesToReturn);

			LogString("{0}found {1} device(s).", nameof(DiscoverDevices), discoveredDevicesToReturn.Count);

			return discoveredDevicesToReturn;
		}

		/// <summary>
		/// Sets IsConnectionPastThreeMinWindow when none of a device's advertisements carries
		/// manufacturer-specific data; entries without the expected ExtraData are left unchanged.
		/// </summary>
		private void SetDeviceConnectionTimeStatus(IEnumerable<BLEDiscoveryInfo> discoveryList)
		{
			foreach (var device in discoveryList)
			{
				var deviceInfo = device.ExtraData as NoahlinkWirelessBleDiscoveryInfo;

				if (deviceInfo != null)
				{
					device.IsConnectionPastThreeMinWindow = !deviceInfo.Advertisements.Any(ad => ad.AdvertismentDataType == AdvertismentDataType.ManufacturerSpecificData);
				}
			}
		}

		/// <summary>
		/// Reuses an existing connection for the address or creates one, then connects it if it is
		/// not already connected. Returns null only for a discovery request on an address already
		/// in a fitting.
		/// </summary>
		public override BLEAidConnection StartConnection(BLEAddress address, BLEConnectionSettings connectionSettings, bool autoRecoveryEnabled, bool needsSecurity = true, bool connectForDiscovery = false, Side side = Side.Both)
		{
			// Addresses are matched by their string form.
			var connection = (NoahLinkWirelessBLEAidConnection)_connections.FirstOrDefault(c => c.Address.ToString() == address.ToString());

			bool newConnectionMadeDuringCall = false;

			if (connection == null)
			{
				LogString("Creating new ble aid connection for address {0}...", address);
				connection = new NoahLinkWirelessBLEAidConnection(this, address, connectionSettings, autoRecoveryEnabled, side);
				newConnectionMadeDuringCall = true;
			}
			else
			{
				LogString("Connection object already found for address {0}...", address);

				if (connection.ConnectedForFitting)
				{
					if (connectForDiscovery)
					{
						LogString("Ignoring connect request for discovery on {0} as its already in a fitting", address);
						return null;
					}
				}
			}

			if (!connection.IsConnected())
			{
				LogString("Attempting to start a ble device connection on address {0}", address);

				NoahLinkWirelessBLEAidConnection.GetValidConnectionSettings(connectionSettings);

				try
				{
					// Connect failures are logged, not thrown; callers see the outcome through the
					// returned connection's state.
					connection.Connect(needsSecurity, connectForDiscovery);
				}
				catch (Exception ex)
				{
					LogString("Exception thrown during connect call to ble device {0}: {1}", address, ex);
				}

				// A new connection is tracked after the attempt whether or not it succeeded, so a
				// later call for the same address finds and retries it.
				if (newConnectionMadeDuringCall)
				{
					LogString("Adding ble device {0} to the connections list.", address);
					_connections.Add(connection);
				}
			}

			return connection;
		}

		/// <summary>
		/// Tracked connections are removed and disconnected; a connection this transceiver is not
		/// tracking is cast to this transceiver's aid connection type and disposed instead.
		/// </summary>
		public override void StopConnection(BLEAidConnection connection)
		{
			if (!IsOpen())
			{
				LogString("Attempting to stop ble device {0} connection when programmer is not open.", connection?.Address);
			}

			if (connection != null)
			{
				if (_connections.Remove(connection))
				{
					try
					{
						connection.Disconnect();
					}
					catch (Exception ex)
					{
						LogString("Exception while trying to {0} on address {1}: {2}", nameof(StopConnection), connection.Address, ex);
					}
				}
				else
				{
					((NoahLinkWirelessBLEAidConnection)connection).Dispose();
				}
			}
		}

		public override void SetTxPower(short powerLevel)
		{
		}

		public override byte[] SendData(byte[] data)
		{
			return null;
		}

		/// <summary>
		/// Enumerates the device if needed, so it can throw when the unit is not attached.
		/// </summary>
		public override string SerialNumber
		{
			get
			{
				return GetEnumeratedDevice().DeviceInfo.SerialNumber;
			}
		}

		public override bool HasRequiredCapabilities
		{
			get
			{
				// Compares Version values, so any 2.17.x build is also accepted.
				return GetEnumeratedDevice().DeviceInfo.FirmwareVersionNumber >= LowestSupportedVersion;
			}
		}

		/// <summary>
		/// Returns an empty string when the firmware is sufficient; otherwise a message that is
		/// also logged. Both paths query the device, so they can throw when it is absent.
		/// </summary>
		public override string GetInsufficientCapabilitiesMessage()
		{
			string message = string.Empty;

			if (!HasRequiredCapabilities)
			{
				message = string.Format(CultureInfo.InvariantCulture, "BLEProgrammerDetector.Detect: Noahlink Wireless needs Firmware Version {0} or higher, Actual Firmware Version: {1}", LowestSupportedVersion, GetFirmwareVersion());

				LogString(message);
			}

			return message;
		}

		/// <summary>
		/// True when any tracked connection is in a fitting; scans and discovery use this to return
		/// nothing.
		/// </summary>
		internal bool IsActiveFitting()
		{
			return _connections.Any(c => c.ConnectedForFitting);
		}

		/// <summary>
		/// Picks public or random address type from the address, then asks the open device to
		/// connect under the static lock so setup does not overlap across instances; expects Open
		/// to have succeeded.
		/// </summary>
		internal IBleDevice ConnectToBleDevice(BLEAddress address,
			BLEConnectionSettings settings,
			EventHandler<DisconnectEventArgs> disconnectEventHandler)
		{
			lock (_connectionLock)
			{
				var bleDeviceAddressType = address.GetIsPublicAddress() ? BleAddressType.Public : BleAddressType.Random;

				return _cpDevice.ConnectToBleDevice(
					address.ToString(),
					bleDeviceAddressType,
					settings.MinConnectionInterval,
					settings.MaxConnectionInterval,
					settings.SlaveLatency,
					true,
					settings.SupervisionTimeout,
					disconnectEventHandler
					);
			}
		}

		/// <summary>
		/// Connects an existing device object; returns false for null, for an already connected
		/// device, or when Connect throws.
		/// </summary>
		internal bool ConnectToBleDevice(IBleDevice bleDevice,
			BLEConnectionSettings settings,
			EventHandler<DisconnectEventArgs> disconnectEventHandler)
		{
			bool connectResult = false;

			if (bleDevice != null && !bleDevice.IsConnected)
			{
				lock (_connectionLock)
				{
					try
					{
						// Attached before Connect so a drop during connection setup still reaches
						// the handler.
						bleDevice.OnDisconnect += disconnectEventHandler;

						bleDevice.Connect(
							 settings.MinConnectionInterval,
							 settings.MaxConnectionInterval,
							 settings.SlaveLatency,
							 needsSecurity: true,
							 supervisionTimeout: settings.SupervisionTimeout
							);

						connectResult = true;
					}
					catch (Exception ex)
					{
						LogString("{0} for aid {1} threw exception: {2}", nameof(ConnectToBleDevice), bleDevice.Address, ex);
					}
				}
			}

			return connectResult;
		}

		private string LogString(string format, params object[] parameters)
		{
			// Formatted even when logging is off, because callers such as GetFirmwareVersion use
			// the returned text as an exception message.
			var r = string.Format(CultureInfo.InvariantCulture, format, parameters);
			if (BLELogging.Enabled)
			{
				BLELogging.LogString(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", nameof(NoahLinkWirelessBLETransceiver), r));
			}
			return r;
		}

		private bool DeviceValid
		{
			get
			{
				lock (_lockObject)
				{
					try
					{
						return !_deviceInitialized && _cpDevice.DeviceInfo.IsInvalid;
					}
					catch
					{
						_cpDevice = null;
						_deviceInitialized = false;
						return false;
					}
				}
			}
		}

		/// <summary>
		/// Side.Both and any other value report NotInFitting.
		/// </summary>
		private FittingState GetOtherSideFittingState(Side thisSide)
		{
			switch (thisSide)
			{
				case Side.Left:
					return RightSideFittingState;
				case Side.Right:
					return LeftSideFittingState;
				default:
					return FittingState.NotInFitting;
			}
		}

		private void SetSideState(Side side, FittingState state)
		{
			switch (side)
			{
				case Side.Left:
					LeftSideFittingState = state;
					break;
				case Side.Right:
					RightSideFittingState = state;
					break;
				default:
					break;
			}
		}

		private void SetSideState(FittingState leftSideState, FittingState rightSideState)
		{
			LeftSideFittingState = leftSideState;
			RightSideFittingState = rightSideState;
		}

		/// <summary>
		/// Called at the start of every scan.
		/// </summary>
		public void OnEnterDiscovery()
		{
			SetSideState(FittingState.Discovery, FittingState.Discovery);
			SetLedPattern(LedPattern.FastFlash);
		}

		public void OnEnterFitting(Side side)
		{
			if (side == Side.Both)
			{
				return;
			}

			// After a scan both sides are Discovery; OnEnterFitting(Left) then makes the left LED
			// solid and the right quick-flash, moving right to NotInFitting. A later
			// OnEnterFitting(Right) sees left as InFittingIdle and only changes the right side.
			if (GetOtherSideFittingState(side) == FittingState.Discovery)
			{
				switch (side)
				{
					case Side.Left:
						SetLedPattern(LedPattern.SolidOn, LedPattern.QuickFlash);
						SetSideState(FittingState.InFittingIdle, FittingState.NotInFitting);
						break;
					case Side.Right:
						SetLedPattern(LedPattern.QuickFlash, LedPattern.SolidOn);
						SetSideState(FittingState.NotInFitting, FittingState.InFittingIdle);
						break;
					default:
						break;
				}
			}
			else
			{
				SetLedPattern(side, LedPattern.SolidOn);
				SetSideState(side, FittingState.InFittingIdle);
			}
		}

		private void SetLedPattern(LedPattern patternForBoth)
		{
			SetLedPattern(patternForBoth, patternForBoth);
		}

		/// <summary>
		/// Posts one request covering both LEDs, with null for a side not being addressed. Nothing
		/// is posted while no device handle exists, and failures, including a missing worker, are
		/// logged and swallowed.
		/// </summary>
		private void SetLedPattern(LedPattern? leftPattern, LedPattern? rightPattern)
		{
			lock (_lockObject)
			{
				try
				{
					if (_cpDevice != null)
					{
						_ledControlWorker.PostNoahlinkWirelessLedControlRequest(leftPattern, rightPattern);
					}
				}
				catch (Exception ex)
				{
					LogString("Unable to set LED Pattern to: left={0} right={1}. Reason={2}", leftPattern, rightPattern, ex);
				}
			}
		}

		private void SetLedPattern(Side side, LedPattern pattern)
		{
			switch (side)
			{
				case Side.Left:
					SetLedPattern(pattern, null);
					break;
				case Side.Right:
					SetLedPattern(null, pattern);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Side.Both is ignored. A clean leave sets both LEDs to quick-flash but changes only the
		/// given side's state.
		/// </summary>
		public void OnLeaveFitting(Side side, bool error = false)
		{
			if (side == Side.Both)
			{
				return;
			}

			if (error)
			{
				// this puts a hold on the LED setting until its power cycled or a fitting successfully completes
				SetLedPattern(side, LedPattern.SlowSelfTermFlash);
				SetSideState(side, FittingState.Error);
			}
			else
			{
				SetLedPattern(LedPattern.QuickFlash);
				SetSideState(side, FittingState.NotInFitting);
			}
		}

		/// <summary>
		/// Marks the side as actively transferring; Side.Both is ignored.
		/// </summary>
		public void OnFittingStartDataTransfer(Side side)
		{
			if (side == Side.Both)
			{
				return;
			}

			SetLedPattern(side, LedPattern.FastSelfTermFlash);
			SetSideState(side, FittingState.InFittingActive);
		}

		/// <summary>
		/// A lost connection puts the side into Error with the same pattern OnLeaveFitting uses for
		/// an error; otherwise the side returns to idle-in-fitting with a solid LED.
		/// </summary>
		public void OnFittingEndDataTransfer(Side side, bool lostConnection = false)
		{
			if (side == Side.Both)
			{
				return;
			}

			if (lostConnection)
			{
				// this puts a hold on the LED setting until its power cycled or a fitting successfully completes
				SetLedPattern(side, LedPattern.SlowSelfTermFlash);
				SetSideState(side, FittingState.Error);
			}
			else
			{
				SetLedPattern(side, LedPattern.SolidOn);
				SetSideState(side, FittingState.InFittingIdle);
			}
		}

		#region Dispose Pattern Implementation

		// To detect redundant calls
		private bool disposedValue;

		/// <summary>
		/// Checks the flag under the lock, releases the LED worker and device outside it, then
		/// marks the instance disposed so later calls return early and Open throws
		/// ObjectDisposedException. The disposing argument does not change what is released.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			lock (_lockObject)
			{
				if (disposedValue)
				{
					return;
				}
			}

			// Managed
			// done this way in case someone didn't call StopConnection() (i.e, leaving an active testgroup mid fitting).

			if (_cpDevice != null)
			{
				_ledControlWorker?.Dispose();
				_cpDevice.OnUSBDisconnect -= CpDevice_OnUSBDisconnect;
				_cpDevice.Dispose();
				_cpDevice = null;
			}

			// Unmanaged
			lock (_lockObject)
			{
				disposedValue = true;
			}
		}

		/// <summary>
		/// Runs the same release logic as Dispose when the object is finalized.
		/// </summary>
		~NoahLinkWirelessBLETransceiver()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			// DO NOT CHANGE THIS. Put your cleanup code in the Dispose(bool disposing) method
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

	}
}
