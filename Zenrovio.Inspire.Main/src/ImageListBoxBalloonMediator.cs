using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.ListBoxBalloonWindow;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Framework;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Owns one lazily created balloon window, shared by every presentation. Subclasses supply the
    /// list proxy that it displays.
    /// </summary>
    public abstract class ImageListBoxBalloonMediator : IDisposable
    {
        #region Class attributes

        private ImageListBoxBalloonWindow _ImageListBoxBalloonWindow;
        public const int GW_HWNDNEXT = 2;
        private Control m_balloonOwner;

        #endregion
        #region Events

        #region Event BalloonOwnerChanged

        public delegate void BalloonOwnerChangedEventHandler(object sender, BalloonOwnerChangedEventArgs e);
        private WeakMulticastDelegate<BalloonOwnerChangedEventHandler> _BalloonOwnerChanged;
        [WeakEvent("_BalloonOwnerChanged")]
        public event BalloonOwnerChangedEventHandler BalloonOwnerChanged
        {
            add
            {
                WeakMulticastDelegate<BalloonOwnerChangedEventHandler>.Add(ref _BalloonOwnerChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<BalloonOwnerChangedEventHandler>.Remove(ref _BalloonOwnerChanged, value);
            }
        }

        #endregion
        #endregion

        #region Abstract properties

        protected abstract ListManagerProxy ListManagerProxy { get; }

        #endregion //Abstract properties

        /// <summary>
        /// Displays the balloon image chooser windows
        /// </summary>
        /// <param name="currentSide">the current speaker channel</param>
        /// <param name="owner">the control </param>
        protected void PresentBalloons(Side currentSide, Control owner, IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument, PresentBalloonFlags presentFlags)
        {
            if (owner == null) { throw new ArgumentNullException("owner"); }
            // Kept so that ItemSelected can move focus back here when the control that originally
            // had focus is now disabled.
            m_balloonOwner = owner;

            /// To address OUTCOM-8353
            /// destroy the balloon window and create a new one if it is off screen
            /// This should be the one and only place to dispose of the balloon windows.
            DestroyBalloonsIfOffScreen();

            //  get the handle of the window with focus - 
            // this is the button that when pressed will bring this window up.  We will need to give focus
            // back to this window when we close - to address OUTCOM-5066.  This needs to be done AFTER buttons
            // are enabled/disabled (when the list manager proxy is reset) and BEFORE show is called, since
            // when show is called it will steal away the focus
            // use the pointer in case the user happens to change the windows while the balloon is up
            if (_ImageListBoxBalloonWindow == null || _ImageListBoxBalloonWindow.Visible == false)
            {
                m_stealingFocusFrom = GetFocus();
            }

            // Clearing the other side's instrument restricts the list to one ear; Binaural passes
            // both. Any other side value leaves the proxy as it was.
            switch (currentSide)
            {
                case Side.Right:
                    ListManagerProxy.Reset(rightInstrument, null);
                    break;
                case Side.Left:
                    ListManagerProxy.Reset(null, leftInstrument);
                    break;
                case Side.Binaural:
                    ListManagerProxy.Reset(rightInstrument, leftInstrument);
                    break;
            }

            //For quick fit wizard, make sure the window is always on top of the fit wizard
            bool useTopMostFlag = ((presentFlags & PresentBalloonFlags.TopMost) == PresentBalloonFlags.TopMost);
            if (useTopMostFlag)
            {
                // Using this property creates the window if needed. TopMost stays set on the
                // window for later presentations, because nothing here clears it.
                ImageListBoxBalloonWindow.TopLevel = true;
                ImageListBoxBalloonWindow.TopMost = true;
            }


            bool onlyShowCurrentItem = ((presentFlags & PresentBalloonFlags.OnlyShowCurrentItem) == PresentBalloonFlags.OnlyShowCurrentItem);
          
            ImageListBoxBalloonWindow.Show(owner, currentSide, onlyShowCurrentItem, true);
        }

        #region DestroyBalloonsIfOffScreen
        /// <summary>
        /// To fix OUTCOM-8353
        /// IOW, if there are two monitors and a window alone on one monitor it will be destroyed and recreated at a
        /// position on the primary monitor if it is moved to the additional monitor.  This is to address an issue
        /// with balloon windows being left on the primary monitor when a screen goes disabled.
        /// </summary>
        private void DestroyBalloonsIfOffScreen()
        {
            // Only a window whose bounds miss its screen's working area is recreated. The handlers
            // are detached first so the disposed window holds no references back to this object.
            if ((_ImageListBoxBalloonWindow != null) && (IsOffScreen(_ImageListBoxBalloonWindow)))
            {
                _ImageListBoxBalloonWindow.BalloonOwnerChanged -= ImageListBoxBalloonWindow_BalloonOwnerChanged;
                _ImageListBoxBalloonWindow.TabPressed -= ImageListBoxBalloonWindow_TabPressed;
                _ImageListBoxBalloonWindow.EscPressed -= ImageListBoxBalloonWindow_EscPressed;
                _ImageListBoxBalloonWindow.ItemSelected -= ImageListBoxBalloonWindow_ItemSelected;
                _ImageListBoxBalloonWindow.Close();
                _ImageListBoxBalloonWindow.Dispose();
                _ImageListBoxBalloonWindow = null;
            }
        }
        #endregion//DestroyBalloonsIfOffScreen
        #region IsOffScreen
        /// <summary>
        /// true only if the working area of the control's screen does not intersect the control.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        private bool IsOffScreen(Control control)
        {
            // Uses the working area rather than the full bounds, so a window covered only by the
            // taskbar also counts as off screen.
            return (Rectangle.Intersect(Screen.GetWorkingArea(control), control.Bounds).IsEmpty);
        }
        #endregion //IsOffScreen

        #region ImageListBoxBalloonWindow

        private ImageListBoxBalloonWindow ImageListBoxBalloonWindow
        {
            get
            {
                if (_ImageListBoxBalloonWindow == null)
                {
                    // The event subscriptions here must match the removals in
                    // DestroyBalloonsIfOffScreen and be done only once, which the null check
                    // ensures.
                    _ImageListBoxBalloonWindow = new ImageListBoxBalloonWindow(this.ListManagerProxy);
                    _ImageListBoxBalloonWindow.BalloonOwnerChanged +=
                        this.ImageListBoxBalloonWindow_BalloonOwnerChanged;
                    _ImageListBoxBalloonWindow.TabPressed += this.ImageListBoxBalloonWindow_TabPressed;
                    _ImageListBoxBalloonWindow.EscPressed += this.ImageListBoxBalloonWindow_EscPressed;
                    _ImageListBoxBalloonWindow.ItemSelected += this.ImageListBoxBalloonWindow_ItemSelected;
                }
                return _ImageListBoxBalloonWindow;
            }
        }
        #endregion //ImageListBoxBalloonWindow
        #region ImageListBoxBalloonWindow_TabPressed

        private void ImageListBoxBalloonWindow_TabPressed(object sender, EventArgs e)
        {
            //  Give focus back to the button that had focus when the window came up (if we can since it could have been disposed)
            //  But, return to the control that had focus when the window back up.  To do this, tab to the next
            //  control when the window loses focus - if we can't then set focus on the original control with the
            //  m_stealingFocusFrom pointer.
            if (m_stealingFocusFrom != IntPtr.Zero)
            {
                // GW_HWNDNEXT returns the next window below in z-order; it is not necessarily the
                // next control in tab order. If there is none, focus goes back to the original
                // window.
                IntPtr nextWindow = GetWindow(m_stealingFocusFrom, GW_HWNDNEXT);
                if (nextWindow != IntPtr.Zero)
                {
                    SetFocus(nextWindow);
                }
                else
                {
                    SetFocus(m_stealingFocusFrom);
                }
            }
            // tab
            if (((ImageListBoxBalloonWindow)sender).Visible)
            {
                ((ImageListBoxBalloonWindow)sender).Hide();
            }
        }

        #endregion //ImageListBoxBalloonWindow_TabPressed
        #region ImageListBoxBalloonWindow_EscPressed

        private void ImageListBoxBalloonWindow_EscPressed(object sender, EventArgs e)
        {
            //  Give focus back to the button that had focus when the window came up (if we can since it could have been disposed)
            //  OUTCOM-5066 fix
            if (m_stealingFocusFrom != IntPtr.Zero)
            {
                SetFocus(m_stealingFocusFrom);
            }
            // escape
            if (((ImageListBoxBalloonWindow)sender).Visible)
            {
                ((ImageListBoxBalloonWindow)sender).Hide();
            }
        }

        #endregion //ImageListBoxBalloonWindow_EscPressed
        #region ImageListBoxBalloonWindow_ItemSelected

        private void ImageListBoxBalloonWindow_ItemSelected(object sender, EventArgs e)
        {
            //  Give focus back to the button that had focus when the window came up (if we can since it could have been disposed)
            //  OUTCOM-5066 fix
            if (m_stealingFocusFrom != IntPtr.Zero)
            {
                // FromHandle returns null for windows that this process did not create as Windows
                // Forms controls. Those get focus without the enabled check.
                Control hwnd = Control.FromHandle(m_stealingFocusFrom);
                if (hwnd == null)
                {
                    SetFocus(m_stealingFocusFrom);
                }
                else
                {
                    if (hwnd.Enabled)
                    {
                        SetFocus(m_stealingFocusFrom);
                    }
                    else if (m_balloonOwner != null)
                    {
                        m_balloonOwner.Focus();
                    }    
                }
                
            }
            // item selected (even if it was the current item)
            if (((ImageListBoxBalloonWindow)sender).Visible)
            {
                ((ImageListBoxBalloonWindow)sender).Hide();
            }
        }

        #endregion //ImageListBoxBalloonWindow_ItemSelected

        #region ImageListBoxBalloonWindow_BalloonOwnerChanged

        private void ImageListBoxBalloonWindow_BalloonOwnerChanged(object sender, BalloonOwnerChangedEventArgs e)
        {
            /// WeakMulticastDelegate means handlers no longer have to unsubscribe because we dispose the window here.
            if (_BalloonOwnerChanged != null)
            {
                // Any exception thrown by a subscriber is swallowed, so a failing listener cannot
                // break the balloon window.
                try
                {
                    _BalloonOwnerChanged.Invoke(this, e);
                }
                catch
                {
                    //Eat exceptions - an issue some users see has not been identified
                }
            }
        }

        #endregion //ImageListBoxBalloonWindow_BalloonOwnerChanged
        #region IDisposable Members

        /// <summary>
        /// need to dispose this thing so weak delegates get unsubscribed from the list manager
        /// instance manager.  A weak delegate would still be recievable but it would be bad
        /// since the list manager stuff was disposed prior to the balloon window
        /// </summary>
        public virtual void Dispose()
        {
            // If the balloon window wasnt created, creating it to
            // dispose of it is unnecessary.
            if (_ImageListBoxBalloonWindow != null)
            {
                // The field is cleared after Close. Using the property afterwards creates a fresh
                // window.
                _ImageListBoxBalloonWindow.Close();
                _ImageListBoxBalloonWindow = null;
            }
        }

        #endregion //IDisposable Members

        [DllImport("user32.dll")]
        private static extern IntPtr GetFocus();

        /// <summary>
        /// This handle is zero until the first presentation, and the key handlers skip restoring
        /// focus while it is zero.
        /// </summary>
        private IntPtr m_stealingFocusFrom = IntPtr.Zero;
        [DllImport("user32.dll")]
        static extern IntPtr SetFocus(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr GetWindow(IntPtr hwnd, [MarshalAs(UnmanagedType.U4)] int wFlag);
    }


}
