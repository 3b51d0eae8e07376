/*
 * Declares a mutable container for one instrument's parts: byte arrays for the engineering
 * instrument, fitting MDA, identity and self-diagnostics, IGpbSerializable states, linked memory
 * numbers, a date-time held as text, and per-memory serialized flags, tagged by an integer product
 * family.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IContainerForFastSerialization
    {
        int ProductFamilyId { get; set; }

        byte[] EngineeringInstrument { get; set; }
        byte[] FittingMda { get; set; }
        byte[] AudiologyIdentity { get; set; }
        List<Zenrovio.Framework.Serialization.IGpbSerializable> SelfLearningStates { get; set; }
        List<int> LinkedMemories { get; set; }
        Zenrovio.Framework.Serialization.IGpbSerializable DataLogState { get; set; }
        Zenrovio.Framework.Serialization.IGpbSerializable ModelState { get; set; }
        Zenrovio.Framework.Serialization.IGpbSerializable REUGForAutoREM { get; set; }
        string DateTimeString { get; set; }
        byte[] SelfDiagnostics { get; set; }
        /// <summary>
        /// One flag per memory; nothing here ties the array's length to LinkedMemories or to any
        /// memory count.
        /// </summary>
        bool[] MemorySerialized { get; set; }
    }
}
