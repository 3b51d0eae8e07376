/*
 * Maps an end-to-end gesture adjustment name to the names of its related adjustments. It accepts
 * only "GestureExtendedPressE2E" and "GestureTxExtendedPressE2E", which are the values the
 * extended-press rocker provider returns as E2EAdjustmentName. The name is stored once, and each
 * getter switches on it by exact, case-sensitive match; any other name, null included, makes the
 * getter throw System.Exception.
 */
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class GestureExtendedPressE2EInformationProvider
    {

        private string _name;

        public GestureExtendedPressE2EInformationProvider(string name)
        {
            _name = name;
        }

        public string Name => _name;

        public string GestureAdjustmentName
        {
            get
            {
                switch (Name)
                {
                    case "GestureExtendedPressE2E":
                        return "GestureExtendedPress";
                    case "GestureTxExtendedPressE2E":
                        return "GestureTxExtendedPress";
                    default:
                        throw new Exception("Incorrect GestureAdjustmentName for GestureExtendedPressE2EInformationProvider " + Name);
                }
            }
        }

        /// <summary>
        /// Returns the same strings as GestureRockerShortPressInformationProvider.E2EAdjustmentName
        /// for the matching plain or Tx gesture.
        /// </summary>
        public string ShortPressE2EAdjustmentName
        {
            get
            {
                switch (Name)
                {
                    case "GestureExtendedPressE2E":
                        return "GestureShortPressE2E";
                    case "GestureTxExtendedPressE2E":
                        return "GestureTxShortPressE2E";
                    default:
                        throw new Exception("Incorrect ShortPressE2EAdjustmentName for GestureExtendedPressE2EInformationProvider " + Name);
                }
            }
        }
    }
}
