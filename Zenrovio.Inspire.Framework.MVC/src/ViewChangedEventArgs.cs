using System;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Represents the information involved in changing one view to another.
    /// </summary>
    public class ViewChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Represents empty event arguments.
        /// </summary>
        public static readonly ViewChangedEventArgs Empty;

        static ViewChangedEventArgs()
        {
            // Empty has both views null.
            Empty = new ViewChangedEventArgs();
        }

        /// <summary>
        /// Initializes a new ViewChangedEventArgs instance.
        /// </summary>
        private ViewChangedEventArgs()
        {

        }

        /// <summary>
        /// Initializes a new ViewChangedEventArgs instance with the specified view data.
        /// </summary>
        /// <param name="oldView">The view being navigated from.</param>
        /// <param name="newView">The view being navigated to.</param>
        public ViewChangedEventArgs(IView oldView, IView newView)
        {
            this._oldView = oldView;
            this._newView = newView;
        }

        /// <summary>
        /// Gets the view being navigated to.
        /// </summary>
        public IView NewView
        {
            get
            {
                return this._newView;
            }
        }

        /// <summary>
        /// Gets the view being navigated from.
        /// </summary>
        public IView OldView
        {
            get
            {
                return this._oldView;
            }
        }

        private IView _newView;
        private IView _oldView;

    }
}
