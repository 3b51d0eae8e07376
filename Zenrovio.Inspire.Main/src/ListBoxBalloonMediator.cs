using System;
using System.Drawing;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.ListBoxBalloonWindow;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// The base class mediator for both list box balloon window
    /// </summary>
    public abstract class ListBoxBalloonMediator : IDisposable
    {
        #region Member Variables

        /// <summary>
        /// Both windows are created lazily on first access through the
        /// Right/LeftListBoxBalloonWindow properties and may be set back to null when they end up
        /// off screen; code that must not create a window reads these fields directly.
        /// </summary>
        private ListBoxBalloonWindow m_rightListBoxBalloonWindow;
        private ListBoxBalloonWindow m_leftListBoxBalloonWindow;
        /// <summary>
        /// Fixed at construction; decides which window class CreateListBoxBalloonWindow builds for
        /// both sides.
        /// </summary>
        private bool m_isShownFromModalForm;

        #endregion

        #region Win32 API

        /// <summary>
        /// Passed to GetWindow to get the handle that follows the given window in z-order; the Tab
        /// handler uses it as the next control after the one focus was taken from.
        /// </summary>
        public const int GW_HWNDNEXT = 2;
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetFocus")]
        private static extern IntPtr GetFocus();
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetFocus")]
        private static extern IntPtr SetFocus(IntPtr hWnd);
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern IntPtr GetWindow(IntPtr hwnd, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]int wFlag);


        #endregion

        #region Classes/Enums/Interfaces/Structs

        /// <summary>
        /// Handles the BalloonOwnerChanged event
        /// </summary>
        /// <param name="sender">
        /// The event sender
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        public delegate void BalloonOwnerChangedEventHandler(object sender, BalloonOwnerChangedEventArgs e);
        #endregion

        #region Events

        /// <summary>
        /// Occurs when the owner of the right balloon changes.
        /// </summary>
        public event BalloonOwnerChangedEventHandler RightBalloonOwnerChanged;

        /// <summary>
        /// Occurs when the owner of the left balloon changes.
        /// </summary>
        public event BalloonOwnerChangedEventHandler LeftBalloonOwnerChanged;

        #endregion
        /// <summary>
        /// Gets the SideBySideManagerProxy
        /// </summary>
        protected abstract SideBySideManagerProxy SideBySideManagerProxy { get; }

        /// <summary>
        /// Gets the Right Memory Balloon
        /// </summary>
        protected ListBoxBalloonWindow RightListBoxBalloonWindow => m_rightListBoxBalloonWindow ??
                                                                   (m_rightListBoxBalloonWindow = CreateListBoxBalloonWindow(Side.Right,
                                                                           RightListBoxBalloonWindow_BalloonOwnerChanged));

        /// <summary>
        /// Gets the Left Memory Balloon
        /// </summary>
        protected ListBoxBalloonWindow LeftListBoxBalloonWindow => m_leftListBoxBalloonWindow ??
                                                                   (m_leftListBoxBalloonWindow = CreateListBoxBalloonWindow(Side.Left,
                                                                           LeftListBoxBalloonWindow_BalloonOwnerChanged));

        /// <summary>
        /// Keeps a reference to the previously focused handle.
        /// </summary>
        private IntPtr m_stealingFocusFrom = IntPtr.Zero;

        /// <summary>
        /// The owner of the balloon window.
        /// </summary>
        private Control m_balloonOwner;

        /// <summary>
        /// Initializes a new instance of the ListBoxBalloonMediator class.
        /// </summary>
        public ListBoxBalloonMediator()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ListBoxBalloonMediator class.
        /// </summary>
        /// <param name="isShownFromModalForm">Is the balloon being shown from a modal form.</param>
        public ListBoxBalloonMediator(bool isShownFromModalForm)
        {
            // This must be set before either window is first created, because the window class is
            // chosen only once, when the window is made.
            m_isShownFromModalForm = isShownFromModalForm;
        }

        /// <summary>
        /// Creates the ListBoxBalloonWindow
        /// </summary>
        /// <param name="side">Side of the balloon</param>
        /// <param name="balloonOwnerChangedEventHandler">Event handler</param>
        private ListBoxBalloonWindow CreateListBoxBalloonWindow(Side side, ListBoxBalloonWindow.BalloonOwnerChangedEventHandler balloonOwnerChangedEventHandler)
        {
            // Every handler attached here is detached again in UnbindListBoxBalloonWindowEvents;
            // the two lists must stay in step, or a discarded window keeps calling into this
            // mediator.
            ListBoxBalloonWindow window;
            if (m_isShownFromModalForm)
            {
                window = new ListBoxBalloonWindowForUseInModalForms(side, SideBySideManagerProxy);
            }
            else
            {
                window = new ListBoxBalloonWindow(side, SideBySideManagerProxy);
            }

            window.BalloonOwnerChanged += balloonOwnerChangedEventHandler;
            window.TabPressed += ListBoxBalloonWindow_TabPressed;
            window.EscPressed += ListBoxBalloonWindow_EscPressed;
            window.VisibleChanged += ListBoxBalloonWindow_VisibleChanged;
            window.ItemSelected += ListBoxBalloonWindow_ItemSelected;
            return window;
        }

        /// <summary>
        /// Runs before each presentation so that a window left entirely outside its screen's
        /// working area (for example after a monitor was removed) is discarded and built again on
        /// next access, rather than being shown where it cannot be seen.
        /// </summary>
        private void DestroyBalloonsIfOffScreen()
        {
            if (m_leftListBoxBalloonWindow != null && IsOffScreen(m_leftListBoxBalloonWindow))
            {
                // Events are detached before Close, so that the VisibleChanged raised while
                // closing does not hide the other window.
                UnbindListBoxBalloonWindowEvents(m_leftListBoxBalloonWindow, LeftListBoxBalloonWindow_BalloonOwnerChanged);
                m_leftListBoxBalloonWindow.Close();
                m_leftListBoxBalloonWindow.Dispose();
                m_leftListBoxBalloonWindow = null;
            }
            if (m_rightListBoxBalloonWindow != null && IsOffScreen(m_rightListBoxBalloonWindow))
            {
                UnbindListBoxBalloonWindowEvents(m_rightListBoxBalloonWindow, RightListBoxBalloonWindow_BalloonOwnerChanged);
                m_rightListBoxBalloonWindow.Close();
                m_rightListBoxBalloonWindow.Dispose();
                m_rightListBoxBalloonWindow = null;
            }
        }

        /// <summary>
        /// A window is off screen only if it shares no pixel with the working area of the screen
        /// chosen for it; a window that is only partly visible is kept.
        /// </summary>
        private bool IsOffScreen(Control control)
        {
            return Rectangle.Intersect(Screen.GetWorkingArea(control), control.Bounds).IsEmpty;
        }

        private void UnbindListBoxBalloonWindowEvents(ListBoxBalloonWindow listBoxBalloonWindow,
            ListBoxBalloonWindow.BalloonOwnerChangedEventHandler balloonOwnerChangedEventHandler)
        {
            listBoxBalloonWindow.BalloonOwnerChanged -= balloonOwnerChangedEventHandler;
            listBoxBalloonWindow.TabPressed -= ListBoxBalloonWindow_TabPressed;
            listBoxBalloonWindow.EscPressed -= ListBoxBalloonWindow_EscPressed;
            listBoxBalloonWindow.VisibleChanged -= ListBoxBalloonWindow_VisibleChanged;
            listBoxBalloonWindow.ItemSelected -= ListBoxBalloonWindow_ItemSelected;
        }

        /// <summary>
        /// Presents the balloons...
        /// </summary>
        /// <param name="currentSide">
        /// The current side
        /// </param>
        /// <param name="selectedSide">
        /// the selected side
        /// </param>
        /// <param name="rightBalloonOwner">
        /// The right balloon owner
        /// </param>
        /// <param name="leftBalloonOwner">
        /// The left balloon owner
        /// </param>
        /// <param name="rightInstrument">
        /// The right instrument
        /// </param>
        /// <param name="leftInstrument">
        /// The left instrument
        /// </param>
        /// <param name="presentFlags">
        /// How the balloons are to be presented.
        /// </param>
        protected void PresentBalloons(Side currentSide,
            Side selectedSide,
            Control rightBalloonOwner, Control leftBalloonOwner,
            IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument,
            PresentBalloonFlags presentFlags
            )
        {
            //  Check for "only show current item" flag.
            bool onlyShowCurrentItem = (presentFlags & PresentBalloonFlags.OnlyShowCurrentItem) == PresentBalloonFlags.OnlyShowCurrentItem;
            //  Check for "on top of all other windows" flag.
            bool topMost = (presentFlags & PresentBalloonFlags.TopMost) == PresentBalloonFlags.TopMost;

            // This must come before the Visible checks below, which read the fields directly and
            // so see a discarded window as null.
            DestroyBalloonsIfOffScreen();

            // As in the case of SPAN-27324  we dont need set the focus variable if the window is opened already
            if ((m_rightListBoxBalloonWindow == null || !m_rightListBoxBalloonWindow.Visible)  && (m_leftListBoxBalloonWindow == null || !m_leftListBoxBalloonWindow.Visible))
            {
                // Get the current focus.  This allows us to steal focus then return it.
                m_stealingFocusFrom = GetFocus();
            }

            // When both sides are asked for but the owner on the unselected side is disabled, only
            // the selected side is shown. The owner on the unselected side must not be null here,
            // because its Enabled is read before any null check.
            Side listBoxSide = currentSide;
            if (currentSide == Side.Both)
            {
                if (selectedSide == Side.Right)
                {
                    if (!leftBalloonOwner.Enabled)
                    {
                        listBoxSide = Side.Right;
                    }
                }
                else
                {
                    if (!rightBalloonOwner.Enabled)
                    {
                        listBoxSide = Side.Left;
                    }
                }
            }

            switch (listBoxSide)
            {
                case Side.Right:
                    {
                        // Only the right instrument is passed to the proxy, so the list holds
                        // right-side entries only.
                        if (rightBalloonOwner == null) { throw new ArgumentNullException("rightBalloonOwner"); }
                        m_balloonOwner = rightBalloonOwner;
                        SideBySideManagerProxy.Reset(rightInstrument, null);

                        if (topMost)
                        {
                            RightListBoxBalloonWindow.TopLevel = true;
                            RightListBoxBalloonWindow.TopMost = true;
                        }
                        RightListBoxBalloonWindow.Show(rightBalloonOwner, onlyShowCurrentItem, true, null);
                        // The other window is hidden with the VisibleChanged handler detached;
                        // otherwise that handler would react to the hide by hiding the window just
                        // shown.
                        if (LeftListBoxBalloonWindow.Visible)
                        {
                            LeftListBoxBalloonWindow.VisibleChanged -= ListBoxBalloonWindow_VisibleChanged;
                            LeftListBoxBalloonWindow.Hide();
                            LeftListBoxBalloonWindow.VisibleChanged += ListBoxBalloonWindow_VisibleChanged;
                        }

                        return;
                    }
                case Side.Left:
                    {
                        // Mirror of the Right case with the sides swapped.
                        if (leftBalloonOwner == null) { throw new ArgumentNullException("leftBalloonOwner"); }
                        m_balloonOwner = leftBalloonOwner;
                        SideBySideManagerProxy.Reset(null, leftInstrument);

                        if (topMost)
                        {
                            LeftListBoxBalloonWindow.TopLevel = true;
                            LeftListBoxBalloonWindow.TopMost = true;
                        }
                        LeftListBoxBalloonWindow.Show(leftBalloonOwner, onlyShowCurrentItem, true, null);
                        if (RightListBoxBalloonWindow.Visible)
                        {
                            RightListBoxBalloonWindow.VisibleChanged -= ListBoxBalloonWindow_VisibleChanged;
                            RightListBoxBalloonWindow.Hide();
                            RightListBoxBalloonWindow.VisibleChanged += ListBoxBalloonWindow_VisibleChanged;
                        }

                        return;
                    }
                case Side.Both:
                    {
                        if (rightBalloonOwner == null) { throw new ArgumentNullException("rightBalloonOwner"); }
                        if (leftBalloonOwner == null) { throw new ArgumentNullException("leftBalloonOwner"); }

                        SideBySideManagerProxy.Reset(rightInstrument, leftInstrument);

                        if (topMost)
                        {
                            LeftListBoxBalloonWindow.TopLevel = true;
                            LeftListBoxBalloonWindow.TopMost = true;
                            RightListBoxBalloonWindow.TopLevel = true;
                            RightListBoxBalloonWindow.TopMost = true;
                        }

                        // The unselected window is shown first, without focus, and linked to its
                        // partner; the selected window is shown last and takes focus. The
                        // unselected window is skipped when its owner control is hidden.
                        if (selectedSide == Side.Right)
                        {
                            m_balloonOwner = rightBalloonOwner;
                            if (leftBalloonOwner.Visible)
                            {
                                LeftListBoxBalloonWindow.Show(leftBalloonOwner, onlyShowCurrentItem, false, RightListBoxBalloonWindow);
                            }
                            RightListBoxBalloonWindow.Show(rightBalloonOwner, onlyShowCurrentItem, true, LeftListBoxBalloonWindow);
                        }
                        else
                        {
                            m_balloonOwner = leftBalloonOwner;
                            if (rightBalloonOwner.Visible)
                            {
                                RightListBoxBalloonWindow.Show(rightBalloonOwner, onlyShowCurrentItem, false, LeftListBoxBalloonWindow);
                            }
                            LeftListBoxBalloonWindow.Show(leftBalloonOwner, onlyShowCurrentItem, true, RightListBoxBalloonWindow);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Capture the Tab character from the balloon window
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments</param>
        void ListBoxBalloonWindow_TabPressed(object sender, EventArgs e)
        {
            // This window might not have had the original focus.
            // So setting the focus back to the original control may not send
            // the Tab character to the application.
            if (this.m_stealingFocusFrom != IntPtr.Zero)
            {
                // Get the next TabOrder from the original control.
                IntPtr nextTabOrderControlHandle = ListBoxBalloonMediator.GetWindow(this.m_stealingFocusFrom, ListBoxBalloonMediator.GW_HWNDNEXT);
                // GetWindow returns zero when no window follows in z-order; focus then goes back
                // to the window it was taken from.
                if (nextTabOrderControlHandle != IntPtr.Zero)
                {
                    // Focus on the next TabOrder after the control from
                    // where the window was activated.
                    ListBoxBalloonMediator.SetFocus(nextTabOrderControlHandle);
                }
                else
                {
                    // Sometimes .NET doesn't tell us what it's "NextTabControl" is so
                    // we have to set focus back to the original control.
                    ListBoxBalloonMediator.SetFocus(this.m_stealingFocusFrom);
                }
            }

            // Hiding the sender also hides the other window through
            // ListBoxBalloonWindow_VisibleChanged.
            if (((Control)sender).Visible)
            {
                ((ListBoxBalloonWindow)sender).Hide();
            }
        }
        
        /// <summary>
        /// Capture the ESC key from the window
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments</param>
        void ListBoxBalloonWindow_EscPressed(object sender, EventArgs e)
        {
            // Esc returns focus to the window that had it before the balloons opened, with no move
            // to the next control.
            if (this.m_stealingFocusFrom != IntPtr.Zero)
            {
                ListBoxBalloonMediator.SetFocus(this.m_stealingFocusFrom);
            }

            if (((Control)sender).Visible)
            {
                ((ListBoxBalloonWindow)sender).Hide();
            }
        }

        /// <summary>
        /// ListBoxBalloonWindow_ItemSelected event handler
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void ListBoxBalloonWindow_ItemSelected(object sender, EventArgs e)
        {
            if (m_stealingFocusFrom != IntPtr.Zero)
            {
               // FromHandle returns null when the handle is not a managed control; the native
               // window then gets focus back directly.
               Control selectedWindow =  Control.FromHandle(m_stealingFocusFrom);
                if (selectedWindow == null)
                {
                    SetFocus(m_stealingFocusFrom);
                }
                else
                {
                    // A control disabled while the list was open cannot take focus, so focus goes
                    // to the balloon owner instead.
                    if (selectedWindow.Enabled)
                    {
                        SetFocus(m_stealingFocusFrom);
                    }
                    else
                    {
                        if (m_balloonOwner != null) m_balloonOwner.Focus();
                    }
                }
            }

            if (((Control)sender).Visible)
            {
                ((ListBoxBalloonWindow)sender).Hide();
            }
        }

        /// <summary>
        /// Hide both windows when one is hidden
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void ListBoxBalloonWindow_VisibleChanged(object sender, EventArgs e)
        {
            // Keeps the pair in step: when one window becomes hidden, the other is hidden too.
            // IsTracking is tested as well, so a window that is still tracking is hidden even when
            // not yet visible.
            ListBoxBalloonWindow senderWindow = (ListBoxBalloonWindow)sender;
            if (!senderWindow.Visible)
            {
                // The fields are read instead of the properties so that no window is created just
                // to be hidden.
                ListBoxBalloonWindow otherWindow = senderWindow.InstrumentSide == Side.Right ? 
                    m_leftListBoxBalloonWindow : m_rightListBoxBalloonWindow;
                if (otherWindow != null)
                {
                    if (otherWindow.Visible || otherWindow.IsTracking)
                    {
                        otherWindow.Hide();
                    }
                }
            }
        }

        /// <summary>
        /// RightListBoxBalloonWindow BalloonOwnerChanged handler.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event args
        /// </param>
        private void RightListBoxBalloonWindow_BalloonOwnerChanged(object sender, BalloonOwnerChangedEventArgs e)
        {
            // The event is raised again with this mediator as the sender, so that subscribers
            // never need a reference to the window.
            if (RightBalloonOwnerChanged != null)
            {
                RightBalloonOwnerChanged(this, e);
            }
        }

        /// <summary>
        /// LeftListBoxBalloonWindow BalloonOwnerChanged handler.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event args
        /// </param>
        private void LeftListBoxBalloonWindow_BalloonOwnerChanged(object sender, BalloonOwnerChangedEventArgs e)
        {
            if (LeftBalloonOwnerChanged != null)
            {
                LeftBalloonOwnerChanged(this, e);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose Method
        /// </summary>
        public virtual void Dispose()
        {
            // The windows are closed, but their events are not detached here.
            if (m_rightListBoxBalloonWindow != null)
            {
                m_rightListBoxBalloonWindow.Close();
                m_rightListBoxBalloonWindow = null;
            }

            if (m_leftListBoxBalloonWindow != null)
            {
                m_leftListBoxBalloonWindow.Close();
                m_leftListBoxBalloonWindow = null;
            }
        }

        #endregion
    }
}
