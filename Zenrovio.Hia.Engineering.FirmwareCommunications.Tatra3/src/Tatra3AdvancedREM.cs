/*
 * Specializes the real ear measurement base for this instrument family. It adds a stimulus input
 * region and a control region to the firmware definition and loads the matching CFX object file
 * from the firmware configuration. It fills the stimulus either from a generator fed by
 * calibration data or from an XML file, writes it to the device, and checks a completion flag
 * after a measurement. Soft, medium and loud results are read from the RAM output region or copied
 * from RAM to EEPROM. Most overrides only wrap the base call in ENTER and EXIT debug log entries.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware;
using System.Xml;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.IO;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra3
{
	/// <summary>
	/// Kept out of renaming so the class name is still valid where it is resolved by name.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Tatra3AdvancedREM : RealEarMeasurementImpl
    {
        private HiPerfTimer m_Timer = new HiPerfTimer();
        /// <summary>
        /// One static logger named after this type is shared by every instance, so all instances
        /// write under the same logger name.
        /// </summary>
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(Tatra3AdvancedREM));

        /// <summary>
        /// Returns null for an unnamed thread; string concatenation treats null as empty, so the
        /// preamble is then just " - ".
        /// </summary>
        private string getThreadName()
        {
            return System.Threading.Thread.CurrentThread.Name;
        }

        private string getPreamble()
        {
            return getThreadName() + " - ";
        }

        /// <summary>
        /// Each level-specific helper checks the enabled flag first, so no message string is built
        /// when that level is off.
        /// </summary>
        private void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled) m_log.Info(getPreamble() + message);
        }

        private void LogInfoEntry(string message, Exception e)
        {
            if (m_log.IsInfoEnabled) m_log.Info(getPreamble() + message, e);
        }

        /// <summary>
        /// Skips both the level check and the thread preamble, so each result line holds only the
        /// method label, index and value.
        /// </summary>
        private void LogInfoEntryNoPreamble(string message)
        {
            m_log.Info(message);
        }

        private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled) m_log.Debug(getPreamble() + message);
        }

        private void LogDebugEntry(string message, Exception e)
        {
            if (m_log.IsDebugEnabled) m_log.Debug(getPreamble() + message, e);
        }

        private void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled) m_log.Error(getPreamble() + message);
        }

        private void LogErrorEntry(string message, Exception e)
        {
            if (m_log.IsErrorEnabled) m_log.Error(getPreamble() + message, e);
        }

        /// <summary>
        /// All state is set up by the base constructor; this constructor only adds log entries.
        /// </summary>
        public Tatra3AdvancedREM(InstrumentHandle instrumentHandle, IFirmwareProtocol firmwareProtocol, Firmware.Interfaces.IFirmwareData firmwareDefinition)
            : base(instrumentHandle, firmwareProtocol, firmwareDefinition)
        {
            LogDebugEntry("Tatra3AdvancedREM::Tatra3AdvancedREM - ENTER");
            LogDebugEntry("Tatra3AdvancedREM::Tatra3AdvancedREM - EXIT");
        }

        /// <summary>
        /// Adds logging only; the base class decides what is copied.
        /// </summary>
        public override void CopyMeasurementData()
        {
            LogDebugEntry("Tatra3AdvancedREM::CopyMeasurementData - ENTER");
            base.CopyMeasurementData();
            LogDebugEntry("Tatra3AdvancedREM::CopyMeasurementData - EXIT");
        }

        /// <summary>
        /// Soft, medium and loud map to the REAR, MID and FRONT parameters; the same pairing is
        /// used by the Retreive methods below and must stay matched.
        /// </summary>
        public void CopySoftMeasurementData()
        {
            LogDebugEntry("Tatra3AdvancedREM::CopySoftMeasurementData - ENTER");
            // The copy is driven only by the parameter identifier; the base helper does the RAM to
            // EEPROM transfer for that parameter.
            CopyRamToEeprom(ParamIdentifier.REM_FINAL_REAR);
            LogDebugEntry("Tatra3AdvancedREM::CopySoftMeasurementData - EXIT");
        }

        public void CopyMediumMeasurementData()
        {
            LogDebugEntry("Tatra3AdvancedREM::CopyMediumMeasurementData - ENTER");
            // Medium maps to the MID parameter, matching RetreiveMediumResponseFromRAM.
            CopyRamToEeprom(ParamIdentifier.REM_FINAL_MID);
            LogDebugEntry("Tatra3AdvancedREM::CopyMediumMeasurementData - EXIT");
        }

        public void CopyLoudMeasurementData()
        {
            LogDebugEntry("Tatra3AdvancedREM::CopyLoudMeasurementData - ENTER");
            // Loud maps to the FRONT parameter, matching RetreiveLoudResponseFromRAM.
            CopyRamToEeprom(ParamIdentifier.REM_FINAL_FRONT);
            LogDebugEntry("Tatra3AdvancedREM::CopyLoudMeasurementData - EXIT");
        }

        /// <summary>
        /// Returns the soft level curve from the REAR parameter of the output region.
        /// </summary>
        public double[] RetreiveSoftResponseFromRAM()
        {
            LogDebugEntry("Tatra3AdvancedREM::RetreiveSoftResponseFromRAM - ENTER");
            // The four Retreive methods differ only in the parameter read from the same RAM
            // region; they return what the last read of that region left, so ReadResultsRAM or an
            // equivalent read is needed first for fresh values.
            double[] softResponse = RetrieveResponse(MemoryTypeID.RAM_REM_OUTPUT_DATA, ParamIdentifier.REM_FINAL_REAR);
            LogDebugEntry("Tatra3AdvancedREM::RetreiveSoftResponseFromRAM - EXIT");
            return softResponse;
        }

        /// <summary>
        /// Returns the medium curve from the MID parameter, paired with CopyMediumMeasurementData.
        /// </summary>
        public double[] RetreiveMediumResponseFromRAM()
        {
            LogDebugEntry("Tatra3AdvancedREM::RetreiveMediumResponseFromRAM - ENTER");
            double[] mediumResponse = RetrieveResponse(MemoryTypeID.RAM_REM_OUTPUT_DATA, ParamIdentifier.REM_FINAL_MID);
            LogDebugEntry("Tatra3AdvancedREM::RetreiveMediumResponseFromRAM - EXIT");
            return mediumResponse;
        }

        /// <summary>
        /// Returns the loud curve from the FRONT parameter, paired with CopyLoudMeasurementData.
        /// </summary>
        public double[] RetreiveLoudResponseFromRAM()
        {
            LogDebugEntry("Tatra3AdvancedREM::RetreiveLoudResponseFromRAM - ENTER");
            double[] loudResponse = RetrieveResponse(MemoryTypeID.RAM_REM_OUTPUT_DATA, ParamIdentifier.REM_FINAL_FRONT);
            LogDebugEntry("Tatra3AdvancedREM::RetreiveLoudResponseFromRAM - EXIT");
            return loudResponse;
        }

        /// <summary>
        /// Reads the final result parameter; no Copy method in this class moves this parameter to
        /// EEPROM.
        /// </summary>
        public double[] RetreiveRealEarResponseFromRAM()
        {
            LogDebugEntry("Tatra3AdvancedREM::RetreiveRealEarResponseFromRAM - ENTER");
            double[] finalResponse = RetrieveResponse(MemoryTypeID.RAM_REM_OUTPUT_DATA, ParamIdentifier.REM_FINAL_RESULT);
            LogDebugEntry("Tatra3AdvancedREM::RetreiveRealEarResponseFromRAM - EXIT");
            return finalResponse;
        }

        /// <summary>
        /// Adds logging only; the module download itself happens in the base class.
        /// </summary>
        public override void DownloadModule()
        {
            LogDebugEntry("Tatra3AdvancedREM::DownloadModule - ENTER");
            base.DownloadModule();
            LogDebugEntry("Tatra3AdvancedREM::DownloadModule - EXIT");
        }

        /// <summary>
        /// Loads the RAM_InputSignalData and RAM_Variables memory regions definition final from the firmware configuration file.
        /// </summary>
        public override void LoadFirmwareDefinitionExtension()
        {
            LogDebugEntry("Tatra3AdvancedREM::LoadFirmwareDefinitionExtension - ENTER");
            // Presence of the input-data block marks the extension as already loaded, so calling
            // this again does not append the definition a second time. Only a FirmwareDefinition
            // instance is treated as able to hold it.
            bool definitionFound =
                ((m_FirmwareDefinition is FirmwareDefinition) &&
                (m_FirmwareDefinition.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_REM_INPUT_DATA) != null));
            if (definitionFound)
            {
                // This early return skips the EXIT log entry.
                return;
            }
            // The definition is taken from the AdvancedREMFirmwareDefinition entry of the
            // configuration file and merged into the existing firmware definition object, not into
            // a copy.
            FirmwareDataBuilder.AppendToFirmwareDefinition(
                m_FirmwareDefinition, m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMFirmwareDefinition, null);
            LogDebugEntry("Tatra3AdvancedREM::LoadFirmwareDefinitionExtension - EXIT");
        }

        /// <summary>
        /// The configuration entry names a file, which GetFWDefFile resolves to a path; Load runs
        /// at once, so a missing or malformed file fails here and not at first use.
        /// </summary>
        public override void ReadCfxObjectFile()
        {
            LogDebugEntry("Tatra3AdvancedREM::ReadCfxObjectFile - ENTER");
            // This is the same AdvancedREMFirmware entry that ValidateInput rejects when it is
            // null.
            string cfxFile = FirmwareConfigLoader.GetFWDefFile(m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMFirmware);
            // Replaces any object file loaded by an earlier call.
            m_CfxObjectFile = new CFXObjectFile(cfxFile);
            m_CfxObjectFile.Load();
            LogDebugEntry("Tatra3AdvancedREM::ReadCfxObjectFile - EXIT");
        }

        /// <summary>
        /// Reads the input region first and the control region second; if the input check throws,
        /// the control region is never read.
        /// </summary>
        public override void ReadExtensionParameters()
        {
            LogDebugEntry("Tatra3AdvancedREM::ReadExtensionParameters - ENTER");

            // Input signal, i.e., the stimulus.
            if (m_FirmwareDefinition.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_REM_INPUT_DATA) != null)
            {
                // The read refreshes the cached parameter values that WriteStimulusParameters and
                // the result methods later work from.
                m_FirmwareProtocol.Read(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.RAM_REM_INPUT_DATA, true);
            }
            else
            {
                LogErrorEntry("Tatra3AdvancedREM::ReadExtensionParameters - RAM_RemInputSignalData memory region is invalid");
                // The message names the memory region through its enum name, so the log and the
                // exception identify the same region.
                throw new EngineeringException("Invalid memory region - " + MemoryTypeID.RAM_REM_INPUT_DATA.ToString());
            }

            // Control Variables and responses...
            if (m_FirmwareDefinition.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_REM_CONTROL_DATA) != null)
            {
                // The control region holds the flags and response data that WaitForMeasureComplete
                // checks later.
                m_FirmwareProtocol.Read(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.RAM_REM_CONTROL_DATA, true);
            }
            else
            {
                LogErrorEntry("Tatra3AdvancedREM::ReadExtensionParameters - RAM_RemVariables memory region is invalid");
                throw new EngineeringException("Invalid memory region - " + MemoryTypeID.RAM_REM_CONTROL_DATA.ToString());
            }

            LogDebugEntry("Tatra3AdvancedREM::ReadExtensionParameters - EXIT");
        }

        /// <summary>
        /// Adds logging only; Retreive methods that run after this call see the values it leaves in
        /// the cache.
        /// </summary>
        public override void ReadResultsRAM()
        {
            LogDebugEntry("Tatra3AdvancedREM::ReadResultsRAM - ENTER");
            base.ReadResultsRAM();
            LogDebugEntry("Tatra3AdvancedREM::ReadResultsRAM - EXIT");
        }

        /// <summary>
        /// Adds logging only; the EEPROM read itself is in the base class.
        /// </summary>
        public override void ReadResultsEEPROM()
        {
            LogDebugEntry("Tatra3AdvancedREM::ReadResultsEEPROM - ENTER");
            base.ReadResultsEEPROM();
            LogDebugEntry("Tatra3AdvancedREM::ReadResultsEEPROM - EXIT");
        }

        /// <summary>
        /// The file-based counterpart of SetStimulus; it logs no ENTER or EXIT entries and uses the
        /// stimulus file named in the configuration.
        /// </summary>
        public void SetStimulusFromFile()
        {
            double[] stimulus = ReadStimulus();
            WriteStimulusParameters(stimulus);
        }

        /// <summary>
        /// The AdvancedREMDataManager must already hold the gain, calibration and MLE data before
        /// this runs, because the generator is built from them on every call.
        /// </summary>
        public override void SetStimulus()
        {
            LogDebugEntry("Tatra3AdvancedREM::SetStimulus - ENTER");
            // The stimulus is built from the device's calibration data and curve tracker and then
            // written through the same path as the file-based stimulus.
            double[] stimulus = (new AREStimulusGenerator(m_FirmwareDefinition.AdvancedREMDataManager.MicPlusElectInputGain_Data
                , m_FirmwareDefinition.AdvancedREMDataManager.MicCalExtResp_Data
                , m_FirmwareDefinition.AdvancedREMDataManager.MLE_Data)).GenerateStimulus(
                m_FirmwareDefinition.AdvancedREMDataManager.InputStimulusCurveTracker);
            // Any length check on the generated array happens only inside WriteStimulusParameters,
            // when the channels are mapped.
            WriteStimulusParameters(stimulus);
            LogDebugEntry("Tatra3AdvancedREM::SetStimulus - EXIT");
        }

        /// <summary>
        /// Logs each argument at info level and then hands all of them unchanged to the base, which
        /// applies them.
        /// </summary>
        public override void SetControlParams(bool remEnable,
                                             bool mpoEnable,
                                             bool softEnable, double softLevel,
                                             bool mediumEnable, double mediumLevel,
                                             bool loudEnable, double loudLevel,
                                             double waitTime)
        {
            LogDebugEntry("Tatra3AdvancedREM::SetControlParams - ENTER");
            // The invariant culture keeps the log format fixed across machines; for example, a
            // level of 65.5 is always logged as "65.5" and never as "65,5".
            LogInfoEntry("Tatra3AdvancedREM::SetControlParams - REM Enable Value -> " + remEnable.ToString(System.Globalization.CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra3AdvancedREM::SetControlParams - REM MPO Enable Value -> " + mpoEnable.ToString(System.Globalization.CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra3AdvancedREM::SetControlParams - REM Soft Enable Value -> " + softEnable.ToString(System.Globalization.CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra3AdvancedREM::SetControlParams - REM Medium/Average Enable Value -> " + mediumEnable.ToString(System.Globalization.CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra3AdvancedREM::SetControlParams - REM Loud Enable Value -> " + loudEnable.ToString(System.Globalization.CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra3AdvancedREM::SetControlParams - REM Soft Level Value -> " + softLevel.ToString(System.Globalization.CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra3AdvancedREM::SetControlParams - REM Medium/Average Level Value -> " + mediumLevel.ToString(System.Globalization.CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra3AdvancedREM::SetControlParams - REM Loud Level Value -> " + loudLevel.ToString(System.Globalization.CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra3AdvancedREM::SetControlParams - REM Wait Time Value -> " + waitTime.ToString(System.Globalization.CultureInfo.InvariantCulture));

            // The argument order must match the base signature exactly, since several parameters
            // share the types bool and double.
            base.SetControlParams(remEnable, mpoEnable,
                 softEnable, softLevel,
                 mediumEnable, mediumLevel,
                 loudEnable, loudLevel,
                 waitTime);

            LogDebugEntry("Tatra3AdvancedREM::SetControlParams - EXIT");
        }

        /// <summary>
        /// Adds logging only; the trigger is sent by the base class.
        /// </summary>
        public override void StartMeasurement()
        {
            LogDebugEntry("Tatra3AdvancedREM::StartMeasurement - ENTER");
            base.StartMeasurement();
            LogDebugEntry("Tatra3AdvancedREM::StartMeasurement - EXIT");
        }

        /// <summary>
        /// Adds logging only; stopping is handled by the base class.
        /// </summary>
        public override void Stop()
        {
            LogDebugEntry("Tatra3AdvancedREM::Stop - ENTER");
            base.Stop();
            LogDebugEntry("Tatra3AdvancedREM::Stop - EXIT");
        }

        /// <summary>
        /// Validates the firmware configuration when running REM.
        /// </summary>
        public override void ValidateInput()
        {
            LogDebugEntry("Tatra3AdvancedREM::ValidateInput - ENTER");
            // Checked against the firmware's own capability list before any file or memory access,
            // so an unsupported instrument fails early.
            if (!m_FirmwareProtocol.GetMeasurementsFirmware(m_InstrumentHandle).IsMeasurementSupported(FirmwareMeasurement.RealEarMeasurement))
            {
                // Both validation exceptions carry the programmer channel, so the caller can tell
                // which instrument failed.
                throw new REMInputInvalidException("Invalid instrument specified for IREMOrchestrator.Run", m_InstrumentHandle.ProgrammerChannel);
            }
            // Both the firmware and stimulus entries are needed: one feeds ReadCfxObjectFile, the
            // other ReadStimulus.
            if ((m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMFirmware == null) ||
                (m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMStimulus == null))
            {
                // Only null entries are rejected here; an entry that names a missing file fails
                // later, in ReadCfxObjectFile or ReadStimulus.
                throw new REMFirmConfigInvalidException("Invalid firmware configuration information for IREMOrchestrator.Run", m_InstrumentHandle.ProgrammerChannel);
            }
            LogDebugEntry("Tatra3AdvancedREM::ValidateInput - EXIT");
        }

        /// <summary>
        /// Does not poll or wait itself; it reads the control region once and treats anything other
        /// than a complete flag of 1 as a timeout, so the caller must have already waited long
        /// enough.
        /// </summary>
        public override void WaitForMeasureComplete(int delayTime)
        {
            LogDebugEntry("Tatra3AdvancedREM::WaitForMeasureComplete - ENTER");

            // Logged at info level, so this read shows up even when debug logging is off.
            LogInfoEntry("Tatra3AdvancedREM::WaitForMeasureComplete - Read the RAM_RemVariables memory region");
            // This fresh read is required, because the flag check below reads the cached value.
            m_FirmwareProtocol.Read(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.RAM_REM_CONTROL_DATA, true);

            // Check the process is complete...
            if (m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.RAM_REM_CONTROL_DATA, ParamIdentifier.REM_COMPLETE_FLG, 0) != 1)
            {
                // The flag is read at channel 0 and must equal exactly 1; for example, a value of
                // 0 or 2 both raise this exception.
                throw new REMFailedException("Tatra3AdvancedREM::WaitForMeasureComplete - Timeout waiting for real ear measurement to complete.");
            }

            LogInfoEntry("Tatra3AdvancedREM::WaitForMeasureComplete - REM process complete");
            LogDebugEntry("Tatra3AdvancedREM::WaitForMeasureComplete - EXIT");
        }

        /// <summary>
        /// Calls RetreiveSoftResponseFromRAM, so it logs the cached values without reading the
        /// device; an empty array logs only the header line.
        /// </summary>
        public void LogSoftResults()
        {
            double[] softResults = RetreiveSoftResponseFromRAM();

            LogInfoEntryNoPreamble("LogSoftResults - Soft response values (Aid Format)...");
            // Writes one log line per index, so the log can be matched point by point against the
            // stimulus channels.
            for (int i = 0; i < softResults.Length; i++)
            {
                LogInfoEntryNoPreamble("LogSoftResults - Index - " + i.ToString(System.Globalization.CultureInfo.InvariantCulture) + " - Value - " + softResults[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Logs the cached medium curve with the same per-index layout as LogSoftResults.
        /// </summary>
        public void LogMediumResults()
        {
            double[] mediumResults = RetreiveMediumResponseFromRAM();

            LogInfoEntryNoPreamble("LogMediumResults - Medium/Average response values (Aid Format)...");
            for (int i = 0; i < mediumResults.Length; i++)
            {
                LogInfoEntryNoPreamble("LogMediumResults - Index - " + i.ToString(System.Globalization.CultureInfo.InvariantCulture) + " - Value - " + mediumResults[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Logs the cached loud curve with the same per-index layout as LogSoftResults.
        /// </summary>
        public void LogLoudResults()
        {
            double[] loudResults = RetreiveLoudResponseFromRAM();

            LogInfoEntryNoPreamble("LogLoudResults - Loud response values (Aid Format)...");
            for (int i = 0; i < loudResults.Length; i++)
            {
                LogInfoEntryNoPreamble("LogLoudResults - Index - " + i.ToString(System.Globalization.CultureInfo.InvariantCulture) + " - Value - " + loudResults[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Logs the final combined response from the REM_FINAL_RESULT parameter.
        /// </summary>
        public void LogRealEarResponseResults()
        {
            double[] realEarResults = RetreiveRealEarResponseFromRAM();

            LogInfoEntryNoPreamble("LogRealEarResponseResults - Read ear response values (Aid Format)...");
            for (int i = 0; i < realEarResults.Length; i++)
            {
                LogInfoEntryNoPreamble("LogRealEarResponseResults - Index - " + i.ToString(System.Globalization.CultureInfo.InvariantCulture) + " - Value - " + realEarResults[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Reads samples in document order; the sampleNumber attribute is parsed, so a missing or
        /// non-numeric value throws, but it does not set the order or count.
        /// </summary>
        private double[] ReadStimulus()
        {
            // The whole file is loaded into memory before the stimulus node is selected.
            XmlDocument doc = new XmlDocument();
            // The path is resolved the same way as the CFX file, from the AdvancedREMStimulus
            // configuration entry.
            string filePath = FirmwareConfigLoader.GetFWDefFile(m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMStimulus);
            doc.Load(filePath);

            // The version name sets which named Stimulus element the XPath query below selects.
            string version = "Version01";

            // Only the stimulus named Version01 is used; any other named entry in the file is
            // ignored.
            XmlNode stimNode = doc.SelectSingleNode(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Root_Element/Stimulus[@name = '{0}']", version));
            // SelectSingleNode returns null when no Stimulus element has that name, and this is
            // turned into an error that carries the programmer channel.
            if (stimNode == null)
            {
                throw new REMErrorException("Stimulus not defined.", m_InstrumentHandle.ProgrammerChannel);
            }
            // A Stimulus element with no children gives an empty array, which
            // WriteStimulusParameters then fails to index for any channel.
            System.Collections.Generic.List<double> tempList = new System.Collections.Generic.List<double>();
            // Every child must be an element; a comment or text node in the Stimulus element makes
            // this cast throw.
            foreach (XmlElement sampleNode in stimNode)
            {
                int maxDataPoints = int.Parse(sampleNode.GetAttribute("sampleNumber"), System.Globalization.CultureInfo.InvariantCulture);
                // Values are parsed with the invariant culture, so "0.25" in the file becomes 0.25
                // on every machine.
                tempList.Add(double.Parse(sampleNode.InnerText, System.Globalization.CultureInfo.InvariantCulture));
            }
            // The array index is the position in the document, and this is the index
            // WriteStimulusParameters matches against each channel number.
            return tempList.ToArray();
        }

        /// <summary>
        /// Each parameter takes the stimulus value at its channel index, so the array must be
        /// longer than the largest channel number or this throws.
        /// </summary>
        private void WriteStimulusParameters(double[] stimulus)
        {
            // The parameter list of the input region decides which stimulus entries are used;
            // entries whose index matches no channel are never written.
            IParameterCollection parameterCollection = m_FirmwareDefinition.GetParameterCollection(MemoryTypeID.RAM_REM_INPUT_DATA);
            // Both stimulus paths log under the SetStimulus label, because both end in this
            // method.
            LogDebugEntry("Tatra3AdvancedREM::SetStimulus - Stimulus Input Data...");
            foreach (IParamDefinition paramDef in parameterCollection.ParameterDefinitionList)
            {
                // For example, a parameter on channel 5 takes stimulus[5], so a 5-element array
                // throws at that parameter, after earlier parameters have already been set
                // locally.
                LogDebugEntry("Tatra3AdvancedREM::SetStimulus - Channel -> " + paramDef.Channel.ToString(System.Globalization.CultureInfo.InvariantCulture) + " Value -> " + stimulus[(int)paramDef.Channel].ToString(System.Globalization.CultureInfo.InvariantCulture));
                // Each value is set only in the local parameter cache here; the device is not
                // updated until the single Write after the loop.
                m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.RAM_REM_INPUT_DATA, paramDef.ParameterIdentifier, (int)paramDef.Channel, stimulus[(int)paramDef.Channel]);
            }
            // Writes the whole input region in one call after all values are set locally.
            m_FirmwareProtocol.Write(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.RAM_REM_INPUT_DATA, true, true, false);
        }
    }
}
