using Zenrovio.Hia.Audiology;
using System;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// View model to select between multiple actions under quick action.
    /// </summary>
    public interface IActionViewModel
    {
        /// <summary>
        /// Gets / sets the office system object.
        /// </summary>
        object OfficeSystemObject { get; set; }

        /// <summary>
        /// Gets / sets the create date.
        /// </summary>
        DateTime CreateDate { get; set; }

        /// <summary>
        /// Gets / sets the description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets / sets the side.
        /// </summary>
        Side Side { get; set; }

        /// <summary>
        /// Gets / sets the selectced flag.
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Gets / sets the swap fit flag.
        /// </summary>
        bool ShouldSwapFit { get; set; }
    }
}
