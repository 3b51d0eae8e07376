using BLEInterfaces;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.HardwareProgrammer;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
#pragma warning disable 1573

namespace Zenrovio.Hia.HardwareProgrammer.BLEProgrammer
{
	#region Overview
		/// <summary>
		/// BLEProgrammerDetector.
		/// </summary>
	#endregion
	public class BLEProgrammerDetector : IProgrammerDetectorWithComPortProvider, IProgrammerDetectorWithBlackList
	{
		private const int MAX_TRANSCEIVER_COUNT = 10;

		private List<int> _comPortsInUse;


		/// <summary>
		/// Gets or sets the black listed assemblies.
		/// </summary>
		/// <value>The black listed assemblies.</value>
		public string[] BlackListedAssemblies { get; set; }

		/// <summary>
		/// Gets the name of the thread.
		/// </summary>
		/// <returns>System.String.</returns>
		private string getThreadName()
		{
			return Thread.CurrentThread.Name;
		}

		/// <summary>
		/// Gets the preamble.
		/// </summary>
		/// <returns>System.String.</returns>
		private string getPreamble()
		{
			return m_Timer.ElapsedMilliseconds + " - " + getThreadName() + " - ";
		}

		/// <summary>
		/// IsProgrammerInstalled.
		/// </summary>
		/// <remarks>
		/// Always return true since BLE Assemblies are always loaded into the HIA and
		/// we want to allow the user to try to connect to the BLE devices at any
		/// time.
		///	</remarks>
		/// <returns></returns>
		public bool IsProgrammerInstalled()
		{
			return true;
		}

		/// <summary>
		/// GetComPortsInUse.
		/// </summary>
		/// <returns></returns>
		public List<int> GetComPortsInUse()
		{
			return _comPortsInUse;
		}

		/// <summary>
		/// Detect.
		/// </summary>
		/// <returns></returns>
		public ProgrammerHandle[] Detect()
		{
			// The list is rebuilt on every scan, so ports from an earlier scan never carry over,
			// and callers of GetComPortsInUse see only the last scan.
			_comPortsInUse = new List<int>();
			var filteredTransceivers = new List<BLETransceiverInfo>(MAX_TRANSCEIVER_COUNT);
			var filteredTransceiversToFirmwareVersions = new Dictionary<BLETransceiverInfo, string>(MAX_TRANSCEIVER_COUNT);

			foreach (BLETransceiverFactory factory in _discovery.AvailableFactories(BlackListedAssemblies))
			{
				foreach (BLETransceiverInfo transceiver in factory.GetConnectedTransceivers())
				{
					BLETransceiver transceiverInstance = factory.Create(transceiver);
					bool openedElsewhere = false;
					try
					{
						if (transceiver.NeedsToBeOpenedToGetFirmwareVer)
						{
							// A transceiver that is already open on a COM port is taken to be in
							// use elsewhere. Its port is recorded, and it is skipped so that it is
							// neither reopened nor listed.
							if (transceiverInstance.IsOpen() && transceiver.UsesComPort)
							{
								int comPort = ConvertComPortStringToInt(transceiver.Port);
								if (comPort != 0)
								{
									_comPortsInUse.Add(comPort);
								}
								// The continue still runs the finally block, so it is told not to
								// close a connection this method did not open.
								openedElsewhere = true;
								continue;
							}

							// Opening is needed only so that the firmware version can be read. The
							// finally block closes the transceiver again, so detection leaves no
							// port open.
							transceiverInstance.Open(default(CancellationToken));
						}

						if (transceiverInstance.HasRequiredCapabilities)
						{
							filteredTransceivers.Add(transceiver);
							// The firmware version may be null when none is reported.
							// Dictionary.Add throws on a duplicate key, and the catch below then
							// logs that transceiver as failed.
							filteredTransceiversToFirmwareVersions.Add(transceiver, transceiverInstance.GetFirmwareVersion()?.ToString());
						}
						else
						{
							m_log.Info(getPreamble() + transceiverInstance.GetInsufficientCapabilitiesMessage());
						}
					}
					catch (Exception ex)
					{
						m_log.Info(string.Format(CultureInfo.InvariantCulture, getPreamble() + "BLEProgrammerDetector.Detect: Failed detecting programmer: {0}", transceiver));
						m_log.Info(string.Format(CultureInfo.InvariantCulture, getPreamble() + "BLEProgrammerDetector.Detect: Exception detecting programmer: Exception -> {0}", ex.ToString()));
					}
					finally
					{
						try
						{
							// Only transceivers that this method may have opened are closed. Any
							// that never need opening are left as the factory returned them.
							if (!openedElsewhere && transceiver.NeedsToBeOpenedToGetFirmwareVer && transceiverInstance != null && transceiverInstance.IsOpen())
							{
								transceiverInstance.Close();
							}
						}
						catch (Exception)
						{
							m_log.Info(string.Format(CultureInfo.InvariantCulture, getPreamble() + "BLEProgrammerDetector.Detect: Failed closing programmer: {0}", transceiver));
						}
					}
				}
			}

			// The dictionary lookup cannot miss, because every transceiver in the list was added
			// to the dictionary in the same step.
			var programmerHandles = filteredTransceivers.Select(transceiver => new BLEProgrammerHandle(transceiver) { FirmwareVersion = filteredTransceiversToFirmwareVersions[transceiver] }).ToArray();
			foreach (BLEProgrammerHandle programmerHandle in programmerHandles)
			{
				// Ports of listed programmers are added after the ports of busy ones, so the
				// result can hold a port number twice.
				int comPort = ConvertComPortStringToInt(programmerHandle.ComPort);
				if (comPort != 0)
				{
					_comPortsInUse.Add(comPort);
				}
			}

			return programmerHandles;
		}

		/// <summary>
		/// Detect Handle.
		/// </summary>
		/// <param name="programmerHandle">The programmer handle.</param>
		/// <returns></returns>
		public bool Detect(ProgrammerHandle programmerHandle)
		{
			// This runs a full detection scan, which opens and closes transceivers, only to test
			// membership. The comparison uses the Equals override, not reference equality.
			return Detect().Any(handle => Equals(handle, programmerHandle));
		}

		/// <summary>
		/// Convert to integer.
		/// </summary>
		/// <param name="comPort">The COM port.</param>
		/// <returns></returns>
		/// <example>
		/// COM3 returns 3.
		/// </example>
		private int ConvertComPortStringToInt(string comPort)
		{
			int result;
			if (comPort != null && int.TryParse(comPort.TrimStart(new char[] { 'C', 'O', 'M' }), NumberStyles.Any, CultureInfo.InvariantCulture, out result))
				return result;
			else
				return 0;
		}

		/// <summary>
		/// The logger.
		/// </summary>
		private static readonly IBasicLog m_log = BasicLogManager.GetLogger(typeof(BLEProgrammerDetector));
		private Stopwatch m_Timer = Stopwatch.StartNew();
		private BLETransceiverDiscovery _discovery = new BLETransceiverDiscovery();
	}
}
