/*
 * Talks to a Roxo 102 instrument through a programmer channel, building on the Roxo 101 protocol
 * it derives from. Identify reads four info bytes into a firmware config, may start auto-execute
 * mode, then reads SSI capability flags. Those flags then gate which measurements are offered, how
 * tone sequences map to firmware codes and which real-time fields are decoded. Real-time data is
 * read as one 46-byte block from instrument memory and scaled into a caller-supplied double array
 * at fixed indexes. AddressValuePair packs a bank, address and data value into a four-byte word.
 */
using System;
using System.Globalization;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo
{
    /// <summary>
    /// Holds one memory write target and value; only the low bits that fit the four-byte DataStream
    /// layout reach the instrument.
    /// </summary>
    public class AddressValuePair
    {
        private ulong m_MemoryBank;
        private uint m_Address;
        private ulong m_Data;

        public AddressValuePair(ulong bank, uint address, ulong data)
        {
            m_MemoryBank = bank;
            m_Address = address;
            m_Data = data;
        }

        /// <summary>
        /// Builds a new array on each get. Byte 0 holds the low 2 bank bits in its top 2 bits and
        /// address bits 8–13 below them. Byte 1 holds the low address byte, and bytes 2–3 hold the
        /// low 16 data bits, high byte first. Higher bits are dropped. Example: bank 1, address
        /// 0x123, data 0xABCD gives 0x41, 0x23, 0xAB, 0xCD.
        /// </summary>
        public byte[] DataStream
        {
            get
            {
                byte[] dataStream = new byte[4];
                dataStream[0] = (byte)((m_MemoryBank << 6 & 0xC0) | (m_Address >> 8 & 0x3F));
                dataStream[1] = (byte)(m_Address & 0xFF);
                dataStream[2] = (byte)(m_Data >> 8 & 0xFF);
                dataStream[3] = (byte)(m_Data & 0xFF);
                return dataStream;
            }
        }

        public UInt64 MemoryBank
        {
            get { return m_MemoryBank; }
            set { m_MemoryBank = value; }
        }

        public UInt32 Address
        {
            get { return m_Address; }
            set { m_Address = value; }
        }

        public UInt64 Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }
    }

    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Roxo102FirmwareProtocol : Roxo101FirmwareProtocol
    {
        /// <summary>
        /// Created lazily by GetREMOrchestrator and cleared when real-ear measurement is not
        /// supported.
        /// </summary>
        private IREMOrchestrator m_REMOrchestrator;

        /// <summary>
        /// Creates a fresh handle and config for the channel, stores the handle as the current one,
        /// then decodes the instrument info and sets up the SSI mode.
        /// </summary>
        public override InstrumentHandle Identify(UInt64 programmerChannel)
        {
            // create instrument handle
            var instrumentHandle = new InstrumentHandle();
            instrumentHandle.Programmer = Programmer.Handle;
            instrumentHandle.ProgrammerChannel = programmerChannel;

            // create firmware config for instrument
            var config = new FirmwareConfig();
            instrumentHandle.FirmwareConfig = config;

            InstrumentHandle = instrumentHandle;

            // read instrument info
            var instrumentInfoData = ReadInstrumentInfo(programmerChannel);
            // set firmware config parameters
            config.PlatformID = instrumentInfoData[0];
            // Byte 0 is the platform ID. Byte 1 splits into a 3-bit platform version and a 5-bit
            // firmware ID. Byte 2 and the high nibble of byte 3 form a 12-bit breaking version,
            // and the low nibble of byte 3 is the compatible version. Example: bytes 0x05, 0xA3,
            // 0x12, 0x34 give version 5, firmware 3, breaking 0x123 (291) and compatible 4.
            config.PlatformVersion = (instrumentInfoData[1] & 0xE0) >> 5;
            config.FirmwareID = instrumentInfoData[1] & 0x1F;
            config.FittingBreakingVersion = (instrumentInfoData[2] << 4) + ((instrumentInfoData[3] & 0xF0) >> 4);
            config.FittingCompatibleVersion = instrumentInfoData[3] & 0x0F;


            m_log.Info("Roxo100FirmwareProtocol.Identify - programmerChannel : " + programmerChannel.ToString(CultureInfo.InvariantCulture));
            m_log.Info("Roxo100FirmwareProtocol.Identify - Platform ID       : " + config.PlatformID.ToString(CultureInfo.InvariantCulture));
            m_log.Info("Roxo100FirmwareProtocol.Identify - Platform Version  : " + config.PlatformVersion.ToString(CultureInfo.InvariantCulture));
            m_log.Info("Roxo100FirmwareProtocol.Identify - Firmware ID       : " + config.FirmwareID.ToString(CultureInfo.InvariantCulture));
            m_log.Info("Roxo100FirmwareProtocol.Identify - FW Major Version  : " + config.FittingBreakingVersion.ToString(CultureInfo.InvariantCulture));
            m_log.Info("Roxo100FirmwareProtocol.Identify - FW Minor Version  : " + config.FittingCompatibleVersion.ToString(CultureInfo.InvariantCulture));

            // Auto-execute mode is entered only when the active protocol driver reports support
            // for it. Capabilities are read in both branches.
            IProtocolDriver driver = m_Programmer.GetActiveProtocolDriver();
            bool ssiSupported = driver.IsModeSupported(SSI_Modes.SSI_AutoExecute);

            if (ssiSupported)
            {
                // The start command is sent and the auto-execute status checked before
                // capabilities are read, so the capability read runs in that mode.
                ProtocolDriver.SendCommand( (UInt16)TestModeBasicBackwardsCommand.StartHasspel);

                TestStatus(InstrumentStatus.AutoExecuteEnabled);

                // read SSI capabilities
                ReadSSICapabilites(programmerChannel);
            }
            else
            {
                // read SSI capabilities
                ReadSSICapabilites(programmerChannel);
            }
            return instrumentHandle;
        }

        /// <summary>
        /// Reads 46 bytes at 0x18A (decimal 394) into the verify image and copies them to
        /// tempArray, so tempArray[k] is image byte 394 + k. Each output group is written only when
        /// result is long enough to hold its highest index. A result of 11 elements or fewer throws
        /// before anything is written.
        /// </summary>
        protected override void ReadRealTimeData(ref double[] result)
        {
            int verifyAddress = 394;
            const int arraySize = 46; // there are 46 bytes to read starting at 0x18A
            var tempArray = new byte[arraySize];

            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            ProtocolDriver.Read(0x18A, arraySize, verifyAddress, SSIVerifyImage.Image);
            Array.Copy(SSIVerifyImage.Image, 394, tempArray, 0, arraySize);

            var ave = new double[8];
            var pairBandRMS = new double[12];
            var diginStreamBandRMS = new double[12];
            double noiseRMS = 0;

            // Make sure we have space to put the results.
            if (result.Length > 11) // don't care if we have more...
            {
                for (int i = 0; i < 12; i++)
                {
                    // Band levels are signed offsets below 256 scaled by 0.3762875. Example: a raw
                    // 200 gives (200 − 256) × 0.3762875 ≈ −21.07.
                    diginStreamBandRMS[i] = (tempArray[i] - 256) * 0.3762875;
                    pairBandRMS[i] = Math.Pow(10, diginStreamBandRMS[i] / 20);
                }

                // Image byte 416 is tempArray[22], read directly from the image with the same
                // scaling as the band levels.
                var rawNoiseRMS = SSIVerifyImage.Image[416] - 0x100;
                noiseRMS = rawNoiseRMS * 0.3762875;

                for (int i = 0; i < 8; i++)
                {
                    // AVE values use a −24 offset instead of the 256 offset. Example: a raw 64
                    // gives 64 × 0.3762875 − 24 ≈ 0.08.
                    ave[i] = tempArray[i + 12] * 0.3762875 - 24.0;
                }

                // Manually mapping the AVE RMS values to their corresponding band values,
                // since they do not correspond directly
                result[0] = diginStreamBandRMS[0]  + ave[1];
                // Bands 1–10 share AVE entries in pairs: band 1 and 2 use ave[2], band 3 and 4 use
                // ave[3], and so on. Band 0 takes ave[1] and band 11 takes ave[7], so ave[0] feeds
                // only the copy at index 33.
                result[1] = diginStreamBandRMS[1]  + ave[2];
                result[2] = diginStreamBandRMS[2]  + ave[2];
                result[3] = diginStreamBandRMS[3]  + ave[3];
                result[4] = diginStreamBandRMS[4]  + ave[3];
                result[5] = diginStreamBandRMS[5]  + ave[4];
                result[6] = diginStreamBandRMS[6]  + ave[4];
                result[7] = diginStreamBandRMS[7]  + ave[5];
                result[8] = diginStreamBandRMS[8]  + ave[5];
                result[9] = diginStreamBandRMS[9]  + ave[6];
                result[10] = diginStreamBandRMS[10] + ave[6];
                result[11] = diginStreamBandRMS[11] + ave[7];
            }
            else
            {
                throw new RealTimeDataInvalidArrayRefException("Roxo100FirmwareProtocol.SendCommand: Invalid Array Reference passed.");
            }

             //AVE band RMS
            if (result.Length > 40)
            {
                for (int i = 0; i < 8; i++)
                {
                    // Copies ave[0..7] to result[33..40], which needs at least 41 elements.
                    result[33 + i] = ave[i];
                }
            }


             //Noise RMS
            if (result.Length > 12)
            {
                result[12] = noiseRMS; //Noise
            }


            // Microphone states
            if (result.Length > 20)
            {
                // Each of the low 8 bits of byte 21 is one microphone, lowest bit first. A set bit
                // means an error and is written as 0.0, a clear bit as 1.0, into result[13..20].
                int data = tempArray[21];

                for (int i = 0; i < 8; i++)
                {
                    if ((data & 1) == 1) // canal with errors are 1
                    {
                        result[13 + i] = 0.0;
                    }
                    else
                    {
                        result[13 + i] = 1.0;
                    }
                    data >>= 1;
                }
            }

            // alert sequence count
            if (result.Length > 21)
            {
                int data = tempArray[23];
                // Scales byte 23 so that a raw 127 gives 1.0.
                result[21] = data / 127.0;
            }
            //nonreceipt, feedback and SVI
            int pecs10Tempy9Status = 0;
            if (result.Length > 24)
            {
                // The low 3 bits of byte 25 go to result[22..24], with a set bit written as 1.0.
                // Unlike the microphone bits, this polarity is not inverted. The loop shifts the
                // value right by 3, leaving bits 3 and 4 for the noisy-environment flags.
                pecs10Tempy9Status = tempArray[25];

                for (int i = 0; i < 3; i++)
                {
                    if ((pecs10Tempy9Status & 1) == 1) // canal with errors are 1
                    {
                        result[22 + i] = 1.0;
                    }
                    else
                    {
                        result[22 + i] = 0.0;
                    }
                    pecs10Tempy9Status >>= 1;
                }
            }

            // Noisy environment
            if ((CapabilityFlags & (uint)SSICapabilityFlags.SSI_Pecs10and9) != 0)
            {
                // Uses bits 3 and 4 of byte 25 from the earlier shift. If the array was 24
                // elements or fewer, the status was never loaded, but that case cannot pass this
                // length check anyway. The slots need at least 55 elements, so the 53-element
                // array from GetDigitalRealTimeData does not reach them.
                if (result.Length > 54)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        if ((pecs10Tempy9Status & 1) == 1) // canal with errors are 1
                        {
                            result[53 + i] = 1.0;
                        }
                        else
                        {
                            result[53 + i] = 0.0;
                        }
                        pecs10Tempy9Status >>= 1;
                    }
                }
            }

            if (result.Length > 32)
            {
                // CONTROLLER MIC 
                for (int i = 0; i < 8; i++)
                {
                    // Bytes 26–33 go to result[25..32] as offsets below 0xFF times 0.375. Example:
                    // a raw 255 gives 0 and a raw 0 gives −95.625.
                    result[25 + i] = ((tempArray[i + 26] & 0xFF) - 0xFF) * 0.375;
                }
            }

            if (result.Length > 52)
            {
                for (int i = 0; i < 12; i++)
                {
                    // Bytes 34–45, the last 12 of the block, go to result[41..52] with the same
                    // scaling as the controller microphone values.
                    double value = ((tempArray[i + 34] & 0xFF) - 0xFF) * 0.375;
                    result[41 + i] = value;
                }
            }
        }

        protected override void ReadSSICapabilites(UInt64 programmerChannel)
        {
            // The base read must run first because it sets m_CapabilityFlags, which is tested
            // next. The measurement is added at most once, even when Identify runs again.
            base.ReadSSICapabilites(programmerChannel);
            if ((m_CapabilityFlags & (uint)SSICapabilityFlags.SSI_IsRem) != 0)
            {
                if (ValidMeasurements.Contains(FirmwareMeasurement.RealEarMeasurement) == false)
                {
                    ValidMeasurements.Add(FirmwareMeasurement.RealEarMeasurement);
                }
            }
        }

        public override double[] GetDigitalRealTimeData()
        {
            // Indexes 0–52 are filled when the matching data is present. The noisy-environment
            // slots at 53–54 are outside this array.
            var result = new double[53];
            SendCommand(PecsFirmwareCommand.GetRealTimeData, ref result);
            return result;
        }

        public override IREMOrchestrator GetREMOrchestrator()
        {
	        // Keeps one orchestrator while real-ear measurement is supported. When it stops being
	        // supported, the field is cleared, so a later supported call creates a new
	        // orchestrator.
	        if (IsMeasurementSupported(FirmwareMeasurement.RealEarMeasurement))
	        {
		        if (m_REMOrchestrator == null)
		        {
			        m_REMOrchestrator = new Roxo200REMOrchestrator();
		        }
	        }
	        else
	        {
		        m_REMOrchestrator = null;
	        }
            return m_REMOrchestrator;
        }

        protected override int GetRoxoToneType(ToneSequenceType type)
        {
            // Any type without a case below, and any frequency tone on a 9-tone device, returns
            // its own enum value. The fixed cases and the frequency tones without the 9-tone flag
            // return firmware codes instead.
            var returnValue = (int) type;
            switch (type)
            {
                case ToneSequenceType.TONE_SEQUENCE_INTERACTION:
                case ToneSequenceType.TONE_SEQUENCE_TEMPY_INTERACTION:
                    returnValue = 12;
                    break;

                case ToneSequenceType.TONE_SEQUENCE_BROADBAND:
                    returnValue = 8;
                    break;

                case ToneSequenceType.TONE_SEQUENCE_NARROWBAND:
                    returnValue = 9;
                    break;

                case ToneSequenceType.TONE_SEQUENCE_SILENCE:
                    returnValue = 10;
                    break;

                case ToneSequenceType.TONE_SEQUENCE_CONTROLLER_MIC_TRIGGER:
                    returnValue = 11;
                    break;

                // these tone cases are only mapped when the 9-tone capability is absent
                case ToneSequenceType.TONE_SEQUENCE_130HZ:
                    // Without the 9-tone capability, each frequency tone maps to a code from 0 to
                    // 11. With the capability, the enum value is kept.
                    if ((CapabilityFlags & (uint) SSICapabilityFlags.SSI_Is9Tone) == 0)
                    {
                        returnValue = 0;
                    }
                    break;

                case ToneSequenceType.TONE_SEQUENCE_1KHZ_BELOW:
                    if ((CapabilityFlags & (uint) SSICapabilityFlags.SSI_Is9Tone) == 0)
                    {
                        returnValue = 1;
                    }
                    break;

                case ToneSequenceType.TONE_SEQUENCE_1KHZ_NOMINAL:
                    if ((CapabilityFlags & (uint) SSICapabilityFlags.SSI_Is9Tone) == 0)
                    {
                        returnValue = 2;
                    }
                    break;

                case ToneSequenceType.TONE_SEQUENCE_1KHZ_ABOVE:
                    if ((CapabilityFlags & (uint) SSICapabilityFlags.SSI_Is9Tone) == 0)
                    {
                        returnValue = 3;
                    }
                    break;

                case ToneSequenceType.TONE_SEQUENCE_3KHZ_BELOW:
                    if ((CapabilityFlags & (uint) SSICapabilityFlags.SSI_Is9Tone) == 0)
                    {
                        returnValue = 4;
                    }
                    break;

                case ToneSequenceType.TONE_SEQUENCE_3KHZ_NOMINAL:
                    if ((CapabilityFlags & (uint) SSICapabilityFlags.SSI_Is9Tone) == 0)
                    {
                        returnValue = 6;
                    }
                    break;

                case ToneSequenceType.TONE_SEQUENCE_3KHZ_ABOVE:
                    if ((CapabilityFlags & (uint) SSICapabilityFlags.SSI_Is9Tone) == 0)
                    {
                        returnValue = 7;
                    }
                    break;

                case ToneSequenceType.TONE_SEQUENCE_4KHZ_BELOW:
                    if ((CapabilityFlags & (uint) SSICapabilityFlags.SSI_Is9Tone) == 0)
                    {
                        returnValue = 8;
                    }
                    break;

                case ToneSequenceType.TONE_SEQUENCE_4KHZ_NOMINAL:
                    if ((CapabilityFlags & (uint) SSICapabilityFlags.SSI_Is9Tone) == 0)
                    {
                        returnValue = 9;
                    }
                    break;

                case ToneSequenceType.TONE_SEQUENCE_4KHZ_ABOVE:
                    if ((CapabilityFlags & (uint) SSICapabilityFlags.SSI_Is9Tone) == 0)
                    {
                        returnValue = 10;
                    }
                    break;

                case ToneSequenceType.TONE_SEQUENCE_8KHZ_NOMINAL:
                    if ((CapabilityFlags & (uint) SSICapabilityFlags.SSI_Is9Tone) == 0)
                    {
                        returnValue = 11;
                    }
                    break;

                case ToneSequenceType.TONE_SEQUENCE_M24dB_NARROWBAND:
                    // These cases return the enum's own value, the same result the default path
                    // gives.
                    returnValue = (int) ToneSequenceType.TONE_SEQUENCE_M24dB_NARROWBAND;
                    break;

                case ToneSequenceType.TONE_SEQUENCE_M12dB_NARROWBAND:
                    returnValue = (int) ToneSequenceType.TONE_SEQUENCE_M12dB_NARROWBAND;
                    break;

                case ToneSequenceType.TONE_SEQUENCE_0dB_NARROWBAND:
                    returnValue = (int) ToneSequenceType.TONE_SEQUENCE_0dB_NARROWBAND;
                    break;

                case ToneSequenceType.TONE_SEQUENCE_M12dB_BROADBAND_51_DEG:
                    returnValue = (int) ToneSequenceType.TONE_SEQUENCE_M12dB_BROADBAND_51_DEG;
                    break;

                case ToneSequenceType.TONE_SEQUENCE_TEMPY_ALERT:
                    returnValue = (int)ToneSequenceType.TONE_SEQUENCE_TEMPY_ALERT;
                    break;
                default:
                    break;
            }
            return returnValue;
        }
    }
}
