/*
 * Drives a real ear measurement on one instrument by editing parameter values in a local firmware
 * definition and moving whole memory types between it and the instrument through the firmware
 * protocol. ReadCfxObjectFile loads the object file that DownloadModule writes into instrument
 * memory while the DSP is stopped, and whose entry point StartMeasurement runs. SetControlParams
 * writes the control settings, and WaitForMeasureComplete reads back a completion flag.
 * ReadResultsRAM or ReadResultsEEPROM refresh the local values that RetrieveResponse then returns.
 * Subclasses supply SetStimulus and may override the virtual steps.
 */
namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2
{
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.IO;
    using Zenrovio.Hia.Engineering.Firmware.Data;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Threading;

    [Obfuscation(Exclude=true, ApplyToMembers=false)]
    public abstract class RealEarMeasurementImpl
    {
        protected InstrumentHandle m_InstrumentHandle;
        protected IFirmwareProtocol m_FirmwareProtocol;
        protected Zenrovio.Hia.Engineering.Firmware.Interfaces.IFirmwareData m_FirmwareDefinition;
        /// <summary>
        /// Null until ReadCfxObjectFile assigns it; DownloadModule and StartMeasurement dereference
        /// it.
        /// </summary>
        protected CFXObjectFile m_CfxObjectFile;
        /// <summary>
        /// 64 entries, starting at 0 and rising by 125 to 7875, the same count as the 0x40 loops in
        /// RetrieveResponse and CopyRamToEeprom.
        /// </summary>
        private int[] m_Frequencies = new int[] { 
            0, 0x7d, 250, 0x177, 500, 0x271, 750, 0x36b, 0x3e8, 0x465, 0x4e2, 0x55f, 0x5dc, 0x659, 0x6d6, 0x753, 
            0x7d0, 0x84d, 0x8ca, 0x947, 0x9c4, 0xa41, 0xabe, 0xb3b, 0xbb8, 0xc35, 0xcb2, 0xd2f, 0xdac, 0xe29, 0xea6, 0xf23, 
            0xfa0, 0x101d, 0x109a, 0x1117, 0x1194, 0x1211, 0x128e, 0x130b, 0x1388, 0x1405, 0x1482, 0x14ff, 0x157c, 0x15f9, 0x1676, 0x16f3, 
            0x1770, 0x17ed, 0x186a, 0x18e7, 0x1964, 0x19e1, 0x1a5e, 0x1adb, 0x1b58, 0x1bd5, 0x1c52, 0x1ccf, 0x1d4c, 0x1dc9, 0x1e46, 0x1ec3
         };
        private const int m_ResponseLength = 0x40;

        public RealEarMeasurementImpl(InstrumentHandle instrumentHandle, IFirmwareProtocol firmwareProtocol, Zenrovio.Hia.Engineering.Firmware.Interfaces.IFirmwareData firmwareDefinition)
        {
            this.m_InstrumentHandle = instrumentHandle;
            this.m_FirmwareProtocol = firmwareProtocol;
            this.m_FirmwareDefinition = firmwareDefinition;
        }

        /// <summary>
        /// Copies three parameters from ARE_XDATA to NVE in the local model, then writes all of NVE
        /// to the instrument in one call. Here and below, m_FirmwareProtocol must also implement
        /// IRemoteableFirmwareProtocol, or the cast throws InvalidCastException.
        /// </summary>
        public virtual void CopyMeasurementData()
        {
            this.CopyRamToEeprom(ParamIdentifier.ARE_PARAM_FIELD_4592);
            this.CopyRamToEeprom(ParamIdentifier.ARE_PARAM_FIELD_4593);
            this.CopyRamToEeprom(ParamIdentifier.ARE_PARAM_FIELD_4594);
            ((IRemoteableFirmwareProtocol) this.m_FirmwareProtocol).Write(this.m_InstrumentHandle, this.m_FirmwareDefinition, MemoryTypeID.MEMORY_TYPE_ID_NVE, true, true, false);
        }

        /// <summary>
        /// Copies elements 0..63 of the parameter from ARE_XDATA to NVE by index, in the local
        /// model only. It sends nothing, so the caller must write NVE afterwards, as
        /// CopyMeasurementData does.
        /// </summary>
        protected void CopyRamToEeprom(ParamIdentifier paramIdentifier)
        {
            this.m_FirmwareDefinition.GetParameterCollection(MemoryTypeID.MEMORY_TYPE_ID_ARE_XDATA);
            this.m_FirmwareDefinition.GetParameterCollection(MemoryTypeID.MEMORY_TYPE_ID_NVE);
            for (int i = 0; i < 0x40; i++)
            {
                double paramValue = this.m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.MEMORY_TYPE_ID_ARE_XDATA, paramIdentifier, i);
                this.m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.MEMORY_TYPE_ID_NVE, paramIdentifier, i, paramValue);
            }
        }

        /// <summary>
        /// Stops the DSP, writes each range of the loaded object file, then restarts the DSP. For
        /// every range, it finds the memory block for the range's type, stores the words locally
        /// and writes just that address span to the instrument.
        /// </summary>
        public virtual void DownloadModule()
        {
            this.m_FirmwareProtocol.StopDSP();
            foreach (ObjectFileRange range in this.m_CfxObjectFile.RangeCollection)
            {
                IMemoryBlockData data = this.m_FirmwareDefinition.MemoryBlockCollection.CreateOrFind(range.MemoryTypeID);
                // Converts an absolute instrument address into an offset within the block,
                // assuming StartAddress is at or above the block base; a range at 0x1200 in a
                // block based at 0x1000 goes to offset 0x200.
                uint address = range.StartAddress - data.MemoryBlockSpecification.BaseInstrumentAddress;
                MemoryRange memoryDimension = new MemoryRange();
                memoryDimension.MemoryTypeID = range.Range.MemoryTypeID;
                // The span sent uses LengthInWords, independent of how many words Data holds.
                memoryDimension.Length = range.Range.Length;
                memoryDimension.StartAddress = address;
                foreach (ulong value in range.Data)
                {
                    data.Data(address++, value);
                }
                ((IRemoteableFirmwareProtocol) this.m_FirmwareProtocol).Write(this.m_InstrumentHandle, this.m_FirmwareDefinition, memoryDimension, true);
            }
            // Reached only after every range is written; an exception in the loop skips it and
            // leaves the DSP stopped.
            this.m_FirmwareProtocol.StartDSP();
        }

        /// <summary>
        /// Passes empty input-level, compression-ratio and knee-point lists, so the result is
        /// whatever AREStimulusGenerator produces with no entries.
        /// </summary>
        public double[] GenerateStimulus()
        {
            SortedList<int, double> inputLevels = new SortedList<int, double>();
            SortedList<int, double> compressionRatios = new SortedList<int, double>();
            SortedList<int, double> kneePoints = new SortedList<int, double>();
            return new AREStimulusGenerator(inputLevels, compressionRatios, kneePoints).GenerateStimulus();
        }

        /// <summary>
        /// Appends the REM firmware definition from the config entry when m_FirmwareDefinition is
        /// not a FirmwareDefinition, or when the ARE_YMODULE block lookup returns null; otherwise
        /// nothing changes.
        /// </summary>
        public virtual void LoadFirmwareDefinitionExtension()
        {
            Zenrovio.Hia.Engineering.Firmware.FirmwareDefinition firmwareDefinition = this.m_FirmwareDefinition as Zenrovio.Hia.Engineering.Firmware.FirmwareDefinition;
            if ((firmwareDefinition == null) || (firmwareDefinition.MemoryBlockCollection.CreateOrFind(MemoryTypeID.MEMORY_TYPE_ID_ARE_YMODULE) == null))
            {
                FirmwareDataBuilder.AppendToFirmwareDefinition(this.m_FirmwareDefinition, this.m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.REMFirmwareDefinition, null);
            }
        }

        /// <summary>
        /// Resolves the config's REM firmware entry to a file, then builds and loads a new object
        /// file into m_CfxObjectFile, replacing any earlier one.
        /// </summary>
        public virtual void ReadCfxObjectFile()
        {
            string fwDefFile = FirmwareConfigLoader.GetFWDefFile(this.m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.REMFirmware);
            this.m_CfxObjectFile = new CFXObjectFile(fwDefFile);
            this.m_CfxObjectFile.Load();
        }

        /// <summary>
        /// Refreshes the local model from the instrument for ARE_YMODULE, ARE_XDATA and ARE_YDATA,
        /// in that order.
        /// </summary>
        public virtual void ReadExtensionParameters()
        {
            ((IRemoteableFirmwareProtocol) this.m_FirmwareProtocol).Read(this.m_InstrumentHandle, this.m_FirmwareDefinition, MemoryTypeID.MEMORY_TYPE_ID_ARE_YMODULE, true);
            ((IRemoteableFirmwareProtocol) this.m_FirmwareProtocol).Read(this.m_InstrumentHandle, this.m_FirmwareDefinition, MemoryTypeID.MEMORY_TYPE_ID_ARE_XDATA, true);
            ((IRemoteableFirmwareProtocol) this.m_FirmwareProtocol).Read(this.m_InstrumentHandle, this.m_FirmwareDefinition, MemoryTypeID.MEMORY_TYPE_ID_ARE_YDATA, true);
        }

        private void ReadResults(MemoryTypeID memoryTypeID)
        {
            ((IRemoteableFirmwareProtocol) this.m_FirmwareProtocol).Read(this.m_InstrumentHandle, this.m_FirmwareDefinition, memoryTypeID, true);
        }

        /// <summary>
        /// Reads NVE from the instrument into the local model, so that RetrieveResponse with NVE
        /// returns the stored values.
        /// </summary>
        public virtual void ReadResultsEEPROM()
        {
            this.ReadResults(MemoryTypeID.MEMORY_TYPE_ID_NVE);
        }

        /// <summary>
        /// Same as ReadResultsEEPROM, but for ARE_XDATA, the memory CopyRamToEeprom copies from.
        /// </summary>
        public virtual void ReadResultsRAM()
        {
            this.ReadResults(MemoryTypeID.MEMORY_TYPE_ID_ARE_XDATA);
        }

        /// <summary>
        /// Reads elements 0..63 of one parameter from the local model without contacting the
        /// instrument, so the values reflect the last Read of that memory type.
        /// </summary>
        public double[] RetrieveResponse(MemoryTypeID memoryTypeID, ParamIdentifier paramIdentifier)
        {
            this.m_FirmwareDefinition.GetParameterCollection(memoryTypeID);
            List<double> response = new List<double>();
            for (int i = 0; i < 0x40; i++)
            {
                response.Add(this.m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeID, paramIdentifier, i));
            }
            return response.ToArray();
        }

        public virtual void RefreshInstrument()
        {
        }

        /// <summary>
        /// Sets ten ARE_YDATA parameters at index 0 in the local model, then writes all of
        /// ARE_YDATA to the instrument. Booleans become 1.0 or 0.0, waitTime passes through
        /// unchanged, and ARE_PARAM_FIELD_4589 is always set to 1.0.
        /// </summary>
        public virtual void SetControlParams(bool remEnable, bool mpoEnable, bool softEnable, double softLevel, bool mediumEnable, double mediumLevel, bool loudEnable, double loudLevel, double waitTime)
        {
            this.m_FirmwareDefinition.GetParameterCollection(MemoryTypeID.MEMORY_TYPE_ID_ARE_YDATA);
            this.m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.MEMORY_TYPE_ID_ARE_YDATA, ParamIdentifier.ARE_PARAM_FIELD_4660, 0, remEnable ? 1.0 : 0.0);
            this.m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.MEMORY_TYPE_ID_ARE_YDATA, ParamIdentifier.ARE_PARAM_FIELD_4575, 0, mpoEnable ? 1.0 : 0.0);
            this.m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.MEMORY_TYPE_ID_ARE_YDATA, ParamIdentifier.ARE_PARAM_FIELD_4576, 0, softEnable ? 1.0 : 0.0);
            // A level of exactly 0.0 is sent as -0.001 and any other value as given: softLevel 0
            // becomes -0.001 while 65 stays 65. The medium and loud levels follow the same rule.
            this.m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.MEMORY_TYPE_ID_ARE_YDATA, ParamIdentifier.ARE_PARAM_FIELD_4580, 0, (softLevel == 0.0) ? -0.001 : softLevel);
            this.m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.MEMORY_TYPE_ID_ARE_YDATA, ParamIdentifier.ARE_PARAM_FIELD_4577, 0, mediumEnable ? 1.0 : 0.0);
            this.m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.MEMORY_TYPE_ID_ARE_YDATA, ParamIdentifier.ARE_PARAM_FIELD_4581, 0, (mediumLevel == 0.0) ? -0.001 : mediumLevel);
            this.m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.MEMORY_TYPE_ID_ARE_YDATA, ParamIdentifier.ARE_PARAM_FIELD_4578, 0, loudEnable ? 1.0 : 0.0);
            this.m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.MEMORY_TYPE_ID_ARE_YDATA, ParamIdentifier.ARE_PARAM_FIELD_4582, 0, (loudLevel == 0.0) ? -0.001 : loudLevel);
            this.m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.MEMORY_TYPE_ID_ARE_YDATA, ParamIdentifier.ARE_PARAM_FIELD_4579, 0, waitTime);
            this.m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.MEMORY_TYPE_ID_ARE_YDATA, ParamIdentifier.ARE_PARAM_FIELD_4589, 0, 1.0);
            ((IRemoteableFirmwareProtocol) this.m_FirmwareProtocol).Write(this.m_InstrumentHandle, this.m_FirmwareDefinition, MemoryTypeID.MEMORY_TYPE_ID_ARE_YDATA, false, true, false);
        }

        public abstract void SetStimulus();

        /// <summary>
        /// Runs the sub-program at the entry point of the loaded object file, so ReadCfxObjectFile
        /// must have run first.
        /// </summary>
        public virtual void StartMeasurement()
        {
            this.m_FirmwareProtocol.ExecuteSubProgram(this.m_CfxObjectFile.SubProgramEntryPoint);
        }

        /// <summary>
        /// Asks the instrument's firmware commands to abort FBC initialization; the DSP is not
        /// touched here.
        /// </summary>
        public virtual void Stop()
        {
            this.m_FirmwareProtocol.GetFirmwareCommands(this.m_InstrumentHandle).AbortFBCInitialization();
        }

        /// <summary>
        /// Checks instrument support for real ear measurement first, throwing
        /// REMInputInvalidException if it is missing. It then throws REMFirmConfigInvalidException
        /// if the config lacks a REM firmware or REM stimulus entry. Both exceptions carry the
        /// programmer channel.
        /// </summary>
        public virtual void ValidateInput()
        {
            if (!this.m_FirmwareProtocol.GetMeasurementsFirmware(this.m_InstrumentHandle).IsMeasurementSupported(FirmwareMeasurement.RealEarMeasurement))
            {
                throw new REMInputInvalidException("Invalid instrument specified for IREMOrchestrator.Run", this.m_InstrumentHandle.ProgrammerChannel);
            }
            if ((this.m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.REMFirmware == null) || (this.m_FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.REMStimulus == null))
            {
                throw new REMFirmConfigInvalidException("Invalid firmware configuration information for IREMOrchestrator.Run", this.m_InstrumentHandle.ProgrammerChannel);
            }
        }

        /// <summary>
        /// Sleeps once, then makes a single read of ARE_YDATA with no retry, throwing
        /// REMFailedException unless ARE_PARAM_FIELD_4574 at index 0 is exactly 1.0. delayTime is
        /// in milliseconds as Thread.Sleep takes it; -1 waits forever and any other negative value
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public virtual void WaitForMeasureComplete(int delayTime)
        {
            Thread.Sleep(delayTime);
            ((IRemoteableFirmwareProtocol) this.m_FirmwareProtocol).Read(this.m_InstrumentHandle, this.m_FirmwareDefinition, MemoryTypeID.MEMORY_TYPE_ID_ARE_YDATA, true);
            if (this.m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.MEMORY_TYPE_ID_ARE_YDATA, ParamIdentifier.ARE_PARAM_FIELD_4574, 0) != 1.0)
            {
                throw new REMFailedException("Timeout waiting for real ear measurement to complete.");
            }
        }

        /// <summary>
        /// Returns the field's array itself, not a copy, so a caller's writes change the values
        /// this instance sees.
        /// </summary>
        public int[] Frequencies
        {
            get
            {
                return this.m_Frequencies;
            }
        }
    }
}
