using System;
using CefSharp;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    /// <summary>
    /// The embedded browser's life-span handler of the web views (tutorial, survey, Ready Set Hear): a page
    /// that would open in a new window runs the view's action instead (which loads it in the view's own
    /// browser).
    /// </summary>
    public class LifeSpanHandler : ILifeSpanHandler
    {
        private readonly Action _openInPlace;

        public LifeSpanHandler(Action openInPlace)
        {
            _openInPlace = openInPlace;
        }

        /// <summary>
        /// Called by the browser before it opens a new window: the window is not opened, the action runs.
        /// </summary>
        public bool OnBeforePopup()
        {
            _openInPlace?.Invoke();
            return true;
        }
    }
}
