/*
 * Combines several multi-adjustments so they move as one: Increment and Decrement pass the same
 * step count to every adjustment in MultiAdjustments, and IsMax/IsMin are true only when every
 * contained adjustment is at its max or min. The constructor subscribes to the collection's
 * added/removed event, and that handler subscribes to each child's IsMaxChanged/IsMinChanged, so
 * any child change recomputes both combined flags. During a step, m_suppressMinMaxCalculations
 * blocks the per-child recalculations, and a single recalculation follows once every child has
 * moved. Dispose unhooks these handlers and empties the collection.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public abstract class BinarualMultiAdjustmentBase : IBinauralMultiAdjustment, IDisposable
    {
        public event System.EventHandler IsMaxChanged;

        /// <summary>
        /// Combines every child's IsMax with AND, stopping at the first false, and raises
        /// IsMaxChanged only when the result differs from the cached m_isMax. An empty collection
        /// yields true. Nothing happens while a step has suppression switched on.
        /// </summary>
        protected virtual void OnRecalculateIsMax()
        {
            if (!m_suppressMinMaxCalculations)
            {
                bool newIsMax = true;
                foreach (IMultiAdjustment multiAdjustment in m_multiAdjustments)
                {
                    if (!multiAdjustment.IsMax)
                    {
                        newIsMax = false;
                        break;
                    }
                }
                if (newIsMax != m_isMax)
                {
                    m_isMax = newIsMax;
                    IsMaxChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event System.EventHandler IsMinChanged;

        /// <summary>
        /// Same rule as OnRecalculateIsMax, applied to IsMin. For example, children that are at
        /// min, at min and not at min give false once the third is checked, and IsMinChanged fires
        /// only if the cached value was true.
        /// </summary>
        protected virtual void OnRecalculateIsMin()
        {
            if (!m_suppressMinMaxCalculations)
            {
                bool newIsMin = true;
                foreach (IMultiAdjustment multiAdjustment in m_multiAdjustments)
                {
                    if (!multiAdjustment.IsMin)
                    {
                        newIsMin = false; break;
                    }
                }
                if (newIsMin != m_isMin)
                {
                    m_isMin = newIsMin;
                    IsMinChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Created once per instance and never replaced; its added/removed event is the only place
        /// where child change events get subscribed.
        /// </summary>
        private MultiAdjustments m_multiAdjustments = new MultiAdjustments();
        public MultiAdjustments MultiAdjustments
        {
            get { return m_multiAdjustments; }
        }

        public BinarualMultiAdjustmentBase()
        {
            m_multiAdjustments.MultiAdjustmentAddedOrRemoved += new MultiAdjustmentAddedOrRemovedEventHandler(m_multiAdjustments_AdjustmentAddedOrRemoved);
        }

        /// <summary>
        /// Keeps the child subscriptions in step with membership. Removal can unsubscribe with a
        /// freshly built delegate because delegates compare equal by target and method. Both flags
        /// are recomputed afterwards, since adding a child that is not at max, or removing the last
        /// such child, changes the combined result.
        /// </summary>
        private void m_multiAdjustments_AdjustmentAddedOrRemoved(object sender, MultiAdjustmentAddedOrRemovedEventArgs e)
        {
            if (e.Added)
            {
                e.MultiAdjustment.IsMaxChanged += new System.EventHandler(MultiAdjustment_IsMaxChanged);
                e.MultiAdjustment.IsMinChanged += new System.EventHandler(MultiAdjustment_IsMinChanged);
            }
            else
            {
                e.MultiAdjustment.IsMaxChanged -= new System.EventHandler(MultiAdjustment_IsMaxChanged);
                e.MultiAdjustment.IsMinChanged -= new System.EventHandler(MultiAdjustment_IsMinChanged);
            }
            OnRecalculateIsMax();
            OnRecalculateIsMin();
        }

        /// <summary>
        /// Either child event recomputes both combined flags, not only the matching one.
        /// </summary>
        private void MultiAdjustment_IsMaxChanged(object sender, EventArgs e)
        {
            OnRecalculateIsMax();
            OnRecalculateIsMin();
        }

        private void MultiAdjustment_IsMinChanged(object sender, EventArgs e)
        {
            OnRecalculateIsMax();
            OnRecalculateIsMin();
        }

        protected string m_name = "";
        public virtual string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// True only while OnIncrement/OnDecrement runs, so the child events raised mid-step do not
        /// each recompute and raise IsMaxChanged/IsMinChanged. It is protected, so derived classes
        /// see it too.
        /// </summary>
        protected bool m_suppressMinMaxCalculations = false;

        /// <summary>
        /// The cached combined flags start false and change only through the recalculation methods,
        /// so an instance with no children reports false until the collection raises its
        /// added/removed event.
        /// </summary>
        private bool m_isMax = false;
        public virtual bool IsMin
        {
            get { return m_isMin; }
        }

        private bool m_isMin = false;
        public virtual bool IsMax
        {
            get { return m_isMax; }
        }

        public virtual void Decrement()
        {
            Decrement(1);
        }

        public virtual void Increment()
        {
            Increment(1);
        }

        /// <summary>
        /// Suppresses recalculation while OnDecrement moves every child, and resets the flag in
        /// finally so an exception cannot leave it on. The single recalculation runs only when the
        /// step completes normally. Returns what OnDecrement reported.
        /// </summary>
        public virtual bool Decrement(int decrementCount)
        {
            bool bRet = false;
            m_suppressMinMaxCalculations = true;
            try
            {
                bRet = OnDecrement(decrementCount);
            }
            finally
            {
                m_suppressMinMaxCalculations = false;
            }
            OnRecalculateIsMax();
            OnRecalculateIsMin();

            return bRet;
        }

        /// <summary>
        /// Uses the ToolTipTextBase of the first enumerated child, or empty text when there are no
        /// children, then appends a space and the translated Both_SIDE string. With no children the
        /// result therefore starts with a single space.
        /// </summary>
        public string ToolTipTextWithSide
        {
            get
            {
                string toolTipTextWithSide = string.Empty;

                foreach (IMultiAdjustment item in MultiAdjustments)
                {
                    toolTipTextWithSide = item.ToolTipTextBase;
                    break;
                }
                return toolTipTextWithSide + " " + Zenrovio.Hia.Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Both_SIDE);
            }
        }

        public string ToolTipTextBase
        {
            get
            {
                string toolTipTextBase = string.Empty;

                foreach (IMultiAdjustment item in MultiAdjustments)
                {
                    toolTipTextBase = item.ToolTipTextBase;
                    break;
                }
                return toolTipTextBase;
            }
        }

        /// <summary>
        /// Takes the undo text of the first enumerated child only, and is empty when the collection
        /// is empty.
        /// </summary>
        public string UndoText
        {
            get
            {
                string undoText = string.Empty;

                foreach (IMultiAdjustment item in MultiAdjustments)
                {
                    undoText = item.UndoText;
                    break;
                }
                return undoText;
            }
        }

        /// <summary>
        /// Steps every child by the same count. The return value is the result of the last child
        /// enumerated, or false when there are none; for example, children returning true and then
        /// false give false.
        /// </summary>
        protected virtual bool OnIncrement(int incrementCount)
        {
            bool bRet = false;
            foreach (IMultiAdjustment multAdjustment in this.MultiAdjustments)
            {
                bRet = multAdjustment.Increment(incrementCount);
            }

            return bRet;
        }

        protected virtual bool OnDecrement(int decrementCount)
        {
            bool bRet = false;
            foreach (IMultiAdjustment multAdjustment in this.MultiAdjustments)
            {
                bRet = multAdjustment.Decrement(decrementCount);
            }

            return bRet;
        }

        /// <summary>
        /// _disposing is set before PerformDispose runs and is never cleared, so a second Dispose
        /// call, or a re-entrant call from inside PerformDispose, does nothing.
        /// </summary>
        private bool _disposing = false;
        protected bool Disposed { get; private set; }
        public void Dispose()
        {
            if (!_disposing && !Disposed)
            {
                _disposing = true;
                PerformDispose();
            }
        }
        /// <summary>
        /// Detaches this object from each child's change events and from the collection's event,
        /// then empties the collection, so the children no longer hold delegates to this instance.
        /// </summary>
        protected virtual void PerformDispose()
        {
            if (this.MultiAdjustments != null)
            {
                foreach (IMultiAdjustment multiAdjustment in this.MultiAdjustments)
                {
                    multiAdjustment.IsMaxChanged -= MultiAdjustment_IsMaxChanged;
                    multiAdjustment.IsMinChanged -= MultiAdjustment_IsMinChanged;
                }
            }
            this.MultiAdjustments.Clear();
            m_multiAdjustments.MultiAdjustmentAddedOrRemoved -= m_multiAdjustments_AdjustmentAddedOrRemoved;
            Disposed = true;
        }

        /// <summary>
        /// Follows the same pattern as Decrement(int): both flags are recomputed once after all
        /// children have moved, not once per child event.
        /// </summary>
        public virtual bool Increment(int incrementCount)
        {
            bool bRet = false;
            m_suppressMinMaxCalculations = true;
            try
            {
                bRet = OnIncrement(incrementCount);
            }
            finally
            {
                m_suppressMinMaxCalculations = false;
            }
            OnRecalculateIsMax();
            OnRecalculateIsMin();

            return bRet;
        }
    }
}
