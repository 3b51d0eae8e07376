/*
 * Lets designer-placed buttons step an up/down adjustment. As an extender provider, it gives each
 * Button two design-time properties, AdjustmentName and AdjustmentAction, stored in dictionaries
 * keyed by button. On every Update it unhooks the previous wiring and resolves each configured
 * button's adjustment for the current side and memory. It then hooks the click and the IsMin/IsMax
 * change events, and sets the tooltip and enabled state. A click increments or decrements; a limit
 * change re-evaluates which buttons stay enabled. Dispose unhooks everything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.MVC;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main.FittingControllers
{
    /// <summary>
    /// Each ProvideProperty name must match a GetX/SetX method pair below for the designer to find
    /// it.
    /// </summary>
    [ProvideProperty("AdjustmentName", typeof(Button))]
    [ProvideProperty("AdjustmentAction", typeof(Button))]
    public class UpDownAdjustmentController : FittingControllerBase, IExtenderProvider
    {
        /// <summary>
        /// None is the default action; clicking a button with None changes nothing, and its enabled
        /// state is left as it is.
        /// </summary>
        public enum AdjustmentActions
        {
            None = 0,
            Increment,
            Decrement,
        }

        /// <summary>
        /// A button is wired only if it has entries in both the name map and the action map.
        /// </summary>
        private IDictionary<Button, string> m_adjustmentNames = new Dictionary<Button, string>();
        private IDictionary<Button, AdjustmentActions> m_adjustmentActions = new Dictionary<Button, AdjustmentActions>();
        /// <summary>
        /// The current button-to-adjustment wiring. Attaching overwrites entries; detaching unhooks
        /// events but keeps the entries.
        /// </summary>
        private IDictionary<Button, IUpDownAdjustment> m_adjustments = new Dictionary<Button, IUpDownAdjustment>();

        public UpDownAdjustmentController(IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// Only Buttons receive the extra designer properties.
        /// </summary>
        public bool CanExtend(object extendee)
        {
            return (extendee is Button);
        }

        public override void Update(FittingModel state, InspireFittingController mainController)
        {
            base.Update(state, mainController);

            // Detaching first keeps a button from collecting a second Click handler on every
            // Update; two handlers would step the adjustment twice per click.
            DetachButtonsFromAdjustments();
            AttachButtonsToAdjustments(state);
        }

        protected override void Dispose(bool disposing)
        {
            // Only explicit disposal unhooks events, because finalization must not touch other
            // managed objects.
            if (disposing)
            {
                DetachButtonsFromAdjustments();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The name specifying the adjustment to control (e.g. "OutputGain")
        /// </summary>
        /// <param name="button">The button.</param>
        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.Description("The name specifying the adjustment to control (e.g. \"OutputGain\")")]
        public string GetAdjustmentName(Button button)
        {
            // Buttons never configured return null, matching the declared designer default.
            if (m_adjustmentNames.ContainsKey(button))
            {
                return m_adjustmentNames[button];
            }
            return null;
        }

        /// <summary>
        /// The name specifying the adjustment to control (e.g. "OutputGain")
        /// </summary>
        /// <param name="button">The button.</param>
        /// <param name="adjustment">param value</param>
        public void SetAdjustmentName(Button button, string adjustment)
        {
            // Overwrites any earlier name for the button; it takes effect at the next Update.
            m_adjustmentNames[button] = adjustment;
        }

        /// <summary>
        /// The action to take on the associated adjustment
        /// </summary>
        /// <param name="button">The button.</param>
        [System.ComponentModel.DefaultValue(AdjustmentActions.None)]
        [System.ComponentModel.Description("The action to take on the associated adjustment")]
        public AdjustmentActions GetAdjustmentAction(Button button)
        {
            // Buttons never configured report None, matching the declared designer default.
            if (m_adjustmentActions.ContainsKey(button))
            {
                return m_adjustmentActions[button];
            }
            return AdjustmentActions.None;
        }

        /// <summary>
        /// The action to take on the associated adjustment
        /// </summary>
        /// <param name="button">The button.</param>
        /// <param name="action">The action value.</param>
        public void SetAdjustmentAction(Button button, AdjustmentActions action)
        {
            m_adjustmentActions[button] = action;
        }

        /// <summary>
        /// The sender is the clicked button, which is the key into both maps.
        /// </summary>
        private void button_Click(object sender, EventArgs e)
        {
            PerformButtonAdjustment((Button)sender);
        }

        /// <summary>
        /// One adjustment can drive several buttons, such as an increment and decrement pair, so
        /// every button mapped to the sender is refreshed.
        /// </summary>
        private void adjustment_IsMinOrIsMaxChanged(object sender, EventArgs e)
        {
            IUpDownAdjustment adjustment = (IUpDownAdjustment)sender;
            foreach (KeyValuePair<Button, IUpDownAdjustment> kvp in m_adjustments)
            {
                if (kvp.Value == adjustment)
                {
                    RefreshEnabledState(kvp.Key);
                }
            }
        }

        private void AttachButtonsToAdjustments(FittingModel state)
        {
            // Iterates the name map; buttons that have a name but no action are skipped.
            foreach (Button button in m_adjustmentNames.Keys)
            {
                if (m_adjustmentActions.ContainsKey(button))
                {
                    // FindAdjustment returns null when the current side is None, and the button
                    // is then left unwired.
                    IUpDownAdjustment adjustment = FindAdjustment(state, button);
                    if (adjustment == null)
                    {
                        continue;
                    }
                    m_adjustments[button] = adjustment;
                    ToolTip.SetToolTip(button, adjustment.ToolTipTextWithSide);
                    button.Click += new EventHandler(button_Click);
                    adjustment.IsMaxChanged += new EventHandler(adjustment_IsMinOrIsMaxChanged);
                    adjustment.IsMinChanged += new EventHandler(adjustment_IsMinOrIsMaxChanged);

                    // When the current memory is disabled, the button is disabled regardless of
                    // limits. The limit handlers stay hooked, so a later IsMax or IsMin change
                    // calls RefreshEnabledState and sets Enabled from the limit.
                    if (!state.CurrentContext.IsCurrentMemoryEnabled)
                    {
                        button.Enabled = false;
                    }
                    else
                    {
                        RefreshEnabledState(button);
                    }
                }
            }
        }

        private void DetachButtonsFromAdjustments()
        {
            foreach (KeyValuePair<Button, IUpDownAdjustment> kvp in m_adjustments)
            {
                Button button = kvp.Key;
                IUpDownAdjustment adjustment = kvp.Value;
                // Removing by method group matches the delegates added earlier, and removing a
                // handler that is not attached does nothing, so repeated detaching is harmless.
                button.Click -= button_Click;
                adjustment.IsMaxChanged -= adjustment_IsMinOrIsMaxChanged;
                adjustment.IsMinChanged -= adjustment_IsMinOrIsMaxChanged;
            }
        }

        /// <summary>
        /// Only reached from a wired Click, so both map entries exist; None falls through without
        /// any change.
        /// </summary>
        private void PerformButtonAdjustment(Button button)
        {
            IUpDownAdjustment adjustment = m_adjustments[button];
            switch (m_adjustmentActions[button])
            {
                case AdjustmentActions.Increment:
                    adjustment.Increment();
                    break;
                case AdjustmentActions.Decrement:
                    adjustment.Decrement();
                    break;
            }
        }

        /// <summary>
        /// An increment button is disabled at the maximum and a decrement button at the minimum.
        /// For example, with IsMax true and action Increment, Enabled becomes false.
        /// </summary>
        private void RefreshEnabledState(Button button)
        {
            IUpDownAdjustment adjustment = m_adjustments[button];
            switch (m_adjustmentActions[button])
            {
                case AdjustmentActions.Increment:
                    button.Enabled = !adjustment.IsMax;
                    break;
                case AdjustmentActions.Decrement:
                    button.Enabled = !adjustment.IsMin;
                    break;
            }
        }

        /// <summary>
        /// Both uses the binaural multi-adjustment of the current memory. Left or Right uses the
        /// side context's instrument memory at CurrentMemoryIndex. Any other side returns null.
        /// </summary>
        private IUpDownAdjustment FindAdjustment(FittingModel state, Button button)
        {
            string formattedKey = m_adjustmentNames[button];

            IUpDownAdjustment adjustment = null;
            if (state.CurrentSide == Side.Both)
            {
                IBinauralMultiAdjustment multiAdjustment =
                    state.BinauralContext.GetMultiAdjustmentForCurrentMemory(formattedKey);
                adjustment = multiAdjustment;
            }
            else if (state.CurrentSide == Side.Left || state.CurrentSide == Side.Right)
            {
                SideContext context = (SideContext)state.CurrentContext;
                IMultiAdjustment multiAdjustment =
                    context.Instrument.GetMemory(state.CurrentMemoryIndex).MultiAdjustments[formattedKey];
                adjustment = multiAdjustment;
            }
            return adjustment;
        }
    }
}
