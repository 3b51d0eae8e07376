using System.Windows;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Features
{
    /// <summary>
    /// Placement details of a popup attached to a feature button
    /// </summary>
    internal class PopupLocation
    {
        #region Public Properties

        /// <summary>
        /// The feature button this popup is placed against.
        /// </summary>
        public GraphicButton AssociatedButton { get; set; }

        public Size Size { get; set; }

        /// <summary>
        /// Sideways shift of the popup from its button.
        /// </summary>
        public double HorizontalOffset { get; set; }

        #endregion
    }
}
