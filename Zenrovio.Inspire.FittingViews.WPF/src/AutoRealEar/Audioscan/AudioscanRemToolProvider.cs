using Audioscan.Common;
using Audioscan.FittingSimulator;
using Audioscan.NetworkScanner;
using Newtonsoft.Json;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AutoRealEar;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.Audioscan
{
	/// <summary>
	/// Audioscan networks tools provider.
	/// </summary>
	public class AudioscanRemToolProvider : IRemToolProvider
	{
		private Thread _scanThread;
		private readonly object _lockScanThread = new object();
		private NetworkScanner _networkScanner;
		private bool _isScanning;
		private readonly AutoResetEvent _eventGetServerInfoComplete = new AutoResetEvent(initialState: false);
		private IEquipment _simulatedEquipment;

		private bool IncludeSimulated { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="AudioscanRemToolProvider"/> class.
		/// </summary>
		public AudioscanRemToolProvider(bool includeSimulated = false)
		{
			IncludeSimulated = includeSimulated;
		}

		/// <summary>
		/// Callback when the scan is complete.
		/// </summary>
		public Action<IRemToolProvider, IEnumerable<RemTool>> ScanComplete { get; set; }

		/// <summary>
		/// Starts the network scan.
		/// </summary>
		public void StartScan()
		{
			lock (_lockScanThread)
			{
				// A scan already running is not restarted; the flag is cleared only in
				// NetworkScanner_onDone.
				if (!_isScanning)
				{
					_isScanning = true;

					_scanThread = new Thread(() =>
					{
						// get from and to
						var preferences = new AutoRealEarAccessUserPreferencesFacade();
						// An invalid address in the preferences completes the scan at once via onDone.
						IPAddress fromIp, toIp;
						if (!IPAddress.TryParse(preferences.IPAddressFrom, out fromIp) || !IPAddress.TryParse(preferences.IPAddressTo, out toIp))
						{
							NetworkScanner_onDone(null, null);
							return;
						}

						// initialize scanner - keep scanning always in case stuff changes.
						if (_networkScanner == null)
						{
							// The scanner is created once and reused; on later scans the old
							// server list is cleared so only devices found this time are reported.
							_networkScanner = new NetworkScanner();
							_networkScanner.onDone += NetworkScanner_onDone;
						}
						else
						{
							_networkScanner.getServerList().Clear();
						}

						// do the scan for specific devices
						AutoRealEarHelper.LogMessage($"{nameof(AudioscanRemToolProvider)}.{nameof(StartScan)}: Scanning for audioscan tools ({fromIp} -> {toIp})...");
						_networkScanner.onStart(fromIp, toIp, "clfs");
					});

					_scanThread.Start();
				}
			}
		}

		/// <summary>
		/// Stops the network scan.
		/// </summary>
		public void Stop()
		{
			lock (_lockScanThread)
			{
				if (_scanThread != null)
				{
					// cache it
					var scanThread = _scanThread;

					// null it
					_scanThread = null;

					// start a background thread to wait for aborting of the network scanner
					var abortThread = new Thread(() =>
					{
						// interupt it
						if (scanThread.IsAlive)
						{
							// The scan thread is aborted and joined on a separate thread so Stop
							// returns without blocking the caller.
							scanThread.Abort();
						}

						// wait for it
						scanThread.Join();

						// force completion of the scan
						NetworkScanner_onDone(null, null);
					});

					abortThread.Start();
				}
			}
		}

		/// <summary>
		/// Called when the network scan is done.
		/// </summary>
		private void NetworkScanner_onDone(object sender, EventArgs e)
		{
			IEnumerable<AudioscanRemTool> tools;

			lock (_lockScanThread)
			{
				// The list is built once under the lock, so later enumerations see the same
				// AudioscanRemTool instances.
				tools = _networkScanner == null ? new List<AudioscanRemTool>() : _networkScanner.getServerList()
					.Where(eq => eq.service.enabled)
					.Select(eq => new AudioscanRemTool(eq, GetDisplayName(eq)))
					.ToList();

				_isScanning = false;
				_scanThread = null;
			}

			// if we are keeping the simulator available - add them to list
			if (IncludeSimulated)
			{
				// Each simulator lookup blocks until it returns its server info.
				tools = tools.Union(new[] { GetSimulatorInfo("Verifit"), GetSimulatorInfo("Verifit2") });
			}

			// log results
			if (tools.Any())
			{
				// build json serialization settings
				var jsonSettings = new JsonSerializerSettings();
				jsonSettings.Converters.Add(new IPAddressConverter());
				jsonSettings.Converters.Add(new IPEndPointConverter());
				jsonSettings.Formatting = Formatting.None;

				// log each
				AutoRealEarHelper.LogMessage($"{nameof(AudioscanRemToolProvider)}.{nameof(NetworkScanner_onDone)}: Found the following audioscan tools...");
				foreach (var tool in tools)
				{
					AutoRealEarHelper.LogMessage(JsonConvert.SerializeObject(tool.Equipment, jsonSettings));
				}
			}

			// callback if there is one
			ScanComplete?.Invoke(this, tools);
		}

		/// <summary>
		/// Returns the display name for the specific equipment device.
		/// </summary>
		private string GetDisplayName(IEquipment equipment)
		{
			// Devices are looked up by "model:serial"; an unknown device gets a null display name.
			return VerifitDeviceNames.Instance[equipment.model.label + ":" + equipment.serial]?.Name;
		}

		/// <summary>
		/// Returns available information from the specified name of e Verifit device simulator.
		/// </summary>
		private AudioscanRemTool GetSimulatorInfo(string model)
		{
			var simulatorToCheck = new FittingSimulator(model);
			simulatorToCheck.onServerInfo += OnSimulatorServerInfo;
			_eventGetServerInfoComplete.Reset();
			simulatorToCheck.getServerInfo();
			// Waits without a timeout for OnSimulatorServerInfo; the single shared field means
			// simulators must be queried one at a time.
			_eventGetServerInfoComplete.WaitOne();

			return new AudioscanRemTool(_simulatedEquipment, string.Format(CultureInfo.CurrentCulture, "{0} (Simulated)", model));
		}

		private void OnSimulatorServerInfo(object sender, IEquipment e)
		{
			this._simulatedEquipment = e;
			this._eventGetServerInfoComplete.Set();
		}
	}
}
