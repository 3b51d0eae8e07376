/*
 * Holds the tinnitus feature in a locked, silent state while the feedback canceller initializes.
 * The constructor switches off the stimulus in each memory that had it on. It then locks every
 * memory controller and its band controllers with the reason "FeedbackCanceller" and raises the
 * feature's pending flag. Dispose undoes all of this, so the object is meant to live in a using
 * block around the initialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.Feature.Tinnitus.Implementation
{
    internal class TinnitusFeedbackCancellerInitTransaction : IDisposable
    {
        #region Constructor & IDisposable

        public TinnitusFeedbackCancellerInitTransaction(TinnitusFeature feature)
        {
            _feature = feature;

            // The memories are copied into a list, so Dispose turns the stimulus back on exactly
            // where it was on at construction, even after those stimuli have been switched off.
            MemoryIndicesWithTinnitusStimulusOn = feature.MemoriesWithStimulusEnabled.ToList();

            foreach (var memoryController in MemoryIndicesWithTinnitusStimulusOn)
            {
                memoryController.StimulusEnabled = false;
            }

            foreach (var memoryController in feature.AllMemoryControllers)
            {
                memoryController.Locked = true;
                memoryController.LockReason = "FeedbackCanceller";
                foreach (var bandController in _feature.AllBandControllersForMemoryIndex(memoryController.MemoryIndex))
                {
                    bandController.Locked = true;
                    bandController.LockReason = "FeedbackCanceller";
                }
            }

            feature.DisabledPendingFeedbackCancellerInitTransactionComplete = true;
        }

        public void Dispose()
        {
            // Unlocks every memory and band and clears each reason, whatever state they were in
            // before the transaction began.
            foreach (var memoryController in _feature.AllMemoryControllers)
            {
                memoryController.Locked = false;
                memoryController.LockReason = string.Empty;
                foreach (var bandController in _feature.AllBandControllersForMemoryIndex(memoryController.MemoryIndex))
                {
                    bandController.Locked = false;
                    bandController.LockReason = string.Empty;
                }
            }
            // Only the memories captured at construction are re-enabled, so a memory whose
            // stimulus was off stays off.
            foreach (var memoryIndex in MemoryIndicesWithTinnitusStimulusOn)
            {
                memoryIndex.StimulusEnabled = true;
            }
            _feature.DisabledPendingFeedbackCancellerInitTransactionComplete = false;
        }
        #endregion

        #region Fields

        private TinnitusFeature _feature;
        private List<TinnitusMemoryController> MemoryIndicesWithTinnitusStimulusOn;

        #endregion
    }
}
