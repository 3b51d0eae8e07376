using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using log4net;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.IO;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
	public abstract class FirmwareProtocolBase : IFirmwareProtocol, IRemoteableFirmwareProtocol
	{
		#region Private Members

		protected IProgrammer m_Programmer = null;
		protected IProtocolDriver m_ProtocolDriver = null;
        protected int m_ProtocolIdentifier = 0;
        #endregion

        /// <summary>
        /// Resolved lazily from the programmer's active driver on first access and cached for the
        /// object's life, so one protocol object stays bound to the driver that was active at first
        /// use.
        /// </summary>
        protected IProtocolDriver ProtocolDriver
		{
			get
			{
				if (m_ProtocolDriver != null)
					return m_ProtocolDriver;
				else
				{
					// this is a late-binding, might be null if multiple instruments are being
					// accessed through the same protocol object not correctly created per each
					// instrument handle.
					m_ProtocolDriver = Programmer.GetActiveProtocolDriver();
				}
				// Throws rather than return null, so every caller can use the driver without a
				// null check.
				if (m_ProtocolDriver == null)
					throw new ProtocolDriverHandleException("FirmwareProtocolBase: ProtocolDriver is null!");
				return m_ProtocolDriver;
			}
		}
		protected InstrumentHandle InstrumentHandle { get; set; }
        public virtual int ProtocolIdentifier
        {
            get { return m_ProtocolIdentifier; }
            set { m_ProtocolIdentifier = value; }
        }

        public virtual void SetProgrammer(IProgrammer programmer)
        {
            this.m_Programmer = programmer;
        }

        public virtual MemoryTypeID GetIdentificationMemoryBlockId()
        {
            return MemoryTypeID.EEPROM;
        }

        public virtual bool IsValidCommand(InstrumentCommand commandType)
        {
            return false;
        }

        /// <summary>
        /// Throws until SetProgrammer has been called with a non-null programmer; the factory calls
        /// it for programmer-bound creation.
        /// </summary>
        protected IProgrammer Programmer
        {
            get
            {
                if (m_Programmer != null)
                    return m_Programmer;
                else
                    throw new ProgrammerHandleException("FirmwareProtocolBase: Programmer is null!");
            }
        }

        // Read Progress event
        // Validation case#1		Required be read operation to support pass safe read progress messages

        // this is the read progress event
        // subscribers will be notified of the count of words that have been read
        public event EventHandler<ReadProgressEventArgs> ReadProgress;

        // firing the read progress event
        protected void FireReadProgressEvent(ReadProgressEventArgs args)
        {
            // Copy-free null check; subscribers see the args object passed in, with no rate
            // limiting.
            if (ReadProgress != null)
            {
                ReadProgress(this, args);
            }
        }

        // Sizing protocol constants - need to be overridden by the derived classes
        protected virtual uint MaxBufferLengthInBytes
        {
            get { return 0; }
        }

        protected virtual uint MaxBufferLengthInWords
        {
            get { return 0; }
        }

        protected virtual uint MaxHeaderLengthInBytes
        {
            get { return 0; }
        }

        protected virtual uint MaxHeaderLengthInWords
        {
            get { return 0; }
        }

        protected virtual uint MaxMessageLengthInBytes
        {
            get { return 0; }
        }

        protected virtual uint MaxMessageLengthInWords
        {
            get { return 0; }
        }

        /// <summary>
        /// Base verify methods report failure (false) rather than throw, so an unsupported verify
        /// looks like a failed verify.
        /// </summary>
        public virtual bool VerifyMemoryRangeChecksum(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryRange range, bool throwOnChecksumFailure = true)
        {
            return false;
        }

        public virtual bool VerifyMemoryChecksum(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryTypeID memoryTypeID, byte[] bufferBytes, int countWordsToIgnoreAtEnd = 0)
        {
            return false;
        }

        /// <summary>
        /// Unlike the verify methods, checksum calculation throws when not overridden.
        /// </summary>
        public virtual int CalcMemoryBlockChecksum(IMemoryBlockData memBlock, MemoryRange memRange)
        {
            throw new NotSupportedException();
        }

        public virtual void DisableWirelessCommunication()
        {
        }

        public virtual void EnableAutoExecute()
        {
        }

        public virtual bool VerifyEEPROMisBootable(IFirmwareData fwDef, uint bootloaderAddr)
        {
            return false;
        }

        public virtual bool VerifyEEPROMisBootable(IFirmwareData fwDef, uint command, out uint verifyStatus)
        {
            verifyStatus = 0;
            return false;
        }

        public virtual bool VerifyEEPROMisBootable(IFirmwareData fwDef, uint bootloaderAddr, uint pagedCodeAddr, out uint verifyStatus)
        {
            verifyStatus = 0;
            return false;
        }

        public virtual bool VerifyMemoryBlockChecksum(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryTypeID memtype, bool throwOnChecksumFailure = true)
        {
            return false;
        }

        /// <summary>
        /// This overload is a no-op in the base; derived protocols must override it for range
        /// writes to reach the instrument.
        /// </summary>
        public virtual void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryRange[] memoryRanges, bool verify, bool forceWrite)
        {
        }

        protected abstract bool WaitForNotBusy();
        public abstract InstrumentHandle Identify(ulong programmerChannel);
        public abstract IFirmwareCommands GetFirmwareCommands(InstrumentHandle instrumentHandle);
        public abstract IFirmwareMeasurements GetMeasurementsFirmware(InstrumentHandle instrumentHandle);
        public abstract bool GetStatus(ulong programmerChannel, InstrumentStatus statusType);
        public abstract bool GetLastStatus(InstrumentStatus statusType);

        /// <summary>
        /// Gets all of the memory blocks that exist on the instrument. This call will
        /// cross reference the Firmware Configuration files for the Memory Blocks defined in
        /// the meta-data files vs. those defined in the hardware programmer... this might be 
        /// different than the call Read(FirmwareDefinition definition, bool verify)
        /// depending on how the firmware vendor has configured their XML files.
        /// </summary>
        /// <param name="instrumentHandle">Device to read</param>
        /// <param name="firmwareDef">Object used to store the device data, and definition.</param>
        /// <param name="WithVerify">Reserved for future.</param>
        /// <returns>A FirmwareDefinition object that is also the same as the IFirmwareData Object passed in.</returns>
        public abstract void Read(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, bool WithVerify);
        public abstract void Read(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, string memtype, bool WithVerify);
        public abstract void Read(InstrumentHandle instrumentHandle, MemoryBlockCollection memoryBlocks, string memtype, bool WithVerify);
        public abstract void ApplyData(InstrumentHandle instrumentHandle, IMemoryBlockData memoryBlockData, PhysicalMemoryBlockCollectionNew liveMemoryBlocks, byte [] data);

        /// <summary>
        /// Writes all of the memory blocks that exist on the instrument. This call will
        /// cross reference the Firmware Configuration files for the Memory Blocks defined in
        /// the meta-data files vs. those defined in the hardware programmer... this might be 
        /// different than the call Read(FirmwareDefinition definition, string memtype, bool verify)
        /// depending on how the firmware vendor has configured their XML files.
        /// </summary>
        /// <param name="instrumentHandle">Contains the instrument data and access data.</param>
        /// <param name="firmwareDef">Data definition of memory and data related to the current
        /// state of the instrument</param>
        /// <param name="commit">For future</param>
        /// <param name="verify">Verify all that written.</param>
        public abstract void Write(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, bool commit, bool verify);
        public abstract void Write(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, string memtype, bool commit, bool verify);
        public abstract void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, MemoryTypeID memtype,Dictionary<string, string> ramEepromMap, bool commit, bool verify, bool forceWrite);
        public abstract void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, string memtype, Dictionary<string, string> ramEepromMap, bool commit, bool verify, bool forceWrite);
        public abstract void StartDSP();
        public abstract void StopDSP();
        public abstract bool VerifyEEPROMisBootable(IFirmwareData fwDef);
        public abstract void ExecuteSubProgram(uint subProgramEntryPoint);
        public abstract void ExecuteSubProgramWithoutResponse(uint subProgramEntryPoint);

        public abstract IFBCInitializationOrchestrator GetFBCInitializationFirmware();

        public abstract IREMOrchestrator GetREMOrchestrator();

        public abstract void Read(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryTypeID memtype, bool WithVerify);
        public abstract void Read(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryRange memRange, bool WithVerify);
        public abstract void Read(InstrumentHandle instrumentHandle, IMemoryReadTransaction readTransaction, bool WithVerify);
        public abstract void Read(InstrumentHandle instrumentHandle, IMemoryBlockData memBlockData, IPhysicalMemoryBlockCollection liveInstrumentMemoryBanks, bool WithVerify);
        public abstract void Read(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memoryBlocks, MemoryTypeID memtype, bool WithVerify);
        public abstract void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryTypeID memtype, bool commit, bool verify, bool forceWrite = false);
        public abstract void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryRange memRange, bool verify);
        public abstract void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, IPhysicalMemoryBlockCollection liveMemoryBanks, MemoryTypeID memtype, IMemoryBlockMap ramEepromMap, bool commit, bool verify, bool forceWrite);

        /// <summary>
        /// Linear scan of GetValidCommands; with the base's empty list every command is
        /// unsupported.
        /// </summary>
        public virtual bool IsCommandSupported(FirmwareCommand command)
		{
			bool retVal = false;

			FirmwareCommand[] validCommands = this.GetValidCommands();
			foreach (FirmwareCommand validCommand in validCommands)
			{
				if (validCommand == command)
				{
					retVal = true;
					break;	// from foreach
				}
			}
			return retVal;
		}

		protected virtual FirmwareCommand[] GetValidCommands()
		{
			return new FirmwareCommand[]
				{
					
				};
		}


		/// <summary>
		/// Same pattern as IsCommandSupported; the base supports no status flags.
		/// </summary>
		public virtual bool IsStatusSupported(FirmwareStatusFlag status)
		{
			bool retVal = false;

			FirmwareStatusFlag[] validStatusFlags = GetValidStatusFlags();
			foreach (FirmwareStatusFlag validStatusFlag in validStatusFlags)
			{
				if (validStatusFlag == status)
				{
					retVal = true;
					break;	// from foreach
				}
			}

			return retVal;
		}


		protected virtual FirmwareStatusFlag[] GetValidStatusFlags()
		{
			return new FirmwareStatusFlag[]
				{};
		}


		public virtual void RefreshActive()
		{
			/*
			 * virtual method
			 * */
		}


		public virtual void ActivatePreset(int memory)
		{
			/*
			 * virtual method
			 * */
		}


        public virtual void AbortFBCInitialization()
		{
			/*
			 * virtual method
			 * */
		}

		public virtual bool IsSineGeneratorEnabled()
		{
			return false;
		}

		public virtual void EnableSineGenerator(bool turnOn)
		{
			/*
			 * virtual method
			 * */
		}

		public virtual void TriggerPulsedSineGenerator()
		{
			/*
			 * virtual method
			 * */
		}


		public virtual void TriggerBurstToneSequence(ToneSequenceType type, int? sequenceArgument = null)
		{
			/*
			 * virtual method
			 * */
		}


		public virtual void EnableNoiseGenerator(bool turnOn)
		{
			/*
			 * virtual method
			 * */
		}

		public virtual void SetVolumeControlGain(double gainLevel)
		{
			/*
			 * virtual method
			 * */
		}

        public virtual void EnableAdaptiveFeatures(bool enable)
        {
        }

        public bool Optimize { get; set; }

		public virtual void MuteOutput(bool muteOn)
		{
			/*
			 * virtual method
			 * */
		}

		public virtual bool ReadStatusFlag(FirmwareStatusFlag status)
		{
			return false;
		}

        public virtual bool ReadLastStatusFlag(FirmwareStatusFlag status)
        {
            return false;
        }

        public virtual void RebootInstrument()
		{
			/*
			 * virtual method
			 * */
		}


		public virtual void RebootInstrumentAndWaitForNotBusy(string newDeviceAddressAfterReboot = null, bool needsSecurity = true)
		{
			/*
			 * virtual method
			 * */
		}


		public virtual void ReInitializeInstrument()
		{
			/*
			 * virtual method
			 * */
		}


		public virtual void ReInitializeInstrumentAndWaitForNotBusy(string newDeviceAddressAfterReboot = null, bool needsSecurity = true)
		{
			/*
			 * virtual method
			 * */
		}

        public virtual void RestoreFittingSettings()
        {
            /*
             * virtual method
             * */
        }
        public virtual void SaveFittingSettings()
        {
            /*
             * virtual method
             * */
        }
        public virtual void CallSubProgram(uint programAddress)
		{
			/*
			 * virtual method
			 * */
		}

        public virtual void EnableDataLog(bool bTurnOn)
		{
			/*
			 * virtual method
			 * */
		}


		public virtual void ResetDataLog()
		{
			/*
			 * virtual method
			 * */
		}

        public virtual void ResetFBCInitialization()
		{
			/*
			 * virtual method
			 * */
		}


        public virtual void BurnRAMBlock(MemoryTypeID memoryType)
		{
			/*
			 * virtual method
			 * */
		}


        public virtual void ReadEEPROMBlock(MemoryTypeID memoryType)
		{
			/*
			 * virtual method
			 * */
		}

        public virtual void InitializeFeedbackCanceller()
        {
            //virtual method
        }
		
		public virtual void EnableUserInterface(bool bEnable)
		{
			// virtual method...
		}


		public virtual void WaitForNotBusy(TimeSpan waitTime, TimeSpan pollingInterval)
		{
			/*
			 * virtual method
			 * */
		}


		/// <summary>
		/// Zero duration means callers do not wait after issuing a command unless a derived class
		/// says otherwise.
		/// </summary>
		public virtual TimeSpan CommandExecutionDuration(FirmwareCommand command)
		{
			// virtual method.. return 0
			return new TimeSpan(0, 0, 0, 0, 0);
		}

        public virtual IToneGeneratorCommandData ToneGeneratorCommandFactory()
		{
			// virtual method..
			return null;
		}

        public virtual void StartToneSequence(IToneGeneratorCommandData commandData)
		{
			/*
			 * virtual method
			 * */
		}

        public virtual void StopToneSequence()
        {
            /*
			 * virtual method
			 * */
        }

        public virtual void InitializeSelfDiagnostics()
        {
        }
        public virtual void TestSelfDiagnostics()
        {
        }

		 /// <summary>
        /// Triggers the Tone from the tone generator in the instrument firmware.
        /// Overriden in Child class
        /// Developed as part of FeaL ticket #11795
        /// </summary>
        /// <param name="type"></param>
        public virtual void PlayEventIndicatorDemo(ToneSequenceType type)
        {
        }

		/// <summary>
		/// Defaults to true even though the measurement getters below return null, so callers must
		/// still null-check results.
		/// </summary>
		public virtual bool IsMeasurementSupported(FirmwareMeasurement measurement)
		{
			return true;
		}


		public virtual IMeasurementData GetBroadbandInputPower()
		{
			// virtual
			return null;
		}


		public virtual IMeasurementData GetChannelLevels()
		{
			// virtual
			return null;
		}

        public virtual IMeasurementData GetChannelNoiseManagementGains()
        {
            // virtual
            return null;
        }

		public virtual IMeasurementData GetDynamicDirectionalMode()
		{
			// virtual
			return null;
		}


		public virtual IMeasurementData GetExpansionActiveFlags()
		{
			// virtual
			return null;
		}


		public virtual IMeasurementData GetEnvironmentDetectFlags()
		{
			// virtual
			return null;
		}


		public virtual IMeasurementData GetInputSpectrum()
		{
			// virtual
			return null;
		}


		public virtual IMeasurementData GetGainVector()
		{
			// virtual
			return null;
		}


		public virtual IMeasurementData GetVCGain()
		{
			// virtual
			return null;
		}


		public virtual IMeasurementData GetOutputLevels()
		{
			// virtual
			return null;
		}

        public virtual void ToggleRealTimeData(bool turnOn)
        {
            //virtual
        }

        /// <summary>
        /// Returns an empty array, not null, when unsupported.
        /// </summary>
        public virtual double[] GetDigitalRealTimeData()
        {
            // virtual
            return new double[0];
        }

		public virtual IMeasurementData GetWirelessStats()
        {
            // virtual
            return null;
        }

		public virtual void EnableWireless(bool enable)
		{
            /*
             * virtual
             * */
		}

        public virtual bool IsWirelessActive()
        {
            // virtual
            return false;
        }

		#region Range Machine helpers

		/// <summary>
		/// Integer division drops partial bytes: 12-bit words give 12/8 = 1 byte per word, so 10
		/// words report 10 bytes.
		/// </summary>
		protected static int GetRangeLengthInBytes(uint lengthInWords, int bitsPerWord)
		{
			int retVal = (int)(lengthInWords * (bitsPerWord / 8));
			return retVal;
		}


		/// <summary>Evaluates MemoryBlocks that members of ESExpressFamily, but currently overriden
		/// with an excepiton byte range, to determine best write stategy to write them. </summary>
		protected virtual WriteStrategy EvaluateWriteStrategy(IMemoryBlockData memDef, IPhysicalMemoryBlockCollection liveMemoryBanks)
		{
            // Used when there is at most one modified range or modified words are at least half
            // the buffer.
            WriteStrategy retVal = WriteStrategy.SmallestRange;	// default to smallest range to retain prior behavour in accidental situations
			if (memDef != null)
			{
				// Modified ranges are measured in words, as are the buffer length and addresses
				// below.
				List<MemoryRange> modList = liveMemoryBanks.FindModifiedRanges(memDef);
                int designWordSizeOfCurrMemoryBlockInWords = memDef.MemoryBlockSpecification.BufferLengthInWords;

				int total = 0;
				// Sentinel start; addresses of 65000 or more never lower the minimum.
				int minStartWordAddr = 65000;
				int maxEndWordAddr = 0;

				// evaluate the sum of the words and min/max start/end addresses for all of the
				// contiguous mod series for this range
				foreach(MemoryRange range in modList)
				{
					total += (int) range.Length;
				
					if (range.StartAddress < minStartWordAddr)
						minStartWordAddr = (int) range.StartAddress;

					// Inclusive end address: start 10, length 4 gives end 13.
					int currEndAddr = (int) (range.StartAddress + range.Length) - 1;
					if (currEndAddr > maxEndWordAddr)
						maxEndWordAddr = currEndAddr;
				}

				// Span from the first modified word to the last. It is computed but not used in
				// the strategy decision.
				int minMaxRangeSize = maxEndWordAddr - minStartWordAddr + 1;

                // Validation case #287		Strategy ss changed to Contiguous Range if total modified words is less than 50% of all 
                //buffer words and there is more than one modified range to inspect
                if (total < (designWordSizeOfCurrMemoryBlockInWords / 2) && modList.Count > 1)
				{
					// total words is less than 50% of all Buffer words ... is it more or less efficient that
					// doing each transactino individually?
					// packet is 32 words per packet of data, and a 5-word overhead (SpecifyAddress, required mask, length, check, CONFIRM)
					// per block... if the number of blocks * 5 + total <= total * 2
					// i.e. the overhead of sending the addresses and lengths individually is less than just sending the
					// total range
					// otherwise we should send ALL modified ranges.

					int specificWriteOverhead = modList.Count * 5 + total;
					// Example: 3 ranges totalling 20 words give overhead 3*5+20 = 35 against 40,
					// so AllModifiedRanges is chosen; 5 ranges totalling 10 give 35 against 20, so
					// SpecificLocations is chosen.
					int allWords = total * 2; // * 2 because we send all of the words in the range, not just the modified words
					if (specificWriteOverhead > allWords)
					{
						retVal = WriteStrategy.SpecificLocations;
					}
					else
					{	// send all modified words
						retVal = WriteStrategy.AllModifiedRanges;
					}
				}
			}else
			{
                // liveMemoryBanks is not null-checked; only memDef is.
                throw new MemoryBlockDefinitionNullException("memDef reference is null in EvaluateWriteStrategy.");
			}
			return retVal;
		}
		#endregion

        protected static string GetMemoryBlockDataForLogging(IMemoryBlockData targetBlock)
        {
            // Copies the whole block into a byte array and renders each byte as two uppercase hex
            // digits, comma-separated, e.g. "0A,FF".
            byte[] blockBytes = new byte[((IByteBuffer)targetBlock).Length];
            targetBlock.GetDataRange(0, ref blockBytes, 0, blockBytes.Length);
            return GetByteArrayDataForLogging(blockBytes);
        }

        protected static string GetByteArrayDataForLogging(byte[] data)
        {
            return string.Join(",", data.Select(b => string.Format(CultureInfo.InvariantCulture, "{0:X2}", b)).ToArray());
        }

        /// <summary>
        /// Downloads the verify module to the instrument, runs it and returns the status word it leaves in XRAM.
        /// </summary>
        protected virtual int DownloadAndExecuteVerifyModule(ILog log, InstrumentHandle instrumentHandle, IFirmwareData fwDef)
        {
            if (log.IsDebugEnabled)
                log.Debug("DownloadVerifyModule - ENTER");

            // Requires a verify firmware entry in the firmware configuration; the base throws when
            // none is configured.
            if (fwDef.FirmwareSpecification.FirmwareConfigFileEntry.VerifyFirmware == null)
                throw new ArgumentNullException("Verify EEPROM not supported");

            RCoreObjectFile verifyModule = new RCoreObjectFile(FirmwareConfigLoader.GetFWDefFile(fwDef.FirmwareSpecification.FirmwareConfigFileEntry.VerifyFirmware));
            log.Debug("DownloadVerifyModule - FileName = " + verifyModule.FilePath);
            verifyModule.Load();

            if (log.IsInfoEnabled)
                log.Info("DownloadVerifyModule - Stop the DSP");
            // The DSP is stopped before module code is written into instrument memory and is not
            // restarted here; the module runs via ExecuteSubProgram.
            StopDSP();

            if (log.IsDebugEnabled)
                log.Debug("DownloadVerifyModule - Download the code");

            foreach (RCoreObjectRange objectRange in verifyModule.RangeCollection)
            {
                // Each object range is staged word by word into the matching memory block, then
                // written with verify before moving to the next range.
                IMemoryBlockData memBlock = fwDef.MemoryBlockCollection.CreateOrFind(objectRange.MemoryTypeID);
                uint address = objectRange.StartAddress;

                if (log.IsInfoEnabled)
                    log.Info("DownloadVerifyModule - Download Address -> " + objectRange.StartAddress + " Length -> " + objectRange.LengthInWords);

                for (int wordIndex = 0; wordIndex < objectRange.LengthInWords; wordIndex++)
                {
                    memBlock.Data(address, (ulong)objectRange.Data[wordIndex]);
                    address++;
                }
                Write(instrumentHandle, fwDef, objectRange.Range, true);
            }

            if (log.IsInfoEnabled)
                log.Info("DownloadVerifyModule - Succeeded.");

            // Execution must finish (WaitForNotBusy) before the result word is read back, or a
            // stale value could be read.
            ExecuteSubProgram(verifyModule.SubProgramEntryPoint);
            WaitForNotBusy();

            // the verify module leaves its result in a single XRAM word
            MemoryRange resultRange = new MemoryRange();
            resultRange.StartAddress = 21;
            resultRange.Length = 1;
            resultRange.MemoryTypeName = "XRAM";
            // Reads one XRAM word at address 21 without verify; its raw value is returned as the
            // status.
            Read(instrumentHandle, fwDef, resultRange, false);

            int result = (int)fwDef.MemoryBlockCollection.CreateOrFind(MemoryTypeID.XRAM).Data(resultRange.StartAddress);
            return result;
        }

        public virtual void EnterBLEPairingMode(int duration)
        {
        }

        public virtual void StartResistiveID()
        {
        }

        /// <summary>
        /// Function to read the digital Receiver ID over the progr ammer line.
        /// Return null if not applicable.
        /// </summary>
        /// <returns></returns>
        public virtual byte[] GetReceiverData(bool ignoreReadyCheck)
        {
            return null;
        }

        /// <summary>
        /// Return 2 if it is resistive receiver
        /// Return 3 if it is digital receiver
        /// </summary>
        /// <returns></returns>
        public virtual int GetReceiverIDType()
        {
            return 0;
        }

        public virtual Version GetFirmwareVersion()
        {
            /*
             * virtual method
             * */
            return null;
        }

        public virtual void PowerOff()
        {
            // Base throws; only protocols that override this support power-off.
            throw new NotSupportedException("This is supported with Oslo firmware and newer protocols only");
        }
    }
}
