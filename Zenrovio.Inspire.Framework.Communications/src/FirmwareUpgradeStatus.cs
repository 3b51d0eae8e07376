namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// States of firmware upgrade.
    /// </summary>
    public enum FirmwareUpgradeStatus
    {
        /// <summary>
        /// The values are not numbered explicitly, so they are 0 to 3 in declaration order.
        /// Reordering them changes their integer values.
        /// </summary>
        NoUpgradeAvailable,
        UpgradeAvailable,
        UpgradeRequired,
        UpgradeBroken
    }
}
