/*
 * Presents a two-position, per-memory view of streaming. The position is 1 when the instrument's
 * global "AudioStreamingEnabled" adjustment is at 1, the memory's "AudioStreamingOverrideEnabled"
 * adjustment is at 0 and the memory is enabled, and 0 otherwise. The three collaborators are
 * looked up through properties on every access. The constructor subscribes to the memory's
 * environment changes and to both adjustments' position changes, each of which recomputes the
 * position. Writes are turned into changes of the override adjustment, so the override holds the
 * state, and Dispose removes the handlers the constructor added.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    public class StreamingEnabledPerMemoryAdjustment : FittingAdjustment, IDisposable
    {
        private readonly FittingInstrument _FI;
        private readonly int _MemoryIndex;

        public StreamingEnabledPerMemoryAdjustment(string name, FittingInstrument fittingInstrument, int memoryIndex)
        {
            _FI = fittingInstrument;
            _MemoryIndex = memoryIndex;
            // Initialize must run before the refreshes below, which set Enabled and Position on
            // the two entries "0" and "1".
            Initialize(name, new[] { "0", "1" });

            ParentMemory.MemoryEnvironmentChanged += ParentMemory_MemoryEnvironmentChanged;
            if (GlobalStreamingEnabledAdjustment != null)
                GlobalStreamingEnabledAdjustment.PositionChangeAttempted += GlobalStreamingEnabledAdjustment_PositionChangeAttempted;
            if (MemoryOverrideStreamingEnabledAdjustment != null)
            {
                MemoryOverrideStreamingEnabledAdjustment.PositionChangeAttempted += OverrideAdjustment_PositionChangeAttempted;
                MemoryOverrideStreamingEnabledAdjustment.EnabledChanged += MemoryOverrideStreamingEnabledAdjustment_EnabledChanged;
            }

            RefreshEnabledState();
            RefreshPosition();

            // The undo text is taken from the override, since writes are carried out through it.
            if (MemoryOverrideStreamingEnabledAdjustment != null)
                UndoText = MemoryOverrideStreamingEnabledAdjustment.UndoText;
        }

        public override void Dispose()
        {
            ParentMemory.MemoryEnvironmentChanged -= ParentMemory_MemoryEnvironmentChanged;
            if (GlobalStreamingEnabledAdjustment != null)
                GlobalStreamingEnabledAdjustment.PositionChangeAttempted -= GlobalStreamingEnabledAdjustment_PositionChangeAttempted;
            if (MemoryOverrideStreamingEnabledAdjustment != null)
            {
                MemoryOverrideStreamingEnabledAdjustment.PositionChangeAttempted -= OverrideAdjustment_PositionChangeAttempted;
                MemoryOverrideStreamingEnabledAdjustment.EnabledChanged -= MemoryOverrideStreamingEnabledAdjustment_EnabledChanged;
            }
        }

        #region members
        /// <summary>
        /// This is looked up on every use rather than cached, so values follow whatever the
        /// instrument returns at that moment.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private IMemory ParentMemory { get { return _FI.Instrument.GetMemory(_MemoryIndex); } }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private IAdjustment GlobalStreamingEnabledAdjustment { get { return _FI.Instrument.Adjustments["AudioStreamingEnabled"]; } }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private IAdjustment MemoryOverrideStreamingEnabledAdjustment { get { return ParentMemory.Adjustments["AudioStreamingOverrideEnabled"]; } }
        #endregion

        #region events
        private void ParentMemory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            RefreshEnabledState();
            RefreshPosition();
        }

        private void MemoryOverrideStreamingEnabledAdjustment_EnabledChanged(object sender, EventArgs e)
        {
            RefreshEnabledState();
        }

        private void RefreshEnabledState()
        {
            // The adjustment is disabled when the memory is disabled or when the override
            // adjustment is missing or disabled.
            Enabled = ParentMemory.Enabled && MemoryOverrideStreamingEnabledAdjustment != null && MemoryOverrideStreamingEnabledAdjustment.Enabled;
        }

        private void GlobalStreamingEnabledAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RefreshPosition();
        }

        private void OverrideAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RefreshPosition();
        }

        private void RefreshPosition()
        {
            // A disabled memory forces 0 even when both streaming adjustments allow streaming.
            Position = (IsStreamingEnabledForThisMemory() && ParentMemory.Enabled) ? 1 : 0;
        }

        private bool IsStreamingEnabledForThisMemory()
        {
            // The override is inverted: its position 0 means this memory streams, and 1 means it
            // does not.
            var result = GlobalStreamingEnabledAdjustment != null && GlobalStreamingEnabledAdjustment.Position == 1 &&
            MemoryOverrideStreamingEnabledAdjustment != null && MemoryOverrideStreamingEnabledAdjustment.Position == 0;
            return result;
        }

        protected override void OnPositionChangeAttempted(AdjustmentPositionChangeAttemptedEventArgs args)
        {
            base.OnPositionChangeAttempted(args);

            // When global streaming is off or the memory is disabled, a write leaves the override
            // untouched.
            if (GlobalStreamingEnabledAdjustment != null && GlobalStreamingEnabledAdjustment.Position == 1 && ParentMemory.Enabled)
            {
                // For example, with global at 1 and override at 1, writing 1 finds streaming off
                // for this memory. The override is set to 0, which makes
                // IsStreamingEnabledForThisMemory true.
                if (args.NewPosition == 1 && IsStreamingEnabledForThisMemory() == false)
                {
                    if (MemoryOverrideStreamingEnabledAdjustment != null)
                        MemoryOverrideStreamingEnabledAdjustment.Position = 0;
                }
                else if (args.NewPosition == 0 && IsStreamingEnabledForThisMemory() && MemoryOverrideStreamingEnabledAdjustment != null)
                {
                    // Writing 0 while streaming sets the override to 1, which turns streaming off
                    // for this memory.
                    MemoryOverrideStreamingEnabledAdjustment.Position = 1;
                }
            }
        }
        #endregion
    }
}
