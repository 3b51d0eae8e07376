using System;
using System.Collections.Generic;
using InstrumentMemory = Zenrovio.Hia.Audiology.Instrument.IMemory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.E2EHelpers
{
    /// <summary>
    /// The DisabledSyncMemoryEnvironment is used when adjustments are made to Tatra and sync is disabled via EUSC and memory
    /// is instantiated without logged in Noah to manage the view. Since memory will have no experience with disabled sync,
    /// conflict detection and slave environment values must still be managed. Logic is mostly learned in the Alladin Sync
    /// memory environment.
    /// </summary>
    class DisabledSyncMemoryEnvironment : SyncMemoryEnvironmentBase, ISyncMemoryEnvironment
    {
        public DisabledSyncMemoryEnvironment(Zenrovio.Hia.Audiology.Instrument.IMemory memory) : base(memory)
        {
            // MemoryEnvironmentType is read from the base after it is built from the memory; any
            // other environment type is rejected at construction.
            if (MemoryEnvironmentType != MemoryEnvironmentType.Disabled)
            {
                throw new Exception("This class can only be initialized with a disabled environment type");
            }
        }

        /// <summary>
        /// For s2s, the other memory is considered the slave memory. This method, like the Alladin version, will update the memory if it's not getting ready to disconnect, and update the Slave environment value with when the 
        /// sync is being performed. When it is let's the slave memory know what environment it's syncing to, so it can manage data indexes for value adjustments, tinnitus modes, and aggressiveness.
        /// </summary>
        /// <param name="slaveMemoryEnvironment"></param>
        /// <param name="synch"></param>
        /// <param name="telephoneSupport"></param>
        public void SyncWithSlaveMemoryEnvironment(ISyncMemoryEnvironment slaveMemoryEnvironment, bool synch, bool telephoneSupport)
        {
            InstrumentMemory slaveMemory = slaveMemoryEnvironment.Memory;
            InstrumentMemory memory = Memory;
            // Only the slave's environment value is set; the synch and telephoneSupport arguments
            // are not used here.
            SyncMemoryEnvironmentBase.SetSlaveEnvironment(slaveMemory, memory.MemoryEnvironment);
        }

        /// <summary>
        /// Determine if memory conflicts are possible when manipulating the disabled sync memory environment. While the method is named immediate disabled, 
        /// since the Disabled memory environment only becomes immediate disabled since the test code making these changes will mainly be a unit test or memory test.
        /// </summary>
        /// <param name="conflictingMemoryEnvironment"></param>
        /// <param name="adjNames"></param>
        /// <returns></returns>
        public bool DetermineIfMemoryConflictExists(ISyncMemoryEnvironment conflictingMemoryEnvironment, List<string> adjNames)
        {
            // Conflict detection is delegated entirely to the base class rule for disabled
            // environments.
            return CheckForDisabledMemoryConflict(conflictingMemoryEnvironment, adjNames);
        }
    }
}
