/*
 * Maps the tap E2E name given at construction to its plain gesture adjustment name by dropping the
 * E2E suffix for exactly two names; any other name throws when GestureAdjustmentName is read, not
 * when the object is constructed.
 */
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class GestureTapE2EInformationProvider
    {
        private string _name;

        public GestureTapE2EInformationProvider(string name)
        {
            _name = name;
        }

        public string Name => _name;

        public string GestureAdjustmentName =>
            Name switch
            {
                "GestureTapE2E" => "GestureTap",
                "GestureTxTapE2E" => "GestureTxTap",
                _ => throw new Exception("Incorrect GestureAdjustmentName for GestureTapE2EInformationProvider " + Name),
            };
    }
}
