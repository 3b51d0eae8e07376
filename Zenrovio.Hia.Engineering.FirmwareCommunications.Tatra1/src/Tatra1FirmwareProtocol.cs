using log4net;
using Zenrovio.Framework;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;
using Zenrovio.Hia.Engineering.IO;
using Zenrovio.Hia.HardwareProgrammer;
using System;
using System.Globalization;
using System.Reflection;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra1
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Tatra1FirmwareProtocol : TatraFirmwareProtocolBase<Tatra1SSIControl, Tatra1REMOrchestrator, Tatra1ToneGenCommandData>
    {
        /// <summary>
        /// Defines the command that completes initialization of the FBC after commit.
        /// </summary>
        protected override int AbortFBCInitializationCommand { get { return 0x42; } } // Commit Abort

        /// <summary>
        /// Defines the command that will enable verify mode in the ambric DSP.
        /// </summary>
        protected override int SSIEnableAutoExecuteCommand { get { return 0x40; } } // SSI Enable Verify Mode

        /// <summary>
        /// Defines the command that will have the DSP verify CRC during a read from the instrument.
        /// </summary>
        protected override int ReadSetupWithCRCCommand { get { return 0x51; } }

        /// <summary>
        /// Defines the command that will have the DSP perform a CRC on the instrument during a write to the instrument.
        /// </summary>
        protected override int WriteWithCRCCommand { get { return 0x52; } }


        /// <summary>
        /// Allocates buffers for the Control Image and the Verify Image.
        /// </summary>
        protected override void AllocateSSIBuffers()
        {
            // Both images are 522 bytes, so the read window of 396 + 60 = 456 bytes fits in
            // either.
            SSIControlImage = new Tatra1SSIControl(522);
            SSIVerifyImage = new Tatra1SSIControl(522);
        }

        /// <summary>
        /// Handle any pre-update status instrument specific work here.
        /// </summary>
        protected override void PreUpdateStatus()
        {
            // Route the SSI command to the DSP
            ProtocolDriver.SetDeviceAddress(0x40);  // Set Device Address for DSP
            // Must follow the address change so that the command is routed to the DSP.
            SendSSICommand(4);  // Enable to verify Auto Increment
        }

        /// <summary>
        /// Reads Real Time Sensor data from instrument.
        /// </summary>
        protected override void ReadRealTimeData(ref double[] result)
        {
            byte[] byteResults = new byte[60];
            double[] poTuber = new double[16], edaTuber = new double[16], edaGain = new double[16], ntuber = new double[16], ptuber = new double[16];
            double overWriteBit, compThreshold, dcOffset;

            try
            {
                Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
                // Reads 0x3C (60) bytes at 0x18C (396) into the verify image at the same offset,
                // which is why the copy below starts at 396.
                ProtocolDriver.Read(0x18C, 0x003C, 0x018C, SSIVerifyImage.Image);
                Array.Copy(SSIVerifyImage.Image, 396, byteResults, 0, 0x003C);
            }
            catch (Exception)
            {
                throw;
            }

            int i = 0;
            // Each pass consumes three bytes (gain, positive, negative) because j is advanced
            // twice in the body and once by the loop, so 48 bytes give 16 channels; channel 2, for
            // example, uses bytes 6, 7 and 8.
            for (int j = 0; j < 48; j++)
            {
                edaGain[i] = UnpackEDAGain(byteResults[j]);
                j++;
                // The positive value is shifted down by a fixed 24.0824 before it is stored and
                // before it is summed into edaTuber.
                poTuber[i] = UnpackPositiveTuber(byteResults[j]) - 24.0824;
                j++;
                ntuber[i] = UnpackNegativeTuber(byteResults[j]);
                edaTuber[i] = ntuber[i] + poTuber[i];
                i++;
            }
            overWriteBit = Convert.ToDouble((byteResults[0x30] & 0x07));
            int k = 0;
            // Walks byte 0x32 and then byte 0x31, least significant bit first, giving 16 flags;
            // bit 0 of byte 0x32 lands in ptuber[0] and bit 0 of byte 0x31 in ptuber[8].
            for (int j = 0x32; j > 0x30; j--)
            {
                byte workByte = byteResults[j];
                for (int x = 0; x < 8; x++)
                {
                    byte bitTest = (byte)(workByte & 0x01);
                    // dcOffset only serves as a scratch value here; line 111 overwrites it with
                    // the real offset.
                    dcOffset = (bitTest == 0) ? 0.0 : 1.0;
                    workByte = (byte)(workByte >> 1);
                    ptuber[k] = dcOffset;
                    k++;
                }
            }
            // Dividing by 256 maps the raw byte 0..255 onto 0 up to just under 1; a raw 128 gives
            // 0.5.
            compThreshold = Convert.ToDouble(byteResults[0x0035]) / 256;
            dcOffset = UnpackNegativeTuber(byteResults[0x0034]);

            // This check runs after the device read, so a short array still costs a read; 83 is
            // required because the highest index written is 82 (67 + 15).
            if (result.Length < 83)
            {
                throw new RealTimeDataInvalidArrayRefException("Tatra1FirmwareProtocol.ReadRealTimeData: Invalid Array Reference passed.");
            }

            // Output layout: 0-15 eda sum, 16 DC offset, 17-32 bit flags, 33 threshold, 34
            // overwrite bits, 35-50 gain, 51-66 positive, 67-82 negative.
            for (i = 0; i < 16; i++)
            {
                result[0 + i] = edaTuber[i];
                result[17 + i] = ptuber[i];
                result[35 + i] = edaGain[i];
                result[51 + i] = poTuber[i];
                result[67 + i] = ntuber[i];

            }
            result[16] = dcOffset;
            result[33] = compThreshold;
            result[34] = overWriteBit;
        }

        protected override int RealTimeArrayLength
        {
            get
            {
                return 90;
            }
        }

        protected override void SetReadMemoryRangeVerificationMode(bool verifyRequested, IMemoryBlockData targetBlock)
        {
            SetVerificationMode(verifyRequested);
        }

        /// <summary>
        /// Overridden to provide a Tatra1 enabled speedport specific command for wait for not busy
        /// </summary>
        protected override int SpeedPortProgrammerWaitForNotBusySleepTime { get { return 30; } }

        /// <summary>
        /// Defines the command to Stop Custom Tone Sequence
        /// </summary>
        protected override int StopCustomToneSequenceSSICommand { get { return 0x43; } } // Stop Custom Tone Sequence


        /// <summary>
        /// This instrument type does not support the WaitForCRCResults method on the instrument programmer.  So override it to wait for not busy.
        /// </summary>
        protected override void WaitForInstrumentChecksumCompletion()
        {
            WaitForNotBusy();
        }

        protected override void WaitForReadCommandToComplete()
        {
            //Virtual instrument requires extra processing
            if (AutoExecuteEnabled && MessageCRCWrite)
            {
                // With auto execute and CRC writes both active, the wait happens only while the
                // last status still shows auto execute in progress.
                if (CheckLastStatus(InstrumentStatus.AutoExecuteEnabled))
                {
                    WaitForNotBusy();
                }
            }
            else
            {
                WaitForNotBusy();
            }
        }

        /// <summary>
        /// Verify EEPROM function
        /// </summary>
        /// <param name="fwdef">Firmware abstraction type</param>
        /// <returns>Returns results of s Verify EEPROM check</returns>
        public override bool VerifyEEPROMisBootable(IFirmwareData fwdef)
        {
            uint results;

            // Passes zero for both addresses and discards the raw result.
            return (VerifyEEPROMisBootable(fwdef, 0, 0, out results));
        }

        /// <summary>
        /// Verify EEPROM function
        /// </summary>
        /// <param name="fwdef">Firmware abstraction type</param>
        /// <returns>Returns results of s Verify EEPROM check</returns>
        public override bool VerifyEEPROMisBootable(IFirmwareData fwdef, uint bootloaderAddr, uint pagedCodeAddr, out uint results)
        {
            if ((Programmer == null) || !Programmer.IsInstrumentConnected(InstrumentHandle.ProgrammerChannel))
            {
                throw new EngineeringException("Instrument is not connected.");
            }

            // A FirmwareData instance selects the operational definition; any other type selects
            // the bootloader definition.
            results = this.DownloadAndExecuteVerifyModule(bootloaderAddr, pagedCodeAddr, (fwdef is FirmwareDefinition)
                                                              ? FirmwareDefinitionType.FirmwareDefinition
                                                              : FirmwareDefinitionType.FirmwareData);

            // A failure is logged and then thrown, so this method never returns false.
            if (results != VMR_NO_ERROR)
            {
                Log.Debug(string.Format(CultureInfo.InvariantCulture, "VerifyEEPROMisBootable - Verify Failed. Result = {0}", results));
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "VerifyEEPROMisBootable - Verify Failed. Result = {0}", results));

                throw new EngineeringException("Verify module execution failed");
            }
            else
            {
                return true;
            }
        }

        private uint DownloadAndExecuteVerifyModule(uint bootloaderAddr, uint pagedCodeAddr, FirmwareDefinitionType firmwareDefType)
        {
            Log.Debug("DownloadVerifyModule - ENTER");

            ConsumerApplicationType consumerType = 0;
            // If the setting is absent, consumerType stays 0; an unknown name makes Enum.Parse
            // throw.
            if ((System.Configuration.ConfigurationManager.AppSettings["ConsumerAppType"]) != null)
            {
                consumerType = (ConsumerApplicationType)Enum.Parse(typeof(ConsumerApplicationType), System.Configuration.ConfigurationManager.AppSettings["ConsumerAppType"]);
            }
            IFirmwareData fwd = FirmwareDataBuilder.CreateFirmwareData(consumerType, InstrumentHandle.FirmwareConfig, firmwareDefType);

            // Without verify firmware, 0 is returned and the device is never touched.
            if (fwd.FirmwareSpecification.FirmwareConfigFileEntry.VerifyFirmware == null)
            {
                Log.Debug("Verification firmware is unavailable; 'success' result faked");
                return 0;
            }

            // For these firmware IDs, both patched parameter words and the result word sit one
            // word later in the verify program.
            int start = ((fwd.FirmwareConfig.FirmwareID == 5) || (fwd.FirmwareConfig.FirmwareID == 30) || (fwd.FirmwareConfig.FirmwareID == 6) || (fwd.FirmwareConfig.FirmwareID == 7) ? 1 : 0);

            string fileName = FirmwareConfigLoader.GetFWDefFile(fwd.FirmwareSpecification.FirmwareConfigFileEntry.VerifyFirmware);

            CFXObjectFile objFile = new CFXObjectFile(fileName);

            Log.Debug("DownloadVerifyModule - FileName = " + objFile.FilePath);

            objFile.Load();

            // Patched after Load and before the download, so the values travel with the first
            // range.
            objFile.RangeCollection[0].Data[3 + start] = bootloaderAddr; // Div Count
            objFile.RangeCollection[0].Data[4 + start] = pagedCodeAddr; // Paged Code Size

            Log.Info("DownloadVerifyModule - Stop the DSP");
            // The DSP is stopped before its program memory is overwritten with the verify module.
            StopDSP();

            Log.Debug("DownloadVerifyModule - Download the code");

            foreach (ObjectFileRange range in objFile.RangeCollection)
            {
                IMemoryBlockData alternative = fwd.MemoryBlockCollection.CreateOrFind (range.MemoryTypeID);
                // Converts the object file address into an offset within the target memory block.
                uint startAddress = range.StartAddress - alternative.MemoryBlockSpecification.BaseInstrumentAddress;
                MemoryRange rangeInformation = new MemoryRange()
                    {
                          MemoryTypeName =  range.Range.MemoryTypeName, 
                          Length = range.Range.Length, 
                          StartAddress = startAddress
                    };
                    
                if (Log.IsInfoEnabled)
                {
                    Log.Info("DownloadVerifyModule - Download Address -> " + range.StartAddress + " Length -> " + range.LengthInWords);
                }

                for (int dataIndex = 0; dataIndex < range.LengthInWords; dataIndex++)
                {
                    // Fills the local block image word by word; the Write call after the loop then
                    // sends the whole range at once.
                    alternative.Data(startAddress, range.Data[dataIndex]);
                    startAddress++;
                }

                Write(InstrumentHandle, fwd, rangeInformation, true);
            }

            Log.Info(
                "DownloadVerifyModule - Succeeded.");

            // Run the code

            ExecuteSubProgram(objFile.SubProgramEntryPoint);

            // Resync to instrument, we should not continue until the DSP subroutine finishes

            WaitForNotBusy();

            // The result word lies at the first range's start minus 4096, plus 2, plus start; a
            // range starting at 4096 with start 0 gives offset 2.
            MemoryRange range1 = new MemoryRange()
                {
                    StartAddress = (uint)(objFile.RangeCollection[0].StartAddress - 4096 + 2 + (uint)start)
                    , Length = 1
                    , MemoryTypeName = "PRAM"
                };

            // Runs only after WaitForNotBusy, so the word is read once the subprogram has
            // finished.
            Read(InstrumentHandle, fwd, range1, false);

            uint returnVal = (uint)(fwd.MemoryBlockCollection.CreateOrFind ((MemoryTypeID)200).Data(range1.StartAddress));

            return returnVal;
        }
    }
}
