using System;
using System.Globalization;
using System.Reflection;
using log4net;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Xml;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    [Obfuscation(Exclude = true /*ZenrovioCommon transmits HiaProgrammingService as type*/, ApplyToMembers = false /*We need default for proper decompilation and linking to API*/)]
	public partial class Tatra2ProgrammingService : CharlestonProgrammingService
	{
		#region Fields

		private static readonly ILog m_log = LogManager.GetLogger(typeof(Tatra2ProgrammingService));

		#endregion

		#region Constructor(s)

		public Tatra2ProgrammingService(HIAProgrammingService ProgrammingService, InstrumentProgrammer instrumentProgrammer)
			: base(ProgrammingService, instrumentProgrammer)
		{ }

		#endregion

        protected override void CheckSupportedBrandVersions(FirmwareConfig fwConfig, Version fwVersion)
        {
            // The check fails when the version is below 2.0: a major version below 2, or a major
            // version of 2 with a minor version below zero.
            if ((fwVersion.Major < 2) || ((fwVersion.Major == 2) && (fwVersion.Minor < 0)))
            {
                string errorMsg = string.Format(CultureInfo.InvariantCulture, "Firmware version must be at least {0}.{1} to brand the instrument!", (int)2, (int)0);
                throw new AudiologyException(errorMsg);
            }
        }

        public override bool AidSupportsFWDefinitionFeature(IAudiologyInstrumentHandle audiologyHandle,FirmwareDefinitionSupportedFeatures supportedFeature)
        {
            bool retVal = false;

            // The configuration is fetched and cast before the feature check, so a handle whose
            // configuration is not the Hia type throws for every feature.
            IFirmwareConfiguration fwConfig = _ProgrammingService.GetFirmwareConfiguration(audiologyHandle);
            FirmwareConfig hiaFirmwareConfig = ((HiaFirmwareConfiguration)fwConfig).FirmwareConfig;

			// Hearing health support comes from whether the firmware data holds that memory block,
			// not from the firmware definition; all other features go to the base class.
			if (supportedFeature == FirmwareDefinitionSupportedFeatures.HearingHealth)
			{
				HiaAudiologyInstrumentHandle hiaInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
				retVal = hiaInstrumentHandle.FirmwareData.MemoryBlockExists(MemoryTypeID.Tatra2HearingHealthInformation);
			}
			else
				retVal = base.AidSupportsFWDefinitionFeature(audiologyHandle, supportedFeature);

            return retVal;
        }

		protected override InstrumentContentTypes BrandingContentType
		{
			get { return InstrumentContentTypes.Tatra2Branding; }
		}

		protected override void ReadBrandingParameters(HiaAudiologyInstrumentHandle hiaInstrumentHandle, TatraProgrammingService.BrandCapabilities capabilities, EngineeringInstrument engineeringInstrument)
		{
			base.ReadBrandingParameters(hiaInstrumentHandle, capabilities, engineeringInstrument);

			//Wireless Hearing Health Facilities
			//ParamBlockId.HEARING_HEALTH_INFORMATION is a child of KernelDataTransfer container and holds three children (Param blocks inside).
			_instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.KernelDataTransfer, _ProgrammingService.ChecksumOnRead);
			//ParamBlockId.CHANNELS_STATISTICS is the parent of the child ParamBlockId.TATRA2_SNAPSHOT_DATA
			_instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.Tatra2WaveDataDatalog, _ProgrammingService.ChecksumOnRead);
			// AUTO DATALOG step 1 - to capture snapshot data for new wireless checkbuttons in SC
			_instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.WirelessDataLogging, _ProgrammingService.ChecksumOnRead);


			// Need to have wireless paths or some Pipeline items returned with instrument.
			_ProgrammingService.FillWirelessDiscoveryMdaBlock(engineeringInstrument);
		}

		public override void StopCustomTone(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument)
		{
			EngineeringInstrument instrument = (EngineeringInstrument)((HIAInstrument)audiologyInstrument);
			HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;

			InstrumentHandle eeHandle = hiaHandle.EngineeringHandle;
			IFirmwareCommands firmwareCommands = _instrumentProgrammer.GetFirmwareCommands(eeHandle);
			// Without the stop command in the firmware there is no way to end a custom tone, so
			// the caller gets NotImplementedException instead of a silent no-op.
			if (firmwareCommands.IsCommandSupported(FirmwareCommand.StopCustomToneSequence))
			{
				InstrumentCommands commands = _instrumentProgrammer.GetInstrumentCommand(eeHandle, instrument);
				commands.StopAcousticToneSequence();
				const Int32 delayMs = 250; //delay for each check of sine gen complete
				const Int32 delayForSecond = 1000; //thousand ms per second
				const Int32 timeoutSec = 10; // 10 seconds to wait on sine generator complete
				// 40 polls of 250 ms each (10 * 1000 / 250), so the wait before giving up is about
				// ten seconds plus the time each status check takes.
				const Int32 retryCount = timeoutSec * delayForSecond / delayMs;
				Int32 retries = retryCount;
				// The stop request only asks the firmware to stop; the tone is over once the sine
				// generator enabled bit reads clear, so later tone or programming calls wait for
				// that.
				while (firmwareCommands.IsSineGeneratorEnabled())
				{
					// The count drops before the check, so the bit is read at most 40 times and
					// the thread sleeps at most 39 times before the busy exception is thrown.
					--retries;
					if (retries <= 0)
					{
						Zenrovio.Hia.Audiology.Communications.InstrumentBusyException exBusy = new Zenrovio.Hia.Audiology.Communications.InstrumentBusyException("HIAProgrammingService.StopCustomTone: Timeout waiting for Sine Generator enabled bit to clear.", null);
						throw exBusy;
					}
					System.Threading.Thread.Sleep(delayMs);
				}
			}
			else
			{
				throw new NotImplementedException("The firmware version of this hearing aid does not support custom tone generation.  You must have FW 1.17 or higher for StopAcousticToneSequence.");
			}
		}

		/// <summary>
		/// Gets the statistics from a wirelessly connected aid. Builds an XML document with these items and then returns that document.
		/// </summary>
		/// <param name="audiologyInstrumentHandle"></param>
		/// <param name="audiologyInstrument"></param>
		/// <param name="aidAddress">the wireless address of the aid</param>
		/// <returns>An XMLDocument containing the wireless aid stats, an empty XMLDocument if none retrieved, or Null without a usable handle.</returns>
		public override XmlDocument GetWirelessAidStatistics(IAudiologyInstrumentHandle audiologyInstrumentHandle,
																						IAudiologyInstrument audiologyInstrument, string aidAddress)
		{
			XmlDocument aidStatsXmlDocument = null;

			if (audiologyInstrumentHandle != null)
			{
				HiaAudiologyInstrumentHandle instrumentHandle = (HiaAudiologyInstrumentHandle)audiologyInstrumentHandle;
				if (instrumentHandle != null && null != instrumentHandle.EngineeringHandle
					&& null != _instrumentProgrammer)
				{
					// A usable handle always yields a document; it stays empty when measurements
					// are missing or wireless stats are not supported, and null comes back only
					// without a handle, engineering handle or programmer.
					aidStatsXmlDocument = new XmlDocument();
					try
					{
						IFirmwareMeasurements measurements = _instrumentProgrammer.GetFirmwareMeasurements(instrumentHandle.EngineeringHandle);
						if (null != measurements && measurements.IsMeasurementSupported(FirmwareMeasurement.WirelessStatistics))
						{
							IMeasurementData aidStats = measurements.GetWirelessStats();
							aidStatsXmlDocument = BuildAidStatsXMLDocument(aidAddress, aidStats);
						}
					}
					catch (EngineeringException e)
					{
						// Engineering errors are mapped to the audiology exception types so
						// callers of this service see one exception family.
						ExceptionMapper.MapAndThrowEngineeringException(e);
					}
				}
			}
			return aidStatsXmlDocument;
		}

        /// <summary>
        /// Hybrid Download - Read Aid (Wire State) Blocks to save before restoring Brand/Identity parameters.
        /// </summary>
        public override FirmwareRestoreParameters HybridDlMemBlocksToSaveRestore(HiaAudiologyInstrumentHandle aidOnWireState, FirmwareConfig dlFwConfig)
        {
            FirmwareRestoreParameters retVal = base.HybridDlMemBlocksToSaveRestore(aidOnWireState, dlFwConfig);

            //Disable set Firmware Private Params - will allow them to be over written when FD restore is called.
            FirmwareDefinition fd = aidOnWireState.FirmwareData as FirmwareDefinition;
            if (fd != null)
            {
                // Marking the private parameters as already loaded keeps them from being set again
                // here, so the restore of the firmware definition can write over them.
                fd.PrivateParamsLoaded = true; //set to true so we don't overwrite already loaded private params
            }

            // The data-logging and wave-data blocks read from the aid on the wire are added to the
            // set the base class keeps, so the logged data lives through the firmware update.
            retVal.Add(aidOnWireState.FirmwareData, MemoryTypeID.WirelessDataLogging);
			retVal.Add(aidOnWireState.FirmwareData, MemoryTypeID.Tatra2WaveDataDatalog);

            return retVal;
        }

        /// <summary>
        /// For Tatra2, we need to specify specific blocks to use when playing the tone sequences
        /// Overriding version of standard base class function due to new options specifying exact blocks.
        /// </summary>
        protected override void PlayToneSequenceNormal(Side side, HiaAudiologyInstrumentHandle hiaHandle, HIAInstrument ei, ToneSequenceType toneSequenceType)
        {
            // Tone index 0 is passed for both index arguments when the caller gives none.
            PlayToneSequenceNormal(side, hiaHandle, ei, toneSequenceType, 0);
        }

        /// <summary>
        /// For Tatra2, we need to specify specific blocks to use when playing the tone sequences
        /// </summary>
        protected void PlayToneSequenceNormal(Side side, HiaAudiologyInstrumentHandle hiaHandle, HIAInstrument ei, ToneSequenceType toneSequenceType, int memoryToneIndex)
        {
            // Every tone setting is read from the advanced streaming tone block at index 0, and
            // the memory tone index goes in twice.
            PlaySSITone(side, ei, hiaHandle, toneSequenceType,
                ei.GetParamValue(MemoryTypeID.Tatra2AdvStreamingTone, ParamIdentifier.tone_db_step, 0),
                ei.GetParamValue(MemoryTypeID.Tatra2AdvStreamingTone, ParamIdentifier.in_sweep_delay_hz, 0),
                memoryToneIndex,
                ei.GetParamValue(MemoryTypeID.Tatra2AdvStreamingTone, ParamIdentifier.pt_tone_adv_duration, 0),
                ei.GetParamValue(MemoryTypeID.Tatra2AdvStreamingTone, ParamIdentifier.sweep_freq_hz, 0),
                ei.GetParamValue(MemoryTypeID.Tatra2AdvStreamingTone, ParamIdentifier.pt_tone_adv_delay, 0),
                memoryToneIndex);
        }

		#region Aid Stats Helpers

		private XmlDocument BuildAidStatsXMLDocument(string AidAddress, IMeasurementData aidStats)
		{
			XmlDocument statsDocument = new XmlDocument();

			// Create the xml dec and Root node
			XmlDeclaration xmlDeclaration = statsDocument.CreateXmlDeclaration("1.0", "utf-8", null);
			XmlElement rootElement = statsDocument.CreateElement("AidStats");
			// Nothing is in the document at this point, so DocumentElement is null and the
			// declaration goes in as the first child, before the root added next.
			statsDocument.InsertBefore(xmlDeclaration, statsDocument.DocumentElement);
			statsDocument.AppendChild(rootElement);

			// Create the address node
			XmlElement addressElement = statsDocument.CreateElement("Address");
			// Element names and values follow the measurement channels, so the set of child
			// elements depends on what the firmware reports in ChannelCount.
			XmlText addressText = statsDocument.CreateTextNode(AidAddress.ToString(CultureInfo.InvariantCulture));
			rootElement.AppendChild(addressElement);
			addressElement.AppendChild(addressText);

			// Create the child node elements for each Stat Name
			for (int i = 0; i < aidStats.ChannelCount; i++)
			{
				// Each channel's name becomes an element name, so a name with characters not valid
				// in XML makes CreateElement throw.
				XmlElement statNameNode = statsDocument.CreateElement(GetAidStatsName(i, aidStats));
				// Values use the invariant culture so the decimal separator does not change with
				// the machine's locale.
				XmlText statDataValue = statsDocument.CreateTextNode(aidStats.GetData(i).ToString(CultureInfo.InvariantCulture));
				rootElement.AppendChild(statNameNode);
				statNameNode.AppendChild(statDataValue);
			}

			// Create the date element (save the snapshot time stamp) - OADate representation saved to data chunk
			XmlElement dateElement = statsDocument.CreateElement("SnapshotOATime");
            // The timestamp is the local time of the machine that builds the report, stored as an
            // OLE Automation date number, for example 45000.5 for noon of that day.
            XmlText dateValue = statsDocument.CreateTextNode(DateTime.Now.ToOADate().ToString(CultureInfo.InvariantCulture));
			rootElement.AppendChild(dateElement);
			dateElement.AppendChild(dateValue);

			return statsDocument;
		}
		#endregion

	}
}
