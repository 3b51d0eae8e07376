/*
 * Presents one on/off hearing-instrument setting that may exist on the right instrument, the left,
 * or both, as a single checkbox-like control with a combined checked side, visibility and
 * enablement. A subclass looks up the two adjustments, either directly on each instrument or
 * inside one memory, and hands them to BindToAdjustments, which moves the position-attempt and
 * enabled-change subscriptions onto the new pair and raises StatusChanged. The status properties
 * are recomputed from the bound adjustments on every read, with a position of 1 meaning checked
 * and a null adjustment meaning absent. ToggleStatus writes positions and raises StatusChanged
 * again so listeners re-read them.
 */
using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    ///  This is convenience class to wrap a boolean adjustment that may exist in one or more instruments (esp. in an BI-aural scenario)
    ///  and allow it to be used to access either adjustment or the common case of retrieving their collective value.
    /// </summary>
    public abstract class BooleanAdjustmentWrapper
    {
        /// <summary>
        /// Key that subclasses use to look up each side's adjustment.
        /// </summary>
        protected string _AdjustmentName;
        /// <summary>
        /// Either bound adjustment may be null when that side has no instrument or no such
        /// adjustment; every getter below checks for null before use.
        /// </summary>
        public IAdjustment _RightAdjustment;
        public IAdjustment _LeftAdjustment;
        /// <summary>
        /// When true, Visible reports false if no bound adjustment is enabled, even though one
        /// exists.
        /// </summary>
        private readonly bool _HideWhenDisabled;

        private WeakMulticastDelegate<EventHandler> _StatusChanged = null;

        public BooleanAdjustmentWrapper(string adjustmentName, bool hideWhenDisabled)
        {
            _AdjustmentName = adjustmentName;
            _HideWhenDisabled = hideWhenDisabled;
        }

        public abstract void BindToInstruments(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument);

        /// <summary>
        /// Handlers are detached from the previous pair before the fields are replaced, so
        /// rebinding leaves no subscription on old adjustments and does not add a second one to a
        /// reused adjustment. Any non-null argument must also implement IPositionAdjustment,
        /// because each is cast to it for the subscription.
        /// </summary>
        protected void BindToAdjustments(IAdjustment rightAdjustment, IAdjustment leftAdjustment)
        {
            if (_RightAdjustment != null)
            {
                ((IPositionAdjustment) _RightAdjustment).PositionChangeAttempted -= Adjustment_PositionChangeAttempted;
                _RightAdjustment.EnabledChanged -= Adjustment_EnabledChanged;
            }

            if (_LeftAdjustment != null)
            {
                ((IPositionAdjustment) _LeftAdjustment).PositionChangeAttempted -= Adjustment_PositionChangeAttempted;
                _LeftAdjustment.EnabledChanged -= Adjustment_EnabledChanged;
            }

            _RightAdjustment = rightAdjustment;
            _LeftAdjustment = leftAdjustment;

            if (_RightAdjustment != null)
            {
                ((IPositionAdjustment) _RightAdjustment).PositionChangeAttempted += Adjustment_PositionChangeAttempted;
                _RightAdjustment.EnabledChanged += Adjustment_EnabledChanged;
            }

            if (_LeftAdjustment != null)
            {
                ((IPositionAdjustment) _LeftAdjustment).PositionChangeAttempted += Adjustment_PositionChangeAttempted;
                _LeftAdjustment.EnabledChanged += Adjustment_EnabledChanged;
            }

            // Raised even when both arguments are null, so listeners refresh after every rebind.
            FireStatusChangedEvent();
        }

        private void Adjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            FireStatusChangedEvent();
        }

        private void Adjustment_EnabledChanged(object sender, EventArgs e)
        {
            FireStatusChangedEvent();
        }

        /// <summary>
        /// Subscriptions go through the WeakMulticastDelegate helpers on the _StatusChanged field
        /// named by the attribute, rather than a plain event field.
        /// </summary>
        [WeakEvent("_StatusChanged")]
        public event EventHandler StatusChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _StatusChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _StatusChanged, value); }
        }

        private void FireStatusChangedEvent()
        {
            if (_StatusChanged != null)
            {
                _StatusChanged.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns an eSide to use for editing values. If this returns Side.None we don't know where to return to their current values.
        /// </summary>
        public Side CheckedSide
        {
            get
            {
                // Example: right at position 1 and left at 0 gives Right; both at 1 gives Both;
                // neither bound gives None. Enabled state is not considered here.
                Side checkedSide = Side.None;

                if (GetIsChecked(_RightAdjustment))
                {
                    checkedSide = Side.Right;
                }

                if (GetIsChecked(_LeftAdjustment))
                {
                    if (checkedSide == Side.Right)
                    {
                        checkedSide = Side.Both;
                    }
                    else
                    {
                        checkedSide = Side.Left;
                    }
                }

                return checkedSide;
            }
        }

        private bool GetIsChecked(IAdjustment adjustment)
        {
            // Only the value 1 counts as checked; any other position reads as unchecked.
            return adjustment != null && adjustment.Position == 1;
        }

        public bool Visible
        {
            get
            {
                // At this point visible only means at least one side has the adjustment bound.
                bool visible = GetIsVisible(_RightAdjustment) || GetIsVisible(_LeftAdjustment);

                if (_HideWhenDisabled && !GetIsEnabled(_RightAdjustment) && !GetIsEnabled(_LeftAdjustment))
                {
                    visible = false;
                }

                return visible;
            }
        }

        private bool GetIsVisible(IAdjustment adjustment)
        {
            return adjustment != null;
        }

        public bool Enabled
        {
            get { return GetIsEnabled(_RightAdjustment) || GetIsEnabled(_LeftAdjustment); }
        }

        private bool GetIsEnabled(IAdjustment adjustment)
        {
            // The null check comes first, so a missing side counts as disabled instead of being
            // dereferenced.
            return GetIsVisible(adjustment) && adjustment.Enabled;
        }

        /// <summary>
        /// Toggles only enabled sides. With both enabled, a mixed state (one at 1, the other not)
        /// clears the checked side so both end unchecked; both unchecked becomes both checked, and
        /// both checked becomes both unchecked. With one side enabled only that side flips. With
        /// neither enabled no position changes, yet StatusChanged is still raised.
        /// </summary>
        public void ToggleStatus()
        {
            if (GetIsEnabled(_RightAdjustment))
            {
                if (GetIsEnabled(_LeftAdjustment))
                {
                    //Here we have two options - both are Checked or both are Unchecked.  That's it based on our requirements
                    if (_RightAdjustment.Position == 1)
                    {
                        if (_LeftAdjustment.Position == 1)
                        {
                            _RightAdjustment.Position = 0;
                            _LeftAdjustment.Position = 0;
                        }
                        else
                        {
                            // Right was 1 and left was not, so clearing right leaves both at 0.
                            _RightAdjustment.Position = 0;
                        }
                    }
                    else if (_LeftAdjustment.Position == 1)
                    {
                        _LeftAdjustment.Position = 0;
                    }
                    else
                    {
                        _RightAdjustment.Position = 1;
                        _LeftAdjustment.Position = 1;
                    }
                }
                else
                {
                    //If it's enabled and the other isn't, it has to be the adjustment referenced here so we can just toggle it
                    _RightAdjustment.Position =
                        (_RightAdjustment.Position == 1
                            ? 0
                            : 1);
                }
            }
            else if (GetIsEnabled(_LeftAdjustment))
            {
                _LeftAdjustment.Position =
                    (_LeftAdjustment.Position == 1
                        ? 0
                        : 1);
            }

            FireStatusChangedEvent();
        }
    }

    /// <summary>
    /// Binds the adjustment of that name straight from each instrument's adjustment collection; a
    /// null instrument leaves its side unbound.
    /// </summary>
    public class BooleanInstrumentAdjustmentWrapper : BooleanAdjustmentWrapper
    {
        public BooleanInstrumentAdjustmentWrapper(string adjustmentName) : base(adjustmentName, false) { }

        public BooleanInstrumentAdjustmentWrapper(string adjustmentName, bool hideWhenDisabled) : base(adjustmentName, hideWhenDisabled) { }

        public override void BindToInstruments(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
            IAdjustment rightAdjustment = rightInstrument != null ? rightInstrument.Adjustments[_AdjustmentName] : null;
            IAdjustment leftAdjustment = leftInstrument != null ? leftInstrument.Adjustments[_AdjustmentName] : null;

            BindToAdjustments(rightAdjustment, leftAdjustment);
        }
    }

    public class BooleanMemoryAdjustmentWrapper : BooleanAdjustmentWrapper
    {
        /// <summary>
        /// Memory whose adjustment is bound on each instrument.
        /// </summary>
        private int _MemoryIndex;

        public BooleanMemoryAdjustmentWrapper(string adjustmentName, int memoryIndex) : this(adjustmentName, memoryIndex, false) { }

        public BooleanMemoryAdjustmentWrapper(string adjustmentName, int memoryIndex, bool hideWhenDisabled) : base(adjustmentName, hideWhenDisabled)
        {
            _MemoryIndex = memoryIndex;
        }

        private IAdjustment GetAdjustment(IAudiologyInstrument instrument)
        {
            // A side stays unbound (null) when its instrument is missing or the memory index is
            // not among that instrument's visible memories, so the wrapper then treats that side
            // as absent for Visible, Enabled and CheckedSide.
            return instrument != null && instrument.Memories.ContainsVisibleMemoryIndex(_MemoryIndex)
                       ? instrument.GetMemory(_MemoryIndex).Adjustments[_AdjustmentName]
                       : null;
        }

        public override void BindToInstruments(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
            IAdjustment rightAdjustment = GetAdjustment(rightInstrument);
            IAdjustment leftAdjustment = GetAdjustment(leftInstrument);

            BindToAdjustments(rightAdjustment, leftAdjustment);
        }
    }
}
