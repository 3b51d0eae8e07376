/*
 * Exposes whether one memory of a fitting instrument belongs to the instrument's linked-memory
 * set, as a two-position adjustment where 0 means unlinked and 1 means linked. Moving the position
 * adds the memory to the set or removes it, and changes to the set or to any memory's environment
 * feed back into Position and Enabled. A reentrancy flag stops those feedback loops from
 * recursing, and Dispose detaches the handlers the constructor attached.
 */
using System;
using System.Collections.Generic;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    public class MemoryLinkAdjustment : FittingAdjustment
    {
        protected FittingInstrument FI { get; private set; }
        protected int MemoryIndex { get; private set; }

        private readonly string _Name;
        private bool _IsRefreshing;

        private LinkedMemories LinkedMemories => FI.Instrument.Memories.LinkedMemories;

        private IMemory CurrentMemory => FI.Instrument.GetMemory(MemoryIndex);

        public MemoryLinkAdjustment(string name, FittingInstrument fittingInstrument, int memoryIndex)
        {
            // The fields are assigned before Initialize and RefreshAdjustment because both the
            // memory lookup and the linked set read FI and MemoryIndex.
            _Name = name;
            FI = fittingInstrument;
            MemoryIndex = memoryIndex;

            FI.Instrument.Memories.LinkedMemories.LinkedMemoriesChanged += Memory_LinkedMemoriesChanged;

            foreach (var memory in FI.Instrument.Memories)
            {
                memory.MemoryEnvironmentChanged += memory_MemoryEnvironmentChanged;
            }

            Initialize(_Name, new[] { "0", "1" }, new[] { String.Empty, String.Empty });
            RefreshAdjustment();
        }

        private void memory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            // A change to any memory's environment re-checks whether this adjustment's own memory
            // can still be linked.
            Enabled = LinkedMemories.MemoryIsLinkable(CurrentMemory);
        }

        public string AlertToolTip
        {
            get
            {
                // The checks run in order, so a custom memory reports as disabled before
                // flex-linking or master-volume reasons are considered.
                if (LinkedMemories.MemoryIsLinkable(CurrentMemory))
                {
                    return string.Empty;
                }
                if (CurrentMemory.IsCustomMemory)
                {
                    return UITranslator.GetString(InspireStringKeys.isDisabled);
                }
                if (LinkedMemories.ActiveMemoryLinkingStyle == MemoryLinkingStyle.FlexLinked)
                {
                    return UITranslator.GetString(InspireStringKeys.incompatibleWithActiveFlexLinking);
                }
                return UITranslator.GetString(InspireStringKeys.masterVolumeConflict);
            }
        }

        protected void RefreshAdjustment()
        {
            // Setting Position below re-enters through the overridden attempt handler, which calls
            // back here, and a link-set change event can also call back; the flag makes those
            // nested calls return at once.
            if (_IsRefreshing)
            {
                return;
            }
            _IsRefreshing = true;

            // Position is derived from current membership, so the adjustment mirrors the linked
            // set rather than holding its own state.
            Position = LinkedMemories.Contains(CurrentMemory) ? 1 : 0;
            Enabled = LinkedMemories.MemoryIsLinkable(CurrentMemory);

            OnPerformanceStringListChanged();
            _IsRefreshing = false;
        }

        private void Memory_LinkedMemoriesChanged(object sender, EventArgs e)
        {
            RefreshAdjustment();
        }

        protected override void OnPositionChangeAttempted(AdjustmentPositionChangeAttemptedEventArgs positionChangeAttemptedArgs)
        {
            // The base handler runs first so the stored position and attempt listeners are updated
            // before the linked set is changed.
            base.OnPositionChangeAttempted(positionChangeAttemptedArgs);
            if (positionChangeAttemptedArgs.NewPosition == 0)
            {
                // Membership is checked first, so the tracking call and Remove happen only on a
                // real change; any non-zero position takes the add branch.
                if (LinkedMemories.Contains(CurrentMemory))
                {
                    TrackData.TrackMemoryUnlinked(Name, false);
                    LinkedMemories.Remove(CurrentMemory);
                }
            }
            else
            {
                if (!LinkedMemories.Contains(CurrentMemory))
                {
                    TrackData.TrackMemoryLinked(Name, false);
                    LinkedMemories.Add(CurrentMemory);
                }
            }

            // Re-deriving from the set afterwards keeps Position and Enabled consistent with what
            // the set now holds.
            RefreshAdjustment();
        }

        public override string UndoText => UITranslator.GetString(InspireStringKeys.adjustmentLinkMemories);

        public override void Dispose()
        {
            // Releases the same handlers the constructor attached, so the instrument's memories
            // stop referencing this adjustment.
            FI.Instrument.Memories.LinkedMemories.LinkedMemoriesChanged -= Memory_LinkedMemoriesChanged;
            foreach (var memory in FI.Instrument.Memories)
            {
                memory.MemoryEnvironmentChanged -= memory_MemoryEnvironmentChanged;
            }
        }
    }
}
