/*
 * Roxo GSoft adjustment; it adds nothing to HIAGSoftAdjustment and inherits all of its behaviour.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.Adjustments
{
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

    public class Roxo1GSoftAdjustment : HIAGSoftAdjustment
    {
    }
}
