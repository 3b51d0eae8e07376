/*
 * Wraps one adjustment so that fine tuning can show and move it. The constructor copies the
 * wrapped adjustment's name, taper and position into the base fields, and most getters then read
 * the wrapped adjustment live. Setting the position first opens an undo transaction on the parent
 * instrument, then sets the wrapped position inside an adjustment-change transaction, and closes
 * the undo transaction last. Events from the wrapped adjustment refresh the cached taper and
 * position and the min and max flags, so the base class and any listeners stay in step with it.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Fine tuning view of one gain adjustment (a channel's G-Soft or G-Loud, or a band). It shows
    /// the wrapped adjustment's taper, position and texts, and moves the wrapped adjustment as one
    /// undoable adjustment change.
    /// </summary>
    internal abstract class FineTuningAdjustmentBase : AdjustmentBase, IFineTuningAdjustment
    {
        protected readonly IMemory m_parentMemory;
        protected readonly IAdjustment m_adjustment;

        /// <summary>
        /// The cached fields and the min and max flags are filled once here. After this, only the
        /// four event subscriptions below keep them current.
        /// </summary>
        protected FineTuningAdjustmentBase(IMemory parentMemory, IAdjustment adjustment)
        {
            m_parentMemory = parentMemory;
            m_adjustment = adjustment;
            m_name = adjustment.Name;
            m_taper = adjustment.Taper;
            m_position = adjustment.Position;
            SetParentInstrument(parentMemory.ParentInstrument);

            m_adjustment.PositionChangeAttempted += WrappedAdjustmentPositionChangeAttempted;
            m_adjustment.TaperChanged += WrappedAdjustmentTaperChanged;
            m_adjustment.IsMaxChanged += (s, e) => OnRecalculateIsMax();
            m_adjustment.IsMinChanged += (s, e) => OnRecalculateIsMin();
            // These flags are read straight from the wrapped adjustment, so the wrapper reports
            // the same limits as the adjustment it wraps.
            m_isMax = IsAdjustmentAtMax();
            m_isMin = IsAdjustmentAtMin();
        }

        #region Texts and values of the wrapped adjustment

        public override AdjustmentType AdjustmentType
        {
            get { return m_adjustment.AdjustmentType; }
        }

        public override Taper Taper
        {
            get { return m_adjustment.Taper; }
        }

        public override double Value
        {
            get { return m_adjustment.Value; }
        }

        public override bool Enabled
        {
            get { return m_adjustment.Enabled; }
        }

        public override string PerformanceString
        {
            get { return m_adjustment.PerformanceString; }
        }

        public override string[] PerformanceStringList
        {
            get { return m_adjustment.PerformanceStringList; }
        }

        public override string[] ToolTipList
        {
            get { return m_adjustment.ToolTipList; }
        }

        public override UndoTextType UndoTextType
        {
            get { return m_adjustment.UndoTextType; }
        }

        public override string UndoText
        {
            get { return m_adjustment.UndoText; }
        }

        public override string ToolTipTextBase
        {
            get { return m_adjustment.ToolTipTextBase; }
        }

        public override int MaxPosition
        {
            get { return m_adjustment.MaxPosition; }
        }

        public override IEnumerable<int> Positions
        {
            get { return m_adjustment.Positions; }
        }

        public override IEnumerable<int> EnabledPositions
        {
            get { return m_adjustment.EnabledPositions; }
        }

        #endregion

        #region Position

        public override int Position
        {
            get { return m_adjustment.Position; }
            set
            {
                int oldPosition = m_adjustment.Position;
                // Returning early when the value is unchanged means no undo transaction is opened,
                // so no empty undo entry is recorded.
                if (value == oldPosition)
                {
                    return;
                }

                // Position 0 is the top of the taper, so a lower position is an increase.
                var instrument = m_parentInstrument as AudiologyInstrumentBase;
                if (instrument != null)
                {
                    // The flag is true when the new position is lower. For example, moving from 5
                    // to 3 passes true, which the undo text treats as an increase.
                    instrument.FireUndoTransactionBegin(FormatUndoText(UndoText, UndoTextType, value < oldPosition));
                }

                try
                {
                    // A using statement accepts null. When there is no parent instrument, the
                    // wrapped position is therefore set without any transaction.
                    using (m_parentInstrument == null ? null : m_parentInstrument.BeginAdjustmentChangeTransaction())
                    {
                        m_adjustment.Position = value;
                    }
                }
                finally
                {
                    // Because this runs in finally, the undo end is fired even if setting the
                    // wrapped position throws. This keeps every begin paired with an end.
                    if (instrument != null)
                    {
                        instrument.FireUndoTransactionEnd();
                    }
                }
            }
        }

        public override void Increment()
        {
            // Incrementing moves toward position 0, for example from 4 to 3. The IsMax guard stops
            // it at the top of the taper.
            if (!IsMax)
            {
                Position = Position - 1;
            }
        }

        public override void Decrement()
        {
            // Decrementing moves away from position 0, for example from 3 to 4. The IsMin guard
            // stops it at the bottom.
            if (!IsMin)
            {
                Position = Position + 1;
            }
        }

        protected override bool IsAdjustmentAtMax()
        {
            return m_adjustment.IsMax;
        }

        protected override bool IsAdjustmentAtMin()
        {
            return m_adjustment.IsMin;
        }

        #endregion

        #region IFineTuningAdjustment

        /// <summary>
        /// Without a volume control taking over, the whole enabled range of the wrapped adjustment
        /// is reachable.
        /// </summary>
        public virtual int MaxPositionWithoutAffectingVolumeControl
        {
            // The base class returns the wrapped adjustment's enabled limits, while the virtual
            // members let subclasses narrow this range.
            get { return m_adjustment.MaxEnabledPosition; }
        }

        public virtual int MinPositionWithoutAffectingVolumeControl
        {
            get { return m_adjustment.MinEnabledPosition; }
        }

        /// <summary>
        /// Reads the wrapped adjustment again and tells listeners its current position.
        /// </summary>
        public virtual void ForcePositionRecalculation()
        {
            // The cached taper and position are refreshed before the forced recalculation and the
            // reset, so those steps read current values.
            m_taper = m_adjustment.Taper;
            m_position = m_adjustment.Position;
            OnForceRecalculateIsMax();
            OnForceRecalculateIsMin();
            PositionReset();
        }

        public virtual void ApplyAdjacentChannelConstraint(int constrainingPosition)
        {
            var constrained = m_adjustment as IAdjacentChannelConstraintEnforcingAdjustment;
            // Wrapped adjustments that do not enforce the adjacent-channel constraint ignore this
            // call.
            if (constrained != null)
            {
                constrained.ApplyAdjacentChannelConstraint(constrainingPosition);
            }
        }

        public override void BeginMinMaxMeasurement()
        {
            // The wrapper starts its measurement before the wrapped adjustment does, and
            // EndMinMaxMeasurement ends them in reverse order, so the two measurements nest.
            base.BeginMinMaxMeasurement();
            m_adjustment.BeginMinMaxMeasurement();
        }

        public override void EndMinMaxMeasurement()
        {
            m_adjustment.EndMinMaxMeasurement();
            base.EndMinMaxMeasurement();
        }

        public override void SetToMax()
        {
            // Only the wrapped adjustment is moved here. The wrapper's cached position follows
            // only through the wrapped adjustment's events.
            m_adjustment.SetToMax();
        }

        public override void SetToMin()
        {
            m_adjustment.SetToMin();
        }

        #endregion

        private void WrappedAdjustmentPositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The cached position is updated before the event is raised again, so listeners that
            // read this wrapper see the new value.
            m_position = m_adjustment.Position;
            OnPositionChangeAttempted(e);
            OnRecalculateIsMax();
            OnRecalculateIsMin();
        }

        private void WrappedAdjustmentTaperChanged(object sender, EventArgs e)
        {
            // A taper change can move the limits even when the position stays the same, which is
            // why the recalculation of min and max is forced rather than conditional.
            m_taper = m_adjustment.Taper;
            OnForceRecalculateIsMax();
            OnForceRecalculateIsMin();
        }
    }
}
