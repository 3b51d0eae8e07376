/*
 * Extends the manufacturer data area with an access mode, a hybrid ID, a manufacturable flag, a
 * parameter-compatibility check against another identity, and a call that carries fields over into
 * a new identity.
 */
using Zenrovio.Hia;

namespace Zenrovio.Hia.Engineering.Instrument
{
    public interface IEngineeringIdentityMda : IManufacturerDataArea
    {
        EngineeringIdentityMdaAccessMode AccessMode { get; set; }

        HybridID HybridId { get; set; }

        bool IsInstrumentParameterCompatible(IEngineeringIdentityMda otherInstrumentMda);

        bool IsMdaManufacturable { get; }

        void PersistFieldsToNewIdentity(IEngineeringIdentityMda newMda);
    }
}
