/*
 * Extends the content-to-memory table inherited from CharlestonFirmwareDefinitionSupport. It takes
 * the base table and overwrites eight slots, each indexed by an InstrumentContentIdentifiers value
 * cast to int, with a one-element array holding the matching MemoryTypeID; every other slot keeps
 * its base value.
 */
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    public class Tatra2FirmwareDefinitionSupport : CharlestonFirmwareDefinitionSupport
    {
        protected override MemoryTypeID[][] CreateContentTypeMapping()
        {
            // The base array is changed in place, so it must be long enough for every index
            // written below; a shorter array throws IndexOutOfRangeException.
            MemoryTypeID[][] contentTypeMapping = base.CreateContentTypeMapping();

            contentTypeMapping[(int)InstrumentContentIdentifiers.ApplicationLog] = new[] { MemoryTypeID.ApplicationLog };
            contentTypeMapping[(int)InstrumentContentIdentifiers.DspDump] = new[] { MemoryTypeID.DspDump };
            contentTypeMapping[(int)InstrumentContentIdentifiers.DebugData] = new[] { MemoryTypeID.DebugData };
            contentTypeMapping[(int)InstrumentContentIdentifiers.VirtualMemoryRange01] = new[] { MemoryTypeID.VirtualMemoryRange01 };
            contentTypeMapping[(int)InstrumentContentIdentifiers.VirtualMemoryRange02] = new[] { MemoryTypeID.VirtualMemoryRange02 };
            contentTypeMapping[(int)InstrumentContentIdentifiers.VirtualMemoryRange03] = new[] { MemoryTypeID.VirtualMemoryRange03 };
            // CcrContamination is mapped to MemoryTypeID.ContaminationCCR here, replacing whatever
            // the base table held at this index.
            contentTypeMapping[(int)InstrumentContentIdentifiers.CcrContamination] = new[] { MemoryTypeID.ContaminationCCR };
            contentTypeMapping[(int)InstrumentContentIdentifiers.RealEarMeasurementData] = new[] { MemoryTypeID.RealEarMeasurementData };

            return contentTypeMapping;
        }
    }
}
