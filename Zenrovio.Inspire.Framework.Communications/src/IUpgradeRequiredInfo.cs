using System;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Interface to encapsulate upgrade required information
    /// </summary>
    public interface IUpgradeRequiredInfo
    {
        /// <summary>
        /// Gets or sets the side that requires upgrade.
        /// </summary>
        Side UpgradeRequiredSide { get; set; }

        /// <summary>
        /// Gets or sets whether or not an upgrade is available for the device.
        /// </summary>
        Boolean IsUpgradeAvailable { get; set; }
    }
}
