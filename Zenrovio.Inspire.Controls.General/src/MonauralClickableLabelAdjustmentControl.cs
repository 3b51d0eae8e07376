/*
 * Shows a monaural adjustment as a clickable label: each click flips the bound adjustment between
 * positions 0 and 1, and the control's Enabled state follows the adjustment's EnabledChanged event
 * while it is bound.
 */
using System;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Controls.General
{
    public class MonauralClickableLabelAdjustmentControl : ClickableLabelAdjustmentControlBase<IAdjustment>
    {
        #region CTOR ------------------------------------------------------------------------------------------

        /// <summary>
        /// Creates an instance of <see cref="MonauralClickableLabelAdjustmentControl"/>
        /// </summary>
        public MonauralClickableLabelAdjustmentControl()
            : base()
        {
        }

        #endregion

        #region Overrides and Event Handlers

        protected override void BindToAdjustment()
        {
            base.BindToAdjustment();

            // don't forget the on-screen tooltips
            Adjustment.EnabledChanged += new EventHandler(Adjustment_EnabledChanged);
            SetToolTip(Adjustment);
            // Copies the current enabled state once, since EnabledChanged only reports later
            // changes.
            this.Enabled = Adjustment.Enabled;
        }
        
        protected override void UnbindFromAdjustment()
        {
            base.UnbindFromAdjustment();
            // Removes the handler added in BindToAdjustment, so an unbound control stops following
            // this adjustment's enabled state.
            Adjustment.EnabledChanged -= new EventHandler(Adjustment_EnabledChanged);
        }
        
        protected override void OnLabelClick()
        {
            base.OnLabelClick();
            // A null or disabled adjustment is left unchanged; any nonzero position, such as 2,
            // becomes 0, and 0 becomes 1.
            if (Adjustment != null && Adjustment.Enabled)
                Adjustment.Position = ( (Adjustment.Position == 0) ? 1 : 0 );
        }

        private void Adjustment_EnabledChanged(Object sender, EventArgs e)
        {
            this.Enabled = Adjustment.Enabled;
        }

        #endregion
    }
}
