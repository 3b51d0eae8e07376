using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    public class GenevaTatra2FirmwareDefinitionSupport : FlorenceTatra2FirmwareDefinitionSupport
    {
        // This will be called for all Zenrovio.Hia.Engineering.Firmware.FirmwareDefinition(s)
        protected override MemoryTypeID[][] CreateContentTypeMapping()
        {
            // Start from the Florence mapping. A null entry means that content type is not written
            // at all. Entries are indexed by the ContentTypes value, so the array must reach each
            // index used below.
            MemoryTypeID[][] contentTypeMapping = base.CreateContentTypeMapping();
           
            // To make the RTData contentType not even written (done for Saigon)
            contentTypeMapping[(int)InstrumentContentIdentifiers.RealTimeDataComment2] = null;

            // To make the FittingCommonAudiogram contentType not even written (done for Saigon)
            contentTypeMapping[(int)InstrumentContentIdentifiers.FittingCommonAudiogram] = null;

            // To make the ApplicationDeviceHealthState contentType not even written (done for Sapporo)
            contentTypeMapping[(int)InstrumentContentIdentifiers.ApplicationDeviceHealthState] = null;

            // To make the InstrumentReturnReason contentType not even written (done for Sapporo)
            contentTypeMapping[(int)InstrumentContentIdentifiers.InstrumentReturnReason] = null;

            // To make the FailureObservation contentType not even written (done for Sapporo)
            contentTypeMapping[(int)InstrumentContentIdentifiers.FailureObservation] = null;

            // To make the FailureDag contentType not even written (done for Sapporo)
            contentTypeMapping[(int)InstrumentContentIdentifiers.FailureDag] = null;

            return contentTypeMapping;
        }
    }
}
