/*
 * Declares an Avante adjustment that adds nothing to HIAGSoftAdjustment and keeps all its
 * behaviour unchanged.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
namespace Zenrovio.Hia.Audiology.Instrument.Avante.Adjustments
{
    public class AvanteGSoftAdjustment : HIAGSoftAdjustment
    {
        public AvanteGSoftAdjustment() : base() { }
    }
}
