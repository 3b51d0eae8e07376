/*
 * Contract for ear-to-ear sync of one memory: a master copies its environment to a slave, and
 * partner memories are tested for environment conflicts.
 */
using System.Collections.Generic;
using InstrumentMemory = Zenrovio.Hia.Audiology.Instrument.IMemory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.E2EHelpers
{
    /// <summary>
    /// One memory seen through its environment for ear-to-ear sync.
    /// </summary>
    interface ISyncMemoryEnvironment
    {
        InstrumentMemory Memory { get; }

        MemoryEnvironmentType MemoryEnvironmentType { get; }

        void SyncWithSlaveMemoryEnvironment(ISyncMemoryEnvironment slaveMemoryEnvironment, bool synch, bool telephoneSupport);

        /// <summary>
        /// Implementations add names only when adjNames is not null.
        /// </summary>
        bool DetermineIfMemoryConflictExists(ISyncMemoryEnvironment conflictingMemoryEnvironment, List<string> adjNames);
    }
}
