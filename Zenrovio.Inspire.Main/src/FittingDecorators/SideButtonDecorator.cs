#region

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Shared.Controls.Widgets;

#endregion

namespace Zenrovio.Inspire.Main.FittingDecorators
{
    /// <summary>
    /// Keeps the left, both-ears and right toggle buttons in step with the current side and hides
    /// any side the fitting does not support.
    /// </summary>
    public class SideButtonDecorator : FittingDecoratorBase
    {
        private readonly Dictionary<Side, GraphicToggleButton> _Buttons;

        /// <summary>
        ///     Represents the right GraphicToggleButton Object
        /// </summary>
        protected readonly GraphicToggleButton _ButtonRight;

        /// <summary>
        ///     Represents the binaural GraphicToggleButton Object
        /// </summary>
        protected readonly GraphicToggleButton _ButtonBinaural;

        /// <summary>
        ///     Represents the left GraphicToggleButton Object
        /// </summary>
        protected readonly GraphicToggleButton _ButtonLeft;

        private Dictionary<Side, bool> _SavedEnabledStates = new Dictionary<Side, bool>();

        public SideButtonDecorator(FittingDirector director, GraphicToggleButton buttonRight,
                                   GraphicToggleButton buttonBinaural, GraphicToggleButton buttonLeft) : base(director.Controller)
        {
            // A null button is skipped by AddButton, so the map may hold fewer than three entries
            // and each loop over it covers only the buttons passed in.
            _Buttons = new Dictionary<Side, GraphicToggleButton>();
            AddButton(Side.Left, buttonLeft);
            AddButton(Side.Both, buttonBinaural);
            AddButton(Side.Right, buttonRight);

            _ButtonRight = buttonRight;
            _ButtonRight.Toggled += ButtonRight_Toggled;
            director.ToolTip.SetToolTip(_ButtonRight,
                                        UITranslator.GetString(InspireStringKeys.SIDE_BUTTON_RIGHT_MOUSE_OVER));

            _ButtonBinaural = buttonBinaural;
            _ButtonBinaural.Toggled += ButtonBinaural_Toggled;
            director.ToolTip.SetToolTip(_ButtonBinaural,
                                        UITranslator.GetString(InspireStringKeys.SIDE_BUTTON_BINAURAL_MOUSE_OVER));

            _ButtonLeft = buttonLeft;
            _ButtonLeft.Toggled += ButtonLeft_Toggled;
            director.ToolTip.SetToolTip(_ButtonLeft,
                                        UITranslator.GetString(InspireStringKeys.SIDE_BUTTON_LEFT_MOUSE_OVER));

            // Runs before the registration loop so Visible already reflects the supported side,
            // and hidden buttons are left out of DirectedControls.
            EnforceSideRules();

            // We can only track buttons seen at the start.
            foreach (var button in _Buttons.Values)
            {
                // Buttons hidden here are never registered, even if they become visible later.
                if (button.Visible)
                {
                    director.DirectedControls.Add(button.Name, button);
                }
            }
        }

        private void AddButton(Side side, GraphicToggleButton button)
        {
            if (button != null)
            {
                _Buttons.Add(side, button);
            }
        }

        public override void Decorate()
        {
            base.Decorate();
            // Subscribe before enforcing so a side change made after this point is not missed;
            // UnDecorate removes the same handler.
            State.SideChanged += State_SideChanged;
            EnforceSideRules();
        }

        public override void UnDecorate()
        {
            State.SideChanged -= State_SideChanged;
            base.UnDecorate();
        }

        /// <summary>
        ///     Enable (True) or Disable (False) the button for a particular Side
        /// </summary>
        /// <param name="side">The Side</param>
        /// <param name="enable">Boolean</param>
        public void EnableSideButton(Side side, bool enable)
        {
            if (_Buttons.ContainsKey(side))
            {
                _Buttons[side].Enabled = enable;
                _Buttons[side].Refresh();
            }
        }

        /// <summary>
        ///     Show the Side Buttons
        /// </summary>
        /// <param name="visible">Boolean</param>
        public void ShowButtons(bool visible)
        {
            foreach (var button in _Buttons.Values)
            {
                button.Visible = visible;
            }
        }

        /// <summary>
        /// Saves the enabled state of the buttons and then sets all the buttons to the enabled parameter
        /// </summary>
        public void SaveThenChangeEnabledStates(bool enabled)
        {
            // Cleared first, so a second save overwrites the first and Restore goes back only to
            // the latest snapshot.
            _SavedEnabledStates.Clear();
            foreach(var button in _Buttons)
            {
                _SavedEnabledStates.Add(button.Key, button.Value.Enabled);
                button.Value.Enabled = enabled;
            }
        }

