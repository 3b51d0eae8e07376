using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Engineering.Firmware.Data;


namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
	public class FirmwareProgrammer
	{

        static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(FirmwareProgrammer));

		/// <summary>
		/// private member to hold the hardware programmer instance.
		/// </summary>
		/// <remarks>This is never null.</remarks>
		IProgrammer m_Programmer;

        /// <summary>
        /// private member to hold the storage for the firmware protocols
        /// </summary>
        /// <remarks>this is never null</remarks>
        FirmwareProtocolDictionary m_FirmwareProtocols;


        public FirmwareProtocolDictionary FirmwareProtocols
        {
            get { return m_FirmwareProtocols; }
        }
	      
		/// <summary>
		/// Gets the hardware programmer instance
		/// </summary>
		/// <remarks>This publicly exposed instance is never null</remarks>
		/// <seealso cref="HardwareProgrammer.IProgrammer"/>
		public IProgrammer Programmer
		{
			get
			{
				return m_Programmer;
			}
		}


        bool m_Enable_EEPROM_Update;

        /// <summary>
        /// Property provided to set and get if the EEPROM is to be updated.
        /// </summary>
        /// <remarks>This is consumed when write memory is performed.  It causes a binary comparision
        /// to determine if the frequency scale was modified prior to storing the EEPROM image.  If
        /// the frequency scales do not match, the current memory block is loaded into the memory image
        /// after which the EEPROM block we be copied to the alternate memory block.
        /// </remarks>
        public bool EnableEEPROMUpdates
        {
            get { return m_Enable_EEPROM_Update; }
            set { m_Enable_EEPROM_Update = value; }
        }


        protected int _InstrumentAddress = 64;
        protected int _SURFAddress = 69;


		public FirmwareProgrammer(IProgrammer programmer)
		{
			m_Programmer = programmer;
            m_FirmwareProtocols = new FirmwareProtocolDictionary();
            m_Enable_EEPROM_Update = false;
		}



        /// <summary>
        /// Perform an instrument discovery.
        /// </summary>
        /// <remarks>
        /// Once instrument discovery has been performed InstrumentHandles are generated
        /// for each device found.  These <see cref="InstrumentHandle"/> object can be used
        /// to perform specific communications with each physical device.
        /// 
        /// Get the list of active programmer channels, programmer.
        /// Detect the instruments one by one until nothing is found, creates a new instrument handle
        /// each time a instrument is detected.
        /// </remarks>
        /// <returns>A list of instruments, in the form of InstrumentHandles.  If not instruments are found,
        /// an empty list is returned.</returns>
        /// <seealso cref="InstrumentHandle"/>
        [Obsolete("Use the overload that takes int? appId. This is necessary to support wireless Tesla devices.", true)]
        public InstrumentHandles Detect()
        {
            throw new NotImplementedException("Use the overload that takes int? appId. This is necessary to support wireless Tesla devices.");
        }

        /// <summary>
		/// Perform an instrument discovery.
		/// </summary>
		/// <remarks>
		/// Once instrument discovery has been performed InstrumentHandles are generated
		/// for each device found.  These <see cref="InstrumentHandle"/> object can be used
		/// to perform specific communications with each physical device.
		/// 
		/// Get the list of active programmer channels, programmer.
		/// Detect the instruments one by one until nothing is found, creates a new instrument handle
		/// each time a instrument is detected.
		/// </remarks>
		/// <returns>A list of instruments, in the form of InstrumentHandles.  If not instruments are found,
		/// an empty list is returned.</returns>
		/// <seealso cref="InstrumentHandle"/>
		public InstrumentHandles Detect(int? appId)
		{
			ulong[] activeChannels = m_Programmer.GetActiveChannels();
			InstrumentHandles ret = new InstrumentHandles();
			foreach (ulong channel in activeChannels)
			{
				InstrumentHandle instrumentHandle;
				try
				{
					instrumentHandle = this.Detect(channel, appId);


				}
				catch(EngineeringException ex)
				{
				    // Only a Piccolo protocol error is skipped here, leaving that channel out of
				    // the result; any other engineering error stops detection on all the channels
				    // that remain.
				    if (ex.AdditionalInformation["ProtocolError"] == ProtocolError.PiccoloProtocol.ToString())
				    {   // This is a piccolo device. 
				        instrumentHandle = null;
				    }
				    else {
				        instrumentHandle = null;
				        throw;
				    }
				}
                catch (Exception)
                {
                    instrumentHandle = null;
                    throw;
                }
				if (instrumentHandle != null)
				{
					ret.Add(instrumentHandle);
				}
			}

			// Final check should remove dictionary items when not present.
			InstrumentHandle[] fwArray = new InstrumentHandle[m_FirmwareProtocols.Keys.Count];
			m_FirmwareProtocols.Keys.CopyTo(fwArray, 0);
			foreach (InstrumentHandle checkkey in fwArray)
			{
				// Handles that were not found on this pass are dropped, so the dictionary only
				// holds instruments that are connected now.
				if (ret.Contains(checkkey) == false)
				{
					m_FirmwareProtocols.Remove(checkkey);
				}
			}
			return ret;
		}

		/// <summary>
		/// Perform an instrument discovery based on the provided identification programmerChannel number.
		/// </summary>
		/// <param name="programmerChannel">a valid programmer channel</param>
		/// <returns>When successful this function returns an <see cref="InstrumentHandle"/> which can be used to 
		/// perform specific communications with the physical device.  When unsucessful, this function return null.</returns>
		/// <seealso cref="IProgrammer.Identify"/>
		/// <seealso cref="InstrumentHandle"/>
		/// <seealso cref="IProgrammer.GetActiveChannels"/>
		/// <seealso cref="FirmwareProtocolFactory.Create"/>
		/// <seealso cref="IFirmwareProtocol.Identify"/>
		public InstrumentHandle Detect(ulong programmerChannel, int? appId, out HybridIdNotFoundException engException)
		{
            engException = null;
            IProtocolDriver protocolDriver;
			IFirmwareProtocol firmwareProtocol = null;
			int actualAppId = 0;
			InstrumentHandle detectedInstrument = null;

			protocolDriver = m_Programmer.GetActiveProtocolDriver();
			// The protocol driver must be pointed at the instrument address before Identify,
			// because the identification request is sent to the device at that address.
			protocolDriver.SetDeviceAddress(_InstrumentAddress);

		    // A supplied appId skips the identification round trip to the device entirely.
		    actualAppId = appId ?? protocolDriver.Identify(programmerChannel);
		    // A Piccolo device is reported only through the out exception with a null return; it
		    // is never added to FirmwareProtocols.
		    if (PiccoloApplicationIdCheck.GetIsPiccoloApplicationId(actualAppId)) {
		        HybridIdNotFoundException piccoloEngEx = new  
                    HybridIdNotFoundException("This is a Piccolo device", actualAppId);
                engException = piccoloEngEx;
                return null;
		    }
			// An appId of 0 means no device answered, so no protocol is created and the method
			// returns null.
			if(actualAppId != 0)
			{
				try
				{
					firmwareProtocol = FirmwareProtocolFactory.Create(actualAppId, this.Programmer);
						
					if(firmwareProtocol != null)
					{
						// We've determined what protocol to use
						// now lets do the identification for this instrument
                        detectedInstrument = firmwareProtocol.Identify(programmerChannel);
					}
				}
				catch(HybridIdNotFoundException engExc)
				{
                    // Setting up the return values
				    engException = engExc;

				    // The exception is logged and swallowed; the caller only sees it through
				    // engException.
				    BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(
						    1, "", engExc);
				}
                catch (Exception ex)
                {
                    // Any other failure during protocol creation or Identify is swallowed, so the
                    // caller just gets null back.
                    BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(
                        1, "", ex);
                }
			}

			if(detectedInstrument != null)
			{
				// This relies on InstrumentHandle equality. A handle that is new but sits on an
				// occupied channel replaces that channel's old entry, so there is only ever one
				// entry per channel.
				if(FirmwareProtocols.ContainsKey(detectedInstrument) == false)
				{
					InstrumentHandle[] keyarray = new InstrumentHandle[m_FirmwareProtocols.Keys.Count];
					m_FirmwareProtocols.Keys.CopyTo(keyarray, 0);
					foreach (InstrumentHandle instHandle in keyarray)
					{

						if (instHandle.ProgrammerChannel == programmerChannel)
						{
							m_FirmwareProtocols.Remove(instHandle);
							// Stopping at the first match is enough while the
							// one-entry-per-channel rule holds.
							break;
						}
					}

					// This is a new detection so set the firmware protocol for this instance and add it.
					detectedInstrument.FirmwareProtocol = firmwareProtocol;
					m_FirmwareProtocols.Add(detectedInstrument, firmwareProtocol);
				}
				else
				{
					// This is an existing instrument, just update the firmware protocol.
					detectedInstrument.FirmwareProtocol = firmwareProtocol;
					// A handle that was seen before keeps its dictionary key but gets the freshly
					// created protocol.
					m_FirmwareProtocols[detectedInstrument] = firmwareProtocol;
				}
			}

			// this will return null if no firmware protocol was found...
			return detectedInstrument;
		}

        /// <summary>
        /// Perform an instrument discovery based on the provided identification programmerChannel number.
        /// </summary>
        /// <param name="programmerChannel">a valid programmer channel</param>
        /// <returns>When successful this function returns an <see cref="InstrumentHandle"/> which can be used to 
        /// perform specific communications with the physical device.  When unsucessful, this function return null.</returns>
        /// <seealso cref="IProgrammer.Identify"/>
        /// <seealso cref="InstrumentHandle"/>
        /// <seealso cref="IProgrammer.GetActiveChannels"/>
        /// <seealso cref="FirmwareProtocolFactory.Create"/>
        /// <seealso cref="IFirmwareProtocol.Identify"/>
        public InstrumentHandle Detect(ulong programmerChannel, int? appId)
        {
            HybridIdNotFoundException ex = null;
            InstrumentHandle ret = Detect(programmerChannel, appId, out ex);
            return ret;
        }

		/// <summary>
		/// retrieve an instance of <see cref="IFirmwareCommands"/> in order to perform
		/// non-request/response communications with a physical instrument.
		/// </summary>
		/// <param name="instrumentHandle">a valid <see cref="InstrumentHandle"/> instance</param>
		public IFirmwareCommands GetFirmwareCommands(InstrumentHandle instrumentHandle)
		{
		    IFirmwareProtocol fwProtocol = null;
			IFirmwareCommands firmwareCommands = null;

			// Throws KeyNotFoundException when the handle was not registered by Detect.
			fwProtocol = FirmwareProtocols[instrumentHandle];
			firmwareCommands = fwProtocol.GetFirmwareCommands(instrumentHandle);

			return firmwareCommands;
		}


		public IFirmwareMeasurements GetFirmwareMeasurements(InstrumentHandle instrumentHandle)
		{
			return this.FirmwareProtocols[instrumentHandle].GetMeasurementsFirmware(instrumentHandle);
		}


        #region Read Overloads
        /// <summary>
        /// Read the firmware of the device with which this instrument handle is associated. This
        /// method will read all critical firmware memory blocks as identified by the provided 
        /// <see cref="FirmwareDefinition"/>
        /// </summary>
        /// <param name="instrumentHandle">A valid reference to an instrument handle</param>
        /// <param name="firmwareDef">The firmware definition to use to read our instrument</param>
        /// <remarks>
        /// This method is what this tool
        /// was design to handle.  It enables the central database model to be harmonized with the hardware.
        /// <para>
        /// This method is intended to read the entire memory image of a given aid and store it into a memory image
        /// where it can then be programmed into a different instrument.
        /// </para>
        /// Verification of memory is enabled by default via the <see cref="MemoryBlockDefinition"/> property
        /// called NeedVerifyDownloadChecksum
        /// </remarks>
        /// <seealso cref="FirmwareDefinition.GetCriticalMemoryBlocks"/>
        /// <seealso cref="IFirmwareProtocol.Read"/>
        /// <seealso cref="FirmwareDefinition"/>
        /// <seealso cref="MemoryBlockDefinition"/>
        /// <seealso cref="MemoryBlockDefinition.NeedVerifyDownloadChecksum"/>
        [Obsolete("This method not supported by new firmware objects: Critical Memory blocks no longer used", false)]
        public void Read(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef)
        {
            m_log.Info("Read - InstrumentHandle: " + instrumentHandle.ToString());

            MemoryTypeID[] memBlocks = firmwareDef.GetCriticalMemoryBlocks();

            foreach (MemoryTypeID memID in memBlocks)
            {
                m_log.Info("Read - MemoryBlock to be read: " + memID.ToString());
                this.Read(instrumentHandle, (IFirmwareData)firmwareDef, memID, true);
            }
        }

        /// <summary>
        /// Read the firmware of the device with which this instrument handle is associated. This
        /// method will read all critical firmware memory blocks as identified by the provided 
        /// <see cref="FirmwareDefinition"/>
        /// </summary>
        /// <param name="instrumentHandle">A valid reference to an instrument handle</param>
        /// <param name="firmwareDef">The firmware definition to use to read our instrument</param>
        /// <param name="withVerify">When set to true, Verify of memory is performed</param>
        /// <remarks>
        /// This method is what this tool
        /// was design to handle.  It enables the central database model to be harmonized with the hardware.
        /// <para>
        /// This method is intended to read the entire memory image of a given aid and store it into a memory image
        /// where it can then be programmed into a different instrument.
        /// </para>
        /// Verification of memory is enabled by default via the <see cref="MemoryBlockDefinition"/> property
        /// called NeedVerifyDownloadChecksum
        /// </remarks>
        /// <seealso cref="FirmwareDefinition.GetCriticalMemoryBlocks"/>
        /// <seealso cref="IFirmwareProtocol.Read"/>
        /// <seealso cref="FirmwareDefinition"/>
        /// <seealso cref="MemoryBlockDefinition"/>
        /// <seealso cref="MemoryBlockDefinition.NeedVerifyDownloadChecksum"/>
        [Obsolete("This method not supported by new firmware objects: Critical Memory blocks no longer used", false)]
        public void Read(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, bool withVerify)
        {
            m_log.Info("Read - InstrumentHandle: " + instrumentHandle.ToString());

            MemoryTypeID[] memBlocks = firmwareDef.GetCriticalMemoryBlocks();

            foreach (MemoryTypeID memID in memBlocks)
            {
                m_log.Info("Read - MemoryBlock to be read: " + memID.ToString());
                this.Read(instrumentHandle, (IFirmwareData)firmwareDef, memID, withVerify);
            }
        }

        public void Read(InstrumentHandle instrumentHandle, IFirmwareData firmwareData, MemoryTypeID memtype,
                         bool withVerify)
        {
            // A null block means this memory type does not exist in the data, and the read is
            // skipped silently instead of throwing.
            IMemoryBlockData memoryBlock = firmwareData.MemoryBlockCollection.CreateOrFind(memtype);
            if (memoryBlock == null) {
                return;
            }
            IPhysicalMemoryBlockCollection liveMemoryImage = instrumentHandle.GetLiveInstrumentMemoryBlocks(memoryBlock);
            this.FirmwareProtocols[instrumentHandle].Read(instrumentHandle, memoryBlock, liveMemoryImage, withVerify);

            // The EEPROM mirror is refreshed from the RAM block just read, but only when updates
            // are enabled and the memory type has an EEPROM partner in the specification.
            if (this.EnableEEPROMUpdates == true)
            {
                if (firmwareData.FirmwareSpecification.RamEepromSpecification.ContainsKey(memtype))
                {
                    MemoryTypeID memoryIDOfEeprom = firmwareData.FirmwareSpecification.RamEepromSpecification[memtype];
                    liveMemoryImage.Copy(firmwareData.MemoryBlockCollection, memtype, memoryIDOfEeprom);
                }
            }
            
        }

        /// <summary>
        /// Read the specified memory block from the device with which this instrument 
        /// handle is associated.
        /// </summary>
        /// <param name="instrumentHandle">A valid reference to an instrument handle</param>
        /// <param name="firmwareDef">The firmware definition to use to read our instrument</param>
        /// <param name="memtype">The memory type ID of the memory block to read.</param>
        /// <remarks>
        /// This method is what this tool
        /// was design to handle.  It enables the central database model to be harmonized with the hardware.
        /// <para>
        /// This method is intended to read the entire memory image of a given aid and store it into a memory image
        /// where it can then be programmed into a different instrument.
        /// </para>
        /// Verification of memory is enabled by default via the <see cref="MemoryBlockDefinition"/> property
        /// called NeedVerifyDownloadChecksum
        /// </remarks>
        /// <seealso cref="FirmwareDefinition.GetCriticalMemoryBlocks"/>
        /// <seealso cref="IFirmwareProtocol.Read"/>
        /// <seealso cref="FirmwareDefinition"/>
        /// <seealso cref="MemoryBlockDefinition"/>
        /// <seealso cref="MemoryBlockDefinition.NeedVerifyDownloadChecksum"/>
        public void Read(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, string memtype,
                         bool withVerify)
        {
            // The string must be a key of StringToEnumMap, otherwise the lookup throws.
            MemoryTypeID memblk = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[memtype];
            this.FirmwareProtocols[instrumentHandle].Read(instrumentHandle, firmwareDef.MemoryBlocks, memblk,withVerify);

            if (this.EnableEEPROMUpdates == true)
            {
                if (firmwareDef.RamEepromMap.ContainsKey(memtype))
                {
                    string eepromtype = firmwareDef.RamEepromMap[memtype];
                    // This copies the RAM block's data into its mapped EEPROM block so the two
                    // images match.
                    firmwareDef.MemoryBlocks.Copy(memtype, eepromtype,true);
               
                }
            }
        }

        public void Read(InstrumentHandle instrumentHandle, IMemoryReadTransaction readTransaction, bool withVerify = true)
        {
            // Read using the legacy data model
            if(readTransaction.MemoryBlocks != null)
            {
                foreach (string memType in readTransaction.BlocksRead)
                {
                    // Enum.Parse is case-sensitive here and throws for names that are not in
                    // MemoryTypeID.
                    MemoryTypeID memtype = (MemoryTypeID)System.Enum.Parse(typeof(MemoryTypeID), memType);
                    this.Read(instrumentHandle, readTransaction.MemoryBlocks, memtype, withVerify);
                }
            }
            else
            {
                // Read using the new firmware data model
                foreach (MemoryTypeID memType in readTransaction.BlocksReadByID)
                {
                    this.Read(instrumentHandle, readTransaction.MemoryBlockCollection, ((MemoryDataReadTransaction)readTransaction).LiveMemoryBlocks, memType, withVerify);
                }
            }

        }

        // Created for use with GUI needing updated memory pieces. 
        public bool PerformGeneratedRead(InstrumentHandle instrumentHandle, IMemoryReadTransaction readTransaction, Func<MemoryTypeID, byte[]> getDataFunc, bool withVerify)
        {
            Dictionary<MemoryTypeID, byte[]> memoryData = new Dictionary<MemoryTypeID, byte[]>();
            FirmwareProtocolBase FWProtocol = (FirmwareProtocolBase)this.FirmwareProtocols[instrumentHandle];
            // Only the new data model is supported; a legacy transaction returns false without
            // reading anything.
            if (readTransaction.MemoryBlocks != null)
            {
                return false;
            }

            bool retVal = DoesChecksumMatchExpectedData(instrumentHandle, readTransaction, getDataFunc, memoryData, FWProtocol, withVerify);

            // Nothing is applied unless every block that was fetched passed its checksum, so a
            // failure leaves the memory image unchanged.
            if(!retVal)
            {
                return false;
            }
            foreach (KeyValuePair<MemoryTypeID, byte[]> KVP in memoryData)
            {
                // A block for which getDataFunc returned null is neither verified nor applied.
                if (KVP.Value != null)
                {
                    IMemoryBlockData memoryBlockData = readTransaction.MemoryBlockCollection.CreateOrFind(KVP.Key);

                    this.FirmwareProtocols[instrumentHandle].ApplyData(instrumentHandle, memoryBlockData, ((MemoryDataReadTransaction)readTransaction).LiveMemoryBlocks, KVP.Value);
                }
            }

            return true;
        }

        public bool DoesChecksumMatchExpectedData(InstrumentHandle instrumentHandle, IMemoryReadTransaction readTransaction, Func<MemoryTypeID, byte[]> getDataFunc)
        {
            Dictionary<MemoryTypeID, byte[]> memoryData = new Dictionary<MemoryTypeID, byte[]>();
            FirmwareProtocolBase FWProtocol = (FirmwareProtocolBase)this.FirmwareProtocols[instrumentHandle];

            return DoesChecksumMatchExpectedData(instrumentHandle, readTransaction, getDataFunc, memoryData, FWProtocol, true);
        }

        /// <summary>
        /// Helper function for reading { DoesChecksumMatchExpectedData and PerformGeneratedRead }
        /// </summary>
        private bool DoesChecksumMatchExpectedData(InstrumentHandle instrumentHandle, IMemoryReadTransaction readTransaction, 
            Func<MemoryTypeID, byte[]> getDataFunc, Dictionary<MemoryTypeID, byte[]> memoryData, FirmwareProtocolBase FWProtocol, bool withVerify)
        {
            foreach (MemoryTypeID memType in readTransaction.BlocksReadByID)
            {
                // Add throws if BlocksReadByID lists the same memory type twice. Because the
                // dictionary is shared with the caller, the data fetched here is applied later
                // without being fetched again.
                memoryData.Add(memType, getDataFunc.Invoke(memType));
                if (memoryData[memType] != null)
                {
                    if (withVerify)
                    {
                        if (memoryData[memType] == null || !FWProtocol.VerifyMemoryChecksum(instrumentHandle,
                                readTransaction.MemoryBlockCollection, memType, memoryData[memType], 1))
                        {
                            // The first checksum mismatch ends the scan, so later blocks are not
                            // fetched into memoryData.
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        public void Read(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memoryBlocks, MemoryTypeID memtype,
                         bool withVerify)
        {
            IMemoryBlockData memoryBlock = memoryBlocks.CreateOrFind(memtype);
            this.FirmwareProtocols[instrumentHandle].Read(instrumentHandle, memoryBlock, instrumentHandle.GetLiveInstrumentMemoryBlocks(memoryBlock), withVerify); 
        }

        private void Read(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memoryBlocks, IPhysicalMemoryBlockCollection liveMemoryBlocks, MemoryTypeID memtype,
                         bool withVerify)
        {
            IMemoryBlockData memoryBlock = memoryBlocks.CreateOrFind(memtype);
            // Unlike the public overload that returns silently, this path treats a missing block
            // as an error.
            if (memoryBlock == null)
            {
                throw new EngineeringException("Unable to find memory block: "+memtype);
            }

            this.FirmwareProtocols[instrumentHandle].Read(instrumentHandle, memoryBlock, liveMemoryBlocks, withVerify);
        }


        public void Read(InstrumentHandle instrumentHandle, MemoryBlockCollection memoryBlocks, string memtype,
                         bool withVerify)
        {
            MemoryTypeID memblk = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[memtype];
            this.FirmwareProtocols[instrumentHandle].Read(instrumentHandle, memoryBlocks, memblk, withVerify);
        }
        #endregion        

		#region Writes
        /// <summary>
        /// Writes the specified <see cref="FirmwareDefinition"/> (critical blocks) to the memory space on the device specified by <see cref="InstrumentHandle"/>.
        /// </summary>
        /// <param name="instrumentHandle">valid <see cref="InstrumentHandle"/></param>
        /// <param name="firmwareDef">the firmware definition</param>
        public void Write(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef)
		{
			m_log.Debug("Write - InstrumentHandle: " + instrumentHandle.ToString());
            this.FirmwareProtocols[instrumentHandle].Write(instrumentHandle, firmwareDef, firmwareDef.GetCriticalMemoryBlocks(),true,true);
		}


        /// <summary>
        /// Writes the specified <see cref="FirmwareDefinition"/> (critical blocks) to the memory space on the device specified by <see cref="InstrumentHandle"/>.
        /// </summary>
        /// <param name="instrumentHandle">valid <see cref="InstrumentHandle"/></param>
        /// <param name="firmwareDef">the firmware definition</param>
        /// <param name="commit">
        /// "true" causes the data to be committed to non-volatile memory and verified.
        /// "false" causes the data to be written and verified.  If the IsEEPROMResourceSharingEnabled
        /// property is true and the IsModified property of the memory block is false, then no write occurs.
        /// In all cases, regardless of the state of IsModified, the verify is performed.
        /// </param>
        public void Write(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, bool commit)
        {
            m_log.Debug("Write - InstrumentHandle: " + instrumentHandle.ToString());
            this.FirmwareProtocols[instrumentHandle].Write(instrumentHandle, firmwareDef, firmwareDef.GetCriticalMemoryBlocks(), commit,true);
        }


        /// <summary>
        /// Writes the specified <see cref="MemoryTypeID"/> to the memory space on the device specified by <see cref="InstrumentHandle"/>
        /// </summary>
        /// <param name="instrumentHandle">valid <see cref="InstrumentHandle"/></param>
        /// <param name="firmwareData">the firmware data</param>
        /// <param name="memtype">of the memory block you want to write.</param>
        public void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareData, MemoryTypeID memtype,bool verify)
        {
            m_log.Debug("Write - InstrumentHandle: " + instrumentHandle.ToString());
            m_log.Debug("Write - MemoryTypeID: " + memtype.ToString());
            this.FirmwareProtocols[instrumentHandle].Write(instrumentHandle, firmwareData, memtype,true,verify,false);
        }

        /// <summary>
        /// Writes the specified <see cref="MemoryTypeID"/> to the memory space on the device specified by <see cref="InstrumentHandle"/>
        /// </summary>
        /// <param name="instrumentHandle">valid <see cref="InstrumentHandle"/></param>
        /// <param name="firmwareDef">the firmware definition</param>
        /// <param name="memtype">of the memory block you want to write.</param>
        /// <param name="commit">
        /// "true" causes the data to be committed to non-volatile memory and verified.
        /// "false" causes the data to be written and verified.  If the IsEEPROMResourceSharingEnabled
        /// property is true and the IsModified property of the memory block is false, then no write occurs.
        /// In all cases, regardless of the state of IsModified, the verify is performed.
        /// </param>
        public void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryTypeID memtype, bool commit, bool verify, bool forceWrite = false)
        {
            m_log.Debug("Write - InstrumentHandle: " + instrumentHandle.ToString());
            m_log.Debug("Write - MemoryTypeID: " + memtype.ToString());
            this.FirmwareProtocols[instrumentHandle].Write(instrumentHandle, firmwareDef, memtype, commit,verify,forceWrite);
        }

        public void Write(InstrumentHandle instrumentHandle, IMemoryWriteTransaction writeTransaction, bool verify, bool forceWrite)
        {
            // perform the write using the legacy memory definition model
            if(writeTransaction.MemoryBlocks != null)
            {
                foreach(string memType in writeTransaction.BlocksToWrite)
                {
                    MemoryTypeID memtype = (MemoryTypeID)Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeIDStrings.Instance.StringToEnumMap[memType];
                    MemoryBlockDefinition memoryBlock = writeTransaction.MemoryBlocks.Find(memType);
                    if (memoryBlock == null)
                    {
                        throw new MemoryTypeIDInvalidException(memType);
                    }

                    bool isModified = false;
                    // An unmodified RAM block is still written when a commit is requested and its
                    // EEPROM partner has changed, so that the commit carries the EEPROM change to
                    // the device.
                    if (writeTransaction.CommitRamToEeprom && writeTransaction.RamEepromMap.ContainsKey(memType))
                    {
                        string eepromType = writeTransaction.RamEepromMap[memType];
                        MemoryBlockDefinition eepromBlock = writeTransaction.MemoryBlocks.Find(eepromType);
                        if (eepromBlock != null)
                        {
                            isModified = eepromBlock.IsDataModified;
                        }
                    }

                    // Blocks that are unchanged and not forced are skipped entirely, which means
                    // no write and no verify for them.
                    if (memoryBlock.IsDataModified || isModified|| forceWrite)
                    {
                        if (this.FirmwareProtocols.ContainsKey(instrumentHandle))
                        {
                            this.FirmwareProtocols[instrumentHandle].Write(instrumentHandle, writeTransaction.MemoryBlocks, instrumentHandle.GetLiveInstrumentMemoryBlocks(memoryBlock), memtype, writeTransaction.RamEepromSpecification, writeTransaction.CommitRamToEeprom, verify, forceWrite);
                        }
                        else
                        {
                            throw new InstrumentHandleNotFoundException(instrumentHandle.ToString());
                        }
                    }
                }
            }
            else
            {
                // Perform the write using the new data models
                MemoryDataWriteTransaction dataWriteTransaction = (MemoryDataWriteTransaction)writeTransaction;
                foreach(MemoryTypeID memType in writeTransaction.BlocksToWriteByID)
                {
                    IMemoryBlockData memoryBlock = writeTransaction.MemoryBlockCollection.CreateOrFind(memType);

                    if(memoryBlock == null)
                    {
                        throw new MemoryTypeIDInvalidException(memType);
                    }

                    bool isModified = false;

                    if (writeTransaction.CommitRamToEeprom && 
                        writeTransaction.RamEepromSpecification.ContainsKey(memType))
                    {
                        MemoryTypeID eepromType = writeTransaction.RamEepromSpecification[memType];
                        IMemoryBlockData eepromBlock = writeTransaction.MemoryBlockCollection.CreateOrFind(eepromType);

                        if (eepromBlock != null)
                        {
                            isModified = dataWriteTransaction.LiveMemoryBlocks.IsDataModified(eepromBlock);
                        }
                    }

                    // For this model, the modified state is tracked by the live memory blocks, not
                    // by the block data itself.
                    if (dataWriteTransaction.LiveMemoryBlocks.IsDataModified(memoryBlock) || isModified || forceWrite)
                    {
                        if (this.FirmwareProtocols.ContainsKey(instrumentHandle))
                        {
                            this.FirmwareProtocols[instrumentHandle].Write(instrumentHandle, writeTransaction.MemoryBlockCollection, dataWriteTransaction.LiveMemoryBlocks, memType, writeTransaction.RamEepromSpecification, writeTransaction.CommitRamToEeprom, verify, forceWrite);
                        }
                        else
                        {
                            throw new InstrumentHandleNotFoundException(instrumentHandle.ToString());
                        }
                    }


                }
            }
        }

        public void Write(InstrumentHandle instrumentHandle, IDataReadWriteTransaction writeTransaction, bool verify, bool forceWrite)
        {
            if (this.FirmwareProtocols.ContainsKey(instrumentHandle))
            {
                // Only protocols that also implement IWriteDataCommands support data transactions.
                IWriteDataCommands protocol = this.FirmwareProtocols[instrumentHandle] as IWriteDataCommands;
                if (protocol == null)
                {
                    throw new ProgrammerFirmwareNotSupportedException("Programmer does not support data write transaction");
                }

                protocol.WriteData(writeTransaction, instrumentHandle.ProgrammerChannel);
            }
            else
            {
                throw new InstrumentHandleNotFoundException(instrumentHandle.ToString());
            }
        }

        public void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection,
                          MemoryTypeID memtype, Dictionary<string, string> ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
            string memtypeName = MemoryBlockDefinition.GetMemoryTypeName(memtype);
            this.Write(instrumentHandle, memCollection, memtypeName, ramEepromMap, commit, verify, forceWrite);
        }

        public void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection,
                          string memtype, Dictionary<string, string> ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
            m_log.Debug("Write - InstrumentHandle: " + instrumentHandle.ToString());
            m_log.Debug("Write - MemoryTypeID: " + memtype.ToString());
            m_log.Debug("Write - ForceWrite: " + forceWrite.ToString());

            MemoryTypeID memtypeID = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[memtype];
            // This overload uses all live memory blocks of the handle, not only those for the
            // block being written.
            this.FirmwareProtocols[instrumentHandle].Write(instrumentHandle, memCollection, instrumentHandle.GetLiveInstrumentMemoryBlocks(), memtypeID, ramEepromMap.ConvertToMemoryBlockMap(),
                commit, verify, forceWrite);
        }



		#endregion

        #region Write Flash Image
        /// <summary>
        /// Read the firmware of the device with which this instrument handle is connectedin order to perform
        /// firmware binary image commit.
        /// </summary>
        /// <param name="instrumentHandle">A valid reference to an instrument handle</param>
        /// <param name="firmwareDef">The firmware definition to use to read our instrument</param>
        /// <param name="flashMemoryBlocks">A list of memory blocks path type for each memory location within the flash image.</param>
        /// <remarks>
        /// This method will perform the following operations.
        /// <list type="number">
        /// <item>
        /// Stop the DSP.
        /// </item>
        /// <item>
        /// loop through the arrays performing the following operations on each memory block type.
        /// <list type="number">
        /// <item>
        /// Copy the flash memory block into the matching memory block of the firmware definition.
        /// </item>
        /// <item>
        /// Build the memory range and download it.
        /// </item>
        /// <item>
        /// If the EEPROM/EEPROM2 path is found, set the switch indicating that a reboot of the instrument will be necessary
        /// </item>
        /// </list>
        /// </item>
        /// <item>
        /// if the switch to do a reboot of the instrument is set, reboot the instrument.
        /// </item>
        /// </list>
        /// The Stop and Start of the DSP cannot always occur because the ability to control the DSP cannot be guaranteed.  When
        /// the firmware definition does not support the methods to control the DSP state, the default is not to stop/start the 
        /// DSP. 
        /// 
        /// It is recommended to use this method to update an instrument as it is the most efficient and fastes way to do this update.
        /// </remarks>
        /// <seealso cref="FirmwareDefinition"/>
        /// <seealso cref="IFirmwareProtocol.Read"/>
        /// <seealso cref="FirmwareDefinition"/>
        /// <seealso cref="MemoryBlockDefinition"/>
        /// <seealso cref="MemoryBlockDefinition.NeedVerifyDownloadChecksum"/>
        /// <seealso cref="IFirmwareProtocol.StopDSP"/>
        /// <seealso cref="IFirmwareProtocol.StartDSP"/>
        public void WriteFlashImage(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, MemoryBlockDefinition[] flashMemoryBlocks)
        {
          this.WriteFlashImage(instrumentHandle,firmwareDef,flashMemoryBlocks,true,true);
        }

        /// <summary>
        /// Read the firmware of the device with which this instrument handle is connectedin order to perform
        /// firmware binary image commit.
        /// </summary>
        /// <param name="instrumentHandle">A valid reference to an instrument handle</param>
        /// <param name="firmwareDef">The firmware definition to use to read our instrument</param>
        /// <param name="flashMemoryBlocks">A list of memory blocks path type for each memory location within the flash image.</param>
        /// <param name="allowInstrumentReboot">Indicates to the firmware protocol that they are allowed to reboot the instrument</param>
        /// <param name="allowDSPStop">Indicates that the instrument should stop the DSP</param>
        public void WriteFlashImage(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, MemoryBlockDefinition[] flashMemoryBlocks,bool allowInstrumentReboot, bool allowDSPStop)
        {
          this.WriteFlashImage(instrumentHandle,firmwareDef,flashMemoryBlocks,allowInstrumentReboot,allowDSPStop, true, true);
        }

        /// <summary>
        /// Read the firmware of the device with which this instrument handle is connectedin order to perform
        /// firmware binary image commit.
        /// </summary>
        /// <param name="instrumentHandle">A valid reference to an instrument handle</param>
        /// <param name="firmwareDef">The firmware definition to use to read our instrument</param>
        /// <param name="flashMemoryBlocks">A list of memory blocks path type for each memory location within the flash image.</param>
        /// <param name="allowInstrumentReboot">Indicates to the firmware protocol that they are allowed to reboot the instrument</param>
        /// <param name="allowDSPStop">Indicates that the instrument should stop the DSP</param>
        /// <param name="allowEepromVerify">Indicates that the eeprom should be verified after complete transfer of memory image</param>
        /// <param name="writeWithVerify">Indicates that the write should verify</param>
        public void WriteFlashImage(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, MemoryBlockDefinition[] flashMemoryBlocks, bool allowInstrumentReboot=true, bool allowDSPStop=true,bool allowEepromVerify=true,bool writeWithVerify=true)
        {
            HiPerfTimer timer = new HiPerfTimer();
            m_log.Debug("WriteFlashImage - Begin");

            bool eepromPresent = false;

            m_log.Debug("Write - InstrumentHandle: " + instrumentHandle.ToString());
            // The indexer throws for a handle that Detect never registered; this happens before
            // the DSP is stopped.
            IFirmwareProtocol frmwProt = this.FirmwareProtocols[instrumentHandle];
            // start by stopping the DSP
            if(allowDSPStop)
            {
              m_log.Debug("Stop DSP");
              frmwProt.StopDSP();
            }

            try
            {
                // Here we are modifying the write the image to be successful. This event is used
                // as part of the data binding process for the GUI to determine if data has changed
                // so that if the user does not save the data and exits, they are notified.
                // suspending the event prevents binding.  Once the update is complete the event must be resumed.
                firmwareDef.SuspendMemoryBlockDataChangedEvent();

                foreach (MemoryBlockDefinition flashMemBlk in flashMemoryBlocks)
                {
                    m_log.Debug("WriteFlashImage - Writing Memory Block -> " + flashMemBlk.MemoryName);

                    // make sure all bits are the same.
                    MemoryBlockDefinition firmMemBlk = firmwareDef.MemoryBlocks.Find(flashMemBlk.MemoryType);
                    // The definition block must hold the flash contents before the write, because
                    // the protocol writes from firmwareDef and not from the flash block.
                    firmMemBlk.CopyFrom(flashMemBlk);

                    if (eepromPresent == false)
                    {
                        // Only the names EEPROM and EEPROM2, in any letter case, arm the reboot;
                        // writing any other block alone ends with a DSP restart instead.
                        if (flashMemBlk.MemoryName.Equals("EEPROM", StringComparison.OrdinalIgnoreCase) || flashMemBlk.MemoryName.Equals("EEPROM2", StringComparison.OrdinalIgnoreCase))
                        {
                            eepromPresent = true;
                        }
                    }

                    MemoryRange range = new MemoryRange();
                    range.MemoryTypeName = flashMemBlk.MemoryName;
                    // The start is relative to the matching definition block, so a flash block at
                    // the same base address as the definition block writes from offset 0. For
                    // example, a flash block based at 0x1200 over a definition block based at
                    // 0x1000 gives a start of 0x200.
                    range.StartAddress = flashMemBlk.BaseInstrumentAddress - firmMemBlk.BaseInstrumentAddress;
                    // The length is counted in words, not bytes, and is taken from the flash block
                    // rather than the definition block.
                    range.Length = (uint)flashMemBlk.BufferLengthInWords;

					try
                    {
						m_log.Debug("WriteFlashImage - Starting FirmwareProtocol.Write");
                        frmwProt.Write(instrumentHandle, (IFirmwareData)firmwareDef, range, writeWithVerify);
                    }
					catch(Exception ex)
					{
						m_log.Debug("WriteFlashImage - Exception while writing Memory Block -> " + flashMemBlk.MemoryName, ex);
						// I noticed that on the first communication for 1298 writes, we get a timeout error
						// this gets the next communcation to work.  We should remove this after we find the root cause. 
						try
						{
							// The keep-alive status request is sent only to get the link talking
							// again; its own failure is ignored and the original write exception
							// is still rethrown.
							frmwProt.GetStatus(instrumentHandle.ProgrammerChannel, InstrumentStatus.IsBusyKeepAliveRequest);
							m_log.Debug("WriteFlashImage - Caught Exception but aid is still communicating!");
						}
						catch{
							// do not care about this exception.
						}
						throw;
					}
                }
            }
            finally
            {
                firmwareDef.ResumeMemoryBlockDataChangedEvent();
            }
            // completes the firmware update, beginning with the bootload and program memory    
            // This must happen last.  This is because a global eeprom update may effect the serial 
            // number of the aid, therefore the reboot cannot hapen until all memory blocks have been read.
            if((eepromPresent == true) && (allowInstrumentReboot == true))
            {
                if (allowEepromVerify)
                {
                    // This check runs only before a reboot; when it fails, nothing is rebooted and
                    // the DSP stays stopped if it was stopped above.
                    if (!frmwProt.VerifyEEPROMisBootable(firmwareDef))
                    {
                        throw new System.ApplicationException("Download caused EEPROM Corruption.\r\n Rebooting the instrument will fail!");
                    }
                }
                m_log.Debug("Rebooting the instrument");
                IFirmwareCommands fwCmds = this.GetFirmwareCommands(instrumentHandle);
                fwCmds.RebootInstrumentAndWaitForNotBusy(null,true);
            }
            // or simply start the DSP
            else if(allowDSPStop)
            {
              m_log.Debug("Start DSP");
              frmwProt.StartDSP();
            }
            m_log.Debug("WriteFlashImage - End");
        }

		#endregion



        public string GetSerialNumber()
        {
            return m_Programmer.GetSerialNumber();
        }


        public string GetFirmwareVersion()
        {
            return m_Programmer.GetFirmwareVersion();
        }


        public string GetHardwareVersion()
        {
            return m_Programmer.GetHardwareVersion();
        }


        public IWirelessProgrammer GetWirelessCommands()
        {
            return m_Programmer.GetWirelessCommands();
        }


        public IWirelessProgrammerDebug GetWirelessDebugCommands()
        {
            return m_Programmer.GetWirelessDebugCommands();
        }


        public void GetCommunicationStatistics(out UInt64 txBytes, out UInt64 rxBytes, bool resetCounts)
        {
            m_Programmer.GetCommunicationStatistics(out txBytes, out rxBytes, resetCounts);
        }
    }
}
