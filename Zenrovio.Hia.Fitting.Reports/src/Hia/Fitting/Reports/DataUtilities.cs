/*
 * Builds report-ready data from an instrument's memory and model. GetMemoryEnvironmentsList turns
 * each supported acoustic signature adjustment of a memory into a name/value cell.
 * CreateRECDInfoSet assembles up to two info sets, first RECD values and then REUG values. Each
 * set is sampled by CreateRECDFrequencyElements at a fixed list of nine frequencies. Measured RECD
 * curves are cloned before GetInterpolatedCurve adds 250 and 750 Hz points to them, and an info
 * set is kept only when sampling produced elements.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using InspireStringEnums;
using System.Linq;
using Zenrovio.Hia.Fitting.Reports.Schemas;
using System.Globalization;

namespace Zenrovio.Hia.Fitting.Reports
{
    static class DataUtilities
    {
        /// <summary>
        /// Returns null, not an empty list, when memory is null or its environment is None.
        /// Otherwise it returns one cell per supported adjustment, which is an empty list if the
        /// memory reports none.
        /// </summary>
        internal static List<MediumInfoCell> GetMemoryEnvironmentsList(IMemory memory)
        {
            List<MediumInfoCell> environmentCells = null;

            if (memory == null || memory.MemoryEnvironment == MemoryEnvironment.None)
            {
                return environmentCells;
            }

            environmentCells = new List<MediumInfoCell>();

            foreach (IAdjustment adjustment in memory.GetSupportedAcousticSignatureAdjustments())
            {
                MediumInfoCell cell = new MediumInfoCell();

                // Adjustment Name
                cell.type = Zenrovio.Hia.Audiology.Instrument.MemoryBase.TranslateAcousticSignatureAdjustment(memory.ParentInstrument, adjustment);

                // Adjustment Value
                string dict;

                // Topaz Two family devices at entry tier or below get a position string, with
                // false as the last FormatLevelSetting argument. Every other device gets a
                // performance string, and the flag is true only when the parent instrument is
                // neither Topaz Two nor Opal.
                if (memory.ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsTopazTwoProductFamily() &&
                    memory.ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsLessThanOrEqualTo(ProductTier.EntryLevel))
                {
                    // Our Tier 1 devices will read positions but store performance values in info string.
                    // Display positions for these devices
                    dict = ReportTools.GetSafeStringPositionStringFromAdjustment(adjustment);
                    cell.value = ReportTools.FormatLevelSetting(memory.ParentInstrument, dict, false);
                }
                else
                {
                    dict = ReportTools.GetSafePerformanceStringFromAdjustment(adjustment);
                    cell.value = ReportTools.FormatLevelSetting(memory.ParentInstrument, dict, ((!memory.ParentInstrument.IsTopazTwo() && !memory.ParentInstrument.IsOpal())));
                }

                // Add Cell to List
                environmentCells.Add(cell);
            }

            return environmentCells;
        }

        /// <summary>
        /// Returns null for a null instrument or when no set ends up with values. The RECD set is
        /// attempted for verification reports, for REUG-capable instruments with Unknown firmware,
        /// or for DSLv5. Because &amp;&amp; binds tighter than ||, the REUG set condition below
        /// reads as (DSLv5 and firmware above Unknown) or verification report.
        /// </summary>
        internal static RECDInfoSet[] CreateRECDInfoSet(IAudiologyInstrument instrument, DateTime clientBirthDate, DateTime sessionDate, bool isVerificationReport)
        {
            if (instrument == null)
            {
                return null;
            }

            List<RECDInfoSet> recdInfoSets = new List<RECDInfoSet>();

            // Iteration 1: Get RECD Info Set
            if (isVerificationReport ||
                (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.REUG) &&
                 instrument.Definition.AudiologyInstrumentConfig.Firmware == Firmware.Unknown) ||
                ReportTools.IsDSLv5(instrument))
            {
                RECDInfoSet set = new RECDInfoSet();
                bool fromAveragedRECD = false;

                set.infoSetTitle = AudiologyTranslator.GetString(AudiologyStringKeys.SRECDInformation);

                // Chooses where the RECD curve comes from. Programming test box support takes
                // priority over probe tube calibration, and the last branch covers verification
                // reports on instruments with neither feature.
                if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ProgTestBoxRecd))
                {
                    if (instrument.Model.CurrentRECDType == Recd_Type.ProgrammingTestBox)
                    {
                        Curve prog90Dbpc = null;

                        // If the responses dictionary is null or has no 90 dB SPL entry,
                        // set.frequency stays null and the set is dropped by the values check
                        // further down.
                        if (instrument.Model.AdvancedRealEarResponses != null &&
                            instrument.Model.AdvancedRealEarResponses.TryGetValue(InputLevel.dB90SPL, out prog90Dbpc))
                        {
                            //Clone
                            prog90Dbpc = prog90Dbpc.Clone() as Curve;

                            // Ensure Frequncies 250 & 750
                            GetInterpolatedCurve(prog90Dbpc, new int[] { 250, 750 });

                            // 250 and 750 Hz are added to the clone and interpolated first, so
                            // those two rows of the fixed frequency list come out as numbers
                            // rather than "-".
                            set.frequency = CreateRECDFrequencyElements(prog90Dbpc);
                        }
                    }
                    else if (ReportTools.IsDSLv5(instrument) || isVerificationReport)
                    {
                        set.frequency = CreateRECDFrequencyElements(GetCustomOrAverageRECD(instrument.Model));
                        if (isVerificationReport)
                        {
                            fromAveragedRECD = true;
                        }
                    }
                }
                else if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ProbeTubeCalibration) || ReportTools.IsDSLv5(instrument))
                {
                    // For direct measurement, a null measured curve leaves set.frequency null, so
                    // no RECD set is added. Any other RECD type falls back to the custom or
                    // average curve.
                    if (instrument.Model.CurrentRECDType == Recd_Type.DirectMeasurement)
                    {
                        if (instrument.Model.RECDMeasuredCurve != null)
                        {
                            Curve measurementCurve = instrument.Model.RECDMeasuredCurve.Clone() as Curve;
                            GetInterpolatedCurve(measurementCurve, new int[] { 250, 750 });
                            set.frequency = CreateRECDFrequencyElements(measurementCurve);
                        }
                    }
                    else
                    {
                        set.frequency = CreateRECDFrequencyElements(GetCustomOrAverageRECD(instrument.Model));
                        if (isVerificationReport)
                        {
                            fromAveragedRECD = true;
                        }
                    }
                }
                else if(isVerificationReport)
                {
                    set.frequency = CreateRECDFrequencyElements(GetCustomOrAverageRECD(instrument.Model));
                    fromAveragedRECD = true;
                }

                // The label follows CurrentRECDType regardless of which branch supplied the curve.
                // Types not listed here leave valuesRepresentationName unassigned.
                switch (instrument.Model.CurrentRECDType)
                {
                    case Recd_Type.Average:
                        set.valuesRepresentationName = AudiologyTranslator.GetString(AudiologyStringKeys.Sr30_8kHzAverageRecd);
                        break;
                    case Recd_Type.RealEarWithProgrammingTestBox:
                        set.valuesRepresentationName = AudiologyTranslator.GetString(AudiologyStringKeys.SrProgrammingTestBox);
                        break;
                    case Recd_Type.StandardTestFittingSystemBox:
                        set.valuesRepresentationName = AudiologyTranslator.GetString(AudiologyStringKeys.SrStandardTestFittingSystemBox);
                        break;
                    case Recd_Type.Average8kHz:
                        set.valuesRepresentationName = AudiologyTranslator.GetString(AudiologyStringKeys.Sr8KhzAverageRecd);
                        break;
                    case Recd_Type.Average70dBSPL:
                        set.valuesRepresentationName = AudiologyTranslator.GetString(AudiologyStringKeys.Sr70dBsplAverageRecd);
                        break;
                    case Recd_Type.DirectMeasurement:
                        set.valuesRepresentationName = AudiologyTranslator.GetString(AudiologyStringKeys.SRecdDirectMeasurement);
                        break;
                    case Recd_Type.ProgrammingTestBox:
                        set.valuesRepresentationName = AudiologyTranslator.GetString(AudiologyStringKeys.SRecdProgrammingTestBox);
                        break;
                    default:
                        break;
                }

                // This flag is set only on verification reports that used the custom-or-average
                // curve. It replaces the label chosen above with the same string used for
                // Recd_Type.Average.
                if (fromAveragedRECD)
                {
                    // if verification report and from averaged RECD, the measured was from RECD
                    // so we must change the average string that is used for the RECD
                    set.valuesRepresentationName = AudiologyTranslator.GetString(AudiologyStringKeys.Sr30_8kHzAverageRecd);
                }

                // Only Add Info Set if we have values
                if (set.frequency != null && set.frequency.Any())
                {
                    // Reached only when sampling returned a non-null, non-empty array, so a set
                    // without a curve never appears in the result.
                    recdInfoSets.Add(set);
                }
            }

            // Iteration 2: Get REUG Info Set
            if (ReportTools.IsDSLv5(instrument) && (instrument.Definition.AudiologyInstrumentConfig.Firmware > Firmware.Unknown) || isVerificationReport)
            {
                RECDInfoSet set = new RECDInfoSet();

                set.infoSetTitle = AudiologyTranslator.GetString(AudiologyStringKeys.SRECDInformation);
                // always prefer custom REUG curve over the active one.
                var reugCurve = instrument.Model.CustomREUG.CustomDisplayCurve ?? instrument.Model.GetCurrentlyUsedReugCurve;
                // The custom REUG display curve wins whenever it is non-null. Otherwise the
                // model's currently used REUG curve is sampled.
                set.frequency = CreateRECDFrequencyElements(reugCurve);

                // The REUG label depends only on CurrentREUGType. Types not listed here leave the
                // name unassigned.
                switch (instrument.Model.CurrentREUGType)
                {
                    case Reug_Type.Average2cc:
                        set.valuesRepresentationName = AudiologyTranslator.GetString(AudiologyStringKeys.SReugType2ccAverage);
                        break;
                    case Reug_Type.Average3cc:
                        set.valuesRepresentationName = AudiologyTranslator.GetString(AudiologyStringKeys.SReugType3ccAverage);
                        break;
                    case Reug_Type.Average4cc:
                        set.valuesRepresentationName = AudiologyTranslator.GetString(AudiologyStringKeys.SReugType4ccAverage);
                        break;
                    case Reug_Type.DirectMeasurement:
                        set.valuesRepresentationName = AudiologyTranslator.GetString(AudiologyStringKeys.SReugDirectMeasurement);
                        break;
                    default:
                        break;
                }

                // Only Add Info Set if we have values
                if (set.frequency.Any())
                {
                    recdInfoSets.Add(set);
                }
            }

            // Returning null rather than an empty array keeps this consistent with the
            // null-instrument case above.
            return recdInfoSets.Count > 0 ? recdInfoSets.ToArray() : null;
        }

        /// <summary>
        /// Same preference as the REUG case: the custom display curve if non-null, else the model's
        /// currently used RECD curve.
        /// </summary>
        private static Curve GetCustomOrAverageRECD(Model model)
        {
            return model.CustomRECD.CustomDisplayCurve ?? model.GetCurrentlyUsedRecdCurve;
        }

        /// <summary>
        /// Null curve gives null. Otherwise the result always has nine elements in the fixed order.
        /// For example, a curve holding only 500 → 12.345 yields "12.35" for id 500, rounded away
        /// from zero and formatted with the current culture's decimal separator, and "-" for the
        /// other eight frequencies.
        /// </summary>
        private static FrequencyElement[] CreateRECDFrequencyElements(Curve curve)
        {
            if (curve == null)
            {
                return null;
            }

            // The lambda assigns a new FrequencyElement to this captured variable on each pass
            // before adding it, so every list entry is a distinct object.
            FrequencyElement element;

            List<int> frequencies = new List<int> { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000 };
            List<FrequencyElement> frequencyElements = new List<FrequencyElement>();

            frequencies.ForEach(frequency =>
            {
                element = new FrequencyElement();
                element.id = frequency;

                if (curve.ContainsKey(frequency))
                {
                    element.value = Math.Round(curve[frequency], 2, MidpointRounding.AwayFromZero).ToString(CultureInfo.CurrentCulture);
                }
                else
                {
                    element.value = "-";
                }

                frequencyElements.Add(element);
            });

            return frequencyElements.Count > 0 ? frequencyElements.ToArray() : null;
        }

        /// <summary>
        /// Works on the passed curve in place, so callers hand it a clone. Each missing frequency
        /// is inserted with the value -32767, and InteroplateMissing runs once, and only if at
        /// least one point was inserted. Frequencies already present keep their values.
        /// </summary>
        private static void GetInterpolatedCurve(Curve curve, int[] frequencies)
        {
            bool interpolate = false;

            // Ensure all necessary Frequencies exist
            foreach (int frequency in frequencies)
            {
                if (!curve.ContainsKey(frequency))
                {
                    curve.Add(frequency, -32767d);
                    interpolate = true;
                }
            }


            if (interpolate)
            {
                curve.InteroplateMissing();
            }
        }
    }
}
