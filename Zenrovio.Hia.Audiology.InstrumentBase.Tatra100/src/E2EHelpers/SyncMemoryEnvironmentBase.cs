using System;
using System.Collections.Generic;
using InstrumentMemory = Zenrovio.Hia.Audiology.Instrument.IMemory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.E2EHelpers
{
    /// <summary>
    /// What every sync memory environment shares: the memory, the kind of its environment, and the
    /// rules for setting the slave's environment and for a conflict with a disabled environment.
    /// </summary>
    abstract class SyncMemoryEnvironmentBase
    {
        protected SyncMemoryEnvironmentBase(InstrumentMemory memory)
        {
            if (memory == null)
            {
                throw new ArgumentNullException(nameof(memory));
            }
            Memory = memory;
        }

        public InstrumentMemory Memory { get; private set; }

        public MemoryEnvironmentType MemoryEnvironmentType
        {
            get { return Memory.MemoryEnvironment.GetMemoryEnvironmentType(); }
        }

        /// <summary>
        /// Gives the slave memory the master's environment, unless it has it already.
        /// </summary>
        public static void SetSlaveEnvironment(InstrumentMemory slaveMemory, MemoryEnvironment environment)
        {
            if (slaveMemory.MemoryEnvironment != environment)
            {
                slaveMemory.MemoryEnvironment = environment;
            }
        }

        /// <summary>
        /// A disabled environment conflicts with its partner when exactly one of the two is disabled:
        /// the pair cannot be synced, and the partner's environment is named for the dialog.
        /// </summary>
        protected bool CheckForDisabledMemoryConflict(ISyncMemoryEnvironment conflictingMemoryEnvironment, List<string> adjNames)
        {
            bool thisDisabled = MemoryEnvironmentType == MemoryEnvironmentType.Disabled;
            bool otherDisabled = conflictingMemoryEnvironment.MemoryEnvironmentType == MemoryEnvironmentType.Disabled;
            if (thisDisabled == otherDisabled)
            {
                return false;
            }
            if (adjNames != null)
            {
                adjNames.Add(conflictingMemoryEnvironment.Memory.MemoryEnvironment.ToString());
            }
            return true;
        }
    }

    /// <summary>
    /// The sync environment of every memory whose environment is not disabled: syncing gives the slave
    /// the master's environment, and two memories conflict when their environments differ.
    /// </summary>
    class SyncMemoryEnvironment : SyncMemoryEnvironmentBase, ISyncMemoryEnvironment
    {
        public SyncMemoryEnvironment(InstrumentMemory memory) : base(memory)
        {
        }

        public void SyncWithSlaveMemoryEnvironment(ISyncMemoryEnvironment slaveMemoryEnvironment, bool synch, bool telephoneSupport)
        {
            if (!synch)
            {
                return;
            }
            // Without telephone support on the partner, a telephone environment is not carried over.
            if (!telephoneSupport && MemoryEnvironmentType == MemoryEnvironmentType.Telephone)
            {
                return;
            }
            SetSlaveEnvironment(slaveMemoryEnvironment.Memory, Memory.MemoryEnvironment);
        }

        public bool DetermineIfMemoryConflictExists(ISyncMemoryEnvironment conflictingMemoryEnvironment, List<string> adjNames)
        {
            if (conflictingMemoryEnvironment.MemoryEnvironmentType == MemoryEnvironmentType.Disabled)
            {
                return CheckForDisabledMemoryConflict(conflictingMemoryEnvironment, adjNames);
            }
            if (conflictingMemoryEnvironment.Memory.MemoryEnvironment == Memory.MemoryEnvironment)
            {
                return false;
            }
            if (adjNames != null)
            {
                adjNames.Add(conflictingMemoryEnvironment.Memory.MemoryEnvironment.ToString());
            }
            return true;
        }
    }

    /// <summary>
    /// Wraps a memory in the sync environment that its environment kind calls for.
    /// </summary>
    static class SyncMemoryEnvironmentFactory
    {
        public static ISyncMemoryEnvironment CreateSyncMemoryEnvironment(InstrumentMemory memory)
        {
            if (memory.MemoryEnvironment.GetMemoryEnvironmentType() == MemoryEnvironmentType.Disabled)
            {
                return new DisabledSyncMemoryEnvironment(memory);
            }
            return new SyncMemoryEnvironment(memory);
        }
    }
}
