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
        SparseWrite
    }

    public interface IWriteDataCommands
    {
        void WriteData( IDataReadWriteTransaction transaction, ulong programmerChannel );

        byte[] ReadData( IDataReadWriteTransaction transaction, ulong programmerChannel );
    }
}
