/*
 * Hosts HTML content in a tooltip window from the VXPLibrary tooltip class and exposes its members
 * to this assembly. The constructor fixes the default look, Show(string) loads HTML into the
 * content object, lays it out and displays it, and Dispose releases the underlying COM object.
 * Exceptions raised while loading or showing the HTML are logged together with the input text and
 * are not passed on to the caller. The block of overrides forwards each call or property unchanged
 * to the base class.
 */
using System;
using System.Runtime.InteropServices;
using Zenrovio.Framework.Logging;
using VXPLibrary;

namespace Zenrovio.Inspire.Main
{
    public class HTMLToolTip : VXPTooltipClass, IDisposable
    {
        #region Construction

        /// <summary>
        /// Default look for every instance: it stays up until hidden, has no trace mode, uses a
        /// fade-in setting of 0, draws a tail, and sets a fixed border colour and a corner rounding
        /// of 25.
        /// </summary>
        public HTMLToolTip()
        {
            Autohide = false;
            TraceMode = false;
            FadeShow = 0;
            HasTail = true;
            BorderColor = 0xC0C0C0;
            Round = 25;
        }

        #endregion

        #region Public Methods

        public void Show(string html)
        {
            // If SetSourceText or RecalculateLayout throws, Show() is never reached and the
            // tooltip stays in its previous state. The exception is logged and not rethrown, so
            // callers cannot tell that the tooltip failed to appear.
            try
            {
                // Work around bug: When QuickHTML is disposed incorrectly, the next time this is executed we get
                // an ArgumentNullException.
                this.html.SetSourceText(html);
                // The layout is recalculated after the text is replaced and before showing, so the
                // window is sized for the new content.
                this.html.RecalculateLayout();
                Show();
            }
            catch (Exception error)
            {
                BasicLogManager.GetLogger(GetType()).Error("Detected tooltip bug #106851:", error);
                // The raw HTML is logged as well, so the input that caused the failure can be seen
                // in the log.
                BasicLogManager.GetLogger(GetType()).Error("Input HTML:  " + html);
            }
        }

        /// <summary>
        /// Each override in these regions calls straight through to the base member with the same
        /// arguments and adds no behaviour of its own.
        /// </summary>
        public override bool Show()
        {
            return base.Show();
        }

        public override bool ShowAt(short X, short Y)
        {
            return base.ShowAt(X, Y);
        }

        public override bool Hide(bool NoFadingEffect)
        {
            return base.Hide(NoFadingEffect);
        }

        public override bool Create()
        {
            return base.Create();
        }

        public override bool Destroy()
        {
            return base.Destroy();
        }

        public override bool Subscribe(int uMsg)
        {
            return base.Subscribe(uMsg);
        }

        public override bool UnSubscribe(int uMsg)
        {
            return base.UnSubscribe(uMsg);
        }

        public override int DefWndProc(int uMsg, int wParam, int lParam)
        {
            return base.DefWndProc(uMsg, wParam, lParam);
        }

        #endregion

        #region Public-access interface to properties

        public override bool Autohide
        {
            get { return base.Autohide; }
            set { base.Autohide = value; }
        }

        public override short FadeShow
        {
            get { return base.FadeShow; }
            set { base.FadeShow = value; }
        }

        public override short FadeHide
        {
            get { return base.FadeHide; }
            set { base.FadeHide = value; }
        }

        public override byte Transparency
        {
            get { return base.Transparency; }
            set { base.Transparency = value; }
        }

        public override bool HasTail
        {
            get { return base.HasTail; }
            set { base.HasTail = value; }
        }

        public override byte Round
        {
            get { return base.Round; }
            set { base.Round = value; }
        }

        public override VXPTooltipState State
        {
            get { return base.State; }
        }

        public override bool HasBorder
        {
            get { return base.HasBorder; }
            set { base.HasBorder = value; }
        }

        public override uint BorderColor
        {
            get { return base.BorderColor; }
            set { base.BorderColor = value; }
        }

        public override bool HasShadow
        {
            get { return base.HasShadow; }
            set { base.HasShadow = value; }
        }

        public override bool TraceMode
        {
            get { return base.TraceMode; }
            set { base.TraceMode = value; }
        }

        public override bool ShowWhenEmpty
        {
            get { return base.ShowWhenEmpty; }
            set { base.ShowWhenEmpty = value; }
        }

        public override int hWnd
        {
            get { return base.hWnd; }
        }

        public override short FadeSound
        {
            get { return base.FadeSound; }
            set { base.FadeSound = value; }
        }

        public override VXPTooltipTheme Theme
        {
            get { return base.Theme; }
            set { base.Theme = value; }
        }

        public override VXPMouseClickResponse MouseClickResponse
        {
            get { return base.MouseClickResponse; }
            set { base.MouseClickResponse = value; }
        }

        public override int SyncWnd
        {
            get { return base.SyncWnd; }
            set { base.SyncWnd = value; }
        }

        public override VXPQuickHTML html
        {
            get { return base.html; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path does any work; Dispose(false) releases nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // ReleaseComObject decrements the runtime wrapper's reference count on the COM object.
            // Any use of this instance after that point goes to a released object, which is why
            // HTMLToolTipProxy stops forwarding calls once it has been disposed.
            if (disposing)
            {
                // Releases COM resources.  Destroy() is available, but it starts this ShinyObject singleton off
                // as dead.  It doesn't seem to be able to be revived.
                Marshal.ReleaseComObject(this);
            }
        }

        #endregion
    }
}
