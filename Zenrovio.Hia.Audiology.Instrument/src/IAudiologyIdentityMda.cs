/*
 * An identity data area with a settable access mode and two compatibility checks against another
 * instrument's identity area.
 */
using Zenrovio.Hia;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IAudiologyIdentityMda : IManufacturerDataArea
    {
        AudiologyIdentityMdaAccessMode AccessMode { get; set; }
        bool IsInstrumentAdjustmentCompatible(IAudiologyIdentityMda otherInstrumentMda);
        bool IsIdentityCompatible(IAudiologyIdentityMda otherInstrumentMda);
    }
}
