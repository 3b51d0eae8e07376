/*
 * Derives from the directionality-plus adjustment and overrides only ParamID, so it reports the
 * Contralateral_Fixed_Beam_AP identifier; everything else is inherited.
 */
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIADirectionalityPlusAdjustmentNewParam : HIADirectionalityPlusAdjustment
    {
        public HIADirectionalityPlusAdjustmentNewParam() : base() { }

        protected override ParamIdentifier ParamID()
        {
            return ParamIdentifier.Contralateral_Fixed_Beam_AP;
        }
    }
}
