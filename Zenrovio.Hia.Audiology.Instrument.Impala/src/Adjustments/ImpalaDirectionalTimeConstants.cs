/*
 * Reads and writes one instrument parameter (memory type 551, identifier 8875) for the
 * dynamic-directional transition step adjustment. The getter reads only index 0, while the setter
 * looks up the chosen taper position and writes that same value to indices 0 and 1.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Instrument.Impala.Adjustments
{
    public class ImpalaDirectionalTimeConstants : HIADynDirTransitionStep
    {
        protected override double GetMainParameterValue()
        {
            return ((HIAInstrument)ParentInstrument).GetParamValue(
                (MemoryTypeID)551,
                (ParamIdentifier)8875,
                0);
        }

        protected override void SetMainParameterValues(int newPosition)
        {
            var ins = (HIAInstrument)ParentInstrument;
            // The cast throws unless Taper is a List<double>, and a newPosition outside the list
            // throws on the next line.
            var adjustmentValuesList = (List<double>)Taper;
            var newValue = adjustmentValuesList[newPosition];
            ins.SetParamValue((MemoryTypeID)551, (ParamIdentifier)8875, 0, newValue, false);
            ins.SetParamValue((MemoryTypeID)551, (ParamIdentifier)8875, 1, newValue, false);
        } 
    }
}
