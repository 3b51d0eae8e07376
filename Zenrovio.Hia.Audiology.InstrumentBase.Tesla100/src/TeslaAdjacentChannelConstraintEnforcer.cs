/*
 * Keeps each channel's gain within 13.8 of the channels a fixed index offset away by stepping the
 * neighbours' adjustment positions one taper step at a time. For the channel that starts a pass,
 * it also pulls three music parameters in successive neighbours to within 12 of the preceding
 * channel's values. The first call records a main channel and works both sides. Any call arriving
 * while that pass is still running only pushes further away from the main channel. Every position
 * or parameter change is recorded in the innermost undoable scope, and a suppression counter
 * blocks enforcement while the enforcer sets or restores positions itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
    /// <summary>
    /// Enforce the 13.8 dB constraint for adjacent channels
    /// </summary>
    public class TeslaAdjacentChannelConstraintEnforcer : IAdjacentChannelConstraintEnforcer
    {
        /// <summary>
        /// Largest allowed absolute taper-gain difference; the stepping loop stops once the
        /// difference is 13.8 or less.
        /// </summary>
        public double GainOffsetConstraint { get { return 13.8; } }

        /// <summary>
        /// Index distance to the adjacent channel; with offset 2, channel 5 is checked against
        /// channels 3 and 7.
        /// </summary>
        private readonly int _adjacentChannelOffset;
        /// <summary>
        /// -1 when no pass is running; otherwise the index of the channel whose call started the
        /// current pass.
        /// </summary>
        private int _mainChannel = -1;
        /// <summary>
        /// Number of open suppression scopes, so nested scopes keep enforcement off until the last
        /// one ends.
        /// </summary>
        private int _numberOfSuppressors;
        /// <summary>
        /// Adjustments moved since the last ConstrainAllUnconstrainedAdjustments, each held once,
        /// so each can get its own adjacent-channel check afterwards.
        /// </summary>
        private readonly List<IPositionAdjustment> _unconstrainedAdjustments;
        /// <summary>
        /// The top scope is the only one that receives change records.
        /// </summary>
        private readonly Stack<UndoableEnforcementScope> _undoableEnforcementScopes;

        public TeslaAdjacentChannelConstraintEnforcer(int adjacentChannelOffset)
        {
            _adjacentChannelOffset = adjacentChannelOffset;
            _unconstrainedAdjustments = new List<IPositionAdjustment>();
            _undoableEnforcementScopes = new Stack<UndoableEnforcementScope>();
        }

        /// <summary>
        /// The first call while _mainChannel is -1 checks both neighbours; later calls in the same
        /// pass only move outward. Example with offset 1 and main channel 4: channels 3 and 5 are
        /// checked, a nested call for channel 5 checks only 6, and one for 3 checks only 2. The
        /// main channel is cleared at the end so the next top-level call starts a new pass.
        /// </summary>
        public void EnforceAdjacentChannelConstraint(IChannel channel, string adjustmentName, int constrainingPosition,
            Func<IChannel, int, IList<IChannelAdjustment>> adjustmentsConstrainingCurrentAdjustment)
        {
            if (IsEnforcementSuppressed || channel.ParentMemory.IsMusicMECOMemory() || !channel.ParentMemory.Enabled) return;
            IEnumerable<int> directions;
            if (_mainChannel == -1)
            {
                _mainChannel = channel.ChannelIndex;
                directions = new[] { -1, 1 };
            }
            else
            {
                var direction = _mainChannel > channel.ChannelIndex ? -1 : 1;
                directions = new[] {direction};
            }

            foreach (var direction in directions)
            {
                ApplyChannelConstraintForChannelIndex(channel, adjustmentName, constrainingPosition,
                    channel.ChannelIndex + direction * _adjacentChannelOffset, adjustmentsConstrainingCurrentAdjustment);
                // Music parameters are pulled only from the main channel;
                // ApplyAecMusicChannelConstraintForChannelIndex walks further channels itself.
                if (_mainChannel == channel.ChannelIndex)
                {
                    ApplyAecMusicChannelConstraintForChannelIndex(channel, channel.ChannelIndex + direction * _adjacentChannelOffset);
                }
            }

            if (_mainChannel == channel.ChannelIndex)
            {
                _mainChannel = -1;
            }
        }

        /// <summary>
        /// The returned object adds one to the suppression count when created and removes it once
        /// on Dispose, so it belongs in a using block.
        /// </summary>
        public IDisposable BeginEnforcementSuppressionScope()
        {
            return new EnforcementSuppressor(this);
        }

        /// <summary>
        /// The count is floored at zero, so extra calls cannot drive it negative.
        /// </summary>
        public void EndEnforcementSuppressionScope()
        {
            TrySetEnforcementSupression(false);
        }

        public bool IsEnforcementSuppressed
        {
            get { return _numberOfSuppressors > 0; }
        }

        /// <summary>
        /// Creating the scope pushes it onto the stack, making it the recording scope until it is
        /// disposed.
        /// </summary>
        public IUndoableAdjacentChannelConstraintEnforcementScope BeginUndoableEnforcementScope()
        {
            return new UndoableEnforcementScope(this);
        }

        private sealed class EnforcementSuppressor : IDisposable
        {
            private readonly TeslaAdjacentChannelConstraintEnforcer _enforcer;
            /// <summary>
            /// Guards Dispose so the counter is decremented only once per suppressor.
            /// </summary>
            private bool _isDisposed;

            public EnforcementSuppressor(TeslaAdjacentChannelConstraintEnforcer enforcer)
            {
                _enforcer = enforcer;
                _enforcer.TrySetEnforcementSupression(true);
            }

            public void Dispose()
            {
                if (_isDisposed) return;
                _enforcer.EndEnforcementSuppressionScope();
                _isDisposed = true;
            }
        }

        /// <summary>
        /// Out-of-range neighbours are ignored. The neighbour's same-named adjustment is stepped
        /// one position at a time until its gain is within 13.8 of the channel's gain at
        /// constrainingPosition, or it can move no further. Example: with adjacent gain 10 and
        /// channel gain 30 the difference is 20, so direction is -1 and the neighbour's position
        /// drops by one per step.
        /// </summary>
        private void ApplyChannelConstraintForChannelIndex(IChannel channel, string adjustmentName,
            int constrainingPosition, int adjacentChannelIndex,
            Func<IChannel, int, IList<IChannelAdjustment>> adjustmentsConstrainingCurrentAdjustment)
        {
            if (adjacentChannelIndex < 0 || adjacentChannelIndex >= channel.ParentMemory.Channels.Count) return;

            var lowAdjacentChannel = channel.ParentMemory.Channels[adjacentChannelIndex];
            var adjacentChannelAdjustment = lowAdjacentChannel.Adjustments[adjustmentName];
            var adjacentGain = adjacentChannelAdjustment.Taper[adjacentChannelAdjustment.Position];
            var channelGain = channel.Adjustments[adjustmentName].Taper[constrainingPosition];

            var reachedEndOfTaper = false;

            while (Math.Abs(adjacentGain - channelGain) > GainOffsetConstraint && !reachedEndOfTaper)
            {
                var direction = adjacentGain < channelGain ? -1 : 1;
                var hitMax = SetToPosition(lowAdjacentChannel, adjacentChannelAdjustment, direction,
                    adjustmentsConstrainingCurrentAdjustment);
                adjacentGain = adjacentChannelAdjustment.Taper[adjacentChannelAdjustment.Position];
                // The loop also ends at either end of the taper or when SetToPosition reports a
                // block, so an unreachable gain cannot loop forever.
                reachedEndOfTaper = adjacentChannelAdjustment.IsMax || adjacentChannelAdjustment.IsMin || hitMax;
            }

            // This runs after the loop, so every adjustment moved in this pass gets its own
            // adjacent-channel check, which may spread the change further.
            ConstrainAllUnconstrainedAdjustments();
        }

        /// <summary>
        /// The innermost scope records the old position before the set, because PositionChange
        /// captures Position when it is constructed. While the set runs, IsEnforcementSuppressed is
        /// true, so any enforcement call it triggers returns at once.
        /// </summary>
        private void SetToPositionUnconstrained(IPositionAdjustment adjustment, int positionGoal)
        {
            if (_undoableEnforcementScopes.Any())
            {
                _undoableEnforcementScopes.Peek().OnValueChanging(adjustment);
            }
            using (BeginEnforcementSuppressionScope())
            {
                adjustment.Position = positionGoal;
            }
            if (!_unconstrainedAdjustments.Contains(adjustment))
            {
                _unconstrainedAdjustments.Add(adjustment);
            }
        }

        private void ConstrainAllUnconstrainedAdjustments()
        {
            // Only adjustments implementing the enforcing interface are kept; the rest are
            // dropped.
            var constrainableAdjustments =
                _unconstrainedAdjustments.OfType<IAdjacentChannelConstraintEnforcingAdjustment>().ToList();
            // The shared list is cleared before the snapshot is processed, so anything moved
            // during processing goes into the emptied list instead of the one being read.
            _unconstrainedAdjustments.Clear();
            foreach (var adjustment in constrainableAdjustments)
            {
                adjustment.ApplyAdjacentChannelConstraint(adjustment.Position);
            }
        }

        /// <summary>
        /// Moves the adjustment by offset and returns true only when it is blocked at an end of its
        /// range. Otherwise the callback supplies the adjustments holding it back; each is nudged
        /// by the same offset, and once one moves, the ones that were stuck are retried and the
        /// goal is set again.
        /// </summary>
        private bool SetToPosition(IChannel channel, IPositionAdjustment adjustment, int offset, Func<IChannel, int, IList<IChannelAdjustment>> adjustmentsConstrainingCurrentAdjustment)
        {
            var goalPosition = adjustment.Position + offset;
            SetToPositionUnconstrained(adjustment, goalPosition);
            if (adjustment.Position == goalPosition) return false;
            // Landing above the goal while IsMax, or below it while IsMin, counts as reaching the
            // end and skips the constraining adjustments.
            if (adjustment.Position > goalPosition && adjustment.IsMax) return true;
            if (adjustment.Position < goalPosition && adjustment.IsMin) return true;

            // Constraining adjustments that did not move; once another one moves, they are retried
            // in last-in, first-out order.
            var hitList = new Stack<IAdjustment>();
            IList<IChannelAdjustment> offendingAdjustments = adjustmentsConstrainingCurrentAdjustment(channel, offset);
            foreach (var intersectingAdjustment in offendingAdjustments)
            {
                var start = intersectingAdjustment.Position;
                SetToPositionUnconstrained(intersectingAdjustment, start + offset);
                if (intersectingAdjustment.Position != start)
                {
                    while (hitList.Any())
                    {
                        var adj = hitList.Pop();
                        SetToPositionUnconstrained(adj, adj.Position + offset);
                    }
                    SetToPositionUnconstrained(adjustment, goalPosition);
                    // If the goal still is not reached, the next constraining adjustment is tried;
                    // otherwise the search stops.
                    if (adjustment.Position != goalPosition) continue;
                    break;
                }
                hitList.Push(intersectingAdjustment);
                // Gives up once every constraining adjustment has been tried without moving and
                // all sit at the end opposite the offset: IsMax for a negative offset, IsMin for a
                // positive one.
                if (offendingAdjustments.Count == hitList.Count && offendingAdjustments.All(adj => (offset < 0 && adj.IsMax) || (offset > 0 && adj.IsMin))) return true;
            }

            // Reaching this point off target means no early return accounted for the block, so the
            // exception reports the channel, adjustment name and both positions.
            if (adjustment.Position != goalPosition) throw new InvalidOperationException("Adjustment position could not be set due to an unexpected constraint. This indicates a serious error or an unfinished feature and should never happen." + Environment.NewLine + "c:" + channel.ChannelIndex + " adj:" + (adjustment as IAdjustment).Name + " expectedPos:" + goalPosition + " currentPos:" + adjustment.Position);
            return false;
        }

        /// <summary>
        /// Does nothing unless the memory's MusicAdaptation adjustment is an
        /// HIAMusicAdaptationAdjustment. Walks outward one neighbour at a time, clamping its three
        /// music parameters to within 12 of the current channel's values. It stops at the first
        /// neighbour that needs no change or at the end of the channel list. Example: reference 20
        /// with neighbour 40 gives 32, while neighbour 15 is left unchanged.
        /// </summary>
        private void ApplyAecMusicChannelConstraintForChannelIndex(IChannel channel, int adjacentChannelIndex)
        {
            var hiaAdaptation =
                channel.ParentMemory.Adjustments["MusicAdaptation"] as HIAMusicAdaptationAdjustment;
            if (hiaAdaptation == null)
            {
                return;
            }
            var direction = channel.ChannelIndex > adjacentChannelIndex ? -1 : 1;
            var instrument = (HIAInstrument)channel.ParentMemory.ParentInstrument;
            var memoryID = CommonAdjustmentFunctions.GetFirmwareMemory(channel.ParentMemory.MemoryIndex);

            while (adjacentChannelIndex >= 0 && adjacentChannelIndex < channel.ParentMemory.Channels.Count)
            {
                var musicCompGoal = instrument.GetParamValue(memoryID, ParamIdentifier.MusicAllowedMPOUnaidedGain, channel.ChannelIndex);
                var aecGoal = instrument.GetParamValue(memoryID, ParamIdentifier.MusicAllowedMPOAidedGain, channel.ChannelIndex);
                var mpoGoal = instrument.GetParamValue(memoryID, ParamIdentifier.MusicMPOControl, channel.ChannelIndex);

                var currentAdjacentMusicCompValue = instrument.GetParamValue(memoryID, ParamIdentifier.MusicAllowedMPOUnaidedGain, adjacentChannelIndex);
                var currentAdjacentAecValue = instrument.GetParamValue(memoryID, ParamIdentifier.MusicAllowedMPOAidedGain, adjacentChannelIndex);
                var currentAdjacentMpoValue = instrument.GetParamValue(memoryID, ParamIdentifier.MusicMPOControl, adjacentChannelIndex);

                // Old values are recorded before UpdateGainAdaptation runs. MusicAdaptationGain
                // has no value passed, so ParameterChange reads it from the instrument. Records
                // are also made for the neighbour where the walk stops unchanged.
                if (_undoableEnforcementScopes.Any())
                {
                    var undoableEnforcementScope = _undoableEnforcementScopes.Peek();
                    undoableEnforcementScope.OnValueChanging(instrument, memoryID, ParamIdentifier.MusicAllowedMPOUnaidedGain, adjacentChannelIndex, currentAdjacentMusicCompValue);
                    undoableEnforcementScope.OnValueChanging(instrument, memoryID, ParamIdentifier.MusicAllowedMPOAidedGain, adjacentChannelIndex, currentAdjacentAecValue);
                    undoableEnforcementScope.OnValueChanging(instrument, memoryID, ParamIdentifier.MusicMPOControl, adjacentChannelIndex, currentAdjacentMpoValue);
                    undoableEnforcementScope.OnValueChanging(instrument, memoryID, ParamIdentifier.MusicAdaptationGain, adjacentChannelIndex);
                }

                var compClosestWithinSafe = ClosestWithinThreshold(currentAdjacentMusicCompValue, musicCompGoal, 12);
                var aecClosestWithinSafe = ClosestWithinThreshold(currentAdjacentAecValue, aecGoal, 12);
                var mpoClosestWithinSafe = ClosestWithinThreshold(currentAdjacentMpoValue, mpoGoal, 12);

                if (compClosestWithinSafe != currentAdjacentMusicCompValue || aecClosestWithinSafe != currentAdjacentAecValue || mpoClosestWithinSafe != currentAdjacentMpoValue)
                {
                    var lowerChannel = channel.ParentMemory.Channels[adjacentChannelIndex];
                    hiaAdaptation.UpdateGainAdaptation(lowerChannel, compClosestWithinSafe, aecClosestWithinSafe, mpoClosestWithinSafe);
                    // The clamped neighbour becomes the reference, so each step is limited by the
                    // previous neighbour's new values, not by the starting channel's.
                    channel = lowerChannel;
                    adjacentChannelIndex += direction * _adjacentChannelOffset;
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Returns goal when it is within threshold of reference; otherwise returns reference moved
        /// threshold toward goal. Example: goal 40, reference 20, threshold 12 gives 32, and goal 5
        /// gives 8.
        /// </summary>
        private static double ClosestWithinThreshold(double goal, double reference, double threshold)
        {
            if (Math.Abs(goal - reference) > threshold)
            {
                return reference + (Math.Sign(goal - reference) * threshold);
            }
            return goal;
        }

        private void TrySetEnforcementSupression(bool suppress)
        {
            _numberOfSuppressors = suppress ? _numberOfSuppressors + 1 : Math.Max(0, _numberOfSuppressors - 1);
        }

        private void BeginUndoableEnforcementScope(UndoableEnforcementScope undoableEnforcementScope)
        {
            _undoableEnforcementScopes.Push(undoableEnforcementScope);
        }

        private void EndUndoableEnforcementScope()
        {
            // Called only from UndoableEnforcementScope.Dispose and removes whatever scope is on
            // top.
            _undoableEnforcementScopes.Pop();
        }

        /// <summary>
        /// Hands a closing scope's changes to the scope now on top; with no outer scope the changes
        /// are dropped and can no longer be undone.
        /// </summary>
        private void PushToOuterUndoableScope(IEnumerable<IUndoableChange> changes)
        {
            if (!_undoableEnforcementScopes.Any()) return;
            var outerScope = _undoableEnforcementScopes.Peek();
            foreach (var change in changes)
            {
                outerScope.OnValueChanging(change);
            }
        }

        private sealed class UndoableEnforcementScope : IUndoableAdjacentChannelConstraintEnforcementScope
        {
            private readonly Stack<IUndoableChange> _undoableChanges;
            private readonly TeslaAdjacentChannelConstraintEnforcer _enforcer;
            private bool _isDisposed;
            /// <summary>
            /// False by default, so disposing hands the changes outward instead of undoing them.
            /// </summary>
            private bool _undoOnDispose;

            public UndoableEnforcementScope(TeslaAdjacentChannelConstraintEnforcer enforcer)
            {
                _undoableChanges = new Stack<IUndoableChange>();
                _enforcer = enforcer;
                _enforcer.BeginUndoableEnforcementScope(this);
            }

            public bool UndoOnDispose
            {
                get
                {
                    ThrowIfDisposed();
                    return _undoOnDispose;
                }
                set
                {
                    ThrowIfDisposed();
                    _undoOnDispose = value;
                }
            }

            public IEnumerable<IPositionAdjustment> AffectedAdjustments
            {
                // This is a lazy query over the stack, newest first, and may repeat an adjustment
                // that moved more than once. After Dispose clears or empties the stack, it yields
                // nothing.
                get { return _undoableChanges.OfType<PositionChange>().Select(c => c.Adjustment); }
            }

            public void OnValueChanging(IPositionAdjustment adjustment)
            {
                ThrowIfDisposed();
                OnValueChanging(new PositionChange(adjustment));
            }

            public void OnValueChanging(HIAInstrument instrument, MemoryTypeID memoryType,
                ParamIdentifier paramIdentifier, int channel, double? value = null)
            {
                ThrowIfDisposed();
                OnValueChanging(new ParameterChange(instrument, memoryType, paramIdentifier, channel, value));
            }

            public void OnValueChanging(IUndoableChange change)
            {
                ThrowIfDisposed();
                _undoableChanges.Push(change);
            }

            private void ThrowIfDisposed()
            {
                if (_isDisposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
            }

            /// <summary>
            /// The scope leaves the enforcer's stack first so that its own undo writes are not
            /// recorded into it. Changes are undone newest first, so an adjustment moved several
            /// times ends at the value from its oldest record, and suppression keeps the restores
            /// from triggering enforcement.
            /// </summary>
            public void Dispose()
            {
                if (_isDisposed) return;
                _enforcer.EndUndoableEnforcementScope();
                if (UndoOnDispose)
                {
                    using (_enforcer.BeginEnforcementSuppressionScope())
                    {
                        while (_undoableChanges.Any())
                        {
                            var undoableChange = _undoableChanges.Pop();
                            undoableChange.Undo();
                        }
                    }
                }
                else
                {
                    // Reversing the stack passes the oldest change first, so the outer stack keeps
                    // the same newest-on-top order.
                    _enforcer.PushToOuterUndoableScope(_undoableChanges.Reverse());
                    _undoableChanges.Clear();
                }
                _isDisposed = true;
            }
        }

        private interface IUndoableChange
        {
            void Undo();
        }

        /// <summary>
        /// This class tracks a position change made to an adjustment and provides the functionality to undo that change
        /// </summary>
        private class PositionChange : IUndoableChange
        {
            private readonly IPositionAdjustment _adjustment;
            /// <summary>
            /// Captured when the object is created, so a PositionChange has to be built before the
            /// adjustment changes.
            /// </summary>
            private readonly int _position;

            public PositionChange(IPositionAdjustment adjustment)
            {
                _adjustment = adjustment;
                _position = adjustment.Position;
            }

            public IPositionAdjustment Adjustment
            {
                get { return _adjustment; }
            }

            public void Undo()
            {
                _adjustment.Position = _position;
            }
        }

        /// <summary>
        /// This class tracks a parameter value change made directly to an instrument and provides the functionality to undo that change
        /// </summary>
        private class ParameterChange : IUndoableChange
        {
            private readonly HIAInstrument _instrument;
            private readonly MemoryTypeID _memoryType;
            private readonly ParamIdentifier _paramIdentifier;
            private readonly int _channel;
            private readonly double _value;

            public ParameterChange(HIAInstrument instrument, MemoryTypeID memoryType, ParamIdentifier paramIdentifier, int channel, double? value)
            {
                _instrument = instrument;
                _memoryType = memoryType;
                _paramIdentifier = paramIdentifier;
                _channel = channel;
                // A null value means the current instrument value is read now and becomes the
                // value restored on Undo.
                _value = value ?? instrument.GetParamValue(memoryType, paramIdentifier, channel);
            }

            public void Undo()
            {
                _instrument.SetParamValue(_memoryType, _paramIdentifier, _channel, _value, false);
            }
        }
    }
}
