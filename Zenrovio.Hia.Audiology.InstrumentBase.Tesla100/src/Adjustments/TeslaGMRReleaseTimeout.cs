/*
 * Points the inherited GMR release timeout behaviour at the Tesla firmware parameter GmrRelTimout.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class TeslaGMRReleaseTimeout : HIAGMRReleaseTimeout
    {
        protected override ParamIdentifier GMRTimeoutParameter
        {
            get
            {
                return ParamIdentifier.GmrRelTimout;
            }
        }
    }
}
