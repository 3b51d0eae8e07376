using System.Collections.Generic;
using System.Drawing;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.ProductSelection.Recommend;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
    /// <summary>
    /// Interface for record objects with optional sub items.
    /// </summary>
    public interface IGroupItem
    {
        /// <summary>
        /// ID.
        /// </summary>
        int ID { get; }

        /// <summary>
        /// Text to show for this groupItem.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Image to use for this group item.
        /// </summary>
        Image Image { get; set; }

        /// <summary>
        /// SubItems.
        /// </summary>
        List<IGroupItem> SubItems { get; }

        /// <summary>
        /// Is this item selectable.
        /// </summary>
        bool IsSelectable { get; }

        /// <summary>
        /// Is this item selected.
        /// </summary>
        bool IsSelected { get; set; }
    }
}
