using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Xml;

using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.IO;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

using log4net;

using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra1
{
    /// <summary>
    /// Tatra1AdvancedREM class.
    /// </summary>
    [global::System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = false)]
    public class Tatra1AdvancedREM : RealEarMeasurementImpl
    {
        /// <summary>
        /// One static logger is shared by all instances. Each entry carries the calling thread's
        /// name so interleaved measurements can be told apart.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(Tatra1AdvancedREM));
        private HiPerfTimer m_Timer = new HiPerfTimer();

        #region Private methods

        /// <summary>
        /// Method to retrieve the name of the calling thread.
        /// </summary>
        /// <returns>A string value containing the name of the calling thread.  Value will be NULL if thread has no name.</returns>
        private string getThreadName()
        {
            var currentThread = System.Threading.Thread.CurrentThread;
            return currentThread.Name;
        }

        /// <summary>
        /// Method to retrieve a log entry preamble consisting of the thread name and a '-' delimiter.
        /// </summary>
        /// <returns>A string value containing the thread name and a '-' delimiter.</returns>
        private string getPreamble()
        {
            // If the thread has no name, the null concatenates as empty text and the preamble is
            // just " - ".
            var msg = getThreadName() + " - ";
            return msg;
        }

        private void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled)
                m_log.Info(getPreamble() + message);
        }

        private void LogInfoEntry(string message, Exception e)
        {
            if (m_log.IsInfoEnabled)
                m_log.Info(getPreamble() + message, e);
        }

        /// <summary>
        /// This overload skips the level check and the thread preamble. It is used for the bulk
        /// result dumps below.
        /// </summary>
        private void LogInfoEntryNoPreamble(string message)
        {
            m_log.Info(message);
        }

        private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
                m_log.Debug(getPreamble() + message);
        }

        private void LogDebugEntry(string message, Exception e)
        {
            if (m_log.IsDebugEnabled)
                m_log.Debug(getPreamble() + message, e);
        }

        private void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled)
                m_log.Error(getPreamble() + message);
        }

        private void LogErrorEntry(string message, Exception e)
        {
            if (m_log.IsErrorEnabled)
                m_log.Error(getPreamble() + message, e);
        }
        #endregion

        #region Class constructor.
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="instrumentHandle">InstrumentHandle type object reference.  </param>
        /// <param name="firmwareProtocol">IFirmwareProtocol type object reference.  This is used to perform firmware communication.</param>
        /// <param name="firmwareDefinition">IFirmwareData type object reference.</param>
        public Tatra1AdvancedREM(InstrumentHandle instrumentHandle, IFirmwareProtocol firmwareProtocol, IFirmwareData firmwareDefinition)
            : base(instrumentHandle, firmwareProtocol, firmwareDefinition)
        {
            LogDebugEntry("Tatra1AdvancedREM::Tatra1AdvancedREM - ENTER");
            LogDebugEntry("Tatra1AdvancedREM::Tatra1AdvancedREM - EXIT");
        }
        #endregion

        /// <summary>
        /// Method to copy the measurement results stored in implementation specific memory space on the instrument to the corresponding eeprom locations.
        /// </summary>
        public override void CopyMeasurementData()
        {
            LogDebugEntry("Tatra1AdvancedREM::CopyMeasurementData - ENTER");
            base.CopyMeasurementData();
            LogDebugEntry("Tatra1AdvancedREM::CopyMeasurementData - EXIT");
        }

        /// <summary>
        /// Method to copy the soft measurement result stored in implementation specific memory space on the instrument to the corresponding eeprom locations.
        /// </summary>
        public void CopySoftMeasurementData()
        {
            LogDebugEntry("Tatra1AdvancedREM::CopySoftMeasurementData - ENTER");
            // These copies only move what is already in instrument RAM into EEPROM, so run them
            // after the measurement has completed.
            base.CopyRamToEeprom(ParamIdentifier.VBMir_RemSoftResponse_Data);
            LogDebugEntry("Tatra1AdvancedREM::CopySoftMeasurementData - EXIT");
        }

        /// <summary>
        /// Method to copy the medium measurement result stored in implementation specific memory space on the instrument to the corresponding eeprom locations.
        /// </summary>
        public void CopyMediumMeasurementData()
        {
            LogDebugEntry("Tatra1AdvancedREM::CopyMediumMeasurementData - ENTER");
            // The medium level is stored under the "Average" response identifier.
            base.CopyRamToEeprom(ParamIdentifier.VBMir_RemAverageResponse_Data);
            LogDebugEntry("Tatra1AdvancedREM::CopyMediumMeasurementData - EXIT");
        }

        /// <summary>
        /// Method to copy the loud measurement result stored in implementation specific memory space on the instrument to the corresponding eeprom locations.
        /// </summary>
        public void CopyLoudMeasurementData()
        {
            LogDebugEntry("Tatra1AdvancedREM::CopyLoudMeasurementData - ENTER");
            base.CopyRamToEeprom(ParamIdentifier.VBMir_RemLoudResponse_Data);
            LogDebugEntry("Tatra1AdvancedREM::CopyLoudMeasurementData - EXIT");
        }

        /// <summary>
        /// Method to retrieve the soft measurement result values from RAM.
        /// </summary>
        public double[] RetreiveSoftResponseFromRAM()
        {
            LogDebugEntry("Tatra1AdvancedREM::RetreiveSoftResponseFromRAM - ENTER");
            // All four response reads come from the RAM_RemImages region, so they only reflect a
            // finished measurement.
            double[] result = base.RetrieveResponse(MemoryTypeID.RAM_RemImages, ParamIdentifier.VBMir_RemSoftResponse_Data);
            LogDebugEntry("Tatra1AdvancedREM::RetreiveSoftResponseFromRAM - EXIT");
            return result;

        }

        /// <summary>
        /// Method to retrieve the medium measurement result values from RAM.
        /// </summary>
        public double[] RetreiveMediumResponseFromRAM()
        {
            LogDebugEntry("Tatra1AdvancedREM::RetreiveMediumResponseFromRAM - ENTER");
            double[] result = base.RetrieveResponse(MemoryTypeID.RAM_RemImages, ParamIdentifier.VBMir_RemAverageResponse_Data);
            LogDebugEntry("Tatra1AdvancedREM::RetreiveMediumResponseFromRAM - EXIT");
            return result;
        }

        /// <summary>
        /// Method to retrieve the loud measurement result values from RAM.
        /// </summary>
        public double[] RetreiveLoudResponseFromRAM()
        {
            LogDebugEntry("Tatra1AdvancedREM::RetreiveLoudResponseFromRAM - ENTER");
            double[] result = base.RetrieveResponse(MemoryTypeID.RAM_RemImages, ParamIdentifier.VBMir_RemLoudResponse_Data);
            LogDebugEntry("Tatra1AdvancedREM::RetreiveLoudResponseFromRAM - EXIT");
            return result;
        }

        /// <summary>
        /// Method to retrieve the real ear measurement result.
        /// </summary>
        public double[] RetreiveRealEarResponseFromRAM()
        {
            LogDebugEntry("Tatra1AdvancedREM::RetreiveRealEarResponseFromRAM - ENTER");
            double[] result = base.RetrieveResponse(MemoryTypeID.RAM_RemImages, ParamIdentifier.VBMir_RemForwardRealEarResponse_Data);
            LogDebugEntry("Tatra1AdvancedREM::RetreiveRealEarResponseFromRAM - EXIT");
            return result;
        }

        /// <summary>
        /// Method to download the REM firmware object file to the instrument.
        /// </summary>
        public override void DownloadModule()
        {
            LogDebugEntry("Tatra1AdvancedREM::DownloadModule - ENTER");
            base.DownloadModule();
            LogDebugEntry("Tatra1AdvancedREM::DownloadModule - EXIT");
        }

        /// <summary>
        /// Method to load additional firmware configuration extension required to complete the real ear measurement process.
        /// </summary>
        public override void LoadFirmwareDefinitionExtension()
        {
            LogDebugEntry("Tatra1AdvancedREM::LoadFirmwareDefinitionExtension - ENTER");

            // The early-exit check applies only to the concrete FirmwareDefinition type. Any other
            // implementation always gets the extension appended.
            if (m_FirmwareDefinition is FirmwareDefinition)
            {
                IMemoryBlockData memoryData = m_FirmwareDefinition.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_RemInputSignalData);
                // If the input-signal block is already present, the extension is not appended
                // again, which avoids duplicate memory blocks. This path returns without the EXIT
                // debug entry.
                if (memoryData != null)
                    return; // We have already layed down the memory blocks and should not need to do so again.
            }

            // Appends the advanced REM memory layout. ReadExtensionParameters and
            // WriteStimulusParameters need the RAM_RemInputSignalData and RAM_RemVariables regions
            // it defines.
            FirmwareDataBuilder.AppendToFirmwareDefinition(m_FirmwareDefinition, m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMFirmwareDefinition, null);

            LogDebugEntry("Tatra1AdvancedREM::LoadFirmwareDefinitionExtension - EXIT");
        }

        /// <summary>
        /// Method to load the CFX object file into an object file reference.
        /// </summary>
        public override void ReadCfxObjectFile()
        {
            LogDebugEntry("Tatra1AdvancedREM::ReadCfxObjectFile - ENTER");

            string advRemCfxFile = FirmwareConfigLoader.GetFWDefFile(m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMFirmware);
            m_CfxObjectFile = new CFXObjectFile(advRemCfxFile);
            m_CfxObjectFile.Load();

            LogDebugEntry("Tatra1AdvancedREM::ReadCfxObjectFile - EXIT");
        }

        /// <summary>
        /// Method to read the additional parameter input data required to complete the real ear measurement process.
        /// </summary>
        public override void ReadExtensionParameters()
        {
            LogDebugEntry("Tatra1AdvancedREM::ReadExtensionParameters - ENTER");

            //
            // Read in the input RAM section parameter data.
            if (m_FirmwareDefinition.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_RemInputSignalData) != null)
                ((IRemoteableFirmwareProtocol)m_FirmwareProtocol).Read(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.RAM_RemInputSignalData, true);
            else
            {
                LogErrorEntry("Tatra1AdvancedREM::ReadExtensionParameters - RAM_RemInputSignalData memory region is invalid");
                throw new EngineeringException("Invalid memory region - " + MemoryTypeID.RAM_RemInputSignalData.ToString());
            }

            //
            // Read in the variable RAM section parameter data.
            if (m_FirmwareDefinition.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_RemVariables) != null)
                ((IRemoteableFirmwareProtocol)m_FirmwareProtocol).Read(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.RAM_RemVariables, true);
            else
            {
                LogErrorEntry("Tatra1AdvancedREM::ReadExtensionParameters - RAM_RemVariables memory region is invalid");
                throw new EngineeringException("Invalid memory region - " + MemoryTypeID.RAM_RemVariables.ToString());
            }

            LogDebugEntry("Tatra1AdvancedREM::ReadExtensionParameters - EXIT");
        }

        /// <summary>
        /// Method to read the measurement results stored in implementation specific memory space on the instrument.
        /// </summary>
        public override void ReadResultsRAM()
        {
            LogDebugEntry("Tatra1AdvancedREM::ReadResultsRAM - ENTER");
            base.ReadResultsRAM();
            LogDebugEntry("Tatra1AdvancedREM::ReadResultsRAM - EXIT");
        }

        /// <summary>
        /// Method to read the measurement results stored in implementation specific memory space on the instrument.
        /// </summary>
        public override void ReadResultsEEPROM()
        {
            LogDebugEntry("Tatra1AdvancedREM::ReadResultsEEPROM - ENTER");
            base.ReadResultsEEPROM();
            LogDebugEntry("Tatra1AdvancedREM::ReadResultsEEPROM - EXIT");
        }

        /// <summary>
        /// Method to set the stimulus input parameters.
        /// </summary>
        public void SetStimulusFromFile()
        {
            // Stimulus samples come from XML and are indexed by channel. The file must supply at
            // least as many samples as the highest parameter channel plus one.
            double[] stimulusData = ReadStimulus();
            WriteStimulusParameters(stimulusData);
        }

        /// <summary>
        /// Method to set the stimulus input parameters.
        /// </summary>
        public override void SetStimulus()
        {
            LogDebugEntry("Tatra1AdvancedREM::SetStimulus - ENTER");

            // The stimulus is built from the microphone-plus-input gain, microphone calibration
            // and MLE data held by the REM data manager. That data must be loaded before this
            // call.
            AREStimulusGenerator generator = new AREStimulusGenerator(this.m_FirmwareDefinition.AdvancedREMDataManager.MicPlusElectInputGain_Data, this.m_FirmwareDefinition.AdvancedREMDataManager.MicCalExtResp_Data, this.m_FirmwareDefinition.AdvancedREMDataManager.MLE_Data);
            double[] stimulusData = generator.GenerateStimulus(this.m_FirmwareDefinition.AdvancedREMDataManager.InputStimulusCurveTracker);
            WriteStimulusParameters(stimulusData);

            LogDebugEntry("Tatra1AdvancedREM::SetStimulus - EXIT");
        }

        /// <summary>
        /// Method to set the control parameters for the REM measurement.
        /// </summary>
        public override void SetControlParams(bool remEnable, bool mpoEnable, bool softEnable, double softLevel,
            bool mediumEnable, double mediumLevel, bool loudEnable, double loudLevel, double waitTime)
        {
            LogDebugEntry("Tatra1AdvancedREM::SetControlParams - ENTER");

            LogInfoEntry("Tatra1AdvancedREM::SetControlParams - REM Enable Value -> " + remEnable.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra1AdvancedREM::SetControlParams - REM MPO Enable Value -> " + mpoEnable.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra1AdvancedREM::SetControlParams - REM Soft Enable Value -> " + softEnable.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra1AdvancedREM::SetControlParams - REM Medium/Average Enable Value -> " + mediumEnable.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra1AdvancedREM::SetControlParams - REM Loud Enable Value -> " + loudEnable.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra1AdvancedREM::SetControlParams - REM Soft Level Value -> " + softLevel.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra1AdvancedREM::SetControlParams - REM Medium/Average Level Value -> " + mediumLevel.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra1AdvancedREM::SetControlParams - REM Loud Level Value -> " + loudLevel.ToString(CultureInfo.InvariantCulture));
            LogInfoEntry("Tatra1AdvancedREM::SetControlParams - REM Wait Time Value -> " + waitTime.ToString(CultureInfo.InvariantCulture));

            // The values are logged before delegating, so the log shows what was requested even if
            // the base call throws.
            base.SetControlParams(remEnable, mpoEnable, softEnable, softLevel, mediumEnable, mediumLevel, loudEnable, loudLevel, waitTime);

            LogDebugEntry("Tatra1AdvancedREM::SetControlParams - EXIT");
        }

        /// <summary>
        /// Method to start the real ear measurement.
        /// </summary>
        public override void StartMeasurement()
        {
            LogDebugEntry("Tatra1AdvancedREM::StartMeasurement - ENTER");
            base.StartMeasurement();
            LogDebugEntry("Tatra1AdvancedREM::StartMeasurement - EXIT");
        }

        /// <summary>
        /// Method to stop the real ear measurement.
        /// </summary>
        public override void Stop()
        {
            LogDebugEntry("Tatra1AdvancedREM::Stop - ENTER");
            base.Stop();
            LogDebugEntry("Tatra1AdvancedREM::Stop - EXIT");
        }

        /// <summary>
        /// Method to verify that the instrument and firmware configuration support the real ear measurement.
        /// </summary>
        public override void ValidateInput()
        {
            LogDebugEntry("Tatra1AdvancedREM::ValidateInput - ENTER");

            // The instrument must report advanced REM support, and both the firmware and stimulus
            // config entries must be set. Otherwise the run is rejected before anything is
            // written.
            IFirmwareMeasurements measurements = m_FirmwareProtocol.GetMeasurementsFirmware(m_InstrumentHandle);
            if (!measurements.IsMeasurementSupported(FirmwareMeasurement.RealEarMeasurement))
                throw new REMInputInvalidException("Invalid instrument specified for IREMOrchestrator.Run", m_InstrumentHandle.ProgrammerChannel);

            if (m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMFirmware == null || m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMStimulus == null)
                throw new REMFirmConfigInvalidException("Invalid firmware configuration information for IREMOrchestrator.Run", m_InstrumentHandle.ProgrammerChannel);

            LogDebugEntry("Tatra1AdvancedREM::ValidateInput - EXIT");
        }

        /// <summary>
        /// Method to wait for the real ear measurement results.
        /// </summary>
        public override void WaitForMeasureComplete(int delayTime)
        {
            LogDebugEntry("Tatra1AdvancedREM::WaitForMeasureComplete - ENTER");

            LogInfoEntry("Tatra1AdvancedREM::WaitForMeasureComplete - Read the RAM_RemVariables memory region");
            ((IRemoteableFirmwareProtocol)m_FirmwareProtocol).Read(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.RAM_RemVariables, true);
            // Only a ready flag of exactly 1.0 on channel 0 counts as complete. Any other value
            // throws REMFailedException.
            if (this.m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.RAM_RemVariables, ParamIdentifier.RemResponse_Ready, 0) != 1.0)
                throw new REMFailedException("Tatra1AdvancedREM::WaitForMeasureComplete - Timeout waiting for real ear measurement to complete.");

            LogInfoEntry("Tatra1AdvancedREM::WaitForMeasureComplete - REM process complete");
            LogDebugEntry("Tatra1AdvancedREM::WaitForMeasureComplete - EXIT");
        }

        public void LogSoftResults()
        {
            // Each log method reads the response from the instrument again rather than reusing an
            // earlier read.
            double[] results = RetreiveSoftResponseFromRAM();
            LogInfoEntryNoPreamble("LogSoftResults - Soft response values (Aid Format)...");
            for (int i = 0; i < results.Length; i++)
            {
                LogInfoEntryNoPreamble("LogSoftResults - Index - " + i.ToString(CultureInfo.InvariantCulture) + " - Value - " + results[i].ToString(CultureInfo.InvariantCulture));
            }
        }

        public void LogMediumResults()
        {
            double[] results = RetreiveMediumResponseFromRAM();
            LogInfoEntryNoPreamble("LogMediumResults - Medium/Average response values (Aid Format)...");
            for (int i = 0; i < results.Length; i++)
            {
                LogInfoEntryNoPreamble("LogMediumResults - Index - " + i.ToString(CultureInfo.InvariantCulture) + " - Value - " + results[i].ToString(CultureInfo.InvariantCulture));
            }
        }

        public void LogLoudResults()
        {
            double[] results = RetreiveLoudResponseFromRAM();
            LogInfoEntryNoPreamble("LogLoudResults - Loud response values (Aid Format)...");
            for (int i = 0; i < results.Length; i++)
            {
                LogInfoEntryNoPreamble("LogLoudResults - Index - " + i.ToString(CultureInfo.InvariantCulture) + " - Value - " + results[i].ToString(CultureInfo.InvariantCulture));
            }
        }

        public void LogRealEarResponseResults()
        {
            double[] results = RetreiveRealEarResponseFromRAM();
            LogInfoEntryNoPreamble("LogRealEarResponseResults - Read ear response values (Aid Format)...");
            for (int i = 0; i < results.Length; i++)
            {
                LogInfoEntryNoPreamble("LogRealEarResponseResults - Index - " + i.ToString(CultureInfo.InvariantCulture) + " - Value - " + results[i].ToString(CultureInfo.InvariantCulture));
            }
        }

        private double[] ReadStimulus()
        {
            XmlDocument doc = new XmlDocument();
            string stimulusFile = FirmwareConfigLoader.GetFWDefFile(m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMStimulus);
            doc.Load(stimulusFile);

            // Produces the node name "Version01". Only the stimulus element with that name
            // attribute is used.
            string version = String.Format(CultureInfo.InvariantCulture, "Version{0:D2}", 1);

            XmlNode stimulusNode = doc.SelectSingleNode(String.Format(CultureInfo.InvariantCulture, "Root_Element/Stimulus[@name = '{0}']", version));
            if (stimulusNode == null)
                throw new REMErrorException("Stimulus not defined.", m_InstrumentHandle.ProgrammerChannel);

            List<double> inputSamples = new List<double>();
            // Every child of the stimulus node is cast to XmlElement, so a comment or text child
            // throws InvalidCastException. Samples are added in document order.
            foreach (XmlElement node in stimulusNode)
            {
                int sampleNumber = Int32.Parse(node.GetAttribute("sampleNumber"), CultureInfo.InvariantCulture) - 1;
                // Parsing uses the invariant culture so the decimal point does not depend on the
                // machine's locale.
                inputSamples.Add(double.Parse(node.InnerText, CultureInfo.InvariantCulture));
            }

            return inputSamples.ToArray();
        }

        private void WriteStimulusParameters(double[] stimulus)
        {
            // Every parameter in the input-signal collection takes its value from the stimulus
            // array at its channel index. A stimulus shorter than the highest channel plus one
            // throws IndexOutOfRangeException.
            IParameterCollection collection = m_FirmwareDefinition.GetParameterCollection(MemoryTypeID.RAM_RemInputSignalData);

            LogDebugEntry("Tatra1AdvancedREM::SetStimulus - Stimulus Input Data...");
            foreach (IParamDefinition definition in collection.ParameterDefinitionList)
            {
                LogDebugEntry("Tatra1AdvancedREM::SetStimulus - Channel -> " + definition.Channel.ToString(CultureInfo.InvariantCulture) + " Value -> " + stimulus[(int)definition.Channel].ToString(CultureInfo.InvariantCulture));
                m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.RAM_RemInputSignalData, definition.ParameterIdentifier, (int)definition.Channel, stimulus[(int)definition.Channel]);
            }

            ((IRemoteableFirmwareProtocol)m_FirmwareProtocol).Write(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.RAM_RemInputSignalData, true, true, false);
        }
    }
}
