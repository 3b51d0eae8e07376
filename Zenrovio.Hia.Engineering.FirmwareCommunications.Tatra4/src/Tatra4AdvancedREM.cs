/*
 * Extends RealEarMeasurementImpl for advanced real ear measurement. Most overrides only wrap the
 * base call in debug ENTER/EXIT messages, while the added members copy or fetch the soft, medium,
 * loud and real-ear responses, read the REM memory regions, and build and write the stimulus. All
 * of them work through the inherited firmware definition, firmware protocol and instrument handle.
 * ValidateInput checks the two configuration entries that ReadCfxObjectFile and ReadStimulus later
 * resolve to paths. LoadFirmwareDefinitionExtension appends the advanced REM definition unless the
 * RAM_RemInputSignalData region, which the stimulus writers need, is already present.
 */
namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4
{
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Data;
    using Zenrovio.Hia.Engineering.Firmware.Interfaces;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.IO;
    using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;
    using System;
    using System.Globalization;
    using System.Reflection;
    using System.Threading;
    using System.Xml;

    /// <summary>Base class for TATRA4 advanced real ear measurement implementations</summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Tatra4AdvancedREM: RealEarMeasurementImpl
    {
        /// <summary>
        /// One static logger serves every instance; all the Log* helpers below write through it.
        /// </summary>
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(Tatra4AdvancedREM));

        private readonly HiPerfTimer m_Timer = new HiPerfTimer();

        /// <summary>
        /// Thread.Name can be null, in which case the preamble is just " - ".
        /// </summary>
        private string getThreadName()
        {
            return Thread.CurrentThread.Name;
        }

        private string getPreamble()
        {
            return getThreadName() + " - ";
        }

        /// <summary>
        /// Checking IsInfoEnabled first avoids building the prefixed string when Info is off; the
        /// Debug and Error helpers follow the same pattern.
        /// </summary>
        private void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message);
            }
        }

        private void LogInfoEntry(string message, Exception e)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message, e);
            }
        }

        /// <summary>
        /// Used only by the Log*Results methods: no thread-name prefix and no level check, so the
        /// message is always built and log4net alone decides whether it is written.
        /// </summary>
        private void LogInfoEntryNoPreamble(string message)
        {
            m_log.Info(message);
        }

        private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message);
            }
        }

        private void LogDebugEntry(string message, Exception e)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message, e);
            }
        }

        private void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message);
            }
        }

        private void LogErrorEntry(string message, Exception e)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message, e);
            }
        }

        /// <summary>Initializes a new instance of the <see cref="Tatra4AdvancedREM" /> class</summary>
        /// <param name="instrumentHandle">instrument handle</param>
        /// <param name="firmwareProtocol">Firmware protocol interface</param>
        /// <param name="firmwareDefinition">Firmware definition interface</param>
        public Tatra4AdvancedREM(InstrumentHandle instrumentHandle, IFirmwareProtocol firmwareProtocol, Firmware.Interfaces.IFirmwareData firmwareDefinition) :
            base(instrumentHandle, firmwareProtocol, firmwareDefinition)
        {
            // The constructor adds nothing to the base constructor except these two debug
            // messages.
            LogDebugEntry("Tatra4AdvancedREM::Tatra4AdvancedREM - ENTER");

            LogDebugEntry("Tatra4AdvancedREM::Tatra4AdvancedREM - EXIT");
        }

        /// <summary>Copy the measurement data from RAM to EEPROM</summary>
        public override void CopyMeasurementData()
        {
            // Like DownloadModule, ReadResultsRAM, ReadResultsEEPROM, StartMeasurement and Stop,
            // this override only surrounds the base call with debug messages.
            LogDebugEntry("Tatra4AdvancedREM::CopyMeasurementData - ENTER");

            base.CopyMeasurementData();

            LogDebugEntry("Tatra4AdvancedREM::CopyMeasurementData - EXIT");
        }

        /// <summary>Copy soft measurement data from RAM to EEPROM</summary>
        public void CopySoftMeasurementData()
        {
            LogDebugEntry("Tatra4AdvancedREM::CopySoftMeasurementData - ENTER");

            // The three Copy*MeasurementData methods differ only in the response identifier passed
            // to the base CopyRamToEeprom.
            base.CopyRamToEeprom(ParamIdentifier.REM_SoftResponse);

            LogDebugEntry("Tatra4AdvancedREM::CopySoftMeasurementData - EXIT");
        }

        /// <summary>Copy medium measurement data from RAM to EEPROM</summary>
        public void CopyMediumMeasurementData()
        {
            LogDebugEntry("Tatra4AdvancedREM::CopyMediumMeasurementData - ENTER");

            base.CopyRamToEeprom(ParamIdentifier.REM_MediumResponse);

            LogDebugEntry("Tatra4AdvancedREM::CopyMediumMeasurementData - EXIT");
        }

        /// <summary>Copy loud measurement data from RAM to EEPROM</summary>
        public void CopyLoudMeasurementData()
        {
            LogDebugEntry("Tatra4AdvancedREM::CopyLoudMeasurementData - ENTER");

            base.CopyRamToEeprom(ParamIdentifier.REM_LoudResponse);

            LogDebugEntry("Tatra4AdvancedREM::CopyLoudMeasurementData - EXIT");
        }

        /// <summary>Retrieves the soft response data from RAM</summary>
        /// <returns>Soft response data</returns>
        public double[] RetreiveSoftResponseFromRAM()
        {
            LogDebugEntry("Tatra4AdvancedREM::RetreiveSoftResponseFromRAM - ENTER");

            // All four Retreive*FromRAM methods read through base RetrieveResponse with the
            // RAM_Results memory type and return its array unchanged; only the ParamIdentifier
            // differs.
            double[] softMPO = base.RetrieveResponse(MemoryTypeID.RAM_Results, ParamIdentifier.REM_SoftResponse);

            LogDebugEntry("Tatra4AdvancedREM::RetreiveSoftResponseFromRAM - EXIT");

            return softMPO;
        }

        /// <summary>Retrieves the medium response data from RAM</summary>
        /// <returns>Medium response data</returns>
        public double[] RetreiveMediumResponseFromRAM()
        {
            LogDebugEntry("Tatra4AdvancedREM::RetreiveMediumResponseFromRAM - ENTER");

            double[] mediumMPO = base.RetrieveResponse(MemoryTypeID.RAM_Results, ParamIdentifier.REM_MediumResponse);

            LogDebugEntry("Tatra4AdvancedREM::RetreiveMediumResponseFromRAM - EXIT");

            return mediumMPO;
        }

        /// <summary>Retrieves the loud response data from RAM</summary>
        /// <returns>Loud response data</returns>
        public double[] RetreiveLoudResponseFromRAM()
        {
            LogDebugEntry("Tatra4AdvancedREM::RetreiveLoudResponseFromRAM - ENTER");

            double[] loudMPO = base.RetrieveResponse(MemoryTypeID.RAM_Results, ParamIdentifier.REM_LoudResponse);

            LogDebugEntry("Tatra4AdvancedREM::RetreiveLoudResponseFromRAM - EXIT");

            return loudMPO;
        }

        /// <summary>Retrieves the REAR response data from RAM</summary>
        /// <returns>REAR response data</returns>
        public double[] RetreiveRealEarResponseFromRAM()
        {
            LogDebugEntry("Tatra4AdvancedREM::RetreiveRealEarResponseFromRAM - ENTER");

            double[] realEarResponse = base.RetrieveResponse(MemoryTypeID.RAM_Results, ParamIdentifier.REM_RealEarResponse);

            LogDebugEntry("Tatra4AdvancedREM::RetreiveRealEarResponseFromRAM - EXIT");

            return realEarResponse;
        }

        /// <summary>Download the firmware module to the instrument as a byte array</summary>
        public override void DownloadModule()
        {
            LogDebugEntry("Tatra4AdvancedREM::DownloadModule - ENTER");

            base.DownloadModule();

            LogDebugEntry("Tatra4AdvancedREM::DownloadModule - EXIT");
        }

        /// <summary>Loads the firmware definition over the base firmware definition</summary>
        public override void LoadFirmwareDefinitionExtension()
        {
            LogDebugEntry("Tatra4AdvancedREM::LoadFirmwareDefinitionExtension - ENTER");

            // If we have a firmware definition we already have a full definition
            if (m_FirmwareDefinition is FirmwareDefinition && m_FirmwareDefinition.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_RemInputSignalData) != null)
            {
                // Both conditions must hold to skip the append: the definition must be the
                // concrete FirmwareDefinition type and must already yield RAM_RemInputSignalData.
                // This early return also skips the EXIT debug message.
                return;
            }

            // Otherwise the definition named by the AdvancedREMFirmwareDefinition configuration
            // entry is appended to m_FirmwareDefinition.
            FirmwareDataBuilder.AppendToFirmwareDefinition(m_FirmwareDefinition, m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMFirmwareDefinition, null);

            LogDebugEntry("Tatra4AdvancedREM::LoadFirmwareDefinitionExtension - EXIT");
        }

        /// <summary>Read CFX object file of the firmware definition for REM on instrument</summary>
        /// <exception cref="REMLoadingFirmwareDefinitionFileException">CFX Object File could not be loaded.</exception>
        /// <exception cref="REMLoadingFirmwareDefinitionFileNotFoundException">CFX Object File not found.</exception>
        public override void ReadCfxObjectFile()
        {
            LogDebugEntry("Tatra4AdvancedREM::ReadCfxObjectFile - ENTER");

            // Determine provided REM firmware object file name
            // Assume that firmware C-Exe and REM firmware were built together and 
            // are located in the same folder in HIA Programmer instead of 
            // passing the REM firmware path.
            string fwObjFile = FirmwareConfigLoader.GetFWDefFile(m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMFirmware);
            // The path comes from the AdvancedREMFirmware entry that ValidateInput requires to be
            // non-null. Each call replaces m_CfxObjectFile with a newly loaded object, and any
            // exception from Load reaches the caller.
            m_CfxObjectFile = new CFXObjectFile(fwObjFile);
            m_CfxObjectFile.Load();

            LogDebugEntry("Tatra4AdvancedREM::ReadCfxObjectFile - EXIT");
        }

        /// <summary>Reads the extension of the firmware's parameters</summary>
        public override void ReadExtensionParameters()
        {
            LogDebugEntry("Tatra4AdvancedREM::ReadExtensionParameters - ENTER");

            //
            // Read the RAM_RemInputSignalData memory region
            //
            if (m_FirmwareDefinition.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_RemInputSignalData) != null)
            {
                // The two regions are read in this order; if RAM_RemInputSignalData is missing,
                // the method logs an error, throws EngineeringException and never reads
                // RAM_RemVariables.
                m_FirmwareProtocol.Read(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.RAM_RemInputSignalData, true);
            }
            else
            {
                LogErrorEntry("Tatra4AdvancedREM::ReadExtensionParameters - RAM_RemInputSignalData memory region is invalid");
                throw new EngineeringException("Invalid memory region - " + MemoryTypeID.RAM_RemInputSignalData.ToString());
            }

            //
            // Read the RAM_RemVariables memory region
            //
            if (m_FirmwareDefinition.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_RemVariables) != null)
            {
                // WaitForMeasureComplete reads this same region again to check REM_Active.
                m_FirmwareProtocol.Read(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.RAM_RemVariables, true);
            }
            else
            {
                LogErrorEntry("Tatra4AdvancedREM::ReadExtensionParameters - RAM_RemVariables memory region is invalid");
                throw new EngineeringException("Invalid memory region - " + MemoryTypeID.RAM_RemVariables.ToString());
            }

            LogDebugEntry("Tatra4AdvancedREM::ReadExtensionParameters - EXIT");
        }

        /// <summary>Read the firmware's RAM results</summary>
        public override void ReadResultsRAM()
        {
            LogDebugEntry("Tatra4AdvancedREM::ReadResultsRAM - ENTER");

            base.ReadResultsRAM();

            LogDebugEntry("Tatra4AdvancedREM::ReadResultsRAM - EXIT");
        }

        /// <summary>Read the firmware's EEPROM results</summary>
        /// <exception cref="REMResultTypeUnsupportedException">Result type not supported</exception>
        public override void ReadResultsEEPROM()
        {
            LogDebugEntry("Tatra4AdvancedREM::ReadResultsEEPROM - ENTER");

            base.ReadResultsEEPROM();

            LogDebugEntry("Tatra4AdvancedREM::ReadResultsEEPROM - EXIT");
        }

        /// <summary>Set the stimulus for the measurement from xml file</summary>
        public void SetStimulusFromFile()
        {
            // Unlike SetStimulus, this path writes no ENTER/EXIT messages and takes the values
            // listed in the configured XML file instead of generating them.
            double[] stimulus = ReadStimulus();

            WriteStimulusParameters(stimulus);
        }

        /// <summary>Generate the stimulus for the measurement</summary>
        public override void SetStimulus()
        {
            LogDebugEntry("Tatra4AdvancedREM::SetStimulus - ENTER");

            // The generator is built from three data sets of the AdvancedREMDataManager
            // (MicPlusElectInputGain_Data, MicCalExtResp_Data, MLE_Data) and given its
            // InputStimulusCurveTracker; a new generator is created on every call.
            double[] stimulus = new AREStimulusGenerator(m_FirmwareDefinition.AdvancedREMDataManager.MicPlusElectInputGain_Data, m_FirmwareDefinition.AdvancedREMDataManager.MicCalExtResp_Data, m_FirmwareDefinition.AdvancedREMDataManager.MLE_Data).GenerateStimulus(m_FirmwareDefinition.AdvancedREMDataManager.InputStimulusCurveTracker);

            // The resulting array must cover every Channel index defined in
            // RAM_RemInputSignalData, because WriteStimulusParameters indexes it by channel.
            WriteStimulusParameters(stimulus);

            LogDebugEntry("Tatra4AdvancedREM::SetStimulus - EXIT");
        }

        /// <summary>Sets the control params for the real ear measurement</summary>
        /// <param name="remEnable">REM enable flag</param>
        /// <param name="mpoEnable">REM MPO enable flag</param>
        /// <param name="softEnable">REM Soft enable flag</param>
        /// <param name="softLevel">REM Soft level</param>
        /// <param name="mediumEnable">REM Medium/Average enable flag</param>
        /// <param name="mediumLevel">REM Medium level</param>
        /// <param name="loudEnable">REM Loud enable flag</param>
        /// <param name="loudLevel">REM Loud level</param>
        /// <param name="waitTime">REM Wait time</param>
        public override void SetControlParams(bool remEnable, bool mpoEnable, bool softEnable, double softLevel, bool mediumEnable, double mediumLevel, bool loudEnable, double loudLevel, double waitTime)
        {
            LogDebugEntry("Tatra4AdvancedREM::SetControlParams - ENTER");

            // Each argument is logged at Info with the invariant culture, so numbers and booleans
            // read the same under any system locale; the values then go to the base class
            // unchanged.
            LogInfoEntry("Tatra4AdvancedREM::SetControlParams - REM Enable Value -> " + remEnable.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra4AdvancedREM::SetControlParams - REM MPO Enable Value -> " + mpoEnable.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra4AdvancedREM::SetControlParams - REM Soft Enable Value -> " + softEnable.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra4AdvancedREM::SetControlParams - REM Medium/Average Enable Value -> " + mediumEnable.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra4AdvancedREM::SetControlParams - REM Loud Enable Value -> " + loudEnable.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra4AdvancedREM::SetControlParams - REM Soft Level Value -> " + softLevel.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra4AdvancedREM::SetControlParams - REM Medium/Average Level Value -> " + mediumLevel.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra4AdvancedREM::SetControlParams - REM Loud Level Value -> " + loudLevel.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra4AdvancedREM::SetControlParams - REM Wait Time Value -> " + waitTime.ToString(CultureInfo.InvariantCulture));

            base.SetControlParams(remEnable, mpoEnable, softEnable, softLevel, mediumEnable, mediumLevel, loudEnable, loudLevel, waitTime);

            LogDebugEntry("Tatra4AdvancedREM::SetControlParams - EXIT");
        }

        /// <summary>Starts the real ear measurement</summary>
        /// <exception cref="REMLoadingFirmwareDefinitionFileNotFoundException">Cannot find firmware definition file</exception>
        public override void StartMeasurement()
        {
            LogDebugEntry("Tatra4AdvancedREM::StartMeasurement - ENTER");

            base.StartMeasurement();

            LogDebugEntry("Tatra4AdvancedREM::StartMeasurement - EXIT");
        }

        /// <summary>Stops the real ear measurement</summary>
        public override void Stop()
        {
            LogDebugEntry("Tatra4AdvancedREM::Stop - ENTER");

            base.Stop();

            LogDebugEntry("Tatra4AdvancedREM::Stop - EXIT");
        }

        /// <summary>Validate the provided information before proceeding with the measurement</summary>
        /// <exception cref="REMInputInvalidException">Measurements firmware protocol information is invalid</exception>
        /// <exception cref="REMFirmConfigInvalidException">Firmware configuration file information is invalid</exception>
        public override void ValidateInput()
        {
            LogDebugEntry("Tatra4AdvancedREM::ValidateInput - ENTER");

            // Two checks, in order: the instrument's measurements firmware must support
            // RealEarMeasurement, and then the configuration must name both the advanced REM
            // firmware and the stimulus file, which ReadCfxObjectFile and ReadStimulus resolve to
            // paths.
            if (!m_FirmwareProtocol.GetMeasurementsFirmware(m_InstrumentHandle).IsMeasurementSupported(FirmwareMeasurement.RealEarMeasurement))
            {
                throw new REMInputInvalidException("Invalid instrument specified for IREMOrchestrator.Run", m_InstrumentHandle.ProgrammerChannel);
            }

            if (m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMFirmware == null ||
                m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMStimulus == null)
            {
                // A failed check skips the EXIT message; both exceptions carry the instrument's
                // ProgrammerChannel.
                throw new REMFirmConfigInvalidException("Invalid firmware configuration information for IREMOrchestrator.Run", m_InstrumentHandle.ProgrammerChannel);
            }

            LogDebugEntry("Tatra4AdvancedREM::ValidateInput - EXIT");
        }

        /// <summary>Reads the REM variables and checks that the firmware reports REM_ACTIVE as 1.</summary>
        /// <param name="delayTime">Maximum delay time to wait</param>
        /// <exception cref="REMFailedException">Thrown if REM_ACTIVE is not 1</exception>
        public override void WaitForMeasureComplete(int delayTime)
        {
            LogDebugEntry("Tatra4AdvancedREM::WaitForMeasureComplete - ENTER");

            LogInfoEntry("Tatra4AdvancedREM::WaitForMeasureComplete - Read the RAM_RemVariables memory region");
            // One read and one check with no loop: REM_Active at index 0 must equal 1 right after
            // this read, or REMFailedException is thrown at once.
            m_FirmwareProtocol.Read(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.RAM_RemVariables, true);
            if (m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.RAM_RemVariables, ParamIdentifier.REM_Active, 0) != 1)
            {
                throw new REMFailedException("Tatra4AdvancedREM::WaitForMeasureComplete - Timeout waiting for real ear measurement to complete.");
            }

            LogInfoEntry("Tatra4AdvancedREM::WaitForMeasureComplete - REM process complete");

            LogDebugEntry("Tatra4AdvancedREM::WaitForMeasureComplete - EXIT");
        }

        /// <summary>Log the soft response result values</summary>
        public void LogSoftResults()
        {
            // Each Log*Results method fetches its response through the matching Retreive method,
            // which adds its own debug ENTER/EXIT messages, then writes one Info line per index
            // with no thread prefix.
            double[] softmpo = RetreiveSoftResponseFromRAM();

            LogInfoEntryNoPreamble("LogSoftResults - Soft response values (Aid Format)...");
            for (int index = 0; index < softmpo.Length; index++)
            {
                LogInfoEntryNoPreamble("LogSoftResults - Index - " + index.ToString(CultureInfo.InvariantCulture) + " - Value - " + softmpo[index].ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>Log the medium response result values</summary>
        public void LogMediumResults()
        {
            double[] mediummpo = RetreiveMediumResponseFromRAM();

            LogInfoEntryNoPreamble("LogMediumResults - Medium/Average response values (Aid Format)...");
            for (int index = 0; index < mediummpo.Length; index++)
            {
                LogInfoEntryNoPreamble("LogMediumResults - Index - " + index.ToString(CultureInfo.InvariantCulture) + " - Value - " + mediummpo[index].ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>Log the loud response result values</summary>
        public void LogLoudResults()
        {
            double[] loudmpo = RetreiveLoudResponseFromRAM();

            LogInfoEntryNoPreamble("LogLoudResults - Loud response values (Aid Format)...");
            for (int index = 0; index < loudmpo.Length; index++)
            {
                LogInfoEntryNoPreamble("LogLoudResults - Index - " + index.ToString(CultureInfo.InvariantCulture) + " - Value - " + loudmpo[index].ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>Log the real ear response result values</summary>
        public void LogRealEarResponseResults()
        {
            double[] realears = RetreiveRealEarResponseFromRAM();

            LogInfoEntryNoPreamble("LogRealEarResponseResults - Read ear response values (Aid Format)...");
            for (int index = 0; index < realears.Length; index++)
            {
                LogInfoEntryNoPreamble("LogRealEarResponseResults - Index - " + index.ToString(CultureInfo.InvariantCulture) + " - Value - " + realears[index].ToString(CultureInfo.InvariantCulture));
            }
        }

        private double[] ReadStimulus()
        {
            var document = new XmlDocument();
            // The path comes from the AdvancedREMStimulus entry that ValidateInput checks;
            // XmlDocument.Load throws if the file is missing or is not well-formed XML.
            string fwDefFile = FirmwareConfigLoader.GetFWDefFile(m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMStimulus);
            document.Load(fwDefFile);

            // Only the stimulus set with this fixed name is read; any other Stimulus elements in
            // the file are ignored.
            string stimulusType = "Version01";

            // DAG::AREStimulus.xml : <Stimulus name=\"Version01\">
            XmlNode stimulusCollection = document.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, "Root_Element/Stimulus[@name = '{0}']", stimulusType));
            // A missing set raises REMErrorException rather than producing an empty stimulus.
            if (stimulusCollection == null)
            {
                throw new REMErrorException("Stimulus not defined.", m_InstrumentHandle.ProgrammerChannel);
            }

            var elements = new System.Collections.Generic.List<double>();
            foreach (XmlElement stimulusElement in stimulusCollection)
            {
                _ = int.Parse(stimulusElement.GetAttribute("sampleNumber"), CultureInfo.InvariantCulture);

                // Values are stored in document order, so the nth child becomes stimulus index n-1
                // whatever its sampleNumber says. InnerText is parsed with the invariant culture,
                // so the file must use a dot as decimal separator.
                elements.Add(double.Parse(stimulusElement.InnerText, CultureInfo.InvariantCulture));
            }

            return elements.ToArray();
        }

        private void WriteStimulusParameters(double[] stimulus)
        {
            IParameterCollection parameterCollection = m_FirmwareDefinition.GetParameterCollection(MemoryTypeID.RAM_RemInputSignalData);

            LogDebugEntry("Tatra4AdvancedREM::SetStimulus - Stimulus Input Data...");
            // Every parameter definition in RAM_RemInputSignalData takes the stimulus entry at its
            // Channel. With a stimulus of 64 values, a definition on channel 64 or above throws
            // IndexOutOfRangeException before the region is written to the instrument.
            foreach (IParamDefinition paramDefinition in parameterCollection.ParameterDefinitionList)
            {
                // Each value is logged at Debug before it is set; the messages carry the
                // SetStimulus name even when SetStimulusFromFile is the caller.
                LogDebugEntry("Tatra4AdvancedREM::SetStimulus - Channel -> " + paramDefinition.Channel.ToString(CultureInfo.InvariantCulture) + " Value -> " + stimulus[paramDefinition.Channel].ToString(CultureInfo.InvariantCulture));
                // SetParamValue takes the channel as an int, hence the cast, while the array index
                // uses Channel as declared.
                m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.RAM_RemInputSignalData, paramDefinition.ParameterIdentifier, (int)paramDefinition.Channel, stimulus[paramDefinition.Channel]);
            }

            // The region is written to the instrument in a single Write, only after every value
            // has been set in the definition.
            m_FirmwareProtocol.Write(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.RAM_RemInputSignalData, true, true, false);
        }
    }
}
