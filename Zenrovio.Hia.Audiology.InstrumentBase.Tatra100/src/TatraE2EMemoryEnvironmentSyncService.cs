using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.E2EHelpers;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    /// <summary>
    /// One instance is expected per device, which is what lets completion be raised on each side
    /// separately.
    /// </summary>
    internal class TatraE2EMemoryEnvironmentSyncService : IE2EMemoryEnvironmentSyncService
    {
        #region IE2EMemoryEnvironmentSyncService

        /// <summary>
        /// Carry out adjustmnet of the memory environment to sync with a slave environment.
        /// </summary>
        /// <param name="masterMemory">The master memory</param>
        /// <param name="slaveMemory">The slave memory</param>
        public void SyncWithSlaveMemory(IMemory masterMemory, IMemory slaveMemory, bool synch, bool telephoneSupport)
        {
            // A missing memory on either side makes the whole sync a silent no-op: nothing is
            // copied and no completion event is raised.
            if (masterMemory == null || slaveMemory == null)
            {
                return;
            }

            // Both memories are wrapped through the same factory so the master and slave
            // environments are compared and copied on equal terms.
            var masterMem = SyncMemoryEnvironmentFactory.CreateSyncMemoryEnvironment(masterMemory);
            var slaveMem = SyncMemoryEnvironmentFactory.CreateSyncMemoryEnvironment(slaveMemory);

            masterMem.SyncWithSlaveMemoryEnvironment(slaveMem, synch, telephoneSupport);
            
            // Raised only after the sync call returns; if that call throws, neither device is told
            // the sync completed.
            OnMemoryEnvironmentSyncCompleted(masterMemory, slaveMemory);
        }
        
        /// <summary>
        /// Called when the service is unincluded allowing the service
        /// to tidy up.
        /// </summary>
        public void Dispose()
        {
            // Dropping all handlers means a later completion notice reaches no subscriber of this
            // instance.
            MemoryEnvironmentSyncCompleted = null;
        }
        #endregion IE2EMemoryEnvironmentSyncService

        #region TatraE2EMemoryEnvironmentSyncService
        /// <summary>
        /// Check whether an e2e memory conflict exists between two memories for specified environments.
        /// </summary>
        /// <param name="masterMemory">The master memory</param>
        /// <param name="slaveMemory">The slave memory</param>
        /// <param name="adjNames">List of expected adjustment names. Names needed in conflict dialog context.</param>
        public bool DetermineIfMemoryConflictExists(IMemory masterMemory, IMemory slaveMemory, List<string> adjNames)
        {
            // With either memory missing, no conflict is reported, so callers cannot tell this
            // apart from two matching memories.
            if (masterMemory == null || slaveMemory == null)
            {
                return false;
            }

            var masterMem = SyncMemoryEnvironmentFactory.CreateSyncMemoryEnvironment(masterMemory);
            var slaveMem = SyncMemoryEnvironmentFactory.CreateSyncMemoryEnvironment(slaveMemory);
            return masterMem.DetermineIfMemoryConflictExists(slaveMem, adjNames);
        }

        #endregion TatraE2EMemoryEnvironmentSyncService

        #region Events

        /// <summary>
        /// Called on completion of synching a master and slave memory combination.
        /// </summary>
        public event EventHandler MemoryEnvironmentSyncCompleted;

        #endregion

        #region Event Raising

        /// <summary>
        /// Called on completion of synching a master and slave memory combination.
        /// </summary>
        private void OnMemoryEnvironmentSyncCompleted(IMemory masterMemory, IMemory slaveMemory)
        {
            if (masterMemory == null || slaveMemory == null)
            {
                return;
            }

            // Each device's own instance of this service is looked up so that listeners on both
            // devices hear of completion, not just those on the instance that did the sync.
            var masterSyncService = masterMemory.ParentInstrument.GetInstrumentService<IE2EMemoryEnvironmentSyncService>();
            var slaveSyncService = slaveMemory.ParentInstrument.GetInstrumentService<IE2EMemoryEnvironmentSyncService>();

            if (masterSyncService != null)
            {
                ((masterSyncService as TatraE2EMemoryEnvironmentSyncService)).OnMemoryEnvironmentSyncCompleted();
            }

            if (slaveSyncService != null)
            {
                ((slaveSyncService as TatraE2EMemoryEnvironmentSyncService)).OnMemoryEnvironmentSyncCompleted();
            }
        }

        /// <summary>
        /// Called on completion of synching a master and slave memory combination.
        /// </summary>
        private void OnMemoryEnvironmentSyncCompleted()
        {
            // With no subscribers the event field is null; after Dispose it stays null, so nothing
            // is raised.
            if (MemoryEnvironmentSyncCompleted != null)
            {
                MemoryEnvironmentSyncCompleted(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
