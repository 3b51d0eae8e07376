using Zenrovio.Shared.Controls.WPF;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Threading;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Represents a top level Windows window in Inspire. Can be Windows Forms or WPF.
    /// </summary>
    public interface ITopLevelWindow : IDialogOwner, IWin32Window, ITopMostDialogOwner, IPopupWindowOwner, IWindowOwner
    {
        /// <summary>
        /// Gets the handle.
        /// </summary>
        new IntPtr Handle { get; }

        /// <summary>
        /// Gets the dispatcher.
        /// </summary>
        Dispatcher Dispatcher { get; }

        /// <summary>
        /// Shuts down.
        /// </summary>
        void ShutDown();

        /// <summary>
        /// Focus on top most window.
        /// </summary>
        void FocusOnTopMostWindow();

        /// <summary>
        /// Activates the top window.
        /// </summary>
        void ActivateTopWindow();
        /// <summary>
        /// Sets as parent of visual.
        /// </summary>
        /// <param name="topLevelView">The top level view.</param>
        void SetAsParentOfVisual(Visual topLevelView);

        /// <summary>
        /// Gets a value indicating whether this instance is top level window.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is top level window; otherwise, <c>false</c>.
        /// </value>
        bool IsTopLevelWindow { get; }

        /// <summary>
        /// Gets the WPF window.
        /// </summary>
        /// <value>
        /// The window.
        /// </value>
        Window Window { get; }
    }
}
