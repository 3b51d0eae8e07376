namespace Zenrovio.Hia.Audiology.Instrument
{
    public enum SerializationType
    {
        /// <summary>
        /// Selects why and where data is serialized.
        /// </summary>
        Normal = 0,
        Undo = 1,
        DataTracking = 2,
        CloudAsynchronous = 3,
        CloudSynchronous = 4,
        // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
        SyncCoupler = 5,
        SyncCouplerDistance = 6,
        WithAllMemoryBlocks = 7,
        // Members that the Roxo base (Zenrovio.Hia.Audiology.InstrumentBase.Roxo) names.
        FullSave = 8,
        TempSave = 9,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        DataLog = 10,
        Digital_HeavyWeight = 11,
        Digital_LightWeight = 12,
        xmlSerialization = 13,
        xmlSerializationWithFootprints = 14
    }
}
