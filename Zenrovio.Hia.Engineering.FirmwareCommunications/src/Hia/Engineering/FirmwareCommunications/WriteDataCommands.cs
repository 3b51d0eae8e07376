using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    /// <summary>
    /// This selects which ranges a write sends.
    /// </summary>
    public enum WriteStrategy
    {
        SmallestRange,
        AllModifiedRanges,
        SpecificLocations,
        OverWrite,
        SparseWrite,
        // The Tatra5 wireless protocol (Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra5) returns this when no range is modified: nothing is written.
        NoChanges = 5,
    }

    public interface IWriteDataCommands
    {
        void WriteData( IDataReadWriteTransaction transaction, ulong programmerChannel );

        byte[] ReadData( IDataReadWriteTransaction transaction, ulong programmerChannel );
    }
}
