using System.Windows;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Represents a dialog window.
    /// </summary>
    public interface IWindowOwner
    {
        /// <summary>
        /// Add this window modeless dialog to the owning window list.
        /// We need an owner to parent windows on other displays.
        /// </summary>
        /// <param name="window">The window.</param>
        void SetAsOwnerOfWindow(Window window);
    }
}
