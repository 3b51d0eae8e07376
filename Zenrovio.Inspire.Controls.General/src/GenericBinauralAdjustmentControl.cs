/*
 * Binds a control to a multi-adjustment whose left and right inner adjustments are found by
 * appending "Left" or "Right" to its name, and keeps the control's Enabled state in step with the
 * instrument model. On bind it subscribes to EnabledChanged on the parent memory and on both side
 * adjustments, refreshes the state and sets the tooltip; unbind removes the same handlers. The
 * control is enabled only when it is not forced off, the parent memory (if found) is enabled, and
 * at least one side adjustment is enabled. A counter lets callers suspend these refreshes around
 * batches of changes.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
    /// Generic Binaural adjustment control. This control makes a few generic assumptions that make it well suited
    /// to controlling most of the adjustment controls. To use this class make sure your adjustment derives from
    /// GenericBinauralAdjustment and can be found on a memory. 
    /// </summary>
    public class GenericBinauralAdjustmentControl : GenericAdjustmentControlBase<IMultiAdjustment>
    {
        #region Properies - Adjustment

        protected IMultiAdjustment BinauralAdjustment
        {
            get { return Adjustment; }

        }

        protected IAdjustment RightAdjustment
        {
            get
            {
                // The key is the multi-adjustment's name plus "Right", e.g. "Gain" looks up
                // "GainRight"; an entry that is not an IAdjustment yields null through "as".
                return ((BinauralAdjustment == null) ? null :
                        BinauralAdjustment.Adjustments[BinauralAdjustment.Name + "Right"] as IAdjustment);
            }
        }

        protected IAdjustment LeftAdjustment
        {
            get
            {
                return ((BinauralAdjustment == null) ? null :
                        BinauralAdjustment.Adjustments[BinauralAdjustment.Name + "Left"] as IAdjustment);

            }
        }

        #endregion

        #region Adjustment Control - Setup/Cleanup
        protected override void BindToAdjustment()
        {
            base.BindToAdjustment();
            // Each source is checked for null because the lookups and ParentMemory can return
            // null.
            if (ParentMemory != null)
                ParentMemory.EnabledChanged += ParentMemory_EnabledChanged;
            if (LeftAdjustment != null)
                LeftAdjustment.EnabledChanged += Adjustment_EnabledChanged;
            if (RightAdjustment != null)
                RightAdjustment.EnabledChanged += Adjustment_EnabledChanged;

            // Refreshes after subscribing, so the control starts in the model's current state.
            RefreshEnabledState();
            SetToolTip(BinauralAdjustment);
        }

        protected override void UnbindFromAdjustment()
        {
            // Called from the Adjustment setter before the field changes, so ParentMemory and both
            // sides resolve to the same objects that BindToAdjustment subscribed to.
            base.UnbindFromAdjustment();
            if (ParentMemory != null)
                ParentMemory.EnabledChanged -= ParentMemory_EnabledChanged;
            if (LeftAdjustment != null)
                LeftAdjustment.EnabledChanged -= Adjustment_EnabledChanged;
            if (RightAdjustment != null)
                RightAdjustment.EnabledChanged -= Adjustment_EnabledChanged;
        }
        #endregion

        #region Helpers - DataModel
        protected IMemory ParentMemory
        {
            get
            {
                // The memory is taken from the right adjustment only: through its channel for a
                // channel adjustment, directly for a memory adjustment, otherwise null.
                if (RightAdjustment is IChannelAdjustment)
                    return ((IChannelAdjustment)RightAdjustment).ParentChannel.ParentMemory;
                else if (RightAdjustment is IMemoryAdjustment)
                    return ((IMemoryAdjustment)RightAdjustment).ParentMemory;
                else return null;
            }
        }
        #endregion

        #region Support for controlling Enabled state outside of DataModel

        /// <summary>
        /// Refreshes the enabled state to match the instrument model.
        /// </summary>
        private void RefreshEnabledState()
        {
            // While suspended, Enabled is left as it is and events from the model are ignored.
            if (_SuspendEnabledProcessingCounter > 0) return;

            bool newEnabled = true;
            if (_ForceControlDisabled)
                newEnabled = false;

            if (ParentMemory != null)
                newEnabled = newEnabled && ParentMemory.Enabled;

            // Either side being enabled is enough; with both sides null the result stays false, so
            // the control is disabled. For example, memory enabled, left disabled and right
            // enabled gives Enabled true.
            if (newEnabled == true)
            {
                newEnabled = false;
                if (LeftAdjustment != null)
                {
                    newEnabled |= LeftAdjustment.Enabled;
                }

                if (RightAdjustment != null)
                {
                    newEnabled |= RightAdjustment.Enabled;
                }
            }
            this.Enabled = newEnabled;
        }

        private void Adjustment_EnabledChanged(object sender, EventArgs e)
        {
            RefreshEnabledState();
        }

        private void ParentMemory_EnabledChanged(object sender, EventArgs e)
        {
            RefreshEnabledState();
        }

        bool _ForceControlDisabled;
        /// <summary>
        /// Will disable the control regardless of anything else.
        /// </summary>
        public bool ForceControlDisabled
        {
            get { return _ForceControlDisabled; }
            set 
            { 
                _ForceControlDisabled = value;
                // Takes effect at once unless processing is suspended.
                RefreshEnabledState();
            }
        }

        /// <summary>
        /// Nesting depth of SuspendEnabledProcessing calls; refreshes run only at zero.
        /// </summary>
        int _SuspendEnabledProcessingCounter;

        /// <summary>
        /// Suspends checking the enabled state against the instrument model.
        /// </summary>
        public void SuspendEnabledProcessing()
        {
            _SuspendEnabledProcessingCounter++;
        }

        /// <summary>
        /// Allows the enabled state to once-again be performed against the instrument
        /// model, possibly refreshing the enabled state.
        /// </summary>
        public void ResumeEnabledProcessing(bool refreshEnabledState)
        {
            // Each call must pair with an earlier SuspendEnabledProcessing; after two suspends,
            // one resume with true still skips the refresh because the counter is 1, and only the
            // second resume refreshes.
            _SuspendEnabledProcessingCounter--;
            if (refreshEnabledState)
            {
                RefreshEnabledState();
            }
        }

        #endregion
    }
}
