/*
 * Service contract for keeping master and slave memory environments in step, checking listed
 * adjustment names for conflicts and raising an event once syncing completes.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument.InstrumentServices
{
    public interface IE2EMemoryEnvironmentSyncService : IInstrumentService
    {
        void SyncWithSlaveMemory(IMemory masterMemory, IMemory slaveMemory, bool synch, bool telephoneSupport);
        bool DetermineIfMemoryConflictExists(IMemory masterMemory, IMemory slaveMemory, List<string> adjNames);
        event System.EventHandler MemoryEnvironmentSyncCompleted;
    }
}
