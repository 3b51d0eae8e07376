/*
 * Reads and writes the dynamic-directional switching threshold parameter (memory type 551,
 * identifier 8879). The getter reads index 0; the setter takes the taper value at the chosen
 * position and writes it to index 0 and a lower copy to index 1.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Instrument.Impala.Adjustments
{
    public class ImpalaDynDirSwitchingThresholds : HIADynDirSwitchingThresholds
    {
        protected override double GetMainParameterValue()
        {
            return ((HIAInstrument)ParentInstrument).GetParamValue(
                (MemoryTypeID)551,
                (ParamIdentifier)8879,
                0);
        }

        protected override void SetMainParameterValues(int newPosition)
        {
            var ins = (HIAInstrument)ParentInstrument;
            var adjustmentValuesList = (List<double>)Taper;
            var newValue = adjustmentValuesList[newPosition];
            ins.SetParamValue((MemoryTypeID)551, (ParamIdentifier)8879, 0, newValue, false);
            // Index 1 is always kept 6 below index 0, so a taper value of -43 writes -43 to index
            // 0 and -49 to index 1.
            ins.SetParamValue((MemoryTypeID)551, (ParamIdentifier)8879, 1, newValue - 6, false);
        } 
    }
}
