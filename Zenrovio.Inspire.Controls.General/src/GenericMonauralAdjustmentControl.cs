namespace Zenrovio.Inspire.Controls.General
{
    using System;

    using Zenrovio.Hia.Audiology.Instrument;

    /// <summary>
    /// Class which presents a generic interface for a mono channel gain control.
    /// </summary>
    public abstract class GenericMonauralAdjustmentControl : GenericAdjustmentControlBase<IAdjustment>
    {
        /// <summary>
        /// Gets the destination memory to which the adjustment applies.
        /// </summary>
        /// <remarks>
        /// The destination memory defines where adjustments are enabled/disabled for this control.
        /// A null value indicates that the adjustment applies to generic (permanent) memory.
        /// </remarks>
        private IMemory ParentMemory
        {
            get
            {
                // A channel adjustment reaches its memory through its parent channel. Any other
                // adjustment type yields null, which is treated as generic memory.
                if (this.Adjustment is IChannelAdjustment)
                {
                    return ((IChannelAdjustment)this.Adjustment).ParentChannel.ParentMemory;
                }
                else if (this.Adjustment is IMemoryAdjustment)
                {
                    return ((IMemoryAdjustment)this.Adjustment).ParentMemory;
                }

                return null;
            }
        }

        /// <summary>
        /// Updates the rendering of this control to reflect any recent sub-control changes.
        /// </summary>
        protected abstract void RefreshAdjustmentControl();
        
        /// <summary>
        /// Updates the tooltip of the control.
        /// </summary>
        protected void RefreshToolTips()
        {
            // An explicit ToolTipText takes priority over the tooltip derived from the adjustment.
            if (!string.IsNullOrEmpty(this.ToolTipText))
            {
                this.SetToolTip(this.ToolTipText);
            }
            else
            {
                this.SetToolTip(this.Adjustment);
            }
        }

        /// <summary>
        /// Establishes binding-logic to declared hearing instrument adjustment.
        /// </summary>
        protected override void BindToAdjustment()
        {
            base.BindToAdjustment();
            this.Adjustment.PositionChangeAttempted += this.Adjustment_PositionChangeAttempted;
            this.Adjustment.EnabledChanged += this.Adjustment_EnabledChanged;
            if (this.ParentMemory != null)
            {
                this.ParentMemory.EnabledChanged += this.ParentMemory_EnabledChanged;
            }

            // Runs after subscribing, so the control matches the current enabled state and tooltip
            // at once.
            this.RefreshEnabledState();
            this.RefreshToolTips();
        }

        /// <summary>
        /// Releases binding-logic from this control to the hearing instrument adjustment.
        /// </summary>
        protected override void UnbindFromAdjustment()
        {
            // ParentMemory is resolved again here. It must give the same memory as at bind time,
            // or that handler stays attached.
            if (this.ParentMemory != null)
            {
                this.ParentMemory.EnabledChanged -= this.ParentMemory_EnabledChanged;
            }

            this.Adjustment.EnabledChanged -= this.Adjustment_EnabledChanged;
            this.Adjustment.PositionChangeAttempted -= this.Adjustment_PositionChangeAttempted;
            // Handlers are detached before the base call, in reverse order of binding.
            base.UnbindFromAdjustment();
        }

        /// <summary>
        /// Updates the enabled state of the control.
        /// </summary>
        protected virtual void RefreshEnabledState()
        {
            // The control is enabled only if both the memory and the adjustment are enabled. A
            // null memory or adjustment adds no restriction, so with neither the control stays
            // enabled.
            bool enabled = true;

            if (this.ParentMemory != null)
            {
                enabled &= this.ParentMemory.Enabled;
            }

            if (this.Adjustment != null)
            {
                enabled &= this.Adjustment.Enabled;
            }

            this.Enabled = enabled;
        }

        private void Adjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Redrawn on every attempted position change, not only on accepted ones.
            this.RefreshAdjustmentControl();
        }

        private void ParentMemory_EnabledChanged(object sender, EventArgs e)
        {
            this.RefreshEnabledState();
        }

        private void Adjustment_EnabledChanged(object sender, EventArgs e)
        {
            this.RefreshEnabledState();
        }
    }
}
