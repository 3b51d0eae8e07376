/*
 * Specializes a real-ear measurement implementation for one instrument family. Most members
 * delegate to the base class and only add debug logging tagged with the calling thread's name. An
 * extension step appends an advanced real-ear firmware definition, loads a CFX object file, and
 * reads two RAM regions from the instrument. Stimulus values come either from a generator fed by
 * the advanced REM data manager or from an XML file; in both cases they are staged channel by
 * channel into RAM_RemInputSignalData and then written to the device. Soft, medium, loud and
 * real-ear responses are read from the RAM results region, and the first three can be copied to
 * EEPROM; all four can be logged value by value.
 */
using log4net;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.IO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Xml;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class Tatra2AdvancedREM : RealEarMeasurementImpl
	{
		/// <summary>
		/// Shared static logger for all instances; every logging helper below routes through it.
		/// </summary>
		private static readonly ILog m_log = LogManager.GetLogger(typeof(Tatra2AdvancedREM));
        private readonly HiPerfTimer m_Timer = new HiPerfTimer();

        #region Logging Private Members

        /// <summary>
        /// Returns the current thread's name, which is null for a thread that was never given one.
        /// </summary>
        private string getThreadName()
        {
            return (Thread.CurrentThread.Name);
        }

        /// <summary>
        /// Builds the prefix put in front of most log messages: a thread named "Worker" gives
        /// "Worker - ", and an unnamed thread gives just " - " because concatenating null in C#
        /// yields an empty string.
        /// </summary>
        private string getPreamble()
        {
            return (getThreadName() + " - ");
        }

        /// <summary>
        /// Checks IsInfoEnabled first so the preamble string is only built when the message will
        /// actually be logged; the debug and error helpers follow the same pattern.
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
        /// Writes without the thread prefix and without an enabled check; the result-logging loops
        /// use it so each per-index line stays short.
        /// </summary>
        private void LogInfoEntryNoPreamble(string message)
        {
            // No preamble...these are intermediate messages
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
        #endregion

        #region Constructors
        /// <summary>
        /// Ctor
        /// </summary>
		public Tatra2AdvancedREM(InstrumentHandle instrumentHandle, IFirmwareProtocol firmwareProtocol, Zenrovio.Hia.Engineering.Firmware.Interfaces.IFirmwareData firmwareDefinition)
            : base(instrumentHandle, firmwareProtocol, firmwareDefinition)
        {
            // All setup happens in the base constructor; these two entries only mark entry and
            // exit in the debug log.
            LogDebugEntry("Tatra2AdvancedREM::Tatra2AdvancedREM - ENTER");
            LogDebugEntry("Tatra2AdvancedREM::Tatra2AdvancedREM - EXIT");
        }
        #endregion

        #region Copy Measurement Methods
        public override void CopyMeasurementData()
        {
            LogDebugEntry("Tatra2AdvancedREM::CopyMeasurementData - ENTER");

            // Overridden only to wrap the base copy in entry/exit logging.
            base.CopyMeasurementData();

            LogDebugEntry("Tatra2AdvancedREM::CopyMeasurementData - EXIT");
        }

        /// <summary>
        /// Copies the soft data to EEPROM
        /// </summary>
        public void CopySoftMeasurementData()
        {
            LogDebugEntry("Tatra2AdvancedREM::CopySoftMeasurementData - ENTER");

            // The three copy methods differ only in the parameter identifier passed to
            // CopyRamToEeprom: soft, medium or loud output data.
            base.CopyRamToEeprom(ParamIdentifier.PIDAREM_RamSoftTestOutputData);

            LogDebugEntry("Tatra2AdvancedREM::CopySoftMeasurementData - EXIT");
        }

        /// <summary>
        /// Copies the medium data to EEPROM
        /// </summary>
        public void CopyMediumMeasurementData()
        {
            LogDebugEntry("Tatra2AdvancedREM::CopyMediumMeasurementData - ENTER");

            base.CopyRamToEeprom(ParamIdentifier.PIDAREM_RamMediumTestOutputData);

            LogDebugEntry("Tatra2AdvancedREM::CopyMediumMeasurementData - EXIT");
        }

        /// <summary>
        /// Copies the loud data to EEPROM
        /// </summary>
        public void CopyLoudMeasurementData()
        {
            LogDebugEntry("Tatra2AdvancedREM::CopyLoudMeasurementData - ENTER");

            base.CopyRamToEeprom(ParamIdentifier.PIDAREM_RamLoudTestOutputData);

            LogDebugEntry("Tatra2AdvancedREM::CopyLoudMeasurementData - EXIT");
        }

        /// <summary>
        /// Read the RAM to obtain the response values.
        /// </summary>
        public double[] RetreiveSoftResponseFromRAM()
        {
            LogDebugEntry("Tatra2AdvancedREM::RetreiveSoftResponseFromRAM - ENTER");

            // All four retrieval methods read the same RAM_RemResultsData memory type and differ
            // only in the parameter identifier; the array from the base RetrieveResponse is
            // returned as is.
            double[] retVal = RetrieveResponse((MemoryTypeID)(MemoryTypeID.RAM_RemResultsData), (ParamIdentifier)(ParamIdentifier.PIDAREM_RamSoftTestOutputData));

            LogDebugEntry("Tatra2AdvancedREM::RetreiveSoftResponseFromRAM - EXIT");

            return retVal;
        }

        /// <summary>
        /// Read the RAM to obtain the response values.
        /// </summary>
        public double[] RetreiveMediumResponseFromRAM()
        {
            LogDebugEntry("Tatra2AdvancedREM::RetreiveMediumResponseFromRAM - ENTER");

            double[] retVal = RetrieveResponse((MemoryTypeID)(MemoryTypeID.RAM_RemResultsData), (ParamIdentifier)(ParamIdentifier.PIDAREM_RamMediumTestOutputData));

            LogDebugEntry("Tatra2AdvancedREM::RetreiveMediumResponseFromRAM - EXIT");

            return retVal;
        }

        /// <summary>
        /// Read the RAM to obtain the response values.
        /// </summary>
        public double[] RetreiveLoudResponseFromRAM()
        {
            LogDebugEntry("Tatra2AdvancedREM::RetreiveLoudResponseFromRAM - ENTER");

            double[] retVal = RetrieveResponse((MemoryTypeID)(MemoryTypeID.RAM_RemResultsData), (ParamIdentifier)(ParamIdentifier.PIDAREM_RamLoudTestOutputData));

            LogDebugEntry("Tatra2AdvancedREM::RetreiveLoudResponseFromRAM - EXIT");

            return retVal;
        }

        /// <summary>
        /// Read the RAM to obtain the response values.
        /// </summary>
        public double[] RetreiveRealEarResponseFromRAM()
        {
            LogDebugEntry("Tatra2AdvancedREM::RetreiveRealEarResponseFromRAM - ENTER");

            // Real-ear data uses PIDAREM_RamRemTestOutputData; unlike soft, medium and loud, this
            // class has no matching EEPROM copy method for it.
            double[] retVal = RetrieveResponse((MemoryTypeID)(MemoryTypeID.RAM_RemResultsData), (ParamIdentifier)(ParamIdentifier.PIDAREM_RamRemTestOutputData));

            LogDebugEntry("Tatra2AdvancedREM::RetreiveRealEarResponseFromRAM - EXIT");

            return retVal;
        }
        #endregion

        #region Download Firmware Methods
        public override void DownloadModule()
        {
            LogDebugEntry("Tatra2AdvancedREM::DownloadModule - ENTER");

            // Delegates to the base download with logging only.
            base.DownloadModule();            

            LogDebugEntry("Tatra2AdvancedREM::DownloadModule - EXIT");
        }
        #endregion

        #region DownloadFwParams & Validation Methods

        public override void LoadFirmwareDefinitionExtension()
        {
            LogDebugEntry("Tatra2AdvancedREM::LoadFirmwareDefinitionExtension - ENTER");

            // Skips reloading when the definition is a concrete FirmwareDefinition and
            // RAM_RemInputSignalData already resolves to a block, which shows the advanced
            // definition was appended earlier; this early return also skips the EXIT log entry.
            if (m_FirmwareDefinition is FirmwareDefinition &&
                m_FirmwareDefinition.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_RemInputSignalData) != null)
            {
                //Already loaded...no need to reload
                return;
            }

            // Appends the advanced REM definition named in the firmware config entry. This adds
            // the memory regions that ReadExtensionParameters, WriteStimulusParameters and
            // WaitForMeasureComplete refer to.
            FirmwareDataBuilder.AppendToFirmwareDefinition(m_FirmwareDefinition, m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMFirmwareDefinition, null);

            LogDebugEntry("Tatra2AdvancedREM::LoadFirmwareDefinitionExtension - EXIT");
        }

        public override void ReadCfxObjectFile()
        {
            LogDebugEntry("Tatra2AdvancedREM::ReadCfxObjectFile - ENTER");

            // The AdvancedREMFirmware entry is resolved to a file path through
            // FirmwareConfigLoader; ValidateInput rejects a null entry.
            string filePath = FirmwareConfigLoader.GetFWDefFile(m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMFirmware);

            m_CfxObjectFile = new CFXObjectFile(filePath);
            // The loaded object file is kept in the inherited m_CfxObjectFile field.
            m_CfxObjectFile.Load();

            LogDebugEntry("Tatra2AdvancedREM::ReadCfxObjectFile - EXIT");
        }

        public override void ReadExtensionParameters()
        {
            LogDebugEntry("Tatra2AdvancedREM::ReadExtensionParameters - ENTER");

            //Load the defined parameters of the memory region
            if (m_FirmwareDefinition.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_RemInputSignalData) != null)
            {
                // The two regions are read in order; if the input signal region is missing, the
                // exception is thrown before RAM_RemVariables is read at all.
                m_FirmwareProtocol.Read(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.RAM_RemInputSignalData, true);
            }
            else
            {
                LogErrorEntry("Tatra2AdvancedREM::ReadExtensionParameters - RAM_RemInputSignalData memory region is invalid");
                throw new EngineeringException("Invalid memory region - " + MemoryTypeID.RAM_RemInputSignalData);
            }

            // Same check for the variables region, which also holds the completion status that
            // WaitForMeasureComplete inspects.
            if (m_FirmwareDefinition.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_RemVariables) != null)
            {
                m_FirmwareProtocol.Read(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.RAM_RemVariables, true);
            }
            else
            {
                LogErrorEntry("Tatra2AdvancedREM::ReadExtensionParameters - RAM_RemVariables memory region is invalid");
                throw new EngineeringException("Invalid memory region - " + MemoryTypeID.RAM_RemVariables);
            }

            LogDebugEntry("Tatra2AdvancedREM::ReadExtensionParameters - EXIT");
        }
        #endregion

        #region Read Results Methods
        public override void ReadResultsRAM()
        {
            LogDebugEntry("Tatra2AdvancedREM::ReadResultsRAM - ENTER");

            // Both result-read overrides only add logging around the base implementation.
            base.ReadResultsRAM();
            
            LogDebugEntry("Tatra2AdvancedREM::ReadResultsRAM - EXIT");
        }

        public override void ReadResultsEEPROM()
        {
            LogDebugEntry("Tatra2AdvancedREM::ReadResultsEEPROM - ENTER");

            base.ReadResultsEEPROM();
            
            LogDebugEntry("Tatra2AdvancedREM::ReadResultsEEPROM - EXIT");
        }
        #endregion

        #region Stimulus
        public void SetStimulusFromFile()
        {
            // Uses the XML stimulus instead of the generator; unlike SetStimulus, it writes no
            // entry/exit log of its own.
            double[] stimulus = ReadStimulus();
            WriteStimulusParameters(stimulus);
        }

        /// <summary>
        /// Generates the stimulus and writes it to the instrument
        /// </summary>
        public override void SetStimulus()
        {
            LogDebugEntry("Tatra2AdvancedREM::SetStimulus - ENTER");

            // The generator takes its inputs from three data sets held by the advanced REM data
            // manager on the firmware definition.
            AREStimulusGenerator stimulusGenerator = new AREStimulusGenerator(
                m_FirmwareDefinition.AdvancedREMDataManager.MicPlusElectInputGain_Data,
                m_FirmwareDefinition.AdvancedREMDataManager.MicCalExtResp_Data,
                m_FirmwareDefinition.AdvancedREMDataManager.MLE_Data);

            // The curve tracker is passed to the generator, and the returned array is indexed by
            // channel in WriteStimulusParameters.
            double[] stimulus = stimulusGenerator.GenerateStimulus(m_FirmwareDefinition.AdvancedREMDataManager.InputStimulusCurveTracker);

            WriteStimulusParameters(stimulus);

            LogDebugEntry("Tatra2AdvancedREM::SetStimulus - EXIT");
        }
        #endregion

        #region Set Control Params
        /// <summary>
        /// Sets the remaining locally available control parameters (none)
        /// </summary>
        public override void SetControlParams(bool remEnable, bool mpoEnable, bool softEnable, double softLevel, bool mediumEnable, double mediumLevel,
            bool loudEnable, double loudLevel, double waitTime)
        {
            LogDebugEntry("Tatra2AdvancedREM::SetControlParams - ENTER");

            //Log the incoming parameters
            LogInfoEntry("Tatra2AdvancedREM::SetControlParams - REM Enable Value -> " + remEnable.ToString(CultureInfo.InvariantCulture));
            // Values are formatted with the invariant culture so the log reads the same on any
            // machine locale; booleans print as True or False.
            LogInfoEntry("Tatra2AdvancedREM::SetControlParams - REM MPO Enable Value -> " + mpoEnable.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra2AdvancedREM::SetControlParams - REM Soft Enable Value -> " + softEnable.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra2AdvancedREM::SetControlParams - REM Medium/Average Enable Value -> " + mediumEnable.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra2AdvancedREM::SetControlParams - REM Loud Enable Value -> " + loudEnable.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra2AdvancedREM::SetControlParams - REM Soft Level Value -> " + softLevel.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra2AdvancedREM::SetControlParams - REM Medium/Average Level Value -> " + mediumLevel.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra2AdvancedREM::SetControlParams - REM Loud Level Value -> " + loudLevel.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra2AdvancedREM::SetControlParams - REM Wait Time Value -> " + waitTime.ToString(CultureInfo.InvariantCulture));

            // All parameters are forwarded unchanged to the base class, which does the actual
            // setting; this override only logs them.
            base.SetControlParams(remEnable, mpoEnable, softEnable, softLevel, mediumEnable, mediumLevel, loudEnable, loudLevel, waitTime);

            LogDebugEntry("Tatra2AdvancedREM::SetControlParams - EXIT");
        }
        #endregion

        #region REM Test Methods
        /// <summary>
        /// Starts real ear measurement.
        /// </summary>
        public override void StartMeasurement()
        {
            LogDebugEntry("Tatra2AdvancedREM::StartMeasurement - ENTER");

            // Starting and stopping are both delegated to the base class with entry/exit logging.
            base.StartMeasurement();

            LogDebugEntry("Tatra2AdvancedREM::StartMeasurement - EXIT");
        }

        public override void Stop()
        {
            LogDebugEntry("Tatra2AdvancedREM::Stop - ENTER");

            base.Stop();

            LogDebugEntry("Tatra2AdvancedREM::Stop - EXIT");
        }

        /// <summary>
        /// Validates what has been provided to the REMTest class to ensure it is in order to go.
        /// </summary>
        public override void ValidateInput()
        {
            LogDebugEntry("Tatra2AdvancedREM::ValidateInput - ENTER");

            // First check: the instrument's measurement firmware must report real-ear support,
            // otherwise REMInputInvalidException is thrown with the programmer channel.
            if (!m_FirmwareProtocol.GetMeasurementsFirmware( m_InstrumentHandle).IsMeasurementSupported(FirmwareMeasurement.RealEarMeasurement))
            {
                throw new REMInputInvalidException("Invalid instrument specified for IREMOrchestrator.Run", m_InstrumentHandle.ProgrammerChannel);
            }

            // Second check: both the AdvancedREMFirmware and AdvancedREMStimulus entries must be
            // present, because ReadCfxObjectFile and ReadStimulus resolve file paths from them.
            if (m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMFirmware == null ||
               m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMStimulus == null)
            {
                throw new REMFirmConfigInvalidException("Invalid firmware configuration information for IREMOrchestrator.Run", m_InstrumentHandle.ProgrammerChannel);
            }

            LogDebugEntry("Tatra2AdvancedREM::ValidateInput - EXIT");
        }

        /// <summary>
        /// Checks for measurement complete which is indicated by the 
        /// measurement complete status being set to true(1).
        /// </summary>
        public override void WaitForMeasureComplete(int delayTime)
        {
            LogDebugEntry("Tatra2AdvancedREM::WaitForMeasureComplete - ENTER");
            
            // One read of the variables region refreshes the cached parameter values before the
            // status is inspected.
            m_FirmwareProtocol.Read(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.RAM_RemVariables, true);
            // Reads channel 0 of the completion status and requires it to equal exactly 1.0; any
            // other value, such as 0.0, raises REMFailedException with a timeout message.
            if (m_FirmwareDefinition.ParameterValues.GetParamValue((MemoryTypeID)(MemoryTypeID.RAM_RemVariables), (ParamIdentifier)ParamIdentifier.PIDAREM_RemMeasCompleteStatus, 0)
                != 1.0)
            {
                throw new REMFailedException("Tatra2AdvancedREM::WaitForMeasureComplete - Timeout waiting for real ear measurement to complete.");
            }

            LogInfoEntry("Tatra2AdvancedREM::WaitForMeasureComplete - REM process complete");

            LogDebugEntry("Tatra2AdvancedREM::WaitForMeasureComplete - EXIT");
        }
        #endregion

        #region Logging of Startie Strings

        public void LogSoftResults()
        {
            // Reads the soft response, then logs each element on its own line as index and value.
            // An empty array logs only the header line. The medium, loud and real-ear methods
            // follow the same steps.
            double[] testResultsREC = RetreiveSoftResponseFromRAM();
            
            LogInfoEntryNoPreamble("LogSoftResults - Soft response values (Aid Format)...");
            
            for (int ii = 0; ii < testResultsREC.Length; ii++)
            {
                LogInfoEntryNoPreamble("LogSoftResults - Index - " + ii.ToString(CultureInfo.InvariantCulture) + " - Value - " + testResultsREC[ii].ToString(CultureInfo.InvariantCulture));
            }

        }

        public void LogMediumResults()
        {
            // Same pattern as LogSoftResults, using the medium output data.
            double[] testResultsREC = RetreiveMediumResponseFromRAM();

            LogInfoEntryNoPreamble("LogMediumResults - Medium/Average response values (Aid Format)...");
            
            for (int ii = 0; ii < testResultsREC.Length; ii++)
            {
                LogInfoEntryNoPreamble("LogMediumResults - Index - " + ii.ToString(CultureInfo.InvariantCulture) + " - Value - " + testResultsREC[ii].ToString(CultureInfo.InvariantCulture));
            }
        }

        public void LogLoudResults()
        {
            // Same pattern, using the loud output data.
            double[] testResultsREC = RetreiveLoudResponseFromRAM();

            LogInfoEntryNoPreamble("LogLoudResults - Loud response values (Aid Format)...");
            
            for (int ii = 0; ii < testResultsREC.Length; ii++)
            {
                LogInfoEntryNoPreamble("LogLoudResults - Index - " + ii.ToString(CultureInfo.InvariantCulture) + " - Value - " + testResultsREC[ii].ToString(CultureInfo.InvariantCulture));
            }
        }

        public void LogRealEarResponseResults()
        {
            // Uses the real-ear output data rather than one of the three level-specific outputs.
            double[] testResultsREAR = RetreiveRealEarResponseFromRAM();

            LogInfoEntryNoPreamble("LogRealEarResponseResults - Read ear response values (Aid Format)...");
            
            for (int ii = 0; ii < testResultsREAR.Length; ii++)
            {
                LogInfoEntryNoPreamble("LogRealEarResponseResults - Index - " + ii.ToString(CultureInfo.InvariantCulture) + " - Value - " + testResultsREAR[ii].ToString(CultureInfo.InvariantCulture));
            }
        }
        #endregion

        /// <summary>
        /// Reads the stimulus from the configuration file
        /// </summary>
        private double[] ReadStimulus()
        {
            // Clearing XmlResolver stops the loader from resolving external resources, such as
            // DTDs or entities, referenced by the file.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // The stimulus is read from the file named by AdvancedREMStimulus. ValidateInput checks
            // that both entries are non-null.
            string filePath = FirmwareConfigLoader.GetFWDefFile(m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMStimulus);
            doc.Load(filePath);
            // Only the Stimulus element under Root_Element whose name attribute equals this value
            // is used; any other stimuli in the file are ignored.
            string stimulusName = "Version01";

            XmlNode node = doc.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, "Root_Element/Stimulus[@name = '{0}']", stimulusName));

            if (node == null)
            {
                // A file with no matching Stimulus element raises REMErrorException rather than
                // returning an empty array.
                throw new REMErrorException("Stimulus not defined.", m_InstrumentHandle.ProgrammerChannel);
            }

            var stimulus = new List<double>();
            // Each child element adds one value, appended in document order, so a value's array
            // position comes from element order.
            foreach (XmlElement item in node)
            {
                // Int32.Parse throws if the sampleNumber attribute is missing or is not an
                // integer, which aborts the whole read.
                int index  = Int32.Parse(item.GetAttribute("sampleNumber"), CultureInfo.InvariantCulture);

                // Values are parsed with the invariant culture so that localization does not affect them
                stimulus.Add(Double.Parse(item.InnerText, CultureInfo.InvariantCulture));            }
        
            return stimulus.ToArray();  
        }

        /// <summary>
        /// Writes the stimulus parameters to RAM
        /// </summary>
        private void WriteStimulusParameters(double[] stimulus)
        {
            // The parameter definitions of the input signal region decide which stimulus entries
            // are written.
            IParameterCollection paramCollection = m_FirmwareDefinition.GetParameterCollection(MemoryTypeID.RAM_RemInputSignalData);

            LogDebugEntry("Tatra2AdvancedREM::SetStimulus - Stimulus Input Data...");
            // Each definition's Channel indexes both the stimulus array and the parameter slot, so
            // the array must be longer than the highest channel. For example, definitions on
            // channels 0 to 63 need at least 64 samples, or an IndexOutOfRangeException results.
            // Samples beyond the highest channel are not written.
            foreach (IParamDefinition param in paramCollection.ParameterDefinitionList)
            {
                // Logged under the SetStimulus name even when the call comes from
                // SetStimulusFromFile.
                LogDebugEntry("Tatra2AdvancedREM::SetStimulus - Channel -> " + param.Channel.ToString(CultureInfo.InvariantCulture) + " Value -> " + stimulus[param.Channel].ToString(CultureInfo.InvariantCulture));
                m_FirmwareDefinition.ParameterValues.SetParamValue((MemoryTypeID)(MemoryTypeID.RAM_RemInputSignalData), param.ParameterIdentifier, (int)param.Channel, stimulus[param.Channel]);
            }
            // The loop only stages values in the definition; this single write after the loop
            // sends the whole region to the instrument.
            m_FirmwareProtocol.Write(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.RAM_RemInputSignalData, true, true, false);
        }
	}
}
