/*
 * Works out, from an instrument definition's firmware, shell code, product family, style and
 * supported features, which calibrations the instrument offers and how calibration frequencies map
 * onto its channels. CalibrationsFor starts from a default set of calibration flags, adds flags
 * for supported features and then narrows the set by firmware. The Roxo path goes through
 * ApplyRoxoCalibrationRules, which in turn asks ProductFamilySupportsREMCapability.
 * VerifyComfortFrequencyChannelRelationshipsFor returns a fresh list built from hard-coded tables
 * chosen by firmware, then shell code or channel count. The extension classes convert a Style to a
 * ShellCode and then to a ProductType, or test a style for the BTE group.
 */
using System;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Definition
{
    using System.Collections.Generic;

    public static partial class ProductFeatures
    {
        #region Calibrations

        /// <summary>
        /// Each entry pairs a frequency with one or more channel numbers, and a new list is built
        /// on every call, so callers may change it freely. Unsupported firmware or channel counts
        /// throw InvalidOperationException rather than returning an empty list.
        /// </summary>
        public static List<FrequencyChannelRelationship> VerifyComfortFrequencyChannelRelationshipsFor(AudiologyInstrumentDefinition definition)
        {
            // Roxo tables depend only on shell code and ignore ChannelCount.
            if (definition.AudiologyInstrumentConfig.Firmware == Firmware.Roxo)
            {
                // OTE drops the 250 and 500 entries, so its table starts at channel 2 and channels
                // 0 and 1 have no frequency.
                if (definition.AudiologyInstrumentConfig.ShellCode == ShellCode.OTE)
                {
                    return new List<FrequencyChannelRelationship>
                    {
                        new FrequencyChannelRelationship(1000, 2),
                        new FrequencyChannelRelationship(2000, 3),
                        new FrequencyChannelRelationship(3000, 4),
                        new FrequencyChannelRelationship(4000, 5),
                        new FrequencyChannelRelationship(6000, 6, 7),
                    };
                }
                else
                {
                    return new List<FrequencyChannelRelationship>
                        {
                            new FrequencyChannelRelationship(250, 0),
                            new FrequencyChannelRelationship(500, 1),
                            new FrequencyChannelRelationship(1000, 2),
                            new FrequencyChannelRelationship(2000, 3),
                            new FrequencyChannelRelationship(3000, 4),
                            new FrequencyChannelRelationship(4000, 5),
                            new FrequencyChannelRelationship(6000, 6, 7),
                        };
                }
            }
            else if (definition.AudiologyInstrumentConfig.Firmware == Firmware.Tatra)
            {
                // In every Tatra table with entries, the channel numbers cover 0 to ChannelCount-1
                // exactly once. For example, the 12-channel table spreads 2000, 3000 and 4000 over
                // channels 4-5, 6-7 and 8-10, leaving channel 11 for 6000.
                switch (definition.ChannelCount)
                {
                    // A 4-channel Tatra instrument is supported but has no relationships, so
                    // callers get an empty list, not an exception.
                    case 4:
                        return new List<FrequencyChannelRelationship>();

                    case 6:
                        return new List<FrequencyChannelRelationship>
                            {
                                new FrequencyChannelRelationship(200, 0),
                                new FrequencyChannelRelationship(500, 1),
                                new FrequencyChannelRelationship(1000, 2),
                                new FrequencyChannelRelationship(2000, 3),
                                new FrequencyChannelRelationship(3000, 4),
                                new FrequencyChannelRelationship(4000, 5),
                            };

                    case 8:
                        return new List<FrequencyChannelRelationship>
                            {
                                new FrequencyChannelRelationship(200, 0),
                                new FrequencyChannelRelationship(500, 1),
                                new FrequencyChannelRelationship(1000, 2),
                                new FrequencyChannelRelationship(1500, 3),
                                new FrequencyChannelRelationship(2000, 4),
                                new FrequencyChannelRelationship(3000, 5),
                                new FrequencyChannelRelationship(4000, 6),
                                new FrequencyChannelRelationship(6000, 7),
                            };

                    case 12:
                        return new List<FrequencyChannelRelationship>
                            {
                                new FrequencyChannelRelationship(200, 0),
                                new FrequencyChannelRelationship(500, 1),
                                new FrequencyChannelRelationship(1000, 2),
                                new FrequencyChannelRelationship(1500, 3),
                                new FrequencyChannelRelationship(2000, 4, 5),
                                new FrequencyChannelRelationship(3000, 6, 7),
                                new FrequencyChannelRelationship(4000, 8, 9, 10),
                                new FrequencyChannelRelationship(6000, 11),
                            };

                    case 16:
                        return new List<FrequencyChannelRelationship>
                            {
                                new FrequencyChannelRelationship(200, 0),
                                new FrequencyChannelRelationship(500, 1),
                                new FrequencyChannelRelationship(1000, 2),
                                new FrequencyChannelRelationship(1500, 3),
                                new FrequencyChannelRelationship(2000, 4, 5),
                                new FrequencyChannelRelationship(3000, 6, 7),
                                new FrequencyChannelRelationship(4000, 8, 9, 10, 11),
                                new FrequencyChannelRelationship(6000, 12, 13, 14, 15),
                            };

                    default:
                        throw new InvalidOperationException("Unknown channel count when determining channel relationships.");
                }
            }
            else if (definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Tesla))
            {
                // As with Tatra, every table covers channels 0 to ChannelCount-1 once each. The
                // 8000 entry appears only from 16 channels up, so the 10- and 12-channel tables
                // end at 6000.
                switch (definition.ChannelCount)
                {
                    case 10:
                        return new List<FrequencyChannelRelationship>
                        {
                            new FrequencyChannelRelationship(200, 0),
                            new FrequencyChannelRelationship(500, 1),
                            new FrequencyChannelRelationship(1000, 2, 3),
                            new FrequencyChannelRelationship(1500, 4),
                            new FrequencyChannelRelationship(2000, 5),
                            new FrequencyChannelRelationship(3000, 6),
                            new FrequencyChannelRelationship(4000, 7),
                            new FrequencyChannelRelationship(6000, 8, 9),
                        };
                    case 12:
                        return new List<FrequencyChannelRelationship>
                            {
                                new FrequencyChannelRelationship(200, 0),
                                new FrequencyChannelRelationship(500, 1),
                                new FrequencyChannelRelationship(1000, 2, 3),
                                new FrequencyChannelRelationship(1500, 4, 5),
                                new FrequencyChannelRelationship(2000, 6, 7),
                                new FrequencyChannelRelationship(3000, 8),
                                new FrequencyChannelRelationship(4000, 9),
                                new FrequencyChannelRelationship(6000, 10, 11),
                            };

                    case 16:
                        return new List<FrequencyChannelRelationship>
                                   {
                                       new FrequencyChannelRelationship(200, 0),
                                       new FrequencyChannelRelationship(500, 1),
                                       new FrequencyChannelRelationship(1000, 2, 3),
                                       new FrequencyChannelRelationship(1500, 4, 5),
                                       new FrequencyChannelRelationship(2000, 6, 7),
                                       new FrequencyChannelRelationship(3000, 8, 9),
                                       new FrequencyChannelRelationship(4000, 10, 11),
                                       new FrequencyChannelRelationship(6000, 12, 13),
                                       new FrequencyChannelRelationship(8000, 14, 15),
                                   };

                    // 20 channels: 3 + 4 + 3 + 2 channels go to 3000, 4000, 6000 and 8000, after
                    // channels 0-7 for the lower frequencies, giving 20 in total.
                    case 20:
                        return new List<FrequencyChannelRelationship>
                                   {
                                       new FrequencyChannelRelationship(200, 0),
                                       new FrequencyChannelRelationship(500, 1),
                                       new FrequencyChannelRelationship(1000, 2, 3),
                                       new FrequencyChannelRelationship(1500, 4, 5),
                                       new FrequencyChannelRelationship(2000, 6, 7),
                                       new FrequencyChannelRelationship(3000, 8, 9, 10),
                                       new FrequencyChannelRelationship(4000, 11, 12, 13, 14),
                                       new FrequencyChannelRelationship(6000, 15, 16, 17),
                                       new FrequencyChannelRelationship(8000, 18, 19),
                                   };

                    case 24:
                        return new List<FrequencyChannelRelationship>
                                   {
                                       new FrequencyChannelRelationship(200, 0),
                                       new FrequencyChannelRelationship(500, 1),
                                       new FrequencyChannelRelationship(1000, 2, 3),
                                       new FrequencyChannelRelationship(1500, 4, 5),
                                       new FrequencyChannelRelationship(2000, 6, 7),
                                       new FrequencyChannelRelationship(3000, 8, 9, 10),
                                       new FrequencyChannelRelationship(4000, 11, 12, 13, 14),
                                       new FrequencyChannelRelationship(6000, 15, 16, 17, 18),
                                       new FrequencyChannelRelationship(8000, 19, 20, 21, 22, 23),
                                   };

                    default:
                        throw new InvalidOperationException("Unknown channel count when determining channel relationships.");
                }
            }
            else
            {
                throw new InvalidOperationException("Unknown firmware type when determining channel relationships.");
            }
        }

        /// <summary>
        /// The result is a flags value. Feature flags are added before the firmware checks, so the
        /// firmware branches can still drop them. The Tatra branch replaces the whole set, and the
        /// D8 and D4 economy families return None at once.
        /// </summary>
        public static CalibrationType CalibrationsFor(this AudiologyInstrumentDefinition definition)
        {
            // Default set before any firmware rule is applied. It includes OutputStage, which the
            // Roxo rules rely on being present.
            var calibrations = CalibrationType.InputStage | CalibrationType.OutputStage | CalibrationType.ArtifactCancelationCalibration
                               | CalibrationType.ManualCalibration;

            // The lambda captures the local calibrations variable, so calling it changes the value
            // this method later returns.
            Action processWirelessCalibrationRules =
                    () =>
                    {
                        // The HasFlag guard turns the XOR into a clear. It toggles only when the
                        // flag is set, so calling it again never adds OutputStage back.
                        if (calibrations.HasFlag(CalibrationType.OutputStage))
                        {
                            // Wireless products do not allow output stage calibrations.
                            calibrations ^= CalibrationType.OutputStage;
                        }
                    };

            if (definition.SupportsAudiologyFeature(AudiologyFeature.DualOmniDirectionality))
            {
                calibrations |= CalibrationType.DualOmniMismatch;
            }

            if (definition.SupportsAudiologyFeature(AudiologyFeature.RealEarMeasurement))
            {
                calibrations |= CalibrationType.RealEarMeasurmentCalibrated;
            }

            // Processes Roxo instrument family rules
            if (definition.AudiologyInstrumentConfig.Firmware == Firmware.Roxo)
            {
                // Runs before the family switch, so the economy families below discard whatever
                // these rules added.
                calibrations = ApplyRoxoCalibrationRules(calibrations, definition);

                // Families not listed keep the result of ApplyRoxoCalibrationRules unchanged.
                switch (definition.AudiologyInstrumentConfig.ProductFamily)
                {
                    case ProductFamily.AvanteInstrument:
                    case ProductFamily.AvantePDIInstrument:
                        // Only the OTE shell of these families gets the wireless rule; other
                        // shells keep their flags.
                        if (definition.AudiologyInstrumentConfig.ShellCode == ShellCode.OTE)
                        {
                            processWirelessCalibrationRules();
                        }
                        break;
                    case ProductFamily.Destiny200Instrument:
                    case ProductFamily.Destiny200PDIInstrument:
                    case ProductFamily.RenoRIC400PDIInstrument:
                    case ProductFamily.RenoRIC200PDIInstrument:
                        processWirelessCalibrationRules();
                        break;
                    case ProductFamily.D8EconomyInstrument:
                    case ProductFamily.D4EconomyInstrument:
                        // Returns from inside the switch, skipping the final return, so these
                        // families report no calibrations at all.
                        return CalibrationType.None;
                }
            }
            else if (definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Tatra))
            {
                // Processes Tatra instrument family rules
                calibrations = CalibrationType.InputStage | CalibrationType.ManualCalibration;
                // DualOmniMismatch and RealEarMeasurmentCalibrated added above are lost here
                // because the set was reassigned. Only DirectionalCompensation can be added back
                // on this path.
                if (definition.SupportsCircuitFeature(CircuitFeatures.Directional))
                {
                    calibrations |= CalibrationType.DirectionalCompensation;
                }

                // Tier() is evaluated twice; both checks read the same product family.
                if (definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.EntryLevel
                    || definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Economy)
                {
                    // OutputStage is not in the Tatra base set, so the guarded clear finds nothing
                    // to remove and the value stays InputStage | ManualCalibration, plus any
                    // directional flag.
                    processWirelessCalibrationRules();
                }
            }
            else
            {
                // Firmware that is neither Roxo nor at or above Tatra gets no calibration set.
                throw new InvalidOperationException("Unknown firmware type when determining calibration capabilities.");
            }

            return calibrations;

        }

        /// <summary>
        /// Works on a copy of the incoming flags and returns the new value; the caller must assign
        /// it back.
        /// </summary>
        private static CalibrationType ApplyRoxoCalibrationRules(CalibrationType state, AudiologyInstrumentDefinition definition)
        {
            var calibrationState = state;

            // DualOmniMismatch applies to directional RIC products of the CatenaAndC9 group, or to
            // any Davinci675 style whatever its group or features. Only when neither holds can
            // DirectionalCompensation be chosen instead, so the two are never added together here.
            if ((definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.CatenaAndC9
                && definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC
                && definition.SupportsCircuitFeature(CircuitFeatures.Directional))

                || definition.AudiologyInstrumentConfig.Style == Style.Davinci675)
            {
                calibrationState |= CalibrationType.DualOmniMismatch;
            }
            else if (!definition.SupportsCircuitFeature(CircuitFeatures.FixedDirectional) && definition.SupportsCircuitFeature(CircuitFeatures.Directional))
            {
                calibrationState |= CalibrationType.DirectionalCompensation;
            }

            // Output Stage setting is not in used in roxo products
            calibrationState ^= CalibrationType.OutputStage;

            // Adds the flag on top of anything CalibrationsFor set from the RealEarMeasurement
            // feature; OR-ing it twice has no further effect.
            if (ProductFamilySupportsREMCapability(definition.AudiologyInstrumentConfig))
            {
                calibrationState |= CalibrationType.RealEarMeasurmentCalibrated;
            }

            return calibrationState;
        }

        /// <summary>
        /// The answer depends only on product family, product type and style. Families not listed
        /// in the switch return false.
        /// </summary>
        public static bool ProductFamilySupportsREMCapability(AudiologyInstrumentConfig config)
        {
            var supportsREM = false;
            // Any Custom product type counts as PDI-capable for the BTE check below as well.
            var isTaldaVanPdiProduct = config.ProductType == ProductType.Custom;
            // Example: an AvantePDIInstrument with Style.BTE13 and a Standard product type gives
            // isBtePdiProduct true, so REM is supported. An AvanteInstrument with the same style
            // gives false, since only the Custom test applies to that family.
            var isBtePdiProduct = isTaldaVanPdiProduct || config.Style == Style.Davinci13 || config.Style == Style.BTE13 || config.Style == Style.BTE312;
            switch (config.ProductFamily)
            {
                case ProductFamily.RenoRIC800PDIInstrument:
                case ProductFamily.RenoRIC400PDIInstrument:
                    supportsREM = true;
                    break;
                case ProductFamily.CatenaInstrument:
                case ProductFamily.AvanteInstrument:
                case ProductFamily.AliasInstrument:
                    supportsREM = isTaldaVanPdiProduct;
                    break;
                case ProductFamily.CatenaPDIInstrument:
                case ProductFamily.AvantePDIInstrument:
                case ProductFamily.AliasPDIInstrument:
                    supportsREM = isBtePdiProduct;
                    break;
            }

            return supportsREM;
        }

        #endregion
    }

    /// <summary>
    /// Converts a shell code to a ProductType: custom in-ear shells give Custom, the BTE, OTE and
    /// RIC shells give Standard, and MLD gives EarMold.
    /// </summary>
    public static class ShellCodeExtensions
    {
        public static ProductType ConvertToProductType(this ShellCode shellcode)
        {
            switch (shellcode)
            {
                case ShellCode.ITE:
                case ShellCode.ITC:
                case ShellCode.CIC:
                    return ProductType.Custom;
                case ShellCode.BTE:
                case ShellCode.OTE:
                case ShellCode.RIC:
                    return ProductType.Standard;
                case ShellCode.MLD:
                    return ProductType.EarMold;
                default:
                    // ToString("g") prints the enum name, or the number for an undefined value,
                    // and the invariant culture keeps the message the same on any locale.
                    throw new ArgumentException(
                        string.Format(CultureInfo.InvariantCulture, "ShellCode {0} cannot be converted to a ProductType.", shellcode.ToString("g")));
            }
        }
    }

    public static class StyleExtensions
    {
        /// <summary>
        /// Groups each known style under one shell code. A style not listed here throws
        /// ArgumentException, which ConvertToProductType below passes on to its caller.
        /// </summary>
        public static ShellCode StyleToShellCode(this Style styleToCovert)
        {
            switch (styleToCovert)
            {
                case Style.ITE:
                case Style.LowProfile:
                    return ShellCode.ITE;
                case Style.ITC:
                case Style.MiniITC:
                case Style.HalfShell:
                    return ShellCode.ITC;
                case Style.CIC:
                case Style.IIC:
                case Style.CustomHealthable:
                    return ShellCode.CIC;
                case Style.BTE675:
                case Style.BTE312:
                case Style.BTE13:
                // Davinci styles count as BTE here even though IsBTE below returns false for them.
                case Style.Davinci675:
                case Style.Davinci13:
                    return ShellCode.BTE;
                case Style.OTE10:
                case Style.OTE312:
                    return ShellCode.OTE;
                case Style.RIC312:
                case Style.RIC13:
                case Style.RIC10:
                    return ShellCode.RIC;
                default:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Style {0} cannot be converted to a ProductType.", styleToCovert.ToString("g")));
            }
        }

        public static ProductType ConvertToProductType(this Style style)
        {
            // Goes through the shell code, so Style.RIC13 becomes ShellCode.RIC and then
            // ProductType.Standard. An unknown style throws from StyleToShellCode before any
            // ProductType conversion.
            return StyleToShellCode(style).ConvertToProductType();
        }

        /// <summary>
        /// Only the three plain BTE styles match. Davinci675 and Davinci13 map to ShellCode.BTE
        /// above but give false here.
        /// </summary>
        public static bool IsBTE(this Style style)
        {
            switch (style)
            {
                case Style.BTE675:
                case Style.BTE13:
                case Style.BTE312:
                    return true;
                default:
                    return false;
            }
        }
    }
}
