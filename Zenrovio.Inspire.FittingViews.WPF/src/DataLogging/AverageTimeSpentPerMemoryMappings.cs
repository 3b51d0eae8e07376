/*
 * Builds one row per memory that the left and right instruments have in common, pairing each
 * side's share of logged wearing time in that memory. Each side's data log fractions become
 * whole-number percentages, are nudged to total 100, and get display text. The rows then hold the
 * left and right measurement for each shared memory index, or null where a side has none. The
 * optional side argument is applied to every row after the list is filled.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Convert = System.Convert;
using Math = System.Math;

#endregion

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging {
    public class AverageTimeSpentPerMemoryMappings : List<AverageTimeSpentPerMemory> {
        #region Constructors

        /// <summary>
        /// Both sides' dictionaries are computed first. Memories outside the intersection of the
        /// two instruments' base memory indices are dropped, even if one side logged time in them.
        /// </summary>
        public AverageTimeSpentPerMemoryMappings(FittingInstrument leftFI, FittingInstrument rightFI) {
            Dictionary<int, FormattedMeasurement> leftFormattedMeasurements = CalculateFormattedMeasurements(leftFI);
            Dictionary<int, FormattedMeasurement> rightFormattedMeasurements = CalculateFormattedMeasurements(rightFI);
            List<int> memoryIndices = MemoriesUtils.GetIntersectionOfBaseMemoryIndicesForAllInstruments(leftFI.Instrument, rightFI.Instrument);

            foreach (int memoryIndex in memoryIndices) {
                // A side whose data log is unsupported yields an empty dictionary, so that half of
                // every row is null.
                AverageTimeSpentPerMemory averageTimeSpentPerMemory = new AverageTimeSpentPerMemory(memoryIndex, GetFormattedMeasurement(leftFormattedMeasurements, memoryIndex), GetFormattedMeasurement(rightFormattedMeasurements, memoryIndex));
                Add(averageTimeSpentPerMemory);
            }
        }

        /// <summary>
        /// Chains to the two-side constructor, so the list is already filled when the side is
        /// applied.
        /// </summary>
        public AverageTimeSpentPerMemoryMappings(FittingInstrument leftFI, FittingInstrument rightFI, Side currentSide)
                : this(leftFI, rightFI) {
            foreach (var item in this) {
                if (item != null) {
                    ((ISideSwitchingSupport)item).CurrentSide = currentSide;
                }
            }
        }
        #endregion

        #region Private Methods
        Dictionary<int, FormattedMeasurement> CalculateFormattedMeasurements(FittingInstrument fittingInstrument) {
            Dictionary<int, FormattedMeasurement> formattedMeasurements = new Dictionary<int, FormattedMeasurement>();
            // Returning the empty dictionary makes every lookup for this side return null.
            if (!fittingInstrument.DataLogSideManager.IsDataLogSupported) {
                return formattedMeasurements;
            }
            int sum = 0;

            foreach (IMemory memory in fittingInstrument.Instrument.BaseMemories) {
                // The logged share is a fraction, so it is scaled by 100 and rounded away from
                // zero; 0.426 becomes 43.
                var percentage = Convert.ToInt32(Math.Round(((IDataLogV1)fittingInstrument.DataLogSideManager.DataLog).MemoryPercentage[DataLogHelper.GetMemoryType(memory.MemoryIndex)] * 100, MidpointRounding.AwayFromZero));
                sum += percentage;
                formattedMeasurements.Add(memory.MemoryIndex, new FormattedMeasurement(percentage));
            }

            // Three memories at one third each round to 33 and sum to 99, so the correction adds 1
            // to one of them. A sum of 0 means nothing was logged, and it is left uncorrected.
            if (sum != 100 && sum != 0)
            {
               CorrectPercentageRounding(formattedMeasurements, sum);
            }

            //Set Formatted value of FormattedMeasurement class
            foreach (IMemory memoryIndex in fittingInstrument.Instrument.BaseMemories) {
                int memoryid = memoryIndex.MemoryIndex;

                // The sum checked here is the total before correction; when it is zero, every
                // memory shows the no-data text instead of a percentage.
                if (sum != 0) {
                if (IsTelephone(fittingInstrument.Instrument.GetMemory(memoryid).MemoryEnvironment)) {
                    // A telephone memory whose share rounded to 0, although its raw fraction is
                    // above 0, shows the TELEPHONE_NOT_IN_USE text with the same percent suffix
                    // instead of 0.
                    if (formattedMeasurements[memoryid].Measurement == 0 && ((IDataLogV1)fittingInstrument.DataLogSideManager.DataLog).MemoryPercentage[DataLogHelper.GetMemoryType(memoryid)] > 0) {
                        formattedMeasurements[memoryid].Formatted = string.Format(CultureInfo.CurrentCulture, "{0}%", UITranslator.GetString(InspireStringEnums.InspireStringKeys._1642113_TELEPHONE_NOT_IN_USE));
                    } else {
                        // Measurement is whole after rounding and correction, so truncation only
                        // strips the fractional digits from the displayed number.
                        formattedMeasurements[memoryid].Formatted = string.Format(CultureInfo.CurrentCulture, "{0}%", Math.Truncate(formattedMeasurements[memoryid].Measurement));
                    }
                } else {
                    formattedMeasurements[memoryid].Formatted = string.Format(CultureInfo.CurrentCulture, "{0}%", Math.Truncate(formattedMeasurements[memoryid].Measurement));
                }
                } else {
                    formattedMeasurements[memoryid].Formatted = UITranslator.GetString(InspireStringEnums.InspireStringKeys._1642092_NO_DATA);
                }
            }
            return formattedMeasurements;
        }

        /// <summary>
        /// The whole difference goes to the largest measurement, or to the first value found if
        /// several tie; 34, 34, 33 summing to 101 turns the first 34 into 33. It is only called
        /// with a nonzero sum, so the dictionary has entries when Max runs.
        /// </summary>
        void CorrectPercentageRounding(Dictionary<int, FormattedMeasurement> formattedMeasurements, int sum) {
            var difference = 100 - sum;
            
            var maxFormattedMeasurement = formattedMeasurements.Values.Max(f => (double)f.Measurement);
            var fm = formattedMeasurements.Values.FirstOrDefault(fm1 => fm1.Measurement == maxFormattedMeasurement);
            if (fm != null) {
                fm.Measurement = fm.Measurement + (double)difference;
            }
        }

        /// <summary>
        /// Returns null rather than throwing when the index has no entry.
        /// </summary>
        FormattedMeasurement GetFormattedMeasurement(Dictionary<int, FormattedMeasurement> formattedMeasurements, int index) {
            if (formattedMeasurements.ContainsKey(index)) {
                return formattedMeasurements[index];
            } else {
                return null;
            }
        }
        /// <summary>
        /// Only the four telephone environments count: left, right and their music variants.
        /// </summary>
        bool IsTelephone(MemoryEnvironment memoryEnvironment) {
            if (memoryEnvironment == MemoryEnvironment.TelephoneLeft || memoryEnvironment == MemoryEnvironment.TelephoneRight
                || memoryEnvironment == MemoryEnvironment.TelephoneLeftMusic || memoryEnvironment == MemoryEnvironment.TelephoneRightMusic) {
                return true;
            }
            return false;
        }

        #endregion

    }
}
