/*
 * Groups a memory's position adjustments so they step together, and tracks whether the group as a
 * whole sits at its max or its min. Increment and Decrement step every adjustment through
 * OnIncrement or OnDecrement with the suppress flag set, then work out IsMax and IsMin once.
 * Outside a step, the limits are worked out again whenever an adjustment is added or removed, or
 * any adjustment's own IsMax or IsMin changes. IsMaxChanged and IsMinChanged fire only when the
 * group's value flips. Dispose detaches every handler and empties the collection once.
 */
using System;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// A multi adjustment of a memory: its position adjustments step together. It is at max when
    /// every adjustment is at max and at min when every adjustment is at min; while a step runs the
    /// limits are worked out once, afterwards.
    /// </summary>
    public abstract class MultiAdjustmentBase : IMultiAdjustment
    {
        protected IMemory m_parentMemory;
        protected string m_name = "";
        protected string m_undoText;
        protected string m_baseToolTipText;
        protected bool m_isMax;
        protected bool m_isMin;
        /// <summary>
        /// When true, OnRecalculateIsMax and OnRecalculateIsMin return at once without touching
        /// m_isMax or m_isMin or raising events.
        /// </summary>
        protected bool m_suppressMinMaxCalculations;
        protected int m_modelCenterFrequency;
        protected int m_lowFrequency;
        protected int m_highFrequency;

        /// <summary>
        /// Subscribed in the constructor, so each adjustment that is added gets this object's IsMax
        /// and IsMin handlers and each one removed loses them.
        /// </summary>
        private readonly Adjustments<IPositionAdjustment> m_adjustments = new Adjustments<IPositionAdjustment>();
        /// <summary>
        /// Set on entering Dispose and never cleared, so a second or reentrant Dispose call does
        /// nothing.
        /// </summary>
        private bool m_disposing;

        public event EventHandler IsMaxChanged;
        public event EventHandler IsMinChanged;

        protected MultiAdjustmentBase(IMemory parentMemory)
        {
            m_parentMemory = parentMemory;
            m_adjustments.AdjustmentAddedOrRemoved += Adjustments_AdjustmentAddedOrRemoved;
        }

        public virtual string Name
        {
            get { return m_name; }
        }

        public virtual int ModelCenterFrequency
        {
            get { return m_modelCenterFrequency; }
        }

        public virtual int HighFrequency
        {
            get { return m_highFrequency; }
        }

        public virtual int LowFrequency
        {
            get { return m_lowFrequency; }
        }

        public virtual string Text
        {
            get { return m_name; }
        }

        public virtual string UndoText
        {
            get { return m_undoText; }
        }

        public virtual string ToolTipTextBase
        {
            get { return m_baseToolTipText; }
        }

        /// <summary>
        /// The tool tip followed by the side of the memory's instrument in lower case.
        /// </summary>
        public virtual string ToolTipTextWithSide
        {
            get
            {
                // Without a parent memory or an instrument there is no side, so the base text is
                // returned unchanged.
                if (m_parentMemory == null || m_parentMemory.ParentInstrument == null)
                {
                    return ToolTipTextBase;
                }
                string translatedSide = SideEnumTranslator.GetTranslatedAudiologySide(m_parentMemory.ParentInstrument.Side);
                // For example, base text "Gain" and translated side "Left" give "Gain left".
                return ToolTipTextBase + " " + translatedSide.ToLower(CultureInfo.InvariantCulture).Trim();
            }
        }

        public Adjustments<IPositionAdjustment> Adjustments
        {
            get { return m_adjustments; }
        }

        public virtual bool IsMax
        {
            get { return m_isMax; }
        }

        public virtual bool IsMin
        {
            get { return m_isMin; }
        }

        public virtual void Increment()
        {
            Increment(1);
        }

        public virtual void Decrement()
        {
            Decrement(1);
        }

        public virtual bool Increment(int incrementCount)
        {
            bool changed;
            // Each adjustment's position change can raise its own IsMax or IsMin event, which
            // would recalculate the group's limits; suppressing that work lets a step over many
            // adjustments work them out once, below.
            m_suppressMinMaxCalculations = true;
            try
            {
                changed = OnIncrement(incrementCount);
            }
            finally
            {
                // Cleared in finally even when OnIncrement throws, and the flag ends false
                // whatever it held before the call; if OnIncrement throws, the recalculation below
                // does not run.
                m_suppressMinMaxCalculations = false;
            }
            // Recalculated even when nothing changed; an event fires only if the group's state
            // flipped.
            OnRecalculateIsMax();
            OnRecalculateIsMin();
            return changed;
        }

        public virtual bool Decrement(int decrementCount)
        {
            bool changed;
            m_suppressMinMaxCalculations = true;
            try
            {
                changed = OnDecrement(decrementCount);
            }
            finally
            {
                m_suppressMinMaxCalculations = false;
            }
            OnRecalculateIsMax();
            OnRecalculateIsMin();
            return changed;
        }

        /// <summary>
        /// Moves every adjustment the given number of positions toward its maximum (position 0).
        /// </summary>
        protected virtual bool OnIncrement(int incrementCount)
        {
            bool changed = false;
            foreach (IPositionAdjustment adjustment in m_adjustments)
            {
                int position = adjustment.Position;
                // Position is read back after it is set, so changed reflects the position the
                // adjustment actually took: position 1 stepped by 3 asks for -2, and a stored 0
                // still counts as a change while a stored 1 does not.
                adjustment.Position = position - incrementCount;
                changed |= adjustment.Position != position;
            }
            return changed;
        }

        /// <summary>
        /// Moves every adjustment the given number of positions toward its minimum.
        /// </summary>
        protected virtual bool OnDecrement(int decrementCount)
        {
            bool changed = false;
            foreach (IPositionAdjustment adjustment in m_adjustments)
            {
                int position = adjustment.Position;
                // Larger positions lie toward the minimum, the opposite direction to OnIncrement.
                adjustment.Position = position + decrementCount;
                changed |= adjustment.Position != position;
            }
            return changed;
        }

        public virtual void OnRecalculateIsMax()
        {
            if (!m_suppressMinMaxCalculations)
            {
                // Starts true, so an empty collection counts as at max, and in the same way at min
                // below; the first adjustment not at max ends the loop.
                bool isMax = true;
                foreach (IPositionAdjustment adjustment in m_adjustments)
                {
                    if (!adjustment.IsMax)
                    {
                        isMax = false;
                        break;
                    }
                }
                // Only a flip raises IsMaxChanged, so repeated recalculations with the same result
                // stay silent.
                if (isMax != m_isMax)
                {
                    m_isMax = isMax;
                    OnIsMaxChanged(this, EventArgs.Empty);
                }
            }
        }

        public virtual void OnRecalculateIsMin()
        {
            if (!m_suppressMinMaxCalculations)
            {
                bool isMin = true;
                foreach (IPositionAdjustment adjustment in m_adjustments)
                {
                    if (!adjustment.IsMin)
                    {
                        isMin = false;
                        break;
                    }
                }
                if (isMin != m_isMin)
                {
                    m_isMin = isMin;
                    OnIsMinChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// While set, the limits are not worked out on every change of a part (the caller works
        /// them out once at the end).
        /// </summary>
        protected void SuppressCalculatingMinMaxDuringAdjustmentPositionChange(bool suppress)
        {
            // Unlike Increment and Decrement, this leaves the flag as set; the caller must clear
            // it and then call OnRecalculateIsMax and OnRecalculateIsMin itself.
            m_suppressMinMaxCalculations = suppress;
        }

        protected void OnIsMaxChanged(object sender, EventArgs e)
        {
            IsMaxChanged?.Invoke(sender, e);
        }

        protected void OnIsMinChanged(object sender, EventArgs e)
        {
            IsMinChanged?.Invoke(sender, e);
        }

        private void Adjustments_AdjustmentAddedOrRemoved(Adjustments<IPositionAdjustment> sender, AdjustmentAddedOrRemovedEventArgs<IPositionAdjustment> e)
        {
            if (e.Added)
            {
                e.Adjustment.IsMaxChanged += Adjustment_IsMaxOrIsMinChanged;
                e.Adjustment.IsMinChanged += Adjustment_IsMaxOrIsMinChanged;
            }
            else
            {
                e.Adjustment.IsMaxChanged -= Adjustment_IsMaxOrIsMinChanged;
                e.Adjustment.IsMinChanged -= Adjustment_IsMaxOrIsMinChanged;
            }
            // Adding or removing changes which adjustments the all-at-max and all-at-min tests
            // cover, so both are recomputed unless suppressed.
            OnRecalculateIsMax();
            OnRecalculateIsMin();
        }

        private void Adjustment_IsMaxOrIsMinChanged(object sender, EventArgs e)
        {
            OnRecalculateIsMax();
            OnRecalculateIsMin();
        }

        protected bool Disposed { get; private set; }

        public void Dispose()
        {
            if (!m_disposing && !Disposed)
            {
                m_disposing = true;
                PerformDispose();
            }
        }

        protected virtual void PerformDispose()
        {
            foreach (IPositionAdjustment adjustment in m_adjustments)
            {
                adjustment.IsMaxChanged -= Adjustment_IsMaxOrIsMinChanged;
                adjustment.IsMinChanged -= Adjustment_IsMaxOrIsMinChanged;
            }
            // Detaching from the collection before Clear keeps any removal notification raised by
            // the clearing from reaching this object's handler.
            m_adjustments.AdjustmentAddedOrRemoved -= Adjustments_AdjustmentAddedOrRemoved;
            m_adjustments.Clear();
            // Set last, so a subclass override that skips the base call leaves Disposed false,
            // though m_disposing still blocks another Dispose.
            Disposed = true;
        }
    }
}
