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
    }
}
