/*
 * Maps one of two short-press E2E adjustment names, fixed at construction, to the matching plain
 * gesture adjustment name and the matching extended-press E2E name, and reruns the lookup switch
 * on each read.
 */
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class GestureShortPressE2EInformationProvider
    {
        private string _name;

        public GestureShortPressE2EInformationProvider(string name)
        {
            _name = name;
        }
        
        public string Name=>  _name;

        /// <summary>
        /// Any name other than the two listed throws on every read rather than at construction, so
        /// a wrong name only surfaces when a property is first used.
        /// </summary>
        public string GestureAdjustmentName => 
            Name switch
            {
				"GestureShortPressE2E" => "GestureShortPress",
				"GestureTxShortPressE2E" => "GestureTxShortPress",
                _ => throw new Exception("Incorrect GestureAdjustmentName for GestureShortPressE2EInformationProvider " + Name),
            };

        public string ExtendedPressE2EAdjustmentName => 
           Name switch
           {
               "GestureShortPressE2E" => "GestureExtendedPressE2E",
               "GestureTxShortPressE2E" => "GestureTxExtendedPressE2E",
               _ => throw new Exception("Incorrect ExtendedPressE2EAdjustmentName for GestureShortPressE2EInformationProvider " + Name),
          };
    }
}
