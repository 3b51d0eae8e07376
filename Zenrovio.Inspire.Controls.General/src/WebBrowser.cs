using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using mshtml;

namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
    /// A derivation of the System.Windows.Forms.WebBrowser control.
    /// </summary>
    /// <remarks>
    /// This object exists principally to fix the Tools/Internet Options/Advancer/Printing/Enable Background Colors and Images option. 
    /// For some unknown reason, the .NET document is created and remains empty until a page is actually loaded. 
    /// This leads the Body objects in IE not to exist in some scenarios, such as when the Export Pane first appears, which 
    /// ultimately leads to a NullReferenceException when trying to access Body objects.
    /// </remarks>
    public class WebBrowser : System.Windows.Forms.WebBrowser
    {
        /// <summary>
        /// Set while a navigation to a blank page is pending, so repeated setters trigger only one
        /// Navigate.
        /// </summary>
        private bool _initializationInProgress = false;
        /// <summary>
        /// Pending values wait for DocumentCompleted; an empty string or Color.Empty means that
        /// nothing is pending.
        /// </summary>
        private string _pendingHTML = string.Empty;
        private string _pendingHTMLBodyFontFamily = string.Empty;
        private Color _pendingBackColor = Color.Empty;
        private string _pendingHTMLBodyFontSize = string.Empty;


        #region ConstructionStuff
        public WebBrowser()
        {
            // Navigates to a blank page at once, so that a body exists before the first content or
            // style is set.
            DoInitialization("about:blank");
        }

        #endregion ConstructionStuff

        /// <summary>
        /// Gets/sets that HTML content for the browser.
        /// </summary>
        public string HTML
        {
            get
            {
                // Throws if the document or body does not exist yet.
                return this.Document.Body.InnerHtml;
            }
            set
            {
                // Until a body exists, the value is stored and applied after the blank page
                // finishes loading.
                if (this.Document == null || this.Document.Body == null)
                {
                    _pendingHTML = value;
                    DoInitialization("about:blank");
                    return;
                }
                RefreshInnerHTML(value);
            }
        }

        #region other privates
        /// <summary>
        /// Performs the initialization to get IE off of its feet.
        /// </summary>
        private void DoInitialization(string url)
        {
            if (_initializationInProgress)
            {
                return;
            }

            _initializationInProgress = true;
            // When a body already exists, the flag stays set, because the handler that clears it
            // is never attached.
            if (this.Document == null || this.Document.Body == null)
            {
                this.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(SpecialWebBrowser_DocumentCompleted);
                this.Navigate(url);
            }
        }

        /// <summary>
        /// Handles disabling the document completed event and actually setting the HTML value, 
        /// if specified.
        /// </summary>
        private void SpecialWebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Unhooked first, so later navigations do not reapply stale pending values.
            this.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(SpecialWebBrowser_DocumentCompleted);
            try
            {
                // Content is applied before the styles.
                if (_pendingHTML != string.Empty)
                {
                    RefreshInnerHTML(_pendingHTML);
                    _pendingHTML = string.Empty;
                }

                if (_pendingBackColor != Color.Empty)
                {
                    RefreshInternalBackColor(_pendingBackColor);
                    _pendingBackColor = Color.Empty;
                }

                if (_pendingHTMLBodyFontFamily != string.Empty)
                {
                    RefreshHTMLBodyFontFamily(_pendingHTMLBodyFontFamily);
                    _pendingHTMLBodyFontFamily = string.Empty;
                }

                if (_pendingHTMLBodyFontSize != string.Empty)
                {
                    RefreshHTMLBodyFontSize(_pendingHTMLBodyFontSize);
                    _pendingHTMLBodyFontSize = string.Empty;
                }
            }
            finally
            {
                // In finally, so a failure while applying pending values does not block later
                // initialization.
                _initializationInProgress = false;
                this.ScrollBarsEnabled = true;
            }
        }

        public new Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                // Only the HTML body is coloured; base.BackColor is left unchanged, so the getter
                // returns the control's own colour.
                if (this.Document != null && this.Document.Body != null)
                {
                    RefreshInternalBackColor(value);
                    return;
                }
                _pendingBackColor = value;
                DoInitialization("about:blank");
            }
        }

        /// <summary>
        /// HTML font family to use.
        /// </summary>
        public string HTMLBodyFontFamily
        {
            set
            {
                if (this.Document != null && this.Document.Body != null)
                {
                    RefreshHTMLBodyFontFamily(value);
                    return;
                }
                _pendingHTMLBodyFontFamily = value;
                DoInitialization("about:blank");                
            }
        }

        /// <summary>
        /// Size of font to use.
        /// </summary>
        public string HTMLBodyFontSize
        {
            set
            {
                if( this.Document != null && this.Document.Body != null)
                {
                    RefreshHTMLBodyFontSize(value);
                    return;
                }
                _pendingHTMLBodyFontSize = value;
                DoInitialization("about:blank");                
            }
        }

        /// <summary>
        /// Refreshes the background color.
        /// </summary>
        /// <remarks>
        /// Unfortunately, this workaround can't quite do transparent backgrounds. If the code backs at that 
        /// depth, it just renders as white.
        /// </remarks>
        private void RefreshInternalBackColor(Color backColor)
        {
            // The element and its style are COM objects and are released right away in finally.
            IHTMLElement bodyElement = (IHTMLElement)this.Document.Body.DomElement;
            IHTMLStyle bodyStyle = bodyElement.style;
            try
            {
                // Transparent is written as the CSS keyword, because ColorTranslator.ToHtml would
                // give a named or hex colour.
                if (backColor == Color.Transparent)
                {
                    bodyStyle.backgroundColor = "transparent";
                    return;
                }
                bodyStyle.backgroundColor = System.Drawing.ColorTranslator.ToHtml(backColor);
            }
            finally
            {
                Marshal.ReleaseComObject(bodyElement);
                Marshal.ReleaseComObject(bodyStyle);
            }
        }

        private void RefreshInnerHTML(string innerHTML)
        {
            this.Document.Body.InnerHtml = innerHTML;
        }

        private void RefreshHTMLBodyFontFamily(string htmlFontFamily)
        {
            IHTMLElement bodyElement = (IHTMLElement)this.Document.Body.DomElement;
            IHTMLStyle bodyStyle = bodyElement.style;
            try
            {
                bodyStyle.fontFamily = htmlFontFamily;
            }
            finally
            {
                Marshal.ReleaseComObject(bodyElement);
                Marshal.ReleaseComObject(bodyStyle);
            }
        }

        private void RefreshHTMLBodyFontSize(string htmlFontSize)
        {
            IHTMLElement bodyElement = (IHTMLElement)this.Document.Body.DomElement;
            IHTMLStyle bodyStyle = bodyElement.style;
            try
            {
                bodyStyle.fontSize = htmlFontSize;
            }
            finally
            {
                Marshal.ReleaseComObject(bodyElement);
                Marshal.ReleaseComObject(bodyStyle);
            }
        }

        #endregion other privates
    }
}
