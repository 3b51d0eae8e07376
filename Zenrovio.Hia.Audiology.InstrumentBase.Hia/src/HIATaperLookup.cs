/*
 * Maps an adjustment name to the ordered numeric steps that setting can take, wrapped in a Taper,
 * and to the display labels for those steps. GetAdjustmentTaper picks a value array by exact name
 * match. FillPerformanceStringList sizes its label array from a Taper's Count and fills it by
 * position, so label i describes taper entry i. Two per-instance dictionaries cache four tapers
 * and most label arrays by name, so repeat lookups hand back the same objects. An unknown name
 * makes GetAdjustmentTaper throw AudiologyException, while the label methods fall back to printing
 * the taper values themselves.
 */
#region using..

using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Translation;
using InspireStringEnums;

#endregion

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Every lookup, both decibel offsets and the indexed-taper method are virtual, so a derived
    /// class can replace the table, label set or offset for one name without touching the rest. The
    /// two caches are protected fields, so overrides can also read or seed them. The caches are the
    /// only state. Nothing in this class removes entries from them, so an entry stays for the life
    /// of the instance once it is added.
    /// </summary>
    public class HIATaperLookup
    {
        /// <summary>
        /// Cache of Taper objects, keyed by a table name rather than always by the adjustment name.
        /// This class only ever adds four keys: SoftOrLoud60, SoftOrLoud80, Band60 and Band80,
        /// which fits the initial capacity of 5. Each instance owns its own dictionary, so two
        /// lookup objects build separate Taper instances for the same name.
        /// </summary>
        protected Dictionary<string, Taper> taperTable = new Dictionary<string, Taper>(5);

        /// <summary>
        /// Cache of label arrays keyed by adjustment name alone, filled only by the two-argument
        /// FillPerformanceStringList. The stored array is the same object handed back to callers,
        /// so writing into a returned array changes what every later caller for that name receives.
        /// The capacity of 50 only presizes the dictionary; it grows past that as more names are
        /// cached.
        /// </summary>
        protected Dictionary<string, string[]> performanceStringTable = new Dictionary<string, string[]>(50);

        /// <summary>
        /// Offset added to each volume-control taper entry when its label is built, turning the
        /// relative steps into the numbers shown. With 30, the top entry 10 reads 40 and the bottom
        /// entry -30 reads 0, so both the analog and the digital control tables are labelled from
        /// 40 down to 0. Overriding this changes every such label but leaves the taper values
        /// themselves unchanged.
        /// </summary>
        protected virtual int LowestVCTaperValueIndB
        {
            get { return 30; }
        }

        /// <summary>
        /// Offset used only for RemoteOnlyVolumeControl labels, in place of LowestVCTaperValueIndB,
        /// because that table stops at -20 rather than -30. With 20, its top entry 10 reads 30 and
        /// its bottom entry -20 reads 0, so this scale also ends at 0.
        /// </summary>
        protected virtual int LowestRemoteOnlyTaperValueIndB
        {
            get { return 20; }
        }

        /// <summary>
        /// Returns the steps for one adjustment by an exact, case-sensitive match of the name
        /// against the case labels; names that share a table are stacked on one case. The gain and
        /// band names are built once and then served from taperTable. Every other case allocates a
        /// new array and a new Taper on each call, so those callers never share an instance. The
        /// order of values matters: FillPerformanceStringList labels by position, so reordering an
        /// array here shifts which label each value gets.
        /// </summary>
        public virtual Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Holds the array chosen by the matching case. It starts null, and each case assigns
            // it before building its Taper, so no values carry over from one call to the next.
            double[] taperValues = null;
            switch (adjustmentName)
            {
                // The three 60 names share one cache slot under the key SoftOrLoud60, so GSoft60,
                // GAverage60 and GLoud60 all receive the same Taper instance once it exists.
                case "GSoft60":
                case "GAverage60":
                case "GLoud60":
                    // A hit returns the cached instance at once and skips building the array. Only
                    // the first call for any of the three names builds it.
                    if (taperTable.ContainsKey("SoftOrLoud60"))
                    {
                        return taperTable["SoftOrLoud60"];
                    }


                    // Thirty-one entries from 0 down to -60 in steps of 2, so entry n holds -2n;
                    // entry 10 is -20 and entry 30 is -60. The first is written as -0.0, which
                    // compares equal to 0.0.
                    taperValues = new[]
                    {
                        -0.0, -2.0, -4.0, -6.0, -8.0,
                        -10.0, -12.0, -14.0, -16.0, -18.0,
                        -20.0, -22.0, -24.0, -26.0, -28.0,
                        -30.0, -32.0, -34.0, -36.0, -38.0,
                        -40.0, -42.0, -44.0, -46.0, -48.0,
                        -50.0, -52.0, -54.0, -56.0, -58.0,
                        -60.0
                    };

                    // The new Taper is read back through the indexer rather than returned
                    // directly; both give the same object. Dictionary.Add throws ArgumentException
                    // on an existing key, and the ContainsKey test above keeps that from happening
                    // on this path.
                    taperTable.Add("SoftOrLoud60", new Taper(taperValues));
                    return taperTable["SoftOrLoud60"];

                // The 80 names share the SoftOrLoud80 slot, which is separate from the 60 slot, so
                // a 60 name and an 80 name never return the same Taper.
                case "GSoft80":
                case "GAverage80":
                case "GLoud80":
                    if (taperTable.ContainsKey("SoftOrLoud80"))
                    {
                        return taperTable["SoftOrLoud80"];
                    }


                    // Forty-one entries from 0 down to -80 in steps of 2. The first 31 match the
                    // 60 table exactly, so entry n is -2n here too, and entry 40 is -80.
                    taperValues = new[]
                    {
                        -0.0, -2.0, -4.0, -6.0, -8.0,
                        -10.0, -12.0, -14.0, -16.0, -18.0,
                        -20.0, -22.0, -24.0, -26.0, -28.0,
                        -30.0, -32.0, -34.0, -36.0, -38.0,
                        -40.0, -42.0, -44.0, -46.0, -48.0,
                        -50.0, -52.0, -54.0, -56.0, -58.0,
                        -60.0, -62.0, -64.0, -66.0, -68.0,
                        -70.0, -72.0, -74.0, -76.0, -78.0,
                        -80.0
                    };
                    taperTable.Add("SoftOrLoud80", new Taper(taperValues));
                    return taperTable["SoftOrLoud80"];

                // Band60 is cached under its own name rather than a shared key, so it never
                // returns the SoftOrLoud60 Taper, even though the two tables match in every entry
                // after the first.
                case "Band60":
                    if (taperTable.ContainsKey(adjustmentName))
                    {
                        return taperTable[adjustmentName];
                    }

                    // Same 31-entry run in steps of 2 as the 60 gain table, except entry 0, which
                    // is -0.000266 instead of -0.0. Entry n is still -2n for every n of 1 or more,
                    // so entry 30 is -60.
                    taperValues = new[]
                    {
                        -0.000266, -2.0, -4.0, -6.0, -8.0,
                        -10.0, -12.0, -14.0, -16.0, -18.0,
                        -20.0, -22.0, -24.0, -26.0, -28.0,
                        -30.0, -32.0, -34.0, -36.0, -38.0,
                        -40.0, -42.0, -44.0, -46.0, -48.0,
                        -50.0, -52.0, -54.0, -56.0, -58.0,
                        -60.0
                    };
                    taperTable.Add(adjustmentName, new Taper(taperValues));
                    return taperTable[adjustmentName];

                // Band80 follows the Band60 pattern: it is cached by its own name and holds 41
                // entries down to -80, with the same first entry as Band60.
                case "Band80":
                    if (taperTable.ContainsKey(adjustmentName))
                    {
                        return taperTable[adjustmentName];
                    }

                    taperValues = new[]
                    {
                        -0.000266, -2.0, -4.0, -6.0, -8.0,
                        -10.0, -12.0, -14.0, -16.0, -18.0,
                        -20.0, -22.0, -24.0, -26.0, -28.0,
                        -30.0, -32.0, -34.0, -36.0, -38.0,
                        -40.0, -42.0, -44.0, -46.0, -48.0,
                        -50.0, -52.0, -54.0, -56.0, -58.0,
                        -60.0, -62.0, -64.0, -66.0, -68.0,
                        -70.0, -72.0, -74.0, -76.0, -78.0,
                        -80.0
                    };
                    taperTable.Add(adjustmentName, new Taper(taperValues));
                    return taperTable[adjustmentName];

                // From this case on, nothing is stored in taperTable. Each call builds a new array
                // and a new Taper, so separate calls share no Taper and no array.
                case "FastOCL_FAST":
                    taperValues = new[]
                    {
                        0.2, 0.01
                    };

                    return new Taper(taperValues);

                case "FastOCL_SLOW":
                    taperValues = new[]
                    {
                        0.75, 0.01
                    };

                    return new Taper(taperValues);

                // Eleven entries from 0 through 365. FillPerformanceStringList writes exactly
                // eleven labels for this name, from Off at entry 0 through OneYear at entry 10, so
                // entry 4 (30) pairs with OneMonth and entry 9 (335) pairs with ElevenMonths.
                // Removing a value here without removing its label makes the label writes run past
                // the array and throw IndexOutOfRangeException. Adding one leaves the new last
                // position unlabelled.
                case "ReminderDateInterval":
                    taperValues = new double[]
                    {
                        0, 7, 14, 21, 30, 60,
                        90, 120, 180, 335, 365
                    };

                    return new Taper(taperValues);

                // Nine entries from -4 to 4 in steps of 1. No label case matches this name, so
                // both fill methods print them as plain numbers in the current culture, from "-4"
                // to "4".
                case "EnvDetDirWindNoiseHighThreshold":
                    taperValues = new[]
                    {
                        -4.0, -3.0, -2.0, -1.0, 0.0,
                        1, 2, 3, 4
                    };

                    return new Taper(taperValues);

                // Nine entries from -6 to 2, each exactly 2 below the high-threshold table at the
                // same position: entry 0 is -6 against -4, and entry 8 is 2 against 4.
                case "EnvDetDirWindNoiseLowThreshold":
                    taperValues = new[]
                    {
                        -6.0, -5.0, -4.0, -3.0, -2.0,
                        -1.0, 0.0, 1, 2.0
                    };

                    return new Taper(taperValues);

                case "MaxOutput":
                case "LowThreshold":
                    return new Taper(taperValues);

                // Three entries. No label case matches this name, so the fill methods label them
                // with the numbers themselves: -2, -10 and -25 in the current culture's number
                // format.
                case "DirectAudioInputDirectional":

                    taperValues = new[]
                    {
                        -2.0, -10.0, -25.0
                    };

                    return new Taper(taperValues);
                // new[] infers double[] here because 0.7 and 0.4 are double and the int literal 1
                // converts to double, which gives 1.0, 0.7 and 0.4. The two-argument fill method
                // labels these three positions Off, Mild and Medium, the same set
                // QuietGainReduction gets.
                case "Expansion":
                    taperValues = new[]
                    {
                        1, 0.7, 0.4
                    };

                    return new Taper(taperValues);
                case "QuietGainReduction":
                    taperValues = new[]
                    {
                        1, 0.7, 0.4
                    };

                    return new Taper(taperValues);
                // Three names share {1, 0.4, 0.3}, the same values as the ExpansionRIC and
                // ExpansionOTE case below. The two arrays are written out separately, so editing
                // one leaves the other unchanged.
                case "QuietGainReductionRIC_SolleNia":
                case "QuietGainReductionRIC":
                case "QuietGainReductionOTE":
                    taperValues = new[]
                    {
                        1, 0.4, 0.3
                    };

                    return new Taper(taperValues);
                case "ExpansionRIC":
                case "ExpansionOTE":
                    taperValues = new[]
                    {
                        1, 0.4, 0.3
                    };

                    return new Taper(taperValues);
                // Four entries paired by position with the four labels the fill method writes for
                // this name: Off, NoiseManagementMinimal, Mild and Medium. Entry 2 (-10) therefore
                // reads Mild, and entry 3 (-20) reads Medium.
                case "NoiseManagement":
                    taperValues = new[]
                    {
                        0.0, -5.0, -10.0, -20.0
                    };

                    return new Taper(taperValues);

                case "OtherSpeechGainReduction":
                case "NoiseOnlyGainReduction":
                    taperValues = new[]
                    {
                        -10.0, -5.0, -10.0, -20.0
                    };

                    return new Taper(taperValues);

                // Three names share these four fractional entries. The fill method gives
                // WindNoiseGainReduction, its SolleNia variant and MachineNoiseGainReduction the
                // same four labels as NoiseManagement, so entry 1 (0.083335) reads
                // NoiseManagementMinimal and entry 3 (0.3333) reads Medium.
                case "WindNoiseGainReduction_SolleNia":
                case "WindNoiseGainReduction":
                case "MachineNoiseGainReduction":
                    taperValues = new[]
                    {
                        0.16667, 0.083335, 0.16667, 0.3333
                    };

                    return new Taper(taperValues);

                case "OwnSpeechGainReduction":
                    taperValues = new[]
                    {
                        1.0, 1.0, 0.95
                    };

                    return new Taper(taperValues);
                // Every name in this group gets a one-entry array whose single value is 0.0, the
                // default for a new double element, so the Taper has Count 1. When the
                // three-argument fill method lists one of these names, a one-item list fills
                // position 0 with list[0]. The two-argument method instead prints "0" followed by
                // the Hertz text for the names it lists.
                case "LowBatteryBeepTonesFrequency":
                case "VolumeControlBeepTonesFrequency_WarbleOnly":
                case "VolumeControlBeepTonesFrequency":
                case "VCMaxBeepTonesFrequency_WarbleOnly":
                case "VCMinBeepTonesFrequency_WarbleOnly":
                case "VCIncreaseBeepTonesFrequency_WarbleOnly":
                case "VCDecreaseBeepTonesFrequency_WarbleOnly":
                case "VCMaxBeepTonesFrequency":
                case "VCMinBeepTonesFrequency":
                case "VCIncreaseBeepTonesFrequency":
                case "VCDecreaseBeepTonesFrequency":
                case "VCIntermediateBeepTonesFrequency":
                case "StandbyBeepTonesFrequency":
                case "TelephoneBeepTonesFrequency":
                case "SelfDiagPassBeepToneFrequency":
                case "SelfDiagFailAndReminderBeepToneFrequency":
                case "SelfDiagFailBeepToneFrequency":
                case "ReminderBeepToneFrequency":
                case "DTMFUnlockBeepToneFrequency":
                case "TruLinkStreamBoostMemoryChangeBeepToneFrequency":
                case "ANCSBeepToneFrequency":
                case "SpecialFeatureBeepToneFrequency":
                case "NoiseControlBeepToneFrequency":
                case "PhoneAlertIndicatorToneFrequency":
                case "GenericFailBeepToneFrequency":
                case "TinnitusHomeIndicatorTonesFrequency":
                case "TinnitusMinIndicatorTonesFrequency":
                case "TinnitusMaxIndicatorTonesFrequency":
                case "TinnitusStepIndicatorTonesFrequency":
                case "CrosStreamStartBeepTonesFrequency":
                case "CrosStreamStopBeepTonesFrequency":
                case "BalanceHomeIndicatorTonesFrequency":
                case "BalanceMinIndicatorTonesFrequency":
                case "BalanceMaxIndicatorTonesFrequency":
                case "BalanceStepIndicatorTonesFrequency":
                case "PowerOffIndicatorFrequency":
                case "AccessoryStreamIndicatorFrequency":
                case "FallManagementCommunicationFailureIndicatorFrequency":
                case "PersonalAssistantReadyToAssistIndicatorFrequency":
                case "PersonalAssistantCommunicationFailureIndicatorFrequency":
                case "TuningAssistantReadyToAssistIndicatorFrequency":
                    taperValues = new double[1];
                    return new Taper(taperValues);

                // Five descending frequencies from 3000 to 500. For
                // MemoryChangeBeepTonesFrequency, ShutdownToneFrequency and
                // PowerOnBeepTonesFrequency, the three-argument fill method gives the leading
                // entries numeric Hertz labels and lets the supplied list replace the trailing
                // positions. With a two-item list, 3000, 2000 and 1500 keep numeric labels, and
                // the last two positions come from the list.
                case "MemoryChangeBeepTonesFrequency":
                case "VolumeControlBeepTonesFrequency_1_0_Firmware":
                case "ShutdownToneFrequency":
                case "PowerOnBeepTonesFrequency":
                    taperValues = new double[]{3000.0, 2000.0, 1500.0, 1000.0, 500.0};
                    return new Taper(taperValues);

                // Sixteen levels from 135 down to 60 in steps of 5, so entry n is 135 - 5n and
                // entry 15 is 60. The Standard, Davinci675 and Custom tables below use the same
                // step and also end at 60. They differ only in their starting value, and so in
                // their length.
                case "LowBatteryBeepTonesLevelDynamic":
                case "ShutdownToneLevelDynamic":
                case "MemoryChangeBeepTonesLevelDynamic":
                case "StandbyBeepTonesLevelDynamic":
                case "TelephoneBeepTonesLevelDynamic":
                case "VolumeControlBeepTonesLevelDynamic":
                case "VCMaxBeepTonesLevelDynamic":
                case "VCMinBeepTonesLevelDynamic":
                case "VCIncreaseBeepTonesLevelDynamic":
                case "VCDecreaseBeepTonesLevelDynamic":
                case "VCIntermediateBeepTonesLevelDynamic":
                case "SelfDiagFailBeepToneLevelDynamic":
                case "SelfDiagPassBeepToneLevelDynamic":
                case "ReminderBeepTonesLevelDynamic":
                case "PowerOnBeepTonesLevelDynamic":
                case "DTMFUnlockBeepToneLevelDynamic":
                case "TruLinkStreamBoostMemoryChangeBeepToneLevelDynamic":
                case "ANCSBeepToneLevelDynamic":
                case "SpecialFeatureBeepToneLevelDynamic":
                case "NoiseControlBeepToneLevelDynamic":
                case "PhoneAlertIndicatorToneLevelDynamic":
                case "GenericFailBeepToneLevelDynamic":
                case "TinnitusHomeIndicatorTonesLevelDynamic":
                case "TinnitusMinIndicatorTonesLevelDynamic":
                case "TinnitusMaxIndicatorTonesLevelDynamic":
                case "TinnitusStepIndicatorTonesLevelDynamic":
                case "CrosStreamStartBeepTonesLevelDynamic":
                case "CrosStreamStopBeepTonesLevelDynamic":
                case "BalanceHomeIndicatorTonesLevelDynamic":
                case "BalanceMinIndicatorTonesLevelDynamic":
                case "BalanceMaxIndicatorTonesLevelDynamic":
                case "BalanceStepIndicatorTonesLevelDynamic":
                    taperValues = new double[]
                    {
                        135, 130, 125, 120, 115, 110, 105, 100,
                        95, 90, 85, 80, 75, 70, 65, 60
                    };
                    return new Taper(taperValues);

                case "LowBatteryBeepTonesLevelStandard":
                case "ShutdownToneLevelStandard":
                case "MemoryChangeBeepTonesLevelStandard":
                case "StandbyBeepTonesLevelStandard":
                case "TelephoneBeepTonesLevelStandard":
                case "VolumeControlBeepTonesLevelStandard":
                case "VCMaxBeepTonesLevelStandard":
                case "VCMinBeepTonesLevelStandard":
                case "VCIncreaseBeepTonesLevelStandard":
                case "VCDecreaseBeepTonesLevelStandard":
                case "SelfDiagFailBeepToneLevelStandard":
                case "SelfDiagPassBeepToneLevelStandard":
                case "ReminderBeepTonesLevelStandard":
                case "PowerOnBeepTonesLevelStandard":
                case "DTMFUnlockBeepToneLevelStandard":
                case "TruLinkStreamBoostMemoryChangeBeepToneLevelStandard":
                case "ANCSBeepToneLevelStandard":
                case "SpecialFeatureBeepToneLevelStandard":
                case "NoiseControlBeepToneLevelStandard":
                case "PhoneAlertIndicatorToneLevelStandard":
                case "GenericFailBeepToneLevelStandard":
                case "TinnitusHomeIndicatorTonesLevelStandard":
                case "TinnitusMinIndicatorTonesLevelStandard":
                case "TinnitusMaxIndicatorTonesLevelStandard":
                case "TinnitusStepIndicatorTonesLevelStandard":
                case "BalanceHomeIndicatorTonesLevelStandard":
                case "BalanceMinIndicatorTonesLevelStandard":
                case "BalanceMaxIndicatorTonesLevelStandard":
                case "BalanceStepIndicatorTonesLevelStandard":
                    // Eleven entries from 110 down to 60; entry n is 110 - 5n, so entry 4 is 90.
                    taperValues = new double[]
                    {
                        110, 105, 100, 95, 90, 85, 80, 75,
                        70, 65, 60
                    };
                    return new Taper(taperValues);

                case "LowBatteryBeepTonesLevelDavinci675":
                case "ShutdownToneLevelDavinci675":
                case "MemoryChangeBeepTonesLevelDavinci675":
                case "StandbyBeepTonesLevelDavinci675":
                case "TelephoneBeepTonesLevelDavinci675":
                case "VolumeControlBeepTonesLevelDavinci675":
                case "SelfDiagFailBeepToneLevelDavinci675":
                case "SelfDiagPassBeepToneLevelDavinci675":
                case "ReminderBeepTonesLevelDavinci675":
                    // Thirteen entries from 120 down to 60; entry n is 120 - 5n, so entry 2 is 110
                    // and entry 12 is 60.
                    taperValues = new double[]
                    {
                        120, 115, 110, 105, 100, 95, 90, 85, 80, 75,
                        70, 65, 60
                    };
                    return new Taper(taperValues);

                case "LowBatteryBeepTonesLevelCustom":
                case "ShutdownToneLevelCustom":
                case "MemoryChangeBeepTonesLevelCustom":
                case "StandbyBeepTonesLevelCustom":
                case "TelephoneBeepTonesLevelCustom":
                case "VolumeControlBeepTonesLevelCustom":
                case "VCMaxBeepTonesLevelCustom":
                case "VCMinBeepTonesLevelCustom":
                case "SelfDiagFailBeepToneLevelCustom":
                case "SelfDiagPassBeepToneLevelCustom":
                case "ReminderBeepTonesLevelCustom":

                case "PowerOnBeepTonesLevelCustom":
                case "DTMFUnlockBeepToneLevelCustom":
                case "TruLinkStreamBoostMemoryChangeBeepToneLevelCustom":
                case "ANCSBeepToneLevelCustom":
                case "SpecialFeatureBeepToneLevelCustom":
                case "NoiseControlBeepToneLevelCustom":
                case "PhoneAlertIndicatorToneLevelCustom":
                case "GenericFailBeepToneLevelCustom":
                case "TinnitusHomeIndicatorTonesLevelCustom":
                case "TinnitusMinIndicatorTonesLevelCustom":
                case "TinnitusMaxIndicatorTonesLevelCustom":
                case "TinnitusStepIndicatorTonesLevelCustom":

                case "BalanceHomeIndicatorTonesLevelCustom":
                case "BalanceMinIndicatorTonesLevelCustom":
                case "BalanceMaxIndicatorTonesLevelCustom":
                case "BalanceStepIndicatorTonesLevelCustom":

                    // Nine entries from 100 down to 60; entry n is 100 - 5n, so entry 8 is 60.
                    taperValues = new double[]
                    {
                        100, 95, 90, 85, 80, 75, 70, 65, 60
                    };
                    return new Taper(taperValues);
                // Three entries that the two-argument fill method labels Fast, Medium and Slow in
                // that order, so the value 2 reads Fast and the value 5 reads Slow.
                case "GMRReleaseTimeout":
                    taperValues = new double[]
                    {
                        2, 3, 5
                    };
                    return new Taper(taperValues);
                // These binary switches share {0, 1}. Many of the names sit in the fill method's
                // Off/On group, so 0 reads Off and 1 reads On. Some get their own pair:
                // TwoPositionDirectionality reads Omnidirectional/Directional,
                // TieGSoftAndGAvgTogether reads Independently/Related, and
                // FeedbackCancellationSensitivity reads Normal/Extended. The Alert names have no
                // label case, so they print as "0" and "1".
                case "AADAvailable":
                case "ANCSBeepToneEnabled":
                case "ATREnabled":
                case "AudioStreamingEnabled":
                case "AudioStreamingMode":
                case "AudioStreamingOverrideEnabled":
                case "AutocoilEnabled":
                case "AutomaticBeepTonesLevelChangeEnabled":
                case "AutoStreamingEnabled":
                case "BalanceHomeIndicatorTonesEnabled":
                case "BalanceMaxIndicatorTonesEnabled":
                case "BalanceMinIndicatorTonesEnabled":
                case "BalanceStepIndicatorTonesEnabled":
                case "BinauralBeamformingEnabled":
                case "CapSwitchSleepModeEnabled":
                case "CellPhoneEntertainmentDeviceEnabled":
                case "CrosStreamStartBeepTonesEnabled":
                case "CrosStreamStopBeepTonesEnabled":
                case "DirectionalityPlus":
                case "DTMFRemoteProgrammingEnable":
                case "DTMFUnlockBeepToneEnabled":
                case "DynamicAdvantage":
                case "E2EDynamicDirectionalityEnabled":
                case "E2EMachineNoiseEnabled":
                case "E2EMusicAdaptationEnabled":
                case "E2ESelfCheckInitializationEnabled":
                case "E2ESyncEnableAll":
                case "E2EVolumeControlEnabled":
                case "E2EWindNoiseManagementEnabled":
                case "EnableMT":
                case "EnvironmentDetectionEnabled":
                case "FeedbackCancellationSensitivity":
                case "FrequencyTranslationEnabled":
                case "GenericFailBeepToneEnabled":
                case "GestureExtendedPressE2E":
                case "GestureTxExtendedPressE2E":
                case "GestureLongPressE2E":
                case "GestureRotateE2E":
                case "GestureShortPressE2E":
                case "GestureTxShortPressE2E":
                case "GestureTapE2E":
                case "GestureTxTapE2E":
                case "GMRActiveE2E":
                case "IncludeLastMemoryInRotation":
                case "LightningAdapterEnabled":
                case "LowBatteryBeepTonesAlert":
                case "LowBatteryBeepTonesEnabled":
                case "MediumPushAndHoldEnabled":
                case "MemoryChangeBeepTonesAlert":
                case "MemoryChangeBeepTonesEnabled":
                case "MiniMobileEnabled":
                case "MusicMECOEnabled":
                case "NoiseControlBeepToneEnabled":
                case "OcclusionManagementEnabled":
                case "OverrideEarToEar":
                case "PhoneAlertIndicatorToneEnabled":
                case "PhysicalVolumeControlEnabled":
                case "PowerOnBeepTonesAlert":
                case "PowerOnBeepTonesEnabled":
                case "PushAndHoldSwitchMemoriesEnabled":
                case "PushAndHoldSwitchPowerOnOffEnabled":
                case "PushButtonMixed":
                case "ReminderBeepToneAlert":
                case "ReminderBeepTonesEnabled":
                case "RemoteControlEnabled":
                case "RemoteMicEnabled":
                case "SelfDiagEnable":
                case "SelfDiagFailBeepToneAlert":
                case "SelfDiagFailBeepTonesEnabled":
                case "SelfDiagPassBeepToneAlert":
                case "SelfDiagPassBeepTonesEnabled":
                case "SelfLearningEnable":
                case "ShutdownToneEnabled":
                case "SpecialFeatureBeepToneEnabled":
                case "StandbyBeepTonesEnabled":
                case "TelecoilEnabled":
                case "TelephoneBeepTonesEnabled":
                case "TelephoneEnabled":
                case "TieGSoftAndGAvgTogether":
                case "TinnitusHomeIndicatorTonesEnabled":
                case "TinnitusMaxIndicatorTonesEnabled":
                case "TinnitusMinIndicatorTonesEnabled":
                case "TinnitusMuteMicEnabled":
                case "TinnitusStepIndicatorTonesEnabled":
                case "TruLinkStreamBoostMemoryChangeBeepToneEnabled":
                case "TwoPositionDirectionality":
                case "VCDecreaseBeepTonesEnabled":
                case "VCIncreaseBeepTonesEnabled":
                case "VCIntermediateBeepTonesEnabled":
                case "VCMaxBeepTonesEnabled":
                case "VCMinBeepTonesEnabled":
                case "VolumeControlBeepTonesEnabled":
                case "VolumeResetOnMemoryChangeEnabled":
                case "WhoopManagementEnabled":
                case "WidebandOCLPlusEnabled":
                case "NaturalEarEnabled":
                case "PowerOffIndicatorEnabled":
                case "DataLogEnabled":
                case "IncludeCustomMemoryInRotation":
                case "CloudRemoteProgrammingEnabled":
                case "AccessoryVolumeMaxIndicatorEnabled":
                case "AccessoryVolumeMinIndicatorEnabled":
                case "AccessoryVolumeStepIndicatorEnabled":
                case "AccessoryStreamIndicatorEnabled":
                case "FallManagementAlertSentIndicatorEnabled":
                case "FallManagementAlertReceivedIndicatorEnabled":
                case "FallManagementAlertCancelledIndicatorEnabled":
                case "FallManagementCommunicationFailureIndicatorEnabled":
                case "FallManagementAlertSentCueEnabled":
                case "FallManagementAlertReceivedCueEnabled":
                case "FallManagementAlertCancelledCueEnabled":
                case "PersonalAssistantReadyToAssistIndicatorEnabled":
                case "PersonalAssistantCommunicationFailureIndicatorEnabled":
                case "TuningAssistantReadyToAssistIndicatorEnabled":
                case "PhoneCallContextualUIEnabled":
                    taperValues = new double[]
                    {
                        0, 1
                    };

                    return new Taper(taperValues);
                // The values run 1 then 0, the reverse of the binary group above. The fill method
                // places this name in its Off/On group, so position 0, which holds 1, reads Off,
                // and position 1, which holds 0, reads On.
                case "FeedbackCancellationMidFrequencyManagement":
                    taperValues = new double[]
                    {
                        1,
                        0
                    };

                    return new Taper(taperValues);
                // The values start at 1 rather than 0. The fill method labels them OnOff for 1 and
                // VolumeLevel for 2.
                case "VolumeControlIndicatorStyle":
                    taperValues = new double[]
                    {
                        1, 2
                    };

                    return new Taper(taperValues);
                // Four entries from 0 to 3. The two-argument fill method has no case for this name
                // and prints the digits. The three-argument method lists VoiceLanguage with the
                // frequency names, so a supplied list fills the last list.Length positions; with a
                // four-item list, it fills all four.
                case "VoiceLanguage":
                    taperValues = new double[]
                    {
                        0, 1, 2, 3
                    };
                    return new Taper(taperValues);
                // Nine names share {0, 1, 2}, and each has a three-label case in the two-argument
                // fill method. For example, FeedbackCancellation reads Off, Moderate and Strong,
                // and CrosBiCrosMode reads Bicros, Cros and AudioSendOnly.
                case "ThresholdLowFrequencySpeech":
                case "ThresholdHighFrequencySpeech":
                case "FeedbackCancellation":
                case "DirectionalLowFrequencyRollOff":
                case "Directionality":
                case "AutomaticAdaptiveDirectionality":
                case "RemoteControlSpecialFeature":
                case "RemoteControlType":
                case "CrosBiCrosMode":
                    taperValues = new double[]
                    {
                        0, 1, 2
                    };

                    return new Taper(taperValues);
                // Four entries paired with four fixed literal labels in the fill method, which are
                // written as they stand and not looked up through AudiologyTranslator.
                case "E2EPhoneStreamingMode":

                    taperValues = new double[]
                    {
                        0, 1, 2, 3
                    };

                    return new Taper(taperValues);

                case "FourPositionDirectionality":
                    taperValues = new double[]
                    {
                        0, 1, 2, 2
                    };

                    return new Taper(taperValues);
                // Shares the Directionality labels in the fill method, so 0, 1 and 2 read
                // Omnidirectional, Directional and Auto.
                case "OldDirectionalityUsingAADParameters":
                    taperValues = new double[]
                    {
                        0, 1, 2
                    };

                    return new Taper(taperValues);
                // Also uses the Directionality labels, so here the value 3 at position 2 reads
                // Auto.
                case "OlderDirectionalityUsingAADParameters":
                    taperValues = new double[]
                    {
                        0, 1, 3
                    };

                    return new Taper(taperValues);
                // Five entries labelled Off, Low, Medium, Mid_High and High by position, so 9
                // reads Mid_High and 15 reads High.
                case "E2EPhoneStreamingMicGain":
                    taperValues = new double[]
                    {
                        0, 3, 6, 9, 15
                    };

                    return new Taper(taperValues);
                // Four names share 0 through 3, and each has its own four-label case. For example,
                // RockerSwitch reads Bidirectional, VCOnly, MemorySelectOnly and Mixed, and
                // DirectionalityK312ATR adds ATR after Auto.
                case "DirectionalityK312ATR":
                case "DirectAudioInput":
                case "RockerSwitch":
                case "VolumeControlDirection":
                    taperValues = new double[]
                    {
                        0, 1, 2, 3
                    };

                    return new Taper(taperValues);
                // Six entries. The fill method's six-label cases for this family use names with a
                // _Dir or _Omni suffix, and the two sets differ only in the order of positions 3
                // and 4.
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigher":
                    taperValues = new double[]
                    {
                        0, 1, 2, 3, 4, 5
                    };

                    return new Taper(taperValues);
                // Four names share five entries from 0 to 4, and each has a five-label case.
                // MusicAdaptation reads Off through Maximum, and its MusicMemoryEnvironment
                // variant differs only at position 0, where it reads Normal.
                case "DirectAudioInputAdvanced":
                case "AudioStreamingMicrophoneEnabledPerMemory":
                case "MusicAdaptation":
                case "MusicAdaptation_MusicMemoryEnvironment":
                    taperValues = new double[]
                                      {
                                          0, 1, 2, 3, 4
                                      };

                    return new Taper(taperValues);
                // Seven entries from 1 to 7 with no label case, so the fill methods label them "1"
                // through "7".
                case "FrequencyTranslationRange":
                    taperValues = new double[]
                    {
                        1, 2, 3, 4, 5, 6, 7
                    };

                    return new Taper(taperValues);
                case "ThresholdSpectrumType":
                    taperValues = new double[]
                    {
                        0, 15, 30, 00
                    };

                    return new Taper(taperValues);
                // Three entries labelled Full, Reduced and Off. The fill method writes the last
                // two labels only when its array has exactly three slots, so this table's length
                // decides whether they appear.
                case "PowerOn":
                    taperValues = new double[]
                    {
                        0, 6, 11
                    };

                    return new Taper(taperValues);
                case "AutoSleepEnabled":
                    taperValues = new double[]
                    {
                        0, 1
                    };

                    return new Taper(taperValues);
                // Sixteen entries. They step by 2 from 10 to -10, then by 4 down to -30. With
                // LowestVCTaperValueIndB at 30, the two-argument fill method labels
                // PhysicalVolumeControl and VirtualVolumeControl 40, 38, and so on down to 20,
                // then 16, 12, 8, 4 and 0. The Custom and DTMF analog names fall to the fill
                // method's default and print the raw values, from 10 to -30.
                case "PhysicalVolumeControl":
                case "VirtualVolumeControl":
                case "PhysicalVolumeControlCustom":
                case "VirtualVolumeControlCustom":
                case "DTMFVolumeControlAnalog":
                    taperValues = new double[]
                    {
                        10, 8, 6, 4, 2, 0, -2, -4, -6, -8,
                        -10, -14, -18, -22, -26, -30
                    };

                    return new Taper(taperValues);

                // Twenty-one entries from 10 to -30 in even steps of 2. DigitalVolumeControl,
                // DTMFVolumeControlCapSwitch and CapSwitchVolumeControl are offset by 30 in the
                // fill method, so they read 40, 38 and so on down to 0. DTMFVolumeControlDigital
                // has no label case and prints the raw values.
                case "DTMFVolumeControlDigital":
                case "DigitalVolumeControl":
                case "DTMFVolumeControlCapSwitch":
                case "CapSwitchVolumeControl":

                    taperValues = new double[]
                    {
                        10, 8, 6, 4, 2, 0, -2, -4, -6, -8,
                        -10, -12, -14, -16, -18, -20, -22, -24,
                        -26, -28, -30
                    };

                    return new Taper(taperValues);
                // Thirty-one entries from 10 to -20 in steps of 1. The fill method adds
                // LowestRemoteOnlyTaperValueIndB (20), so entry 0 reads 30, entry 10 (value 0)
                // reads 20, and entry 30 reads 0.
                case "RemoteOnlyVolumeControl":

                    taperValues = new double[]
                    {
                        10, 9, 8, 7, 6, 5, 4, 3, 2, 1,
                        0, -1, -2, -3, -4, -5, -6, -7, -8,
                        -9, -10, -11, -12, -13, -14, -15, -16,
                        -17, -18, -19, -20
                    };
                    return new Taper(taperValues);
                // None of the range tables from here through CapSwitchVCRangeFW1_2ForMfgSuite has
                // a label case except CapSwitchVCRangeFW1_2. Its labels Half, ThreeQuarters, Three
                // and Five pair with 8, 12, 16 and 24. The other range tables print their numbers,
                // so this one prints "8", "12", "20" and "40".
                case "DigitalVCRange":
                    taperValues = new double[]
                    {
                        8, 12, 20, 40
                    };

                    return new Taper(taperValues);
                case "ShorterDigitalVCRange":
                    taperValues = new double[]
                    {
                        8, 12, 16
                    };

                    return new Taper(taperValues);

                case "CapSwitchVCRange":
                    taperValues = new double[]
                    {
                        8, 16, 24, 32, 40
                    };

                    return new Taper(taperValues);
                case "CapSwitchVCRangeFW1_2":
                    taperValues = new double[]
                    {
                        8, 12, 16, 24
                    };

                    return new Taper(taperValues);
                case "CapSwitchVCRangeFW1_2ForMfgSuite":
                    taperValues = new double[]
                    {
                        8, 12, 16, 40
                    };

                    return new Taper(taperValues);
                // Nine entries descending from 2 to -6 in steps of 1. With no label case, the
                // labels are "2", "1", "0" and so on down to "-6".
                case "DynDirSwitchingThresholds":
                    taperValues = new double[]
                    {
                        2, 1.0, 0.0, -1.0, -2.0, -3.0, -4.0, -5.0, -6
                    };

                    return new Taper(taperValues);
                // Five names share {5, 3, 1}. OtherSpeechAttack, OtherSpeechRelease and
                // NoiseOnlyGainAttackRelease have labels in the fill method: Normal, Slow and
                // Fast, so 5 reads Normal and 1 reads Fast. NoiseAttackRelease and
                // SpeechInNoiseAttackRelease have no label case and print "5", "3" and "1".
                case "OtherSpeechAttack":
                case "OtherSpeechRelease":
                case "NoiseOnlyGainAttackRelease":
                case "NoiseAttackRelease":
                case "SpeechInNoiseAttackRelease":
                    taperValues = new double[]
                    {
                        5, 3, 1
                    };
                    return new Taper(taperValues);

                // Labelled Normal, Slow and Fast by the same fill-method group, so 15 reads
                // Normal, 10 reads Slow and 3 reads Fast.
                case "DynDirTransitionStep":
                    taperValues = new double[]
                    {
                        15, 10, 3
                    };
                    return new Taper(taperValues);

                // 5.0 * 0.1 is a constant expression folded at compile time and evaluates to 0.5,
                // so the array is {0.5, 0.2, 0.1}. No label case matches these three names, so
                // their labels are the printed numbers.
                case "WindNoiseAttack":
                case "MachineNoiseAttack":
                case "OwnSpeechAttack":
                    taperValues = new double[]
                    {
                        5.0 * 0.1, 0.2, 0.1
                    };
                    return new Taper(taperValues);
                case "WindNoiseRelease":
                case "MachineNoiseRelease":
                    taperValues = new double[]
                    {
                        2, 1, .5
                    };
                    return new Taper(taperValues);
                // Multiplying by 1 leaves each value unchanged, so the array is {2, 2, 0.5}: the
                // same as the wind and machine release table, except that the middle entry is 2
                // instead of 1.
                case "OwnSpeechRelease":
                    taperValues = new double[]
                    {
                        2 * 1, 2 * 1, .5 * 1
                    };
                    return new Taper(taperValues);
                // new[] infers double[] from the mixed literals, so the int 5 becomes 5.0 next to
                // the two 0.02 entries.
                case "CompressionAttack":
                    taperValues = new[]
                    {
                        5, 0.02, 0.02
                    };
                    return new Taper(taperValues);
                case "CompressionRelease":
                    taperValues = new double[]
                    {
                        5, 2, 0.5
                    };
                    return new Taper(taperValues);
                // These time-constant tables, including the OTE variants below, have no label case
                // under their own names, so the fill methods print their numbers, for example "5",
                // "2" and "1".
                case "TransToCompressionTC":
                    taperValues = new double[]
                    {
                        5, 2, 1
                    };
                    return new Taper(taperValues);
                case "TransToExpansionTC":
                    taperValues = new double[]
                    {
                        5, 1, 1
                    };
                    return new Taper(taperValues);

                case "TransToCompressionTCOTE":
                    taperValues = new double[]
                    {
                        5, 5, 3
                    };
                    return new Taper(taperValues);
                case "TransToExpansionTCOTE":
                    taperValues = new double[]
                    {
                        5, 2, 2
                    };
                    return new Taper(taperValues);
                case "ThresholdLowFrequencyFlat":

                    // Ten entries from 76 down to 40 in steps of 4. The high-frequency table below
                    // is exactly 10 lower at every position, running from 66 to 30.
                    taperValues = new double[]
                    {
                        76.0, 72.0, 68.0, 64.0, 60.0, 56.0, 52.0, 48.0, 44.0,
                        40.0
                    };

                    return new Taper(taperValues);
                case "ThresholdHighFrequencyFlat":

                    taperValues = new double[]
                    {
                        66.0, 62.0, 58.0, 54.0, 50.0, 46.0, 42.0, 38.0, 34.0,
                        30.0
                    };
                    return new Taper(taperValues);
                // The fill method gives these four values the literal labels "1" to "4", which are
                // not looked up through AudiologyTranslator. LowThresholdPresetsActive below has
                // no label case and prints "0" and "1".
                case "LowThresholdPresets":
                    taperValues = new double[]
                                      {
                                          1, 2, 3, 4
                                      };
                    return new Taper(taperValues);
                case "LowThresholdPresetsActive":
                    taperValues = new double[]
                                      {
                                          0, 1
                                      };
                    return new Taper(taperValues);
                // Five values, symmetric about 0 in steps of 2.5. They are labelled Comfort,
                // Moderate, Normal, Strong and Clarity, so 0 reads Normal and 5 reads Clarity.
                case "ComfortToClarity":
                    taperValues = new[]
                                      {
                                          -5.0, -2.5, 0, 2.5, 5.0
                                      };
                    return new Taper(taperValues);
                // new[] infers double[] from 0.0, so the ints 1, 2 and 3 are stored as doubles.
                // The fill method labels them Low, Medium, High and Adaptive.
                case "ExperienceManagerLevel":
                    taperValues = new[]
                                      {0.0, 1, 2, 3};
                    return new Taper(taperValues);

                case "VolumeControlDirection_SprinklerOnly":
                    taperValues = new[]
                                      {
                                          0.0, 1
                                      };
                    return new Taper(taperValues);
                // The SMNR, AHL, SNR-offset and gain-table-slope tables each hold five entries.
                // The IIC variants change only the last entry of their base table. The Mandarin
                // variants change more positions. No label case matches any of these names, so
                // their labels are the printed numbers in the current culture.
                case "SMNRMaximumAttenuation":
                    taperValues = new[]
                    {
                        (double) -1, -6.0, -8.0, -10.0, -12.0
                    };
                    return new Taper(taperValues);

                case "SMNRMaximumAttenuationIIC_SolleNia":
                case "SMNRMaximumAttenuationIIC":
                    taperValues = new[]
                    {
                        (double) -1, -6.0, -8.0, -10.0, -20.0
                    };
                    return new Taper(taperValues);

                case "SMNRMaximumAttenuationMandarin":
                    taperValues = new[]
                    {
                        (double) -1, -6.631, -8.795, -11.0, -20.0
                    };
                    return new Taper(taperValues);

                case "SMNRMinimumAttenuation":
                    taperValues = new[]
                    {
                        -3.0, -3.0, -3.0, -3.0, -3.0
                    };
                    return new Taper(taperValues);

                case "SMNRMinimumAttenuationMandarin":
                    taperValues = new[]
                    {
                        (double) -5, -5.0, -5.0, -5.0, -5.0
                    };
                    return new Taper(taperValues);
                case "SMNRExpansionThresholdOffsetSlope":
                    taperValues = new[]
                    {
                        0, 0.423, 0, 0, 0
                    };
                    return new Taper(taperValues);
                case "AHLPerLevel":
                    taperValues = new[]
                    {
                        0.0, -0.15, -0.2, -0.25, -0.66
                    };
                    return new Taper(taperValues);

                case "AHLPerLevelMandarin":
                    taperValues = new[]
                    {
                        0.0, -0.1875, -0.242, -0.3125, -0.625
                    };
                    return new Taper(taperValues);
                case "SNROffsetDefault":
                    taperValues = new[]
                    {
                        3.763, 3.763, 3.763, 3.763, 3.763
                    };
                    return new Taper(taperValues);
                case "SNROffsetDefaultIIC":
                    taperValues = new[]
                    {
                        3.763, 3.763, 3.763, 3.763, 6.7261
                    };
                    return new Taper(taperValues);
                case "SNROffsetDefaultMandarin":
                    taperValues = new[]
                    {
                        3.48, 3.48, 3.48, 3.48, 6.443
                    };
                    return new Taper(taperValues);
                case "GainTableSlope":
                    taperValues = new[]
                    {
                        1.906, 1.906, 1.906, 1.906, 1.906
                    };
                    return new Taper(taperValues);
                case "GainTableSlopeIIC":
                    taperValues = new[]
                    {
                        1.906, 1.906, 1.906, 1.906, 2.5
                    };
                    return new Taper(taperValues);
                case "GainTableSlopeMandarin":
                    taperValues = new[]
                    {
                        2.344, 2.344, 2.344, 2.344, 2.883
                    };
                    return new Taper(taperValues);
                // The first-key table holds 5 through 9 and the second-key table below holds 0
                // through 9. Neither has a label case, so each label is the digit itself.
                case "DTMFRemoteProgrammingStartSessionFirstKey":
                    taperValues = new[]
                    {
                        5.0, 6.0, 7.0, 8.0, 9.0
                    };
                    return new Taper(taperValues);
                case "DTMFRemoteProgrammingStartSessionSecondKey":
                    taperValues = new[]
                    {
                        0.0, 1, 2, 3, 4, 5, 6, 7, 8, 9
                    };
                    return new Taper(taperValues);
                // Eleven entries from 0 to 10. The fill method puts this name in its level group,
                // so each label is the value followed by the DecibelsHearingInstrument text, for
                // example 4 followed by that text at position 4.
                case "FrequencyTranslationGain":
                    taperValues = new[]
                                      {
                                          0.0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10
                                      };
                    return new Taper(taperValues);
                // The four reserve-gain tables pair with label cases that are not cached. Step2dB
                // reads None, Minimal, Mild and Medium for 0, 2, 4 and 6. Step4dB and Hydra both
                // read None, Mild, Strong and Maximum for 0, 4, 8 and 12. DRVC adds Strong for 8.
                case "HIAReserveGainAdjustment_Step2dB":
                    taperValues = new[]
                                      {
                                          0.0, 2, 4, 6
                                      };
                    return new Taper(taperValues);
                case "HIAReserveGainAdjustment_Step4dB":
                    taperValues = new[]
                                      {
                                          0.0, 4, 8, 12
                                      };
                    return new Taper(taperValues);
                case "HIAReserveGainAdjustment_DRVC":
                    taperValues = new[]
                                      {
                                          0.0, 2, 4, 6, 8
                                      };
                    return new Taper(taperValues);
                case "HIAReserveGainAdjustment_Hydra":
                    taperValues = new[]
                                      {
                                          0.0, 4, 8, 12
                                      };
                    return new Taper(taperValues);
                // Two step sizes labelled Minimal and Mild. The DRVC variant below has the single
                // value 2, labelled Minimal.
                case "VolumeControlStepSize":
                    taperValues = new[]
                                      {
                                          2.0, 4
                                      };
                    return new Taper(taperValues);
                case "VolumeControlStepSize_DRVC":
                    taperValues = new[]
                                      {
                                          2.0
                                      };
                    return new Taper(taperValues);
                // Each GMRActiveInactive table pairs 0 with one other number. None has a label
                // case, so both fill methods print them, for example "0" and "15".
                case "GMRActiveInactive_Active":
                    taperValues = new[]
                                      {
                                          0.0, 15
                                      };
                    return new Taper(taperValues);
                case "GMRActiveInactive_Inactive":
                    taperValues = new[]
                                      {
                                          0.0, 16
                                      };
                    return new Taper(taperValues);
                case "GMRActiveInactive_Active_E2E":
                    taperValues = new[]
                                      {
                                          0.0, 31
                                      };
                    return new Taper(taperValues);
                case "GMRActiveInactive_Inactive_E2E":
                    taperValues = new[]
                                      {
                                          0.0, 32
                                      };
                    return new Taper(taperValues);
                case "GMRActiveInactive_Active_E2E_CrosReceiver":
                    taperValues = new[]
                                      {
                                          0.0, 57
                                      };
                    return new Taper(taperValues);
                case "GMRActiveInactive_Inactive_E2E_CrosReceiver":
                    taperValues = new[]
                                      {
                                          0.0, 58
                                      };
                    return new Taper(taperValues);
                // Eleven entries from 0 to 10. The fill method ignores these values and labels
                // each position with its distance from position 5, giving 5, 4, 3, 2, 1, 0, 1, 2,
                // 3, 4, 5.
                case "BalanceControl":
                    taperValues = new[]
                                      {
                                          0.0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10
                                      };
                    return new Taper(taperValues);
                // Five entries labelled MicOn, Attenuation3dB, Attenuation6dB, Attenuation9dB and
                // MicOff by position. The label set is not cached, so it is rebuilt on every call.
                case "TelecoilMicAttenuation":
                    taperValues = new[]
                                      {
                                          -0.01, -3.0, -6.0, -9.0, -40.0
                                      };
                    return new Taper(taperValues);


                // Three entries labelled None, Minimal and Mild. This label set is not cached
                // either.
                case "DynamicVolumeControl":
                    taperValues = new[]
                                      {
                                          0.0, 2, 4
                                      };
                    return new Taper(taperValues);

                // Builds the array inline without taperValues. The fill method's Off/On group
                // covers this name, so 0 reads Off and 6 reads On.
                case "OutputReferredOCLPlusEnabled":
                    return new Taper(new  []{
                        0.0, 6.0
                    });
                // Both tap-sensitivity tables hold three entries. The fill method labels them
                // under the plain name TapSensitivity as TapSensitivityMaximum,
                // TapSensitivityStandard and TapSensitivityCustom.
                case "TapSensitivity_Standard" :
                    return new Taper(new [] {5.0, 4.0, 3.0});
                case "TapSensitivity_Custom":
                    return new Taper(new [] {3.0, 2.0, 1.0});
                // Any name not matched above lands here, including a null name, because a string
                // switch matches no case for null. Concatenating null yields an empty string, so
                // the message then ends with the colon and space.
                default:
                    throw new AudiologyException(
                        "No taper values exist for this adjustment: "
                        + adjustmentName);
            }
        }

        /// <summary>
        /// Builds the display labels for one adjustment, one per taper position. A cache hit
        /// short-circuits everything. Otherwise a fixed label set, a formatted value per entry, or
        /// the plain numbers fill an array whose length is the taper's Count. Most cases store the
        /// result in performanceStringTable before returning it. The frequency group and every case
        /// from HIAReserveGainAdjustment_Step2dB down to the default return uncached arrays, which
        /// are rebuilt on each call.
        /// </summary>
        public virtual string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // The check runs before the taper is even read, so a later call for the same name
            // returns the first result whatever taper it passes. Labels are also frozen in the
            // language and culture that were current when they were first built.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // The length comes from the taper, but most cases write fixed indices. A taper shorter
            // than the labels a case writes throws IndexOutOfRangeException, and a longer one
            // leaves the extra positions null.
            var performanceString = new string[taperForThisAdjustment.Count];

            // The names are matched exactly and case-sensitively. A name missing from this switch
            // does not fail; it falls to the default and gets numeric labels.
            switch (adjustmentName)
            {
                case "GMRReleaseTimeout":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Fast);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Medium);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Slow);
                    // The array is added to the cache and then read back, so the caller receives
                    // the very instance stored in the cache.
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                // Eleven labels, matching the eleven-entry ReminderDateInterval taper one for one,
                // from Off for 0 through OneYear for 365.
                case "ReminderDateInterval":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Off);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.OneWeek);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.TwoWeeks);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.ThreeWeeks);
                    performanceString[4] = AudiologyTranslator.GetString(AudiologyStringKeys.OneMonth);
                    performanceString[5] = AudiologyTranslator.GetString(AudiologyStringKeys.TwoMonths);
                    performanceString[6] = AudiologyTranslator.GetString(AudiologyStringKeys.ThreeMonths);
                    performanceString[7] = AudiologyTranslator.GetString(AudiologyStringKeys.FourMonths);
                    performanceString[8] = AudiologyTranslator.GetString(AudiologyStringKeys.SixMonths);
                    performanceString[9] = AudiologyTranslator.GetString(AudiologyStringKeys.ElevenMonths);
                    performanceString[10] = AudiologyTranslator.GetString(AudiologyStringKeys.OneYear);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "Expansion":
                case "OwnSpeechGainReduction":
                case "QuietGainReduction_SolleNia":
                case "QuietGainReduction":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Off);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Mild);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Medium);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "OtherSpeechGainReduction":
                case "WindNoiseGainReduction_SolleNia":
                case "WindNoiseGainReduction":
                case "MachineNoiseGainReduction":
                case "NoiseManagement":
                case "NoiseOnlyGainReduction":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Off);
                    performanceString[1] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.NoiseManagementMinimal);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Mild);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Medium);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];

                // Returns the local array rather than re-reading the dictionary, but it is the
                // same object just cached, so the behaviour matches the other cached cases.
                case "MusicAdaptation":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Off);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Minimal);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Mild);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Medium);
                    performanceString[4] = AudiologyTranslator.GetString(AudiologyStringKeys.Maximum);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceString;

                // Identical to MusicAdaptation except at position 0, which reads Normal instead of
                // Off.
                case "MusicAdaptation_MusicMemoryEnvironment":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Normal);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Minimal);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Mild);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Medium);
                    performanceString[4] = AudiologyTranslator.GetString(AudiologyStringKeys.Maximum);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceString;

                // A large group of two-position switches labelled Off at 0 and On at 1. Its taper
                // needs at least two entries, and the binary tables in GetAdjustmentTaper supply
                // exactly two.
                case "EnableMT":
                case "LowBatteryBeepTonesEnabled":
                case "MemoryChangeBeepTonesEnabled":
                case "TelecoilEnabled":
                case "AutocoilEnabled":
                case "ATREnabled":
                case "TelephoneEnabled":
                case "VolumeControlBeepTonesEnabled":
                case "TinnitusHomeIndicatorTonesEnabled":
                case "TinnitusMinIndicatorTonesEnabled":
                case "TinnitusMaxIndicatorTonesEnabled":
                case "TinnitusStepIndicatorTonesEnabled":
                case "BalanceHomeIndicatorTonesEnabled":
                case "BalanceMinIndicatorTonesEnabled":
                case "BalanceMaxIndicatorTonesEnabled":
                case "BalanceStepIndicatorTonesEnabled":
                case "VCMaxBeepTonesEnabled":
                case "VCMinBeepTonesEnabled":
                case "VCIncreaseBeepTonesEnabled":
                case "VCDecreaseBeepTonesEnabled":
                case "VCIntermediateBeepTonesEnabled":
                case "PhysicalVolumeControlEnabled":
                case "PushAndHoldSwitchMemoriesEnabled":
                case "MediumPushAndHoldEnabled":
                case "PushAndHoldSwitchPowerOnOffEnabled":
                case "StandbyBeepTonesEnabled":
                case "TelephoneBeepTonesEnabled":
                case "AutomaticBeepTonesLevelChangeEnabled":
                case "OcclusionManagementEnabled":
                case "EnvironmentDetectionEnabled":
                case "IncludeLastMemoryInRotation":
                case "ReminderBeepTonesEnabled":
                case "FastOCL":
                case "ShutdownToneEnabled":
                case "SelfDiagEnable":
                case "SelfDiagPassBeepTonesEnabled":
                case "SelfDiagFailBeepTonesEnabled":
                case "PowerOnBeepTonesEnabled":
                case "DTMFUnlockBeepToneEnabled":
                case "TruLinkStreamBoostMemoryChangeBeepToneEnabled":
                case "ANCSBeepToneEnabled":
                case "SpecialFeatureBeepToneEnabled":
                case "NoiseControlBeepToneEnabled":
                case "PhoneAlertIndicatorToneEnabled":
                case "PushButtonMixed":
                case "AudioStreamingEnabled":
                case "AudioStreamingOverrideEnabled":
                case "FrequencyTranslationEnabled":
                case "E2EDynamicDirectionalityEnabled":
                case "E2EMachineNoiseEnabled":
                case "E2ESelfCheckInitializationEnabled":
                case "E2EVolumeControlEnabled":
                case "E2EWindNoiseManagementEnabled":
                case "E2ESyncEnableAll":
                case "RemoteControlEnabled":
                case "CellPhoneEntertainmentDeviceEnabled":
                case "DirectionalityPlus":
                case "AADAvailable":
                case "GenericFailBeepToneEnabled":
                case "MusicMECOEnabled":
                case "CrosStreamStartBeepTonesEnabled":
                case "CrosStreamStopBeepTonesEnabled":
                case "WidebandOCLPlusEnabled":
                case "OutputReferredOCLPlusEnabled":
                case "GestureShortPressE2E":
                case "GestureTxShortPressE2E":
                case "GestureExtendedPressE2E":
                case "GestureTxExtendedPressE2E":
                case "GestureLongPressE2E":
                case "GestureRotateE2E":
                case "GestureCapacativeTouchE2E":
                case "GestureTapE2E":
                case "GestureTxTapE2E":
                case "GMRActiveE2E":
                case "VolumeResetOnMemoryChangeEnabled":
                case "NaturalEarEnabled":
                case "PowerOffIndicatorEnabled":
                case "DataLogEnabled":
                case "IncludeCustomMemoryInRotation":
                case "CloudRemoteProgrammingEnabled":
                case "BNREnabled":
                case "AccessoryStreamIndicatorEnabled":
                case "AccessoryVolumeMaxIndicatorEnabled":
                case "AccessoryVolumeMinIndicatorEnabled":
                case "AccessoryVolumeStepIndicatorEnabled":
                case "FallManagementAlertSentIndicatorEnabled":
                case "FallManagementAlertReceivedIndicatorEnabled":
                case "FallManagementAlertCancelledIndicatorEnabled":
                case "FallManagementCommunicationFailureIndicatorEnabled":
                case "PersonalAssistantReadyToAssistIndicatorEnabled":
                case "PersonalAssistantCommunicationFailureIndicatorEnabled":
                case "LightningAdapterEnabled":
                case "TuningAssistantReadyToAssistIndicatorEnabled":
                case "PhoneCallContextualUIEnabled":
                case "FeedbackCancellationMidFrequencyManagement":
                    // With a longer taper, positions after 1 stay null, and that array is what
                    // gets cached.
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Off);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.On);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];

                case "VolumeControlIndicatorStyle":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.OnOff);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeLevel);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "DirectAudioInput":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Off);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Full);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.UniversalOnly);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Various);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];

                case "DirectionalLowFrequencyRollOff":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Off);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Optimized);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Wide);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "FeedbackCancellation":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Off);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Moderate);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Strong);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];

                // Position 0 is always Full. Reduced and Off are written only when the array has
                // exactly three slots. A shorter taper skips them, and a one-entry taper caches
                // just Full. A taper longer than three also skips them and leaves those slots
                // null.
                case "PowerOn":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Full);
                    if (performanceString.Length == 3)
                    {
                        performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Reduced);
                        performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Off);
                    }

                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "AutoSleepEnabled":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Off);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.On);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];

                // Three names share Omnidirectional, Directional and Auto. The Older table's value
                // 3 still reads Auto because the labels go by position, not by value.
                case "Directionality":
                case "OldDirectionalityUsingAADParameters":
                case "OlderDirectionalityUsingAADParameters":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Omnidirectional);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Directional);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Auto);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "TwoPositionDirectionality":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Omnidirectional);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Directional);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "DirectionalityK312ATR":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Omnidirectional);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Directional);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Auto);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.ATR);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "AutomaticAdaptiveDirectionality":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Omnidirectional);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Directional);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.AAD);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "FourPositionDirectionality":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Omnidirectional);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Directional);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Auto);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.AAD);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "TieGSoftAndGAvgTogether":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Independently);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Related);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "ThresholdSpectrumType":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.NH);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Mild);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Moderate);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Severe);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "ThresholdLowFrequencySpeech":
                case "ThresholdHighFrequencySpeech":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Low);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Medium);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.High);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];

                // Each label is the taper entry plus LowestVCTaperValueIndB, followed by the
                // DecibelsHearingInstrument text. For example, entry 0 holds 10 and reads 40, and
                // the last entry holds -30 and reads 0.
                case "PhysicalVolumeControl":
                case "VirtualVolumeControl":
                    // The loop runs from the last index down, but each position is written
                    // independently, so the order has no effect on the result.
                    for (var i = taperForThisAdjustment.Count - 1; i >= 0; i--)
                    {
                        // String interpolation formats the double sum in the current culture, so a
                        // fractional result would show that culture's decimal separator.
                        performanceString[i] =
                            $"{taperForThisAdjustment[i] + LowestVCTaperValueIndB} {AudiologyTranslator.GetString(AudiologyStringKeys.DecibelsHearingInstrument)}";
                    }

                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];

                // Same offset formatting as the physical and virtual controls. With the 21-entry
                // digital table, the labels step by 2 from 40 down to 0.
                case "DigitalVolumeControl":
                case "DTMFVolumeControl":
                case "DTMFVolumeControlCapSwitch":
                case "CapSwitchVolumeControl":
                    for (var j = taperForThisAdjustment.Count - 1; j >= 0; j--)
                    {
                        performanceString[j] =
                            $"{taperForThisAdjustment[j] + LowestVCTaperValueIndB} {AudiologyTranslator.GetString(AudiologyStringKeys.DecibelsHearingInstrument)}";
                    }

                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "RemoteOnlyVolumeControl":

                    // Uses the remote-only offset of 20, so the 31-entry remote table reads 30 at
                    // entry 0 and 0 at entry 30.
                    for (var k = taperForThisAdjustment.Count - 1; k >= 0; k--)
                    {
                        performanceString[k] =
                            $"{taperForThisAdjustment[k] + LowestRemoteOnlyTaperValueIndB} {AudiologyTranslator.GetString(AudiologyStringKeys.DecibelsHearingInstrument)}";
                    }

                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "BalanceControl":

                    // The label depends only on the position x, never on the taper value. Math.Abs
                    // of the int x - 5 gives 5 at x = 0, 0 at x = 5 and 5 again at x = 10. A taper
                    // of a different length still gets these position-based distances.
                    for (var x = 0; x < taperForThisAdjustment.Count; x++)
                    {
                        performanceString[x] =
                            (Math.Abs(x - 5)).ToString(CultureInfo.CurrentCulture);
                    }

                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];

                // Each frequency label is the taper value followed by the Hertz text. With the
                // five-entry frequency table, position 0 reads 3000 followed by that text. With
                // the one-entry zero table, the only label is 0 followed by that text.
                case "VolumeControlBeepTonesFrequency":
                case "VCMaxBeepTonesFrequency":
                case "VCMinBeepTonesFrequency":
                case "VCIncreaseBeepTonesFrequency":
                case "VCDecreaseBeepTonesFrequency":
                case "VCIntermediateBeepTonesFrequency":

                case "TelephoneBeepTonesFrequency":
                case "StandbyBeepTonesFrequency":
                case "MemoryChangeBeepTonesFrequency":
                case "LowBatteryBeepTonesFrequency":
                case "SelfDiagFailAndReminderBeepToneFrequency":
                case "SelfDiagPassBeepToneFrequency":
                case "ShutdownToneFrequency":
                case "SelfDiagFailBeepToneFrequency":
                case "ReminderBeepToneFrequency":
                case "PowerOnBeepTonesFrequency":
                case "GenericFailBeepToneFrequency":
                case "TinnitusMaxIndicatorTonesFrequency":
                case "TinnitusMinIndicatorTonesFrequency":
                case "TinnitusHomeIndicatorTonesFrequency":
                case "TinnitusStepIndicatorTonesFrequency":
                case "BalanceMaxIndicatorTonesFrequency":
                case "BalanceMinIndicatorTonesFrequency":
                case "BalanceHomeIndicatorTonesFrequency":
                case "BalanceStepIndicatorTonesFrequency":
                case "PowerOffIndicatorFrequency":
                case "AccessoryStreamIndicatorFrequency":
                case "FallManagementAlertSentIndicatorFrequency":
                case "FallManagementAlertReceivedIndicatorFrequency":
                case "FallManagementAlertCancelledIndicatorFrequency":
                case "FallManagementCommunicationFailureIndicatorFrequency":
                case "PersonalAssistantReadyToAssistIndicatorFrequency":
                case "PersonalAssistantCommunicationFailureIndicatorFrequency":
                case "TuningAssistantReadyToAssistIndicatorFrequency":
                    for (var i = taperForThisAdjustment.Count - 1; i >= 0; i--)
                    {
                        performanceString[i] = $"{taperForThisAdjustment[i]} {AudiologyTranslator.GetString(AudiologyStringKeys.Hertz)}";
                    }

                    // Returns without adding to the cache, so every call for these names rebuilds
                    // the labels from the taper it is given.
                    return performanceString;

                // The level names, FrequencyTranslationGain, the memory indicators and several
                // other indicator levels are printed as the raw value plus the
                // DecibelsHearingInstrument text. A 16-entry level taper therefore reads 135 at
                // position 0 and 60 at position 15, each followed by that text.
                case "VolumeControlBeepTonesLevel":
                case "VCMaxBeepTonesLevel":
                case "VCMinBeepTonesLevel":
                case "VCIncreaseBeepTonesLevel":
                case "VCDecreaseBeepTonesLevel":
                case "VCIntermediateBeepTonesLevel":
                case "TelephoneBeepTonesLevel":
                case "StandbyBeepTonesLevel":
                case "MemoryChangeBeepTonesLevel":
                case "LowBatteryBeepTonesLevel":
                case "ShutdownToneLevel":
                case "SelfDiagFailBeepToneLevel":
                case "SelfDiagPassBeepToneLevel":
                case "ReminderBeepTonesLevel":
                case "PowerOnBeepTonesLevel":
                case "DTMFUnlockBeepToneLevel":
                case "TruLinkStreamBoostMemoryChangeBeepToneLevel":
                case "ANCSBeepToneLevel":
                case "SpecialFeatureBeepToneLevel":
                case "NoiseControlBeepToneLevel":
                case "PhoneAlertIndicatorToneLevel":
                case "FrequencyTranslationGain":
                case "GenericFailBeepToneLevel":
                case "TinnitusMaxIndicatorTonesLevel":
                case "TinnitusMinIndicatorTonesLevel":
                case "TinnitusHomeIndicatorTonesLevel":
                case "TinnitusStepIndicatorTonesLevel":
                case "CrosStreamStartBeepTonesLevel":
                case "CrosStreamStopBeepTonesLevel":
                case "BalanceMaxIndicatorTonesLevel":
                case "BalanceMinIndicatorTonesLevel":
                case "BalanceHomeIndicatorTonesLevel":
                case "BalanceStepIndicatorTonesLevel":
                case "Memory1IndicatorLevel":
                case "Memory2IndicatorLevel":
                case "Memory3IndicatorLevel":
                case "Memory4IndicatorLevel":
                case "Memory5IndicatorLevel":
                case "Memory6IndicatorLevel":
                case "PowerOffIndicatorLevel":
                case "AccessoryStreamIndicatorLevel":
                case "AccessoryVolumeMaxIndicatorLevel":
                case "AccessoryVolumeStepIndicatorLevel":
                case "AccessoryVolumeMinIndicatorLevel":
                case "FallManagementAlertSentIndicatorLevel":
                case "FallManagementAlertReceivedIndicatorLevel":
                case "FallManagementAlertCancelledIndicatorLevel":
                case "FallManagementCommunicationFailureIndicatorLevel":
                    for (var i = taperForThisAdjustment.Count - 1; i >= 0; i--)
                    {
                        performanceString[i] =
                            $"{taperForThisAdjustment[i]} {AudiologyTranslator.GetString(AudiologyStringKeys.DecibelsHearingInstrument)}";
                    }

                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                // Three labels in the order Normal, Slow and Fast. For the shared {5, 3, 1} taper,
                // 5 reads Normal and 1 reads Fast.
                case "WindNoiseAttackRelease":
                case "OwnSpeechAttackRelease":
                case "OtherSpeechAttackRelease":
                case "CompressionAttackRelease":
                case "MachineNoiseAttackRelease":
                case "CompressionExpansionTransition":
                case "OtherSpeechAttack":
                case "OtherSpeechRelease":
                case "NoiseOnlyGainAttackRelease":
                case "NoiseOnlyAttackRelease":
                case "DynDirTransitionStep":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Normal);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Slow);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Fast);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "LowThresholdPresets":
                    // Literal digits that are not looked up through AudiologyTranslator, so they
                    // read the same in every language.
                    performanceString[0] = "1";
                    performanceString[1] = "2";
                    performanceString[2] = "3";
                    performanceString[3] = "4";
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "ComfortToClarity":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Comfort);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Moderate);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Normal);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Strong);
                    performanceString[4] = AudiologyTranslator.GetString(AudiologyStringKeys.Clarity);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];

                case "VolumeControlDirection_SprinklerOnly":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.NasalVolume);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.TempleVolume);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];

                case "VolumeControlDirection":
                    performanceString[0] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.NasalVolume);
                    performanceString[1] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.TempleVolume);
                    // Positions 2 and 3 are fixed literals rather than AudiologyTranslator
                    // lookups, so only the first two labels change with the language.
                    performanceString[2] = "zzzFixed Lower VC";
                    performanceString[3] = "zzzFixed Raise VC";
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];

                case "RockerSwitch":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Bidirectional);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.VCOnly);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.MemorySelectOnly);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Mixed);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];

                case "PushButtonModeViaCapSwitch":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.PowerOffOnly);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.MemorySelectOnly);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Mixed);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "AudioStreamingMode":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.SLCForLance);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.SLCForLutz);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "E2EPhoneStreamingMode":
                    // All four labels are fixed literals, written as they stand whatever the
                    // current language.
                    performanceString[0] = "zzzNone";
                    performanceString[1] = "zzzMaster";
                    performanceString[2] = "zzzSlave Mic On";
                    performanceString[3] = "zzzSlave Mic Off";
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                    
                case "E2EPhoneStreamingMicGain":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Off);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Low);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Medium);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Mid_High);
                    performanceString[4] = AudiologyTranslator.GetString(AudiologyStringKeys.High);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];

                case "CrosBiCrosMode":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Bicros);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Cros);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.AudioSendOnly);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                // Five labels from Off to Maximum. No GetAdjustmentTaper case has these names, so
                // the caller's taper must hold at least five entries.
                case "SingleMicNoiseReduction":
                case "SingleMicNoiseReduction_SolleNia":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Off);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Minimal);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Mild);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Medium);
                    performanceString[4] = AudiologyTranslator.GetString(AudiologyStringKeys.Maximum);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "HIATVCCNoiseManagement":
                    // Literal digits "0" to "2", not looked up through AudiologyTranslator. A
                    // taper of at least three entries is needed.
                    performanceString[0] = "0";
                    performanceString[1] = "1";
                    performanceString[2] = "2";
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "DirectAudioInputAdvanced":
                    performanceString[0] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.Normal);
                    performanceString[1] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.bypassNR);
                    performanceString[2] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.bypassNRWhenAAXMic1);
                    performanceString[3] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.bypassNRWhenAAXMic3);
                    performanceString[4] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.bypassNRWhenAAXMic1or3);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "CapSwitchVCRangeFW1_2":

                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Half);
                    performanceString[1] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.ThreeQuarters);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Three);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Five);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "ExperienceManagerLevel":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Low);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Medium);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.High);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Adaptive);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                case "SelfLearningEnable":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Off);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.OnAutoLearn);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                // From this case down to the default, nothing is cached. Each call builds a fresh
                // array and fetches the text again.
                case "HIAReserveGainAdjustment_Step2dB":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.None);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Minimal);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Mild);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Medium);
                    return performanceString;
                case "HIAReserveGainAdjustment_Step4dB":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.None);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Mild);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Strong);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Maximum);
                    return performanceString;
                case "HIAReserveGainAdjustment_DRVC":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.None);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Minimal);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Mild);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Medium);
                    performanceString[4] = AudiologyTranslator.GetString(AudiologyStringKeys.Strong);
                    return performanceString;
                case "HIAReserveGainAdjustment_Hydra":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.None);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Mild);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Strong);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Maximum);
                    return performanceString;
                case "VolumeControlStepSize":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Minimal);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Mild);
                    return performanceString;
                case "VolumeControlStepSize_DRVC":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Minimal);
                    return performanceString;
                case "AudioStreamingMicrophoneEnabledPerMemory":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Active);
                    performanceString[1] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.AmplifyMicrophonesActive2);
                    performanceString[2] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.AmplifyMicrophonesActive1);
                    performanceString[3] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.AmplifyMicrophonesInactive1);
                    performanceString[4] = AudiologyTranslator.GetString(AudiologyStringKeys.Inactive);
                    return performanceString;
                case "RemoteControlSpecialFeature":
                    performanceString[0] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.RemoteControlOffAndDirectActiveInactive);
                    performanceString[1] = AudiologyTranslator.GetString(
                    AudiologyStringKeys.RemoteControlOnAndDirectActiveInactive);
                    performanceString[2] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.RemoteControlOffAndDirectActiveOnly);
                    return performanceString;

                // The _Dir set puts RemoteControlOffAndDirectDirAdvance at position 3 and
                // OmniAdvance at 4. The _Omni set below swaps those two. Positions 0 to 2 and 5
                // are the same in both sets.
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigher_Dir":
                    performanceString[0] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.RemoteControlOffAndDirectActiveInactive);
                    performanceString[1] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.RemoteControlOnAndDirectActiveInactive);
                    performanceString[2] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.RemoteControlOffAndDirectActiveOnly);
                    performanceString[3] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.RemoteControlOffAndDirectDirAdvance);
                    performanceString[4] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.RemoteControlOffAndDirectOmniAdvance);
                    performanceString[5] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.RemoteControlOffAndMobileMode);
                    return performanceString;
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigher_Omni":
                    performanceString[0] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.RemoteControlOffAndDirectActiveInactive);
                    performanceString[1] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.RemoteControlOnAndDirectActiveInactive);
                    performanceString[2] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.RemoteControlOffAndDirectActiveOnly);
                    performanceString[3] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.RemoteControlOffAndDirectOmniAdvance);
                    performanceString[4] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.RemoteControlOffAndDirectDirAdvance);
                    performanceString[5] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.RemoteControlOffAndMobileMode);
                    return performanceString;
                case "RemoteControlType":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.BasicRemote);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Premium);
                    // TargetAudience is compared by ordinal, case-sensitive string equality.
                    // Because this case is never cached, the audience is read again on every call,
                    // and a change takes effect on the next call.
                    var type =
                        TranslationManager.TargetAudience == "VA"
                            ? AudiologyStringKeys.TwoChannelRemote_2BTN
                            : AudiologyStringKeys.TwoChannelRemote;
                    performanceString[2] = AudiologyTranslator.GetString(type);
                    return performanceString;
                case "FeedbackCancellationSensitivity":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Normal);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Extended);
                    return performanceString;
                case "TelecoilMicAttenuation":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.MicOn);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Attenuation3dB);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Attenuation6dB);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Attenuation9dB);
                    performanceString[4] = AudiologyTranslator.GetString(AudiologyStringKeys.MicOff);
                    return performanceString;
                // Thirty-three fixed labels at positions 0 through 32. The taper passed in must
                // have at least 33 entries, or the writes past its end throw
                // IndexOutOfRangeException.
                case "GestureShortPress":
                case "GestureTxShortPress":
                case "GestureExtendedPress":
                case "GestureTxExtendedPress":
                case "GestureRotate":
                case "GestureCapacativeSweep":
                case "GestureLongPress":
                case "GestureTap":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.AllPrograms);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.FullMemory);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Active);
                    performanceString[3] = AudiologyTranslator.GetString(AudiologyStringKeys.AmplifyMicrophones);
                    performanceString[4] = AudiologyTranslator.GetString(AudiologyStringKeys.Bypass2mic);
                    performanceString[5] = AudiologyTranslator.GetString(AudiologyStringKeys.CellPhone);
                    performanceString[6] = AudiologyTranslator.GetString(AudiologyStringKeys.Cros);
                    performanceString[7] = AudiologyTranslator.GetString(AudiologyStringKeys.CustomMemoryRotation);
                    performanceString[8] = AudiologyTranslator.GetString(AudiologyStringKeys.CustomMemory1);
                    performanceString[9] = AudiologyTranslator.GetString(AudiologyStringKeys.CustomMemory2);
                    performanceString[10] = AudiologyTranslator.GetString(AudiologyStringKeys.CustomMemory3);
                    performanceString[11] = AudiologyTranslator.GetString(AudiologyStringKeys.CustomMemory4);
                    performanceString[12] = AudiologyTranslator.GetString(AudiologyStringKeys.CustomMemory5);
                    performanceString[13] = AudiologyTranslator.GetString(AudiologyStringKeys.CustomMemory6);
                    performanceString[14] = AudiologyTranslator.GetString(AudiologyStringKeys.CustomMemory7);
                    performanceString[15] = AudiologyTranslator.GetString(AudiologyStringKeys.CustomMemory8);
                    performanceString[16] = AudiologyTranslator.GetString(AudiologyStringKeys.Deactivate);
                    performanceString[17] = AudiologyTranslator.GetString(AudiologyStringKeys.Directional);
                    performanceString[18] = AudiologyTranslator.GetString(AudiologyStringKeys.Directional_PR);
                    performanceString[19] = AudiologyTranslator.GetString(AudiologyStringKeys.Inactivate);
                    performanceString[20] = AudiologyTranslator.GetString(AudiologyStringKeys.Mobile);
                    performanceString[21] = AudiologyTranslator.GetString(AudiologyStringKeys.Off);
                    performanceString[22] = AudiologyTranslator.GetString(AudiologyStringKeys.MLP);
                    performanceString[23] = AudiologyTranslator.GetString(AudiologyStringKeys.MusicMEMoMode);
                    performanceString[24] = AudiologyTranslator.GetString(AudiologyStringKeys.NoiseReductionActive);
                    performanceString[25] = AudiologyTranslator.GetString(AudiologyStringKeys.NoiseReductionInactive);
                    performanceString[26] = AudiologyTranslator.GetString(AudiologyStringKeys.Omnidirectional);
                    performanceString[27] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.RemoteControlOffAndDirectActiveInactive);
                    performanceString[28] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.RemoteControlOffAndDirectActiveOnly);
                    performanceString[29] = AudiologyTranslator.GetString(
                        AudiologyStringKeys.RemoteControlOnAndDirectActiveInactive);
                    performanceString[30] = AudiologyTranslator.GetString(AudiologyStringKeys.SpecialFeature);
                    performanceString[31] = AudiologyTranslator.GetString(AudiologyStringKeys.TelecoilMicAndBeamCelling);
                    performanceString[32] = AudiologyTranslator.GetString(AudiologyStringKeys.Toggle) ;
                    return performanceString;
                case "TapSensitivity":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.TapSensitivityMaximum);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.TapSensitivityStandard);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.TapSensitivityCustom);
                    return performanceString;
                case "DynamicVolumeControl":
                    performanceString[0] = AudiologyTranslator.GetString(AudiologyStringKeys.None);
                    performanceString[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Minimal);
                    performanceString[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Mild);
                    return performanceString;
                // Any other name gets each taper value printed in the current culture and cached.
                // For example, ShorterDigitalVCRange gives "8", "12" and "16". In a culture that
                // uses a comma for decimals, 0.5 prints as "0,5", and that text stays in the
                // cache.
                default:
                    for (var k = taperForThisAdjustment.Count - 1; k >= 0; k--)
                    {
                        performanceString[k] = taperForThisAdjustment[k].ToString(CultureInfo.CurrentCulture);
                    }

                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
            }
        }

        /// <summary>
        /// Builds labels where the caller supplies some text of its own. It never reads or writes
        /// performanceStringTable, so every call returns a new array. For the frequency names, list
        /// fills the trailing positions. For three tone names, leading positions also get numeric
        /// Hertz labels. Any other name ignores list and prints the taper values.
        /// </summary>
        public virtual string[] FillPerformanceStringList(string adjustmentName, string[] list,
                                                          Taper taperForThisAdjustment)
        {
            // Sized from the taper as in the cached overload. Any position that a case leaves
            // unwritten stays null.
            var performanceString = new string[taperForThisAdjustment.Count];

            switch (adjustmentName)
            {
                case "VolumeControlBeepTonesFrequency_WarbleOnly":
                case "VCMaxBeepTonesFrequency_WarbleOnly":
                case "VCMinBeepTonesFrequency_WarbleOnly":
                case "VCIncreaseBeepTonesFrequency_WarbleOnly":
                case "VCDecreaseBeepTonesFrequency_WarbleOnly":
                case "VolumeControlBeepTonesFrequency":
                case "VCMaxBeepTonesFrequency":
                case "VCMinBeepTonesFrequency":
                case "VCIncreaseBeepTonesFrequency":
                case "VCDecreaseBeepTonesFrequency":
                case "VCIntermediateBeepTonesFrequency":
                case "LowBatteryBeepTonesFrequency":
                case "StandbyBeepTonesFrequency":
                case "TelephoneBeepTonesFrequency":
                case "SelfDiagPassBeepToneFrequency":
                case "SelfDiagFailAndReminderBeepToneFrequency":
                case "SelfDiagFailBeepToneFrequency":
                case "ReminderBeepToneFrequency":
                case "DTMFUnlockBeepToneFrequency":
                case "TruLinkStreamBoostMemoryChangeBeepToneFrequency":
                case "ANCSBeepToneFrequency":
                case "SpecialFeatureBeepToneFrequency":
                case "NoiseControlBeepToneFrequency":
                case "PhoneAlertIndicatorToneFrequency":
                case "CrosStreamStartBeepTonesFrequency":
                case "CrosStreamStopBeepTonesFrequency":
                case "VoiceLanguage":
                case "PowerOffIndicatorFrequency":
                case "AccessoryStreamIndicatorFrequency":
                case "FallManagementAlertSentIndicatorFrequency":
                case "FallManagementAlertReceivedIndicatorFrequency":
                case "FallManagementAlertCancelledIndicatorFrequency":
                case "FallManagementCommunicationFailureIndicatorFrequency":
                case "PersonalAssistantReadyToAssistIndicatorFrequency":
                case "PersonalAssistantCommunicationFailureIndicatorFrequency":
                case "TuningAssistantReadyToAssistIndicatorFrequency":
                    // i walks list from its start while j walks the result from Count -
                    // list.Length to the end. With Count 4 and a two-item list, positions 2 and 3
                    // get list[0] and list[1], and positions 0 and 1 stay null. An empty list
                    // writes nothing. A list longer than the taper starts j below zero and throws
                    // IndexOutOfRangeException. A null list throws NullReferenceException at
                    // list.Length.
                    for (int i = 0, j = taperForThisAdjustment.Count - list.Length; j < taperForThisAdjustment.Count; j++)
                    {
                        performanceString[j] = list[i];
                        i++;
                    }

                    return performanceString;

                case "MemoryChangeBeepTonesFrequency":
                case "ShutdownToneFrequency":
                case "PowerOnBeepTonesFrequency":
                    // Fills every position before the list's share with the value plus the Hertz
                    // text. With Count 5 and a two-item list, i runs from 2 down to 0, giving
                    // 3000, 2000 and 1500 for the frequency table. With an empty list, i starts at
                    // Count - 1 and labels every position.
                    for (var i = taperForThisAdjustment.Count - 1 - list.Length; i >= 0; i--)
                    {
                        performanceString[i] = string.Format(
                            CultureInfo.CurrentCulture,
                            "{0} {1}",
                            taperForThisAdjustment[i],
                            AudiologyTranslator.GetString(AudiologyStringKeys.Hertz));
                    }

                    // Writes the list into the trailing positions. The first loop stopped exactly
                    // one slot before this range, so every position is labelled and none is
                    // labelled twice.
                    for (int i = 0, j = taperForThisAdjustment.Count - list.Length; j < taperForThisAdjustment.Count; j++)
                    {
                        performanceString[j] = list[i];
                        i++;
                    }

                    return performanceString;

                // The list is ignored here, and every position gets its taper value printed in the
                // current culture.
                default:
                    for (var i = taperForThisAdjustment.Count - 1; i >= 0; i--)
                    {
                        performanceString[i] = taperForThisAdjustment[i].ToString(CultureInfo.CurrentCulture);
                    }

                    return performanceString;
            }
        }

        /// <summary>
        /// This class defines no indexed tapers, so every call on it throws AudiologyException
        /// naming the adjustment. A result can come only from an override in a derived class.
        /// </summary>
        public virtual IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
        {
            throw new AudiologyException(
                "No taper values exist for this adjustment: "
                + adjustmentName);
        }
    }
}
