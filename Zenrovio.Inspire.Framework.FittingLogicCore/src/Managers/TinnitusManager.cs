using System;
using Zenrovio.Hia.Audiology;
using System.Linq;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using System.Collections.Generic;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Managers
{
    /// <summary>
    /// Manages the disabling and restoring of the tinnitus stimulus
    /// </summary>
    public class TinnitusManager
    {
        private IAudiologyInstrument _instrument;
        private bool _tinnitusDisabled;
        // The key is the memory index, the value is whether the stimulus should be restored or not
        private Dictionary<int, bool> _settingsToRestore;

        /// <summary>
        /// Constructor
        /// </summary>
        public TinnitusManager()
        {
            
        }

        /// <summary>
        /// Bind this object to the specific feature state
        /// </summary>
        /// <param name="instrument"></param>
        public void BindToInstrument(IAudiologyInstrument instrument)
        {
            _instrument = instrument;
            // Rebinding resets the disabled flag but keeps the previous saved settings.
            _tinnitusDisabled = false;
        }

        /// <summary>
        /// Disable the tinnitus stimulus on all memories, remembering the original settings.
        /// </summary>
        public void DisableTinnitusStimulus(bool refreshingDisabledState)
        {
            //Checks if the tinnitus has already been disabled and doesn't disable it a second time
            if ((_tinnitusDisabled && !refreshingDisabledState) || (!_tinnitusDisabled & refreshingDisabledState))
                return;

            // Set before the support check, so an unsupported aid still counts as disabled and
            // Restore returns early on the flag reset.
            _tinnitusDisabled = true;

            if (_instrument != null && _instrument.SupportsTinnitusFeature())
            {
                // Get the feature
                ITinnitusFeature feature = _instrument.GetFeature<ITinnitusFeature>();

                // A fresh map per full disable drops stale indexes from any earlier aid.
                _settingsToRestore = new Dictionary<int, bool>();
                DisableTinnitusStimulusForSpecificMemories(_instrument.GetAllMemories().Select(m=>m.MemoryIndex), feature);
            }    
        }

        /// <summary>
        /// Restore the tinnitus stimulus
        /// </summary>
        public void RestoreTinnitusStimulus()
        {
            // Restore runs at most once per disable, guarded by the flag.
            if (!_tinnitusDisabled)
                return;

            _tinnitusDisabled = false;

            if (_instrument != null && _instrument.SupportsTinnitusFeature())
            {
                try
                {
                    // The transaction is aborted in finally, so these restores never enter the
                    // undo history.
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(String.Empty, Side.Both);

                    ITinnitusFeature feature = _instrument.GetFeature<ITinnitusFeature>();

                    // Traverse all memories and restore the tinnitus stimulus
                    foreach (var memory in _instrument.GetAllMemories())
                    {
                        ITinnitusMemoryController memoryController = feature.GetMemoryController(memory.MemoryIndex);

                        // The stimulus is only restored if it is not disabled because of the environment.
                        bool restoreEnvironments = !memoryController.DisabledDueToDisabledEnvironment &&
                                                   !memoryController.DisabledDueToTelephoneEnvironment &&
                                                   !memoryController.DisabledDueToTelephoneOffsetEnvironment &&
                                                   !memoryController.DisabledDueToReceiveStreamingOffsetEnvironment &&
                                                   !memoryController.DisabledDueToStreamBoostEnvironment;

                        // Memories disabled by an environment stay off regardless of the saved
                        // value.
                        if (restoreEnvironments)
                        {
                            //Restore the states based on the users preferences. This means that if they've disabled the tinnitus stimulus while accessing the tinnitus screen then it won't be restored.
                            memoryController.StimulusEnabled = _settingsToRestore[memory.MemoryIndex];
                        }
                    }
                }
                finally
                {
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionAbort();
                }
            }
        }

        /// <summary>
        /// Refresh the stimulus on the current memory.
        /// </summary>
        public void RefreshDisableOnTinnitusStimulusSingleMemory(int memoryIndex)
        {
            // If it's false, we already restored the sim. No need to refresh again.
            if(!_tinnitusDisabled)
                return;

            // Single-memory refresh overwrites that memory's saved value with its current state.
            if (_instrument != null && _instrument.SupportsTinnitusFeature())
            {
                
                // Get the feature
                ITinnitusFeature feature = _instrument.GetFeature<ITinnitusFeature>();

                //if the memory is null then noting has been set, nothing to do.
                if (_instrument.GetMemory(memoryIndex) == null)
                    return;

                DisableTinnitusStimulusForSpecificMemories(new[]{memoryIndex}, feature);
            }  
        }

        private void DisableTinnitusStimulusForSpecificMemories(IEnumerable<int> memoriesToDisable, ITinnitusFeature feature)
        {
            // Always aborted in finally, so the disabling is kept out of undo history even on
            // failure.
            try
            {
                //Start the undo transaction
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(String.Empty, Side.Both);
                // Traverse all memories and disable tinnitus stimulus
                foreach (var memory in memoriesToDisable)
                {
                    // The original value is saved even when the stimulus is left on because the
                    // microphone is muted.
                    ITinnitusMemoryController memoryController = feature.GetMemoryController(memory);

                    // Save the orignal setting for the memory
                    _settingsToRestore[memory] = memoryController.StimulusEnabled;

                    // Only turn off the stimulus if the microphone mute is not enabled
                    if (!memoryController.MicrophoneMuteEnabled)
                    {
                        memoryController.StimulusEnabled = false;
                    }
                }
            }
            finally
            {
                //End the undo transaction.
                GlobalFittingData.Instance.UndoMgr.UndoTransactionAbort();
            }
        }
    }
}
