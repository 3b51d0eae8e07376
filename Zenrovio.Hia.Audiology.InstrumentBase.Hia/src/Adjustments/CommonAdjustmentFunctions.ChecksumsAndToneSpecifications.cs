/*
 * Shared static helpers for hearing-instrument fitting: channel gain limits, telecoil and receiver
 * defaults, indicator tone table lookups, indicator levels and feedback cancellation sensitivity.
 * GetExpectedDeviceData rebuilds the expected OutputIndicators block from firmware parameters
 * through a voice phrase handler. GetExpectedIndicatorChecksum runs a table-driven CRC-16-CCITT
 * over that data, and the 256-entry table is built on first use. The TST lookups are parallel
 * switch tables keyed by indicator and presentation type, so a new indicator must be added to each
 * table that should accept it. Most setters cast the instrument to HIAInstrument and write
 * firmware parameters directly, returning early when a feature or environment does not apply.
 */
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Instrument;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// This class can be used for common code across generation 2.
    /// This class have all the commond methods and variable for
    /// parameter calculation, range checking and all.
    /// </summary>
    public partial class CommonAdjustmentFunctions
    {
        private static readonly string SELF_CHECK_BASELINE_PARAMETER_FILENAME = "SelfCheckBaselineValues_BTE_ThinTube.xml";

        /// <summary>
        /// Holds 32 ascending values: steps of 2 from -32 to -10, then steps of 1 up to 10, so the
        /// finer steps sit at the upper end; the zero entry is at zero-based position 21.
        /// </summary>
        public static Taper firmwareVolumeControlTaper = new Taper(new double[]
            {
                -32,
                -30,
                -28,
                -26,
                -24,
                -22,
                -20,
                -18,
                -16,
                -14,
                -12,
                -10,
                -9,
                -8,
                -7,
                -6,
                -5,
                -4,
                -3,
                -2,
                -1,
                0,
                1,
                2,
                3,
                4,
                5,
                6,
                7,
                8,
                9,
                10
            });

        /// <summary>
        /// Holds 42 values in steps of 1 from -31 to 10, with the zero entry at zero-based position
        /// 31.
        /// </summary>
        private static Taper firmwareDigitalVolumeControlTaper = new Taper(new double[] { -31, -30, -29, -28, -27, -26, -25, -24, -23,
                                                                                      -22, -21, -20, -19, -18, -17, -16, -15, -14, -13, -12, -11, -10, -9, -8, -7,
                                                                                      -6, -5, -4, -3, -2, -1, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10});
        /// <summary>
        /// Holds 51 values in steps of 1 from -40 to 10, with the zero entry at zero-based position
        /// 40.
        /// </summary>
        private static Taper expandedFirmwareDigitalVolumeControlTaper = new Taper(new double[] {-40, -39, -38, -37,-36,-35, -34, -33, -32, -31, -30, -29, -28, -27, -26, -25, -24,
                                                                                             -23, -22, -21, -20, -19, -18, -17, -16, -15, -14, -13, -12, -11, -10, -9, -8, -7, -6, -5, -4, -3, -2, -1, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10});

        /// <summary>
        /// Lazy iterator that yields the same eight block IDs on every enumeration, in the fixed
        /// order written here and not sorted by suffix, with InputMapContextual last.
        /// </summary>
        public static IEnumerable<MemoryTypeID> GetContextualUIBlocks()
        {
            yield return MemoryTypeID.OutputMapContextualTST;
            yield return MemoryTypeID.OutputMapContextualTST3;
            yield return MemoryTypeID.OutputMapContextualTST1;
            yield return MemoryTypeID.OutputMapContextual;
            yield return MemoryTypeID.OutputMapContextualTST4;
            yield return MemoryTypeID.OutputMapContextualTST2;
            yield return MemoryTypeID.OutputMapContextualTST0;
            yield return MemoryTypeID.InputMapContextual;
        }


        /// <summary>
        /// Finds the appropriate gain limit to use for a specified channel.
        /// In parallel configurations (Nested FL), the max channel gain is provided in the instrument XML.
        /// In series configurations (non-Nested FL), the limit is found using the MSG curve from the GBSeries
        /// at the frequency of the channel.
        /// </summary>
        public static double GetGainLimitForChannel(HIAChannel channel, HIAInstrument hiaInstrument, int channelIndex)
        {
            //Determine Limit Via MSG curve.
            var limit = channel.MaxChannelGain;
            // Without MSG curves the channel's own maximum gain is returned unchanged. Example: a
            // maximum of 40 and a curve value of 35 at channelIndex return 35, while a curve value
            // of 45 leaves 40.
            if (hiaInstrument.AreMSGCurvesAvailable())
            {
                // As per product spec, the gain limit used should be the MSG value at the frequency of
                // the channel in the MSG curve with the highest feedback potential.
                var msgCurve = hiaInstrument.MaxStableGainCurveHandler.FilteredMSGCurveWithHighestFeedbackPotential;
                // channelIndex is used directly as the position in the curve, so it must lie
                // within the curve's range.
                var msgLimit = msgCurve.GetByIndex(channelIndex);

                // Minimum applies to scenarios where FL is 0 or in series.
                limit = Math.Min(limit, msgLimit);
            }

            return limit;
        }

        public static void SetTelecoilParametersForMemory(HIAMemory memoryToSet)
        {
            // A missing adjustment counts as disabled, and a present one counts as enabled only at
            // a position above 0. Coil parameters are switched on if either telecoil or autocoil
            // is enabled, and off only when both are off or absent.
            var autoCoilAdjustment = memoryToSet.Adjustments["AutocoilEnabled"];
            bool isAutoCoilEnabled = autoCoilAdjustment != null &&
                ((IPositionAdjustment)autoCoilAdjustment).Position > 0;
            var coilAdjustment = memoryToSet.Adjustments["TelecoilEnabled"];
            bool isCoilEnabled = coilAdjustment != null &&
                ((IPositionAdjustment)coilAdjustment).Position > 0;
            bool isEnabled = isCoilEnabled || isAutoCoilEnabled;
            memoryToSet.TurnCoilParametersOnOrOff(isEnabled);
        }

        public static RICReceiverMatrix GetFactoryDefaultRICReceiver(IAudiologyInstrument ai)
        {
            // Default to a standard Ling receiver. Would be nice to know if dome or microtube.
            Matrix defaultRICMatrix;
            // Branches are tested top to bottom and the first match wins, so an instrument that
            // meets several conditions takes the earliest one; reordering branches changes the
            // default for such instruments.
            if (ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsVelradexProductFamily())
            {
                defaultRICMatrix = new Matrix(1, 1);
            }
            else if (ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsPelvitixMedBoneProductFamily())
            {
                // McCoy - 2 array
                defaultRICMatrix = new Matrix(116, 60);
            }
            else if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Germanium_IHP))
            {
                defaultRICMatrix = new Matrix(115, 50);
            }
            else if (HIAInstrumentBuilder.IsFlorenceFirmwareVersionOrHigher(ai) && !ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsGeckoProductFamily())
            {
                defaultRICMatrix = new Matrix(115, 50);
            }
            else
            {
                // Set this to the all-important 0.
                defaultRICMatrix = new Matrix(110, ZERO_DB_POSITION_FOR_VOLUME_CONTROL_TABLE);
            }

            // Whichever matrix is chosen, the receiver type is always ZenrovioSt.
            return new RICReceiverMatrix(defaultRICMatrix, RICReceiverTypeEnum.ZenrovioSt);
        }

        /// <summary>
        /// Returns bytes only for OutputIndicators, and only when that block exists in the firmware
        /// data. Any other memory type, a missing block, or any exception while building the data
        /// yields null.
        /// </summary>
        public static byte[] GetExpectedDeviceData(IFirmwareData firmwareData, MemoryTypeID memoryType)
        {
            try
            {
                if (memoryType == MemoryTypeID.OutputIndicators && firmwareData.MemoryBlockExists(MemoryTypeID.OutputIndicators))
                {
                    // The tone spec version, read from SignalGeneratorContextual, selects the
                    // handler instance together with the tone spec list.
                    int speechSpecVersion = (int)firmwareData.GetParamValue(MemoryTypeID.SignalGeneratorContextual, ParamIdentifier.TONE_SPEC_VERSION, GroupIndex.None);
                    // Starts from every PresentationBeepToneAdjustment value; the list is trimmed
                    // below when the extra signal generator block is absent.
                    List<PresentationBeepToneAdjustment> toneSpecList = Enum.GetValues(typeof(PresentationBeepToneAdjustment)).Cast<PresentationBeepToneAdjustment>().ToList();
                    var outputIndicators = firmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.OutputIndicators);
                    // Five symmetric tone adjustments, group indices 0 to 4, are always read from
                    // SignalGeneratorContextualUI2.
                    var symmetricAdjustments = new List<int>
                    {
                        (int)firmwareData.GetParamValue(MemoryTypeID.SignalGeneratorContextualUI2, ParamIdentifier.SYMMETRIC_TONE_ADJUSTMENT,0),
                        (int)firmwareData.GetParamValue(MemoryTypeID.SignalGeneratorContextualUI2, ParamIdentifier.SYMMETRIC_TONE_ADJUSTMENT,1),
                        (int)firmwareData.GetParamValue(MemoryTypeID.SignalGeneratorContextualUI2, ParamIdentifier.SYMMETRIC_TONE_ADJUSTMENT,2),
                        (int)firmwareData.GetParamValue(MemoryTypeID.SignalGeneratorContextualUI2, ParamIdentifier.SYMMETRIC_TONE_ADJUSTMENT,3),
                        (int)firmwareData.GetParamValue(MemoryTypeID.SignalGeneratorContextualUI2, ParamIdentifier.SYMMETRIC_TONE_ADJUSTMENT,4)
                    };
                    // Presence of SignalGeneratorContextual3 decides the layout. With it, three
                    // more symmetric adjustments (indices 5 to 7) are read, giving eight values.
                    // Without it, UniLevel is dropped from the tone spec list and only five values
                    // are passed.
                    if (firmwareData.MemoryBlockExists(MemoryTypeID.SignalGeneratorContextual3))
                    {
                        symmetricAdjustments.Add((int)firmwareData.GetParamValue(MemoryTypeID.SignalGeneratorContextualUI2, ParamIdentifier.SYMMETRIC_TONE_ADJUSTMENT, 5));
                        symmetricAdjustments.Add((int)firmwareData.GetParamValue(MemoryTypeID.SignalGeneratorContextualUI2, ParamIdentifier.SYMMETRIC_TONE_ADJUSTMENT, 6));
                        symmetricAdjustments.Add((int)firmwareData.GetParamValue(MemoryTypeID.SignalGeneratorContextualUI2, ParamIdentifier.SYMMETRIC_TONE_ADJUSTMENT, 7));
                    }
                    else
                    {
                        toneSpecList.Remove(PresentationBeepToneAdjustment.UniLevel);
                    }
                    var voicePhraseDataHandler = VoicePhraseDataHandler.GetInstance(speechSpecVersion, toneSpecList);
                    // Data is laid out from the block's base instrument address over the block's
                    // full length. A null result from the handler stays null.
                    var expectedDeviceDataValues = voicePhraseDataHandler.GetVoiceNotificationData(outputIndicators.MemoryBlockSpecification.BaseInstrumentAddress, (uint)outputIndicators.Length, symmetricAdjustments);
                    // Each value is narrowed to a byte by a plain cast.
                    var byteArray =  expectedDeviceDataValues != null ? expectedDeviceDataValues.Select(d => (byte)d).ToArray() : null;
                    return byteArray;
                }
            }
            catch (Exception)
            {
                //suppress error, no expected data is returned
            }

            // Reached for any memory type other than OutputIndicators, for a missing block, and
            // after a suppressed exception.
            return null;
        }

        public static int? GetExpectedIndicatorChecksum(IFirmwareData firmwareData)
        {
            // Returns null when OutputIndicators is absent or when building the data threw, and
            // then there is no checksum either.
            byte[] expectedDeviceDataValues = GetExpectedDeviceData(firmwareData, MemoryTypeID.OutputIndicators);
            if (expectedDeviceDataValues == null)
            {
                return null;
            }

            // calculate checksum on data chunk
            byte[] outputIndicatorLessChecksum = new byte[expectedDeviceDataValues.Length - 1];
            // The last byte of the expected data is left out, so for n bytes only the first n-1 go
            // into the checksum.
            Array.Copy(expectedDeviceDataValues, 0, outputIndicatorLessChecksum, 0, expectedDeviceDataValues.Length - 1);
            return ComputeChecksum(outputIndicatorLessChecksum);
        }

        /// <summary>
        /// CRC-16 with the CCITT polynomial 0x1021 and a default seed of 0xFFFF, fed one byte at a
        /// time through the lookup table. The ushort result is widened to int, so it lies in 0 to
        /// 65535. Empty input returns the seed, 65535.
        /// </summary>
        private static int ComputeChecksum(System.Collections.Generic.IEnumerable<byte> data, ushort seed = 0xFFFF)
        {
            return data.Aggregate(seed, (crc, c) => update_crc_ccitt(crc, c));
        }

        /// <summary>
        /// Entry i holds the CRC of byte value i shifted into the high byte; init_crcccitt_tab
        /// fills it once.
        /// </summary>
        private static readonly ushort[] crc_tabccitt = new ushort[256];

        private static ushort update_crc_ccitt(ushort crc, byte c)
        {
            ushort tableIndex;
            ushort short_c;

            // Masking with 0x00ff keeps the value in 0 to 255.
            short_c = (ushort)((ushort)0x00ff & (ushort)c);

            // The table is built by the first call that finds the init flag false, and later calls
            // reuse it.
            if (!crc_tabccitt_init)
            {
                init_crcccitt_tab();
            }
            // Mixes the top byte of the running CRC with the new data byte, so the index is always
            // 0 to 255. Example: crc 0xFFFF and byte 0x31 give index 0xFF ^ 0x31 = 0xCE.
            tableIndex = (ushort)((crc >> 8) ^ short_c);
            // The left shift and the cast back to ushort drop the old top byte. The table entry
            // then folds that byte's contribution back into the low bits.
            return (ushort)((ushort)(crc << 8) ^ crc_tabccitt[tableIndex]);
        }

        private static void init_crcccitt_tab()
        {
            int i, j;
            ushort crc, c;

            // Each of the 256 byte values is placed in the high 8 bits and run through eight
            // rounds of polynomial division.
            for (i = 0; i < 256; i++)
            {
                crc = 0;
                c = (ushort)(i << 8);

                for (j = 0; j < 8; j++)
                {
                    // When the top bit of crc XOR c is set, the shifted CRC is XORed with 0x1021.
                    // Example for i = 1: c starts at 0x0100 and reaches 0x8000 in the eighth round
                    // while crc is still 0, so crc becomes 0x1021 and table[1] is 0x1021.
                    if (((crc ^ c) & 0x8000) == 0x8000)
                    {
                        crc = (ushort)((ushort)(crc << 1) ^ 0x1021);
                    }
                    else
                    {
                        crc = (ushort)(crc << 1);
                    }
                    c = (ushort)(c << 1);
                }

                crc_tabccitt[i] = crc;
            }

            // The flag is set only after all 256 entries are written.
            crc_tabccitt_init = true;
        }

        /// <summary>
        /// This method will set the indicator level to context used based on the available instrument
        /// </summary>
        /// <param name="instrument"></param>
        /// <param name="memoryTypeID"></param>
        public static void SetCueIndicatorLevel(IAudiologyInstrument instrument, MemoryTypeID memoryTypeID)
        {
            // Instruments without GlobalIndicatorLevel are left unchanged. The cast to
            // HIAInstrument below happens only after this check.
            if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.GlobalIndicatorLevel))
            {
                return;
            }

            HIAInstrument hiaInstrument = (HIAInstrument)instrument;
            double toneLevel = instrument.IndicatorMgr.GlobalTones.DefaultLevel;
            double toneUnilevel = hiaInstrument.GetParamValue(memoryTypeID, ParamIdentifierAcoustic.TONE_2CC_UNILEVEL, 0);
            // SpeechLevel = tone default + (TONE_2CC_UNILEVEL - speech default). Example: a tone
            // default of 10, a unilevel of 6 and a speech default of 4 give an offset of 2 and a
            // SpeechLevel of 12, written at index 0 of the given block.
            double speechUnilevel = toneUnilevel - instrument.IndicatorMgr.GlobalSpeech.DefaultLevel;
            double speechLevel = toneLevel + speechUnilevel;
            hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifierAcoustic.SpeechLevel, 0, speechLevel);
        }

        /// <summary>
        /// Gets the TST channel index for the specified indicator type.
        /// </summary>
        /// <param name="indicatorType">The indicator type.</param>
        /// <param name="toneIndicatorPresentationType">Gets the presentation type of the tone indicator</param>
        /// <returns></returns>
        public static int GetToneSpecificationIndexInTST(IndicatorID indicatorType, IndicatorPresentationType toneIndicatorPresentationType)
        {
            // Each supported case assigns an index and every other path throws, so -1 is never
            // returned.
            int ttstIndex = -1;

            // Only DigitalCodedTone and PureTone have maps. The DigitalCodedTone map covers just
            // low battery and the four user button tones.
            switch (toneIndicatorPresentationType)
            {
            case IndicatorPresentationType.DigitalCodedTone:
                // Follows params defined in MemoryTypeID.InputMap
                switch (indicatorType)
                {
                    case IndicatorID.LowBattery:
                        ttstIndex = 132;
                        break;
                    case IndicatorID.UserButtonTone1:
                        ttstIndex = 57;
                        break;
                    case IndicatorID.UserButtonTone2:
                        ttstIndex = 58;
                        break;
                    case IndicatorID.UserButtonTone3:
                        ttstIndex = 59;
                        break;
                    case IndicatorID.UserButtonTone4:
                        ttstIndex = 60;
                        break;
                    default:
                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "No {0} TST channel index map exists for indicator {1}", toneIndicatorPresentationType, indicatorType));
                }
                break;
            // Several indicators share one index: all four user button tones use 124; the FED
            // threshold, ITC pack and diagnostics tones use 106; the sustain tone and speech level
            // offset threshold use 143. The indicator set here matches the pure tone set in
            // GetToneCountInTST, so index and count can be paired, for example LowBattery at 94
            // with 9 elements.
            case IndicatorPresentationType.PureTone:
                // Follows TST layout defined in SignalGeneratorContextualUI: (TONE_SPEC_PURE_TONES, TONE_SPEC_WARBLE_TONES, TONE_SPEC_RT_TONES)
                switch (indicatorType)
                {
                    case IndicatorID.LowBattery:
                        ttstIndex = 94;
                        break;
                    case IndicatorID.UserButtonTone1:
                    case IndicatorID.UserButtonTone2:
                    case IndicatorID.UserButtonTone3:
                    case IndicatorID.UserButtonTone4:
                        ttstIndex = 124;
                        break;
                    case IndicatorID.VolControlTone:
                        ttstIndex = 136;
                        break;
                    case IndicatorID.PowerOn:
                        ttstIndex = 53;
                        break;
                    case IndicatorID.BatteryShutdownTone:
                        ttstIndex = 73;
                        break;
                    case IndicatorID.WearingTone:
                        ttstIndex = 33;
                        break;
                    case IndicatorID.LockoutTone:
                        ttstIndex = 61;
                        break;
                    case IndicatorID.Misc:
                        ttstIndex = 69;
                        break;
                    case IndicatorID.ProgramEventTone0:
                        ttstIndex = 82;
                        break;
                    case IndicatorID.FEDThresholdTestTone:
                    case IndicatorID.ITCPackPowerTest:
                    case IndicatorID.DiagnosticsTone:
                        ttstIndex = 106;
                        break;
                    case IndicatorID.VolumeStepTone:
                        ttstIndex = 167;
                        break;
                    case IndicatorID.ProgramChangeTone:
                        ttstIndex = 110;
                        break;
                    case IndicatorID.MuteEnableTone:
                        ttstIndex = 40;
                        break;
                    case IndicatorID.LevelOffsetThresholdTone:
                        ttstIndex = 0;
                        break;
                    case IndicatorID.SustainTone:
                    case IndicatorID.LevelOffsetThresholdSpeech:
                        ttstIndex = 143;
                        break;
                    default:
                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "No {0} TST channel index map exists for indicator {1}", toneIndicatorPresentationType, indicatorType));
                }
                break;

            default:
                throw new NotSupportedException("TST channel index map only exists for tones.");
            }


            return ttstIndex;
        }

        /// <summary>
        /// Gets the number of TST indicator tone elements for the specified indicator type.
        /// </summary>
        /// <param name="indicatorType">The indicator type.</param>
        /// <param name="toneIndicatorPresentationType">The type of tone indicator</param>
        /// <returns></returns>
        public static int GetToneCountInTST(IndicatorID indicatorType, IndicatorPresentationType toneIndicatorPresentationType = IndicatorPresentationType.PureTone)
        {
            int toneCount = -1;

            switch (toneIndicatorPresentationType)
            {
            // The indicator is not checked for DigitalCodedTone, so any indicator returns 1 there.
            case IndicatorPresentationType.DigitalCodedTone:
                // DCCT's have no multi-channel tone definitions
                toneCount = 1;
                break;
            // Examples: LowBattery spans 9 elements, VolControlTone 4, ProgramChangeTone 2 and
            // SustainTone 12. Any pure tone indicator not listed throws.
            case IndicatorPresentationType.PureTone:
                // Re tone count need the same denominators used in FREQUENCY_REFERENCE_TABLE
                switch (indicatorType)
                {
                    case IndicatorID.LowBattery:
                        toneCount = 9;
                        break;
                    case IndicatorID.UserButtonTone1:
                    case IndicatorID.UserButtonTone2:
                    case IndicatorID.UserButtonTone3:
                    case IndicatorID.UserButtonTone4:
                        toneCount = 8;
                        break;
                    case IndicatorID.VolControlTone:
                        toneCount = 4;
                        break;
                    case IndicatorID.PowerOn:
                        toneCount = 4;
                        break;
                    case IndicatorID.BatteryShutdownTone:
                        toneCount = 9;
                        break;
                    case IndicatorID.WearingTone:
                        toneCount = 3;
                        break;
                    case IndicatorID.LockoutTone:
                        toneCount = 8;
                        break;
                    case IndicatorID.Misc:
                        toneCount = 4;
                        break;
                    case IndicatorID.ProgramEventTone0:
                        toneCount = 8;
                        break;
                    case IndicatorID.FEDThresholdTestTone:
                    case IndicatorID.ITCPackPowerTest:
                    case IndicatorID.DiagnosticsTone:
                    case IndicatorID.VolumeStepTone:
                        toneCount = 4;
                        break;
                    case IndicatorID.ProgramChangeTone:
                        toneCount = 2;
                        break;
                    case IndicatorID.MuteEnableTone:
                        toneCount = 5;
                        break;
                    case IndicatorID.LevelOffsetThresholdTone:
                        toneCount = 6;
                        break;
                    case IndicatorID.SustainTone:
                    case IndicatorID.LevelOffsetThresholdSpeech:
                        toneCount = 12;
                        break;
                    default:
                    throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "No TST tone count map exists for indicator {0}", indicatorType));
                }
                break;
            default:
                throw new NotSupportedException("TST channel count map only exists for tones.");
            }

            return toneCount;
        }

        /// <summary>
        /// Gets the N repeats of the element count of the TST tone indicator
        /// </summary>
        /// <param name="indicatorType">The indicator type.</param>
        /// <param name="toneIndicatorPresentationType">The type of tone indicator</param>
        /// <returns></returns>
        public static int GetToneRepeatCountInTST(IndicatorID indicatorType, IndicatorPresentationType toneIndicatorPresentationType)
        {
            // Presentation types other than the two below match no case of the outer switch, which
            // has no default, so -1 is returned rather than an exception.
            int repeatCount = -1;
            switch(toneIndicatorPresentationType)
            {
                case IndicatorPresentationType.DigitalCodedTone:
                    // For user button tones the repeat count rises with the button number, from 0
                    // for tone 1 to 3 for tone 4; low battery gets 2.
                    switch (indicatorType)
                    {
                        case IndicatorID.LowBattery:
                            repeatCount = 2;
                            break;
                        case IndicatorID.UserButtonTone1:
                            repeatCount = 0;
                            break;
                        case IndicatorID.UserButtonTone2:
                            repeatCount = 1;
                            break;
                        case IndicatorID.UserButtonTone3:
                            repeatCount = 2;
                            break;
                        case IndicatorID.UserButtonTone4:
                            repeatCount = 3;
                            break;
                        default:
                            throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "No {0} TST repeat count map exists for indicator {1}", toneIndicatorPresentationType, indicatorType));
                    }
                    break;
                case IndicatorPresentationType.PureTone:
                    // Only seven pure tone indicators are mapped. Any other pure tone indicator
                    // throws here, including ones that GetToneCountInTST accepts, such as PowerOn.
                    switch (indicatorType)
                    {
                        case IndicatorID.LowBattery:
                        case IndicatorID.UserButtonTone1:
                        case IndicatorID.UserButtonTone2:
                        case IndicatorID.UserButtonTone3:
                        case IndicatorID.UserButtonTone4:
                        case IndicatorID.LockoutTone:
                        case IndicatorID.Misc:
                            repeatCount = 0;//repeat count is always 0 as Tone Count is corresponding to number of elements in TST.
                            break;
                        default:
                            throw new NotSupportedException("TST repeat count map only exists for pure tones.");
                    }
                    break;
            }

            return repeatCount;
        }

        /// <summary>
        /// Reads toneCount consecutive TONE_FREQ_TABLE entries from SignalGeneratorContextualUI,
        /// starting at toneIndex, and casts each to int. Example: toneIndex 94 and toneCount 9 read
        /// entries 94 to 102. A count of 0 returns an empty array, and a negative count throws when
        /// the array is created.
        /// </summary>
        public static int[] GetWarbleToneFrequencies(IAudiologyInstrument inst, int toneCount, int toneIndex)
        {
            var toneFrequencies = new int[toneCount];

            for (int i = 0; i < toneCount; ++i)
            {
                toneFrequencies[i] = (int)((HIAInstrument)inst).GetParamValue(MemoryTypeID.SignalGeneratorContextualUI, ParamIdentifier.TONE_FREQ_TABLE, toneIndex + i);
            }

            return toneFrequencies;
        }

        /// <summary>
        /// Gets the memory block for writing the indication level default value on the basis of active tone volume control scheme
        /// </summary>
        /// <param name="instrument">The audiology instrument</param>
        /// <param name="indicator">The indicator enum</param>
        /// <param name="defaultMemoryTypeID">Default memory type ID</param>
        /// <returns>Default OtherOutputMapContextual for 2.1 and 2.2 and OutputMapContextualTST0 for 3.0</returns>
        public static MemoryTypeID GetMemoryBlockForVolumeControlIndicatorsGeneration3(IAudiologyInstrument instrument, IndicatorID indicator,
                                                                  MemoryTypeID defaultMemoryTypeID)
        {
            // Returns the caller's default unless the instrument has a VolumeControlIndicatorStyle
            // adjustment of type HIAVolumeControlIndicatorStyle whose Value is 2. Any other value,
            // or an absent or differently typed adjustment, keeps the default.
            MemoryTypeID memoryTypeToWrite = defaultMemoryTypeID;
            var volumeControlIndicatorStyle = instrument.Adjustments["VolumeControlIndicatorStyle"] as HIAVolumeControlIndicatorStyle;

            if (volumeControlIndicatorStyle != null && volumeControlIndicatorStyle.Value == 2)
            {
                var volumeControlIndicatorAdjustmentConfigurationForScheme2Tuple = volumeControlIndicatorStyle.GetIndicatorAdjustmentConfigurationForScheme2(indicator);
                // For scheme 2 the memory block is the third item of the tuple returned for this
                // indicator.
                memoryTypeToWrite = volumeControlIndicatorAdjustmentConfigurationForScheme2Tuple.Item3;
            }

            return memoryTypeToWrite;
        }

        /// <summary>
        /// This method will set the Adaptive headroom and Speech Threshold offset as per the volume control setting in program
        /// </summary>
        /// <param name="memory"></param>
        public static void UpdateAHLThresholdOffsets(IMemory memory)
        {
            IAudiologyInstrument instrument = memory.ParentInstrument;

            // Runs when either feature is supported; otherwise neither parameter is written.
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AHL_UI_control) || instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SpeechThreshold))
            {
                HIAInstrument hiaInstrument = (HIAInstrument)instrument;

                // The target firmware block is derived from the memory's index.
                MemoryTypeID targetMemoryType = GetFirmwareMemory(memory.MemoryIndex);
                double ahlLowVolumeAdjust;
                double ahlHighVolumeAdjust;

                var adaptiveHeadroomLevelParam = hiaInstrument.GetParamID(ParamIdentifier.ADAPTIVE_HEADROOM_LEVEL);
                var speechthreshlevelParam = hiaInstrument.GetParamID(ParamIdentifier.SPEECH_THRESH_LEVEL);

                // There are three cases. Coil or loop environments write 0 and 5. Directional or
                // natural-ear memories write 3 on BTE products and 0 otherwise, paired with 0. All
                // others write 0 and 0.
                if (memory.MemoryEnvironment.IsCoilOrLoopEnvironment())
                {
                    ahlLowVolumeAdjust = 0;
                    ahlHighVolumeAdjust = 5;
                }
                else
                {
                    bool isBteProduct = instrument.Definition.AudiologyInstrumentConfig.Style.ConvertToProductType() == ProductType.Bte;
                    var directionalityAdjustment = memory.Adjustments["Directionality"];
                    // A missing Directionality adjustment is treated as Omni, so the memory falls
                    // to the all-zero case unless natural ear is active.
                    var directionality = (DirectionalityMode)(directionalityAdjustment != null ? ((IPositionAdjustment)directionalityAdjustment).Position : (int)DirectionalityMode.Omni);
                    bool isNaturalEarActive = memory.DirectionalityManager.IsNaturalEarActive;

                    if (directionality == DirectionalityMode.Directional || isNaturalEarActive)
                    {
                        ahlLowVolumeAdjust = isBteProduct ? 3 : 0;
                        ahlHighVolumeAdjust = 0;
                    }
                    else
                    {
                        ahlLowVolumeAdjust = 0;
                        ahlHighVolumeAdjust = 0;
                    }
                }

                // The low value goes to ADAPTIVE_HEADROOM_LEVEL and the high value to
                // SPEECH_THRESH_LEVEL, both at index 0 of the target block.
                hiaInstrument.SetParamValue(targetMemoryType, adaptiveHeadroomLevelParam, 0, ahlLowVolumeAdjust, false);
                hiaInstrument.SetParamValue(targetMemoryType, speechthreshlevelParam, 0, ahlHighVolumeAdjust, false);
            }
        }

        /// <summary>
        /// Set the feedback cancellation sensitivity adjustment
        /// </summary>
        /// <param name="parentMemory"></param>
        /// <param name="memoryEnvironment"></param>
        public static void SetFeedbackCancellationSensitivityAdjustment(IMemory parentMemory, MemoryEnvironment memoryEnvironment)
        {
            // Both helpers repeat this family check and return early for the wrong family, so
            // calling either directly for the other family changes nothing.
            if (parentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer() == true)
            {
                SetFeedbackCancellationSensitivityAdjustmentForParisAndForwardProducts(parentMemory, memoryEnvironment);
            }
            else
            {
                SetFeedbackCancellationSensitivityAdjustmentForPreParisProducts(parentMemory, memoryEnvironment);
            }
        }

        public static void SetFeedbackCancellationSensitivityAdjustmentForPreParisProducts(IMemory parentMemory, MemoryEnvironment environment)
        {
            // Wireless telecoil, non-acoustic environments without a microphone, and applied
            // accessories are left unchanged.
            if (environment == MemoryEnvironment.TelecoilWireless ||
               environment.IsNonAcousticEnvironmentWithNoMic() ||
               environment == MemoryEnvironment.AccessoryApplied)
            {
                return;
            }

            if (parentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer() == true)
            {
                return;
            }

            IMemoryAdjustment adjustment = parentMemory.Adjustments["FeedbackCancellationSensitivity"];
            IAudiologyInstrument instrument = parentMemory.ParentInstrument;

            // Writes only when the instrument has IFC_MECO and the memory has the adjustment.
            // Music MECO memories get position 1 and all others 0, with no gain margin check on
            // this path.
            if (instrument.Has(AudiologyFeature.IFC_MECO) && adjustment != null)
            {
                if (parentMemory.IsMusicMECOMemory())
                {
                    ((IPositionAdjustment)adjustment).Position = 1;
                    return;
                }

                ((IPositionAdjustment)adjustment).Position = 0;
            }
        }

        public static void SetFeedbackCancellationSensitivityAdjustmentForParisAndForwardProducts(IMemory parentMemory, MemoryEnvironment environment)
        {
            // The same environment exclusions as the pre-Paris path apply, here to this memory
            // only.
            if (environment == MemoryEnvironment.TelecoilWireless ||
               environment.IsNonAcousticEnvironmentWithNoMic() ||
               environment == MemoryEnvironment.AccessoryApplied)
            {
                return;
            }

            if (parentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer() == false)
            {
                return;
            }

            IMemoryAdjustment leftAdjustment = parentMemory.Adjustments["FeedbackCancellationSensitivity"];
            IAudiologyInstrument leftInstrument = parentMemory.ParentInstrument;

            if (leftInstrument.Has(AudiologyFeature.IFC_MECO) && leftAdjustment != null)
            {
                int memoryIndex = parentMemory.MemoryIndex;

                //Checking for gain margin curve maximum difference for BTE/Household and DRM curve range for RIC/CIC products

                IAudiologyInstrument rightInstrument = leftInstrument.GetOtherSideInstrument();

                // Even though this was written for Bilateral IHP, I can't bring myself to make the entire block conditional on the presence of a rightInstrument.
                // Specifically, DoesMemoryQualifyForLowSensitivity takes both an IAudiologyInstrument and an int.
                // If the function ever does anything other than using the int to get the NAR memory from the parent instrument, it could fail here even in a Unilateral scenario.
                var doesMemoryQualifyForLowSensitivity = DoesMemoryQualifyForLowSensitivity(leftInstrument, memoryIndex);
                // The other side counts only if that instrument exists and has a memory at the
                // same index; then both sides must qualify. Example: left qualifies and right does
                // not, giving false.
                if (rightInstrument?.GetMemory(memoryIndex) != null)
                {
                    doesMemoryQualifyForLowSensitivity = doesMemoryQualifyForLowSensitivity && DoesMemoryQualifyForLowSensitivity(rightInstrument, memoryIndex);
                }

                int updatedFeedbackCancellationSensitivityAdjustmentSetting;
                // The position is 1 when the memory qualifies for low sensitivity or is a music
                // MECO memory, and 0 only when neither holds.
                if (doesMemoryQualifyForLowSensitivity == false && parentMemory.IsMusicMECOMemory() == false)
                {
                    updatedFeedbackCancellationSensitivityAdjustmentSetting = 0;
                }
                else
                {
                    updatedFeedbackCancellationSensitivityAdjustmentSetting = 1;
                }

                // Set the feedback cancellation sensitivy setting on the respective Natural Ear memory..
                ((IPositionAdjustment)leftAdjustment).Position = updatedFeedbackCancellationSensitivityAdjustmentSetting;

                // The same position is copied to the other side's memory at the same index when
                // that memory has the adjustment. There, only TelecoilWireless is excluded; the
                // other environment checks and the IFC_MECO check apply to this side only.
                var rightNaturalEarMemory = rightInstrument?.GetMemory(memoryIndex);
                var rightNaturalEarMemoryFcsAdjustment = rightNaturalEarMemory?.Adjustments["FeedbackCancellationSensitivity"];
                if (rightNaturalEarMemoryFcsAdjustment != null && rightNaturalEarMemory.MemoryEnvironment != MemoryEnvironment.TelecoilWireless)
                {
                    ((IPositionAdjustment)rightNaturalEarMemoryFcsAdjustment).Position = updatedFeedbackCancellationSensitivityAdjustmentSetting;
                }
            }
        }


        /// <summary>
        /// IFC sensitivity is changed to low sensitivity if the differnece between fittedGM and MSG is morethan 6 dB for LTE and 15 dB for BTE.
        /// </summary>
        /// <param name="parentInstrument"></param>
        /// <param name="memoryIndex"></param>
        /// <returns></returns>
        private static bool DoesMemoryQualifyForLowSensitivity(IAudiologyInstrument parentInstrument, int memoryIndex)
        {
            IMaxStableGainCurveHandler maxStableGainCurveHandler = parentInstrument.MaxStableGainCurveHandler;
            // The CurrentMemoryIndex change happens only inside this using scope. The wrapper,
            // created from the handler before the change, is disposed right after the query,
            // including when the query throws.
            using (new PreserveMemoryIndexForMSGCurveHandlerTransaction(maxStableGainCurveHandler))
            {
                maxStableGainCurveHandler.CurrentMemoryIndex = memoryIndex;
                return maxStableGainCurveHandler.DoesGainMarginCurveQualifyForLowSensitivity();
            }
        }

    }
}
