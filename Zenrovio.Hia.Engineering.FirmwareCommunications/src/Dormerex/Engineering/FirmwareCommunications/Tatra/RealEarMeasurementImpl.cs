/*
 * Runs the steps of a real ear measurement on one instrument through IFirmwareProtocol. It keeps
 * the handle, protocol and firmware definition given to the constructor, plus an object file
 * loaded later. No public step calls another public step, so the caller or a derived class fixes
 * the order: for example validate, extend the definition, read the object file, download it, set
 * controls, start, wait, then read and copy results. Parameter values travel through the
 * definition's in-memory store: Read calls fill it from the instrument and Write calls send it
 * back, while RetrieveResponse and CopyRamToEeprom touch only the store.
 */
using System;
using System.Threading;

using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.IO;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using System.Reflection;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra
{
    /// <summary>
    /// Abstract: a derived type must supply SetStimulus and may replace any of the virtual steps.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class RealEarMeasurementImpl
    {
        protected InstrumentHandle m_InstrumentHandle;
        protected IFirmwareProtocol m_FirmwareProtocol;
        protected IFirmwareData m_FirmwareDefinition;
        /// <summary>
        /// Null until ReadCfxObjectFile runs; DownloadModule and StartMeasurement dereference it,
        /// so calling either one first throws a NullReferenceException.
        /// </summary>
        protected CFXObjectFile m_CfxObjectFile;

        /// <summary>
        /// Count of indexed values copied by CopyRamToEeprom and returned by RetrieveResponse; it
        /// equals the number of entries in m_Frequencies.
        /// </summary>
        private const int m_ResponseLength = 64;

        public abstract void SetStimulus();

        /// <summary>
        /// Starts at 0 and rises in steps of 125 up to 7875, giving 64 values; exposed unchanged
        /// through Frequencies.
        /// </summary>
        private int[] m_Frequencies = new int[] {0,125,250,375,500,625,750,875,1000,1125,
            1250,1375,1500,1625,1750,1875,2000,2125,2250,2375,
            2500,2625,2750,2875,3000,3125,3250,3375,3500,3625,
            3750,3875,4000,4125,4250,4375,4500,4625,4750,4875,
            5000,5125,5250,5375,5500,5625,5750,5875,6000,6125,
            6250,6375,6500,6625,6750,6875,7000,7125,7250,7375,
            7500,7625,7750,7875 };

        /// <summary>
        /// Stores the three references only; no instrument traffic happens here, and
        /// m_CfxObjectFile stays unset.
        /// </summary>
        public RealEarMeasurementImpl(InstrumentHandle instrumentHandle, IFirmwareProtocol firmwareProtocol, IFirmwareData firmwareDefinition)
        {
            m_InstrumentHandle = instrumentHandle;
            m_FirmwareProtocol = firmwareProtocol;
            m_FirmwareDefinition = firmwareDefinition; 
        }

        /// <summary>
        /// The three display parameters are copied from PRAM to EEPROM inside the definition, then
        /// one Write of the EEPROM memory type sends them. The values are only as current as the
        /// last PRAM read, such as ReadResultsRAM.
        /// </summary>
        public virtual void CopyMeasurementData()
        {
            // Copy Display data as well after REM is complete
            CopyRamToEeprom(ParamIdentifier.REM_DISPL_MAG);
            CopyRamToEeprom(ParamIdentifier.REM_DISPL_SPL);
            CopyRamToEeprom(ParamIdentifier.REM_DISPL_EQ_SPL);
            m_FirmwareProtocol.Write(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.EEPROM, true, true, false);
        }


        /// <summary>
        /// copy the appropriate parameters from ram to eeprom without writing to instrument
        /// </summary>
        protected void CopyRamToEeprom(ParamIdentifier paramIdentifier)
        {
            IParameterCollection ramParameters = m_FirmwareDefinition.GetParameterCollection(MemoryTypeID.PRAM);
            IParameterCollection eepromParameters = m_FirmwareDefinition.GetParameterCollection(MemoryTypeID.EEPROM);
            // Index i of the PRAM parameter goes to index i of the EEPROM parameter with the same
            // identifier, for i from 0 to 63.
            for (int i = 0; i < m_ResponseLength; i++)
            {
                double value = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.PRAM, paramIdentifier, i);
                m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.EEPROM, paramIdentifier, i, value);
            }
        }

        /// <summary>
        /// Stops the DSP, stages and writes each range of the loaded object file, then restarts the
        /// DSP. An exception from any read or write leaves the method before StartDSP is called.
        /// </summary>
        public virtual void DownloadModule()
        {
            m_FirmwareProtocol.StopDSP();
            foreach (ObjectFileRange objFileRange in m_CfxObjectFile.RangeCollection)
            {
                IMemoryBlockData memBlock = m_FirmwareDefinition.MemoryBlockCollection.CreateOrFind(objFileRange.MemoryTypeID);
                // Object file addresses are instrument addresses, and subtracting the block's base
                // gives the offset inside the block; for example, base 4096 and start 4200 give
                // offset 104.
                uint startAddress = objFileRange.StartAddress - memBlock.MemoryBlockSpecification.BaseInstrumentAddress;

                MemoryRange memRange = new MemoryRange();
                memRange.MemoryTypeID = objFileRange.Range.MemoryTypeID;
                memRange.Length = objFileRange.Range.Length;
                // The range's length comes from the object file entry, not from Data.Length.
                // memRange keeps offset 104 from the example because the uint is copied here,
                // before the loop advances startAddress.
                memRange.StartAddress = startAddress;

                // Each word goes to the next offset, so in the example three words land at 104,
                // 105 and 106 of the block's data.
                foreach(ulong value in objFileRange.Data)
                {
                    memBlock.Data(startAddress++, value);
                }
                // One write per range, sent only after all of its words are staged in the block.
                m_FirmwareProtocol.Write(m_InstrumentHandle, m_FirmwareDefinition, memRange, true);
            }
            m_FirmwareProtocol.StartDSP();

        }

        /// <summary>
        /// Appends the REM definition named in the firmware config entry. It skips this only when
        /// the definition is a concrete FirmwareDefinition whose REMEXT lookup returns non-null;
        /// any other IFirmwareData implementation always gets the append.
        /// </summary>
        public virtual void LoadFirmwareDefinitionExtension()
        {
            if (m_FirmwareDefinition is FirmwareDefinition)
            {
               // cannot add definition because BRIC firmware has definition for REM in file
                FirmwareDefinition fwDef = (FirmwareDefinition)m_FirmwareDefinition; // allow test to pass object derived from IFirmwareData
                IMemoryBlockData memExtensionParams = fwDef.MemoryBlockCollection.CreateOrFind(MemoryTypeID.REMEXT);
                if (memExtensionParams != null)
                    return;
            }
            FirmwareDataBuilder.AppendToFirmwareDefinition(m_FirmwareDefinition, m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.REMFirmwareDefinition);
        }

        /// <summary>
        /// Reads the object file that was downloaded to the instrument
        /// </summary>
        public virtual void ReadCfxObjectFile()
        {
            // FirmwareConfigLoader turns the REMFirmware config entry into a file to load. The
            // loaded object supplies the ranges for DownloadModule and the entry point for
            // StartMeasurement, and a second call replaces the first object.
            string objFile = FirmwareConfigLoader.GetFWDefFile(
                m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.REMFirmware);
            m_CfxObjectFile = new CFXObjectFile(objFile);
            m_CfxObjectFile.Load();
        }

        public virtual void ReadExtensionParameters()
        {
            // Refreshes the definition's REMEXT, PRAM and REM values from the instrument in that
            // order, requesting verification on each read.
            m_FirmwareProtocol.Read(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.REMEXT, true);
            m_FirmwareProtocol.Read(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.PRAM, true);
            m_FirmwareProtocol.Read(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.REM, true);
        }

        /// <summary>
        /// ReadResultsRAM and ReadResultsEEPROM read a whole memory type into the definition;
        /// RetrieveResponse then takes its values from there.
        /// </summary>
        public virtual void ReadResultsRAM()
        {
            ReadResults(MemoryTypeID.PRAM);
        }

        public virtual void ReadResultsEEPROM()
        {
            ReadResults(MemoryTypeID.EEPROM);
        }

        private void ReadResults(MemoryTypeID memoryTypeID)
        {
            m_FirmwareProtocol.Read(m_InstrumentHandle, m_FirmwareDefinition, memoryTypeID, true);
        }

        /// <summary>
        /// Extracts the response array from the specified memory type
        /// </summary>
        public double[] RetrieveResponse(MemoryTypeID memoryTypeID, ParamIdentifier paramIdentifier)
        {
            IParameterCollection ramCollection = m_FirmwareDefinition.GetParameterCollection(memoryTypeID);
            List<double> response = new List<double>();

            // Reads 64 values from the in-memory definition only, so the result reflects the last
            // Read of that memory type, in index order.
            for (int iIndex = 0; iIndex < m_ResponseLength; iIndex++)
            {
                response.Add(m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeID, paramIdentifier, iIndex));
            }            
            return response.ToArray();
        }

        /// <summary>
        /// Sends RefreshActive through a newly obtained commands object.
        /// </summary>
        public virtual void RefreshInstrument()
        {
            IFirmwareCommands commands = m_FirmwareProtocol.GetFirmwareCommands(m_InstrumentHandle);
            commands.RefreshActive();
        }

        /// <summary>
        /// Stages all REM control values in the definition, then writes the REM memory type in one
        /// call. Each enable flag is stored as 1 or 0. A level is stored only when its flag is
        /// true, so a disabled level keeps whatever value the definition already held. REM_COMMIT
        /// is set to 1 before the write.
        /// </summary>
        public virtual void SetControlParams(
            bool remEnable,
            bool mpoEnable,
            bool softEnable,
            double softLevel,
            bool mediumEnable,
            double mediumLevel,
            bool loudEnable,
            double loudLevel,
            double waitTime)
        {
            IParameterCollection remParameters = m_FirmwareDefinition.GetParameterCollection(MemoryTypeID.REM);
            m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.REM, ParamIdentifier.REM_ENABLE, 0, remEnable ? 1 : 0);
            m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.REM, ParamIdentifier.REM_MPOEN, 0, mpoEnable ? 1 : 0);
            m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.REM, ParamIdentifier.REM_SOFT_EN, 0, softEnable ? 1 : 0);
            // Only an exact 0.0 is replaced: a softLevel of 0.0 is stored as -0.001, while 0.5 or
            // -3 pass through unchanged. The medium and loud levels below follow the same rule.
            if (softEnable)
            {
                // some algorithms require this to be -0.001
                m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.REM, ParamIdentifier.REM_SOFT_LEVEL, 0, softLevel == 0.0 ? -0.001: softLevel);
            }
            m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.REM, ParamIdentifier.REM_MED_EN, 0, mediumEnable ? 1 : 0);
            if (mediumEnable)
            {
                m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.REM, ParamIdentifier.REM_MED_LEVEL, 0, mediumLevel == 0.0 ? -0.001: mediumLevel);
            }
            m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.REM, ParamIdentifier.REM_LOUD_EN, 0, loudEnable ? 1 : 0);
            if (loudEnable)
            {
                m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.REM, ParamIdentifier.REM_LOUD_LEVEL, 0, loudLevel == 0.0 ? -0.001: loudLevel);
            }
            m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.REM, ParamIdentifier.REM_WAIT_TIME, 0, waitTime);
            m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.REM, ParamIdentifier.REM_COMMIT, 0, 1);
            m_FirmwareProtocol.Write(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.REM, false, true, false);
        }

        /// <summary>
        /// The entry point comes from the object file loaded by ReadCfxObjectFile.
        /// </summary>
        public virtual void StartMeasurement()
        {
            m_FirmwareProtocol.ExecuteSubProgram(m_CfxObjectFile.SubProgramEntryPoint);
        }

        /// <summary>
        /// Waits for the given delay, then checks that the measurement is complete
        /// and raises an exception if it is not
        /// </summary>
        public virtual void WaitForMeasureComplete(int delayTime)
        {
            // delayTime is in milliseconds and blocks the calling thread. There is one check
            // afterwards, not a polling loop, so a measurement that finishes after delayTime still
            // fails.
            Thread.Sleep(delayTime);

            m_FirmwareProtocol.Read(m_InstrumentHandle, m_FirmwareDefinition, MemoryTypeID.REM, true);
            // Any REM_DONE value other than exactly 1, such as 0 or 2, raises REMFailedException.
            if (m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.REM, ParamIdentifier.REM_DONE, 0) != 1)
            {
                throw new REMFailedException("Timeout waiting for real ear measurement to complete.");
            }
        }

        /// <summary>
        /// Obtains a commands object and sends AbortFBCInitialization to the instrument.
        /// </summary>
        public virtual void Stop()
        {
            IFirmwareCommands commands = m_FirmwareProtocol.GetFirmwareCommands(m_InstrumentHandle);
            commands.AbortFBCInitialization();
        }

        /// <summary>
        /// Checks instrument support first and the config entries second, so an unsupported
        /// instrument reports REMInputInvalidException even when the config is also incomplete.
        /// Both exceptions carry the handle's programmer channel.
        /// </summary>
        public virtual void ValidateInput()
        {
            IFirmwareMeasurements measurement = m_FirmwareProtocol.GetMeasurementsFirmware(m_InstrumentHandle);
            if (!measurement.IsMeasurementSupported(FirmwareMeasurement.RealEarMeasurement))
            {
                throw new REMInputInvalidException("Invalid instrument specified for IREMOrchestrator.Run",
                    m_InstrumentHandle.ProgrammerChannel);
            }
            // fonix and hiastrt should have this set
            if (m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.REMFirmware == null ||
                m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.REMStimulus == null)
            {
                throw new REMFirmConfigInvalidException("Invalid firmware configuration information for IREMOrchestrator.Run",
                    m_InstrumentHandle.ProgrammerChannel);
            }
        }

        /// <summary>
        /// Returns an array containing a value for each frequency in ARE Stimulus
        /// </summary>
        public double[] GenerateStimulus()
        {
            // generate zero stimulus if no input data

            SortedList<int, double> leftEarLevels = new SortedList<int, double>();
            SortedList<int, double> rightEarLevels = new SortedList<int, double>();
            SortedList<int, double> inStreamAudioLevels = new SortedList<int, double>();
            // A new generator is built on every call, so nothing is cached between calls; the
            // three lists passed to it are always empty here.
            AREStimulusGenerator stimulusGenerator = new AREStimulusGenerator(leftEarLevels, rightEarLevels, inStreamAudioLevels);
            double[] stimulus =  stimulusGenerator.GenerateStimulus();


            return stimulus;
        }

        /// <summary>
        /// Returns the field itself rather than a copy, so a caller that changes an element changes
        /// it for this instance.
        /// </summary>
        public int[] Frequencies
        {
            get
            {
                return m_Frequencies;
            }
        }

    }
}
