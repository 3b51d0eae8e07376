/*
 * Builds and shows a panel of indicator settings on a supplied drop screen, anchored at a given
 * lower-left point. When first decorated it asks creator classes for a reminders panel, a checkbox
 * panel, an option panel and a language panel, and keeps only those that contain child controls.
 * The reminders panel is always visible while decorated. The other panels are stacked in a
 * double-buffered panel hosted by an animation host that sits directly above the reminders panel,
 * and this stack is what expands and collapses. UnDecorate hides both parts, and Dispose detaches
 * and disposes them and clears the option creator's tracked controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Main.FittingControllers;
using Zenrovio.Inspire.Main.FittingPanels;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.FittingDecorators
{
    public class IndicatorsDropScreenDecorator : FittingDecoratorBase
    {
        /// <summary>
        /// Inner panel holding the stacked sub-panels; it is empty until the first Decorate, which
        /// is how that call knows whether to build.
        /// </summary>
        private Control hideableControl = new DoubleBufferedPanel();
        private const int spaceBetweenSubPanels = 20;
        
        private readonly Panel dropScreen;
        private readonly Point lowerLeftLocation;
        private Control alwaysVisibleControl;
        private readonly AdjustmentLockstepController lockstepController;
        private readonly IndicatorsDropScreenOptionControlCreator optionControlCreator;
        /// <summary>
        /// Wraps the stacked panel so it can be shown or hidden, optionally animated, as one unit.
        /// </summary>
        private AnimationControlHost animatingControl = new AnimationControlHost();
        /// <summary>
        /// Starts true but is set to false by the first Decorate, so the stack opens collapsed.
        /// </summary>
        private bool _expanded = true;

        public IndicatorsDropScreenDecorator(FittingDirector director, Panel dropScreen,
            Point lowerLeftLocation, AdjustmentLockstepController lockstepController)
            :base(director)
        {
            this.dropScreen = dropScreen;
            this.lowerLeftLocation = lowerLeftLocation;
            this.lockstepController = lockstepController;
            // The creator subscribes to lockstep refreshes at construction, so one instance is
            // kept and reused when the option panel is built.
            this.optionControlCreator = new IndicatorsDropScreenOptionControlCreator(this.lockstepController);
        }

        public bool Expanded 
        {   get
            {
                return _expanded;
            }
        }

        public void SetExpanded(bool value, int milliseconds)
        {
            //A positive milliseconds value animates the change; otherwise visibility is set directly
            if (milliseconds > 0)
                this.animatingControl.SetVisible(value);
            else
                this.animatingControl.Visible = value;
            // The flag is stored even while undecorated, and Decorate applies it to the host's
            // visibility.
            _expanded = value;
        }

        public override void Decorate()
        {
            base.Decorate();

            // Builds only once, and collapses the new stack immediately, without animation.
            if (hideableControl.Controls.Count == 0)
            {
                AddDropScreenControls();
                SetExpanded(false, 0);
            }

            if (alwaysVisibleControl != null)
                alwaysVisibleControl.Visible = true;
            // Restores the last expanded state rather than always opening.
            animatingControl.Visible = Expanded;
        }

        public override void UnDecorate()
        {
            base.UnDecorate();

            if (alwaysVisibleControl != null)
                alwaysVisibleControl.Visible = false;
            animatingControl.Visible = false;
        }

        private void AddDropScreenControls()
        {
            // A stack, so iteration returns the panels in reverse of the order they were pushed.
            Stack<Control> controlQueue = new Stack<Control>();

            Control remindersControl
                = (new IndicatorsDropScreenComboBoxControlCreator(dropScreen)).CreateRemindersPanel(State, true);
            // A reminders panel with no children is dropped, and alwaysVisibleControl stays null.
            if (remindersControl.Controls.Count > 0)
            {
                alwaysVisibleControl = remindersControl;
                remindersControl.Margin = new Padding(0);
            }

            Control[] possibleControls = new Control[3];
            possibleControls[0] 
                = (new IndicatorsDropScreenCheckboxControlCreator(lockstepController)).CreateCheckBoxPanel(State);
            possibleControls[1] = optionControlCreator.CreateOptionControlPanel(State);
            possibleControls[2] 
                = (new IndicatorsDropScreenComboBoxControlCreator(dropScreen)).CreateLanguagePanel(State);
            // Pushed in order checkbox, option, language, and only if non-empty, so enumeration
            // later yields language first.
            foreach (Control control in possibleControls)
            {
                if (control.Controls.Count != 0)
                {
                    controlQueue.Push(control);
                    control.Margin = new Padding(0);
                }
            }

            dropScreen.Controls.Add(alwaysVisibleControl);

            using (new LayoutSentry(dropScreen, true))
            {
                int alwaysVisibleTopLocation;
                if (alwaysVisibleControl != null)
                {
                    alwaysVisibleControl.Left = lowerLeftLocation.X;
                    // Places the reminders panel so that its bottom edge sits on
                    // lowerLeftLocation.Y.
                    alwaysVisibleControl.Top = lowerLeftLocation.Y - alwaysVisibleControl.Height;
                    alwaysVisibleTopLocation = alwaysVisibleControl.Top;
                }
                else
                    alwaysVisibleTopLocation = lowerLeftLocation.Y;

                int yLoc = 0;
                foreach (Control control in controlQueue)  //Need to add in the order that we push back, so order is maintained.
                {
                    hideableControl.Controls.Add(control);
                    control.Location = new Point(0, yLoc);
                    // Example: panels 40 and 60 high go to y=0 and y=60, and yLoc ends at 140,
                    // including the trailing 20 gap.
                    yLoc += control.Height + spaceBetweenSubPanels;
                    // The width grows to fit the widest panel, since every panel starts at x=0.
                    hideableControl.Width = Math.Max(hideableControl.Width, control.Right);
                }
                hideableControl.Height = yLoc;
                // The host takes the inner panel's size, so the inner panel fills it exactly.
                animatingControl.Bounds = hideableControl.Bounds;
                animatingControl.Controls.Add(hideableControl);
                dropScreen.Controls.Add(animatingControl);
                // Sets the host's top to the reminders top minus its own height, so the stack
                // grows upward from the reminders panel.
                animatingControl.Location = new Point(lowerLeftLocation.X, alwaysVisibleTopLocation - animatingControl.Height);
            }
        }

        internal void DisposeControls()
        {
            // Forgets the binaural controls so lockstep refreshes stop updating disposed controls.
            optionControlCreator.ClearTrackedBinauralOptionControls();
            if (alwaysVisibleControl != null)
            {
                dropScreen.Controls.Remove(alwaysVisibleControl);
                alwaysVisibleControl.Dispose();   
            }
            if (hideableControl != null)
            {
                dropScreen.Controls.Remove(hideableControl);
                animatingControl.Dispose();
            }
        }
        
        public override void Dispose()
        {
            // Releases the controls before base disposal.
            DisposeControls();
            base.Dispose();
        }
    }
}