        /// <summary>
        /// Restores the button enablement to the states before the last call to SaveThenChangeEnabledStates()
        /// </summary>
        public void RestoreEnabledStates()
        {
            foreach(KeyValuePair<Side, bool> entry in _SavedEnabledStates)
            {
                EnableSideButton(entry.Key, entry.Value);
            }
            // Clearing makes a second Restore without a new save do nothing.
            _SavedEnabledStates.Clear();
        }

        /// <summary>
        ///     Button right toggled.  The button stays active; when it becomes active the right side is selected.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Event</param>
        protected virtual void ButtonRight_Toggled(object sender, EventArgs e)
        {
            // The button cannot be turned off - undo everything.
            if (!_ButtonRight.Active)
            {
                // Unhooking around the reset stops the forced Active = true from raising Toggled
                // again and re-entering this handler.
                _ButtonRight.Toggled -= ButtonRight_Toggled;
                _ButtonRight.Active = true;
                _ButtonRight.Toggled += ButtonRight_Toggled;
            }
            else
            {
                // Only a transition to active reaches the controller; trying to switch a button
                // off just re-activates it.
                Controller.Gesture_SelectRightSideButtonClicked();
            }
        }

        /// <summary>
        ///     Button binaural toggled.  The button stays active; when it becomes active both sides are selected.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Event</param>
        protected virtual void ButtonBinaural_Toggled(object sender, EventArgs e)
        {
            // The button cannot be turned off - undo everything.
            if (!_ButtonBinaural.Active)
            {
                _ButtonBinaural.Toggled -= ButtonBinaural_Toggled;
                _ButtonBinaural.Active = true;
                _ButtonBinaural.Toggled += ButtonBinaural_Toggled;
            }
            else
            {
                Controller.Gesture_SelectBinauralSideButtonClicked();
            }
        }

        /// <summary>
        ///     Button left toggled.  The button stays active; when it becomes active the left side is selected.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Event</param>
        protected virtual void ButtonLeft_Toggled(object sender, EventArgs e)
        {
            // The button cannot be turned off - undo everything.
            if (!_ButtonLeft.Active)
            {
                _ButtonLeft.Toggled -= ButtonLeft_Toggled;
                _ButtonLeft.Active = true;
                _ButtonLeft.Toggled += ButtonLeft_Toggled;
            }
            else
            {
                Controller.Gesture_SelectLeftSideButtonClicked();
            }
        }

        /// <summary>
        ///     Enforces the button rules based on the active Side and the SupportedSide
        /// </summary>
        protected void EnforceSideRules()
        {
            // Toggled can only be detached safely when all three buttons exist; otherwise active
            // states are left as they were and only visibility is updated.
            if (_ButtonRight != null && _ButtonLeft != null && _ButtonBinaural != null)
            {
                // Update the active states without raising Toggled
                _ButtonRight.Toggled -= ButtonRight_Toggled;
                _ButtonLeft.Toggled -= ButtonLeft_Toggled;
                _ButtonBinaural.Toggled -= ButtonBinaural_Toggled;

                foreach (var button in _Buttons)
                {
                    // Exactly one button is active: the one whose side equals State.CurrentSide.
                    button.Value.Active = State.CurrentSide == button.Key;
                }

                _ButtonRight.Toggled += ButtonRight_Toggled;
                _ButtonLeft.Toggled += ButtonLeft_Toggled;
                _ButtonBinaural.Toggled += ButtonBinaural_Toggled;
            }

            // If a side is not possible, turn off its button
            var sideHelper = new SideHelper(SupportedSide);
            foreach (var button in _Buttons)
            {
                button.Value.Visible = sideHelper.IsSideIncluded(button.Key);
            }
        }

        /// <summary>
        ///     State_SideChanged
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">state_SideChanged</param>
        private void State_SideChanged(object sender, EventArgs e)
        {
            EnforceSideRules();
        }

        protected virtual Side SupportedSide
        {
            get { return State.SupportedSide; }
        }

        /// <summary>
        /// Disables all the buttons and forces one to appear active
        /// </summary>
        /// <param name="activeSide">The side to emulate as being activated</param>
        public void DisableButEmulateSideActive(Side activeSide)
        {
            // Handlers are detached and not re-attached here, so the buttons stay silent until
            // EnforceSideRules hooks them up again.
            _ButtonRight.Toggled -= ButtonRight_Toggled;
            _ButtonLeft.Toggled -= ButtonLeft_Toggled;
            _ButtonBinaural.Toggled -= ButtonBinaural_Toggled;

            foreach (var button in _Buttons)
            {
                button.Value.Enabled = false;

                if(button.Key == activeSide) // Force it to look active
                {
                    // Swapping the disabled image for the pressed image makes the disabled button
                    // look selected.
                    button.Value.DisabledImage = button.Value.DownImage;
                }
            }
        }
    }
}
