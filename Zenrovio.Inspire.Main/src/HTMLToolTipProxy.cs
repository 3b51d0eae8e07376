/*
 * Wraps one HTMLToolTip created with the proxy and forwards Show and Hide to it until Dispose
 * runs. After that, both calls are silently ignored.
 */
using System;
using VXPLibrary;

namespace Zenrovio.Inspire.Main
{
    public class HTMLToolTipProxy : IDisposable
    {
        private HTMLToolTip toolTip = new HTMLToolTip();
        
        private bool isDisposed;

        #region IDisposable Members

        public void Dispose()
        {
            toolTip.Dispose();
            // The flag is set after the tooltip is released. Show and Hide check this flag before
            // touching the tooltip.
            isDisposed = true;
        }

        #endregion

        internal void Show(string text)
        {
            if (!isDisposed)
            {
                toolTip.Show(text);
            }
        }

        internal void Hide(bool noFadingEffect)
        {
            if (!isDisposed)
            {
                toolTip.Hide(noFadingEffect);
            }
        }
    }
}
