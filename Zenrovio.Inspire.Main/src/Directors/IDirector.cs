using Zenrovio.Inspire.Framework.MVC;
using System;

namespace Zenrovio.Inspire.Main.Directors
{
    /// <summary>
    /// Interface representing default ways to store and shutdown a director object.
    /// </summary>
    public interface IDirector : IDisposable
    {
        /// <summary>
        /// Shows the specified view.
        /// </summary>
        /// <param name="oldView">What view we are comming from.</param>
        void Show(IView oldView);

        /// <summary>
        /// Hides the specified view.
        /// </summary>
        /// <param name="newView">What view we are going to.</param>
        void Hide(IView newView);
    }
}
