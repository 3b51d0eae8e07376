using System;
using System.Linq;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using static InspireStringEnums.AudiologyStringKeys;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo
{
    /// <summary>
    /// Lookup table for the taper values of the adjustments of this instrument.
    /// </summary>
    public class Roxo1TaperLookup : HIATaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            double[] taper = null;
            switch (adjustmentName)
            {
                case "PowerOn":
                    // This gives the taper values 0, 6 and 14. The performance labels in
                    // FillPerformanceStringList depend on there being exactly three entries.
                    taper = new double[] { 0, 1 * 6, 2 * 7 };
                    break;
                case "GestureShortPress":
                case "GestureLongPress":
                case "GestureRotate":
                    // One taper value for each UserControlFunction, taken as its integer value in
                    // enum declaration order.
                    taper = Enum.GetValues(typeof(UserControlFunction)).OfType<UserControlFunction>().Select(function => (double)(int)function).ToArray();
                    break;
                default:
                    // Other adjustments use the base taper.
                    return base.GetAdjustmentTaper(adjustmentName);
            }

            return new Taper(taper);
        }

        /// <summary>
        /// Returns the possible values for the adjustment.
        /// These are values that will be displayed in the performance tab.
        /// </summary>
        /// <param name="adjustmentName">string</param>
        /// <param name="taperForThisAdjustment">Taper</param>
        /// <returns>string[]</returns>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            string[] stringList = new string[taperForThisAdjustment.Count];
            if (adjustmentName == "PowerOn")
            {
                // The first entry is always labelled as the default. The other labels are set only
                // when the taper has exactly three entries, and otherwise they stay null.
                stringList[0] = AudiologyTranslator.GetString(POWER_ON_DEFAULT);//"Default";
                if (stringList.Length == 3)
                {
                    stringList[1] = AudiologyTranslator.GetString(POWER_ON_MEMORY_1);//"Memory 1";
                    stringList[2] = AudiologyTranslator.GetString(POWER_ON_LAST_MEMORY);//"Last Memory";
                }
                return stringList;
            }

            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }
    }
}
