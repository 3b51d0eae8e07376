/*
 * While an instance lives, stimulus is switched off in the memories that had it on, and every
 * memory and band controller is locked with the reason text. The feature's pending flag is also
 * raised. Dispose reverses all three. The constructor turns stimulus off before it locks; Dispose
 * unlocks before it turns stimulus back on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.Feature.Tinnitus.Implementation
{
    /// <summary>
    /// While alive (an advanced real-ear measurement runs), turns off stimulus in memories that had it
    /// on and locks every memory and band controller; Dispose undoes both. Same order as
    /// <see cref="TinnitusFeedbackCancellerInitTransaction"/>.
    /// </summary>
    internal class TinnitusAdvancedRealEarTransaction : IDisposable
    {
        private const string LockReasonText = "AdvancedRealEar";

        private readonly TinnitusFeature _feature;
        private readonly List<TinnitusMemoryController> _memoriesWithTinnitusStimulusOn;

        public TinnitusAdvancedRealEarTransaction(TinnitusFeature feature)
        {
            _feature = feature;

            // The list is copied before any stimulus is turned off, so Dispose turns stimulus back
            // on only in these memories and leaves the others off.
            _memoriesWithTinnitusStimulusOn = feature.MemoriesWithStimulusEnabled.ToList();
            foreach (var memoryController in _memoriesWithTinnitusStimulusOn)
            {
                memoryController.StimulusEnabled = false;
            }

            SetLocks(true, LockReasonText);
            feature.DisabledPendingAdvancedRealEarTransactionComplete = true;
        }

        public void Dispose()
        {
            // Unlocking also clears the reason to an empty string.
            SetLocks(false, string.Empty);
            foreach (var memoryController in _memoriesWithTinnitusStimulusOn)
            {
                memoryController.StimulusEnabled = true;
            }
            _feature.DisabledPendingAdvancedRealEarTransactionComplete = false;
        }

        private void SetLocks(bool locked, string reason)
        {
            foreach (var memoryController in _feature.AllMemoryControllers)
            {
                memoryController.Locked = locked;
                memoryController.LockReason = reason;
                // Band controllers are found by the memory's index, so each band is locked
                // together with its own memory.
                foreach (var bandController in _feature.AllBandControllersForMemoryIndex(memoryController.MemoryIndex))
                {
                    bandController.Locked = locked;
                    bandController.LockReason = reason;
                }
            }
        }
    }
}
