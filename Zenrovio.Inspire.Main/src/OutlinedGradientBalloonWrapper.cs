using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.BalloonWindow;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Represents a wrapper that will display an OutlinedGradientBalloonBase. This class will manage the 
    /// visibility of the Balloon Window, as well controlling safe-landing controls that it will manage.
    /// </summary>
    public class OutlinedGradientBalloonWrapper<T> where T : OutlinedGradientBalloonBase, new()
    {
        #region Instance data

        private T _Balloon;

        /// <summary>
        /// When the ballon is visible we will need to handle when a control is clicked; we can use this filter to ensure
        /// when the clients are clicked we will close the ballon
        /// </summary>
        private LeftMouseButtonDownMessageFilter _LeftMouseButtonDownMessageFilter;

        /// <summary>
        /// A dictionary field that will contain the key value of the control that can allow a ballon to remain visible when the focus is
        /// still on the control, ie; we are landing on the ballon.
        /// </summary>
        private Dictionary<Control, bool> _SafeLandingControls = new Dictionary<Control, bool>();

        /// <summary>
        /// Counts nested DisableCloseOnFocusChange calls; focus-change and modal closing only
        /// happen while it is zero.
        /// </summary>
        private int _DisableCloseOnFocusChangeRefCount;
        #endregion

        #region Construction
        public OutlinedGradientBalloonWrapper()
        {
            _LeftMouseButtonDownMessageFilter = new LeftMouseButtonDownMessageFilter();
            // The filter is added to the application only while a balloon exists, so this
            // subscription stays inactive between shows.
            _LeftMouseButtonDownMessageFilter.LeftButtonDowned += LeftMouseButtonDownMessageFilter_LeftButtonDowned;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Identifies this ballon is currently visible or not
        /// </summary>
        public bool BalloonVisible
        {
            get { return (_Balloon != null) && _Balloon.Visible; }
        }

        /// <summary>
        /// Return the OutlinedGradientBalloonBase object that used to create this wrapper. One
        /// must be carful accessing methods/properties in the base balloon as there may not been a balloon visible 
        /// object. To access a common virtual property/method, first check the BalloonVisible property.
        /// </summary>
        protected T Balloon
        {
            get { return _Balloon; }
        }
        #endregion

        #region Safe Landing Controls

        public void AddSafeLandingControl(Control control)
        {
            // Duplicates are ignored, so a control is bound at most once per balloon.
            if (!_SafeLandingControls.ContainsKey(control))
            {
                // The value records whether the mouse is over the control; it starts false.
                _SafeLandingControls.Add(control, false);

                // Controls added before the balloon exists are bound later, in ShowBalloon.
                if (_Balloon != null)
                {
                    BindToSafeLandingControl(control);
                }
            }
        }

        private void BindToSafeLandingControl(Control control)
        {
            control.LostFocus += SafeLandingControl_LostFocus;
            control.MouseMove += SafeLandingControl_MouseMove;
            control.MouseLeave += SafeLandingControl_MouseLeave;
        }

        private void BindToSafeLandingControls()
        {
            foreach (Control key in _SafeLandingControls.Keys)
            {
                BindToSafeLandingControl(key);
            }
        }

        private void UnbindFromSafeLandingControls()
        {
            foreach (Control key in _SafeLandingControls.Keys)
            {
                key.LostFocus -= SafeLandingControl_LostFocus;
                key.MouseMove -= SafeLandingControl_MouseMove;
                key.MouseLeave -= SafeLandingControl_MouseLeave;
            }
        }
        #endregion

        #region Presentation

        /// <summary>
        /// Show the ballon window anchored to the given control; if the control is a safe-landing control
        /// it is marked as hovered.
        /// </summary>
        public void ShowBalloon(Control anchorToControl, bool showingFromHover)
        {
            // Marks the anchor as hovered so a hover-triggered show is not closed straight away by
            // the focus check.
            if (_SafeLandingControls.ContainsKey(anchorToControl))
                _SafeLandingControls[anchorToControl] = true;

            ShowBalloon(anchorToControl);
         }

        public void ShowBalloon(Control anchorToControl)
        {
            // A balloon closed from outside is cleaned up first so a new one is created below.
            if (_Balloon != null && _Balloon.IsDisposed) { CloseBalloon(); }

            // Creation and wiring run once per balloon; later calls only show it again if hidden.
            if (_Balloon == null)
            {
                // Create the balloon
                _Balloon = new T();

                // Determine the owner is not assigned in the derived form and wire this B.W. to the form which contains the
                // anchorControl
                if (_Balloon.Owner == null && anchorToControl.TopLevelControl is Form)
                {
                    // Sets the owner only when the derived form did not already set one and the
                    // anchor sits in a Form.
                    _Balloon.Owner = anchorToControl.TopLevelControl as Form;
                }

                // Wire all relevant events
                _Balloon.Deactivate += Balloon_Deactivate;
                _Balloon.CloseButtonClicked += Balloon_CloseButtonClicked;

                // Bind to our safe landing controls
                BindToSafeLandingControls();

                // Call our filters
                Application.AddMessageFilter(_LeftMouseButtonDownMessageFilter);

                // Virtual method for our derived classes.
                OnBalloonCreated();

                // These subscriptions are undone in CloseBalloon; the two lists must stay in step.
                InspireController.Instance.View.BeginModal += View_BeginModal;
                AppController.Instance.ViewChanging += AppController_ViewChanging;
            } 
            
            if (!_Balloon.Visible)
            {
                _Balloon.Show(anchorToControl);
                // Focus is needed so that Deactivate and the focus checks can later detect the
                // user moving away.
                _Balloon.Focus(); // give the balloon focus so losing it can close the balloon
            }
        }

        protected virtual void OnBalloonCreated() { }

        #endregion

        #region Event Wiring

        private void SetMouseMove(Control control, bool value)
        {
            // Determine if this object has the control contained as a key in our Dictionary
            if (_SafeLandingControls.ContainsKey(control))
            {
                _SafeLandingControls[control] = value;
            }
        }

        #region Safe Landing Handlers

        private void SafeLandingControl_MouseMove(object sender, MouseEventArgs e)
        {
            // The sender can be null after the cast; SetMouseMove passes that straight to
            // ContainsKey.
            SetMouseMove(sender as Control, true);
        }

        private void SafeLandingControl_MouseLeave(object sender, EventArgs e)
        {
            SetMouseMove(sender as Control, false);

        }

        private void SafeLandingControl_LostFocus(object sender, EventArgs e)
        {
            // Focus moving into the balloon itself does not start a close check.
            if ((_Balloon != null) && !_Balloon.ContainsFocus)
            {
                CheckPossibleFocusChange();
            }
        }
        #endregion

        #region Activate Control Event Handlers
        /// <summary>
        /// There are a number of methods available to monitor when a balloon had handoff our focus back to the 
        /// parent; this can happen when the user has clicked a control, moved the main window, used a keyboard
        /// short cut etc. The idea here is to close the windo if any activity has happened outside of the balloon
        /// or safe-landing controls.
        /// </summary>
        private void LeftMouseButtonDownMessageFilter_LeftButtonDowned(object sender, EventArgs e)
        {
            // Fires for every left click in the application, including clicks on the balloon, so
            // the deferred check decides whether to close.
            CheckPossibleFocusChange();
        }

        /// <summary>
        /// The ballon is now deactivated; when we change focus back to the main form - sometimes this will be the event trigger
        /// </summary>
        private void Balloon_Deactivate(object sender, EventArgs e)
        {
            CheckPossibleFocusChange();
        }

        private void Balloon_CloseButtonClicked(object sender, EventArgs e)
        {
            CloseBalloon();
        }
        #endregion

        #endregion    

        #region Close Operations

        /// <summary>
        /// While the balloon is visible there may be cases where we need to click a safe-landing control in order
        /// to gain focus; all derived OutlineGradient balloons whould implement tis method (that maintain safe
        /// landing controls) to determined if the user has landed on any of the safeLandingControls that may
        /// be open atop or children of a control. 
        /// </summary>
        protected virtual bool IsFocusOnSafeLandingControl()
        {
            // A control counts only when it both holds focus and is hovered; focus alone is not
            // enough.
            foreach (KeyValuePair<Control, bool> controlPair in _SafeLandingControls)
            {
                // If this control is the focused control and it's mouse is currently hovering, we will allow this and all open child ballon to remain open
                if (controlPair.Key.ContainsFocus && controlPair.Value)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This method will close the balloon window and unbind/remove all filters the the window had atache to (while visible)
        /// </summary>
        protected void CloseBalloon()
        {
            // Makes repeated closes harmless, for example the close button followed by a view
            // change.
            if (_Balloon == null) { return; }

            // Everything wired in ShowBalloon is unhooked before closing, so no handler fires on a
            // closed balloon.
            InspireController.Instance.View.BeginModal -= View_BeginModal;
            AppController.Instance.ViewChanging -= AppController_ViewChanging;

            // Unbind/clean-up all of events
            _Balloon.Deactivate -= Balloon_Deactivate;
            _Balloon.CloseButtonClicked -= Balloon_CloseButtonClicked;

            // Unbind from our safe landing controls
            UnbindFromSafeLandingControls();

            // Remove the hooking for the mouse-down event wirintg
            Application.RemoveMessageFilter(_LeftMouseButtonDownMessageFilter);

            // Close the form
            if (!_Balloon.IsDisposed) { _Balloon.Close(); }

            // Virtual method for our derived classes the after the base form has been closede
            OnBalloonClosed();

            // Clear all fields
            _Balloon = null;
        }

        /// <summary>
        /// After the CloseBalloon has been executed - the derived class may implement this method to interact.
        /// </summary>
        protected virtual void OnBalloonClosed() { }

        /// <summary>
        /// The method will determine the focus is still contained on this balloon, any child balloons or safe-landing controls. If the validation
        /// passes, we will close the balloon.
        /// </summary>
        private void CheckPossibleFocusChange()
        {
            // The check is posted rather than run, so focus has settled before it is tested;
            // nothing is posted while closing is disabled.
            if ((_Balloon != null) && _DisableCloseOnFocusChangeRefCount == 0)
            {
                // This private method could have been invoked by not only the balloon lossing focus, but also from a 
                // child control/balloon losing focus and possibly closing (the tempo of all of the closed Deactiave 
                // events happen quickly); we want to use invoke here to ensure the order is maintained.
                _Balloon.BeginInvoke(new MethodInvoker(CheckPossibleFocusChange2));
            }
        }

        /// <summary>
        /// Disables closing the balloon on focus change.
        /// Must be used with a call to EnableCloseOnFocusChange() to re-enable focus change.
        /// </summary>
        public void DisableCloseOnFocusChange()
        {
            _DisableCloseOnFocusChangeRefCount++;
        }

        /// <summary>
        /// Enables closing the balloon on focus change.
        /// </summary>
        public void EnableCloseOnFocusChange()
        {
            // Extra Enable calls cannot drive the count below zero.
            if (_DisableCloseOnFocusChangeRefCount > 0)
            {
                _DisableCloseOnFocusChangeRefCount--;
            }
        }        

        private void CheckPossibleFocusChange2()
        {
            // The balloon may have closed between posting and running this check.
            if (_Balloon == null) { return; }

            // If the focus is still within one of the safe-landing controls or the balloon this method will exit
            if ((_Balloon.ContainsFocus) || IsFocusOnSafeLandingControl()) { return; }
            
            // close the window
            CloseBalloon();
        }
        
        /// <summary>
        /// We already manage the event hooking for the different close-focus events; but if the class 
        /// is using the AppController Navigation Controller the BeginModal event fires and must close
        /// balloon by convention
        /// </summary>        
        private void View_BeginModal(object sender, EventArgs e)
        {
            // A modal dialog does not close the balloon while focus-change closing is disabled.
            if (_DisableCloseOnFocusChangeRefCount == 0)
            {
                CloseBalloon();
            }            
        }

        /// <summary>
        /// Close the balloon if the view is changing. 
        /// </summary>        
        private void AppController_ViewChanging(object sender, ViewChangedEventArgs e)
        {
            // Unlike BeginModal, a view change closes the balloon even while closing is disabled.
            CloseBalloon();
        }
        #endregion

        #region Private helper/Filter classes

        /// <summary>
        /// This helper class for intercepting mouse-left-down events to time when the outlined-gradient form balloon must be closed for the visibility of this control.
        /// </summary>
        private class LeftMouseButtonDownMessageFilter : IMessageFilter
        {
            private const int WM_LBUTTON_DOWN = 0x0201;
            private const int WM_NCLBUTTON_DOWN = 0x00a1;

            /// <summary>
            /// An event handler for the flow through of an event for a left-button-down 
            /// </summary>
            public event EventHandler LeftButtonDowned;

            public bool PreFilterMessage(ref Message m)
            {
                // Covers client-area and non-client (title bar, border) left-button presses.
                if (m.Msg == WM_LBUTTON_DOWN || m.Msg == WM_NCLBUTTON_DOWN)
                {
                    if (LeftButtonDowned != null)
                    {
                        LeftButtonDowned(this, EventArgs.Empty);
                    }
                }

                // We do not want to filter out the message; we just wanted to intercept for our processing.
                return false;
            }
        }
        #endregion
    }
}
