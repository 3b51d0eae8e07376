namespace Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate
{
    /// <summary>
    /// Text styles for the upgrade screens; this FontStyle is not the WPF type of the same name.
    /// </summary>
    public enum FontStyle
    {
        Normal,
        Bold,
        Gray,
        BigBold,
        BigBoldItalic
    }

    /// <summary>
    /// The status of an upgrade code
    /// </summary>
    public enum UpgradeInvalidState
    {
        /// <summary>
        /// Invalid upgrade code
        /// </summary>
        InvalidCode,

        /// <summary>
        /// Code does not match the selected upgrade
        /// </summary>
        AccountDoesNotMatch,

        /// <summary>
        /// Valid upgrade
        /// </summary>
        None
    }

    /// <summary>
    /// The progress state of an upgrade
    /// </summary>
    public enum UpgradeState
    {
        /// <summary>
        /// Upgrade available and waiting to be upgraded
        /// </summary>
        UpgradeAvailable,

        /// <summary>
        /// Upgrade not available (not activated on the site)
        /// </summary>
        UpgradeNotAvailable,

        /// <summary>
        /// Upgrade is currently being performed
        /// </summary>
        UpgradeInProgress,

        /// <summary>
        /// Upgrade is complete
        /// </summary>
        UpgradeComplete,

        /// <summary>
        /// No instruments are connected
        /// </summary>
        Disconnected,

        /// <summary>
        /// Instrument detected but unknown
        /// </summary>
        NoAid,

        /// <summary>
        /// Upgrade not selected for upgrade
        /// </summary>
        UpgradeNotSelected,
    }

    /// <summary>
    /// What kind of upgrade is being done.
    /// </summary>
    public enum UpgradeType
    {
        FirmwareUpgrade,
        FirmwareProductUpgrade,
        ProductUpgrade,
        TierUpgrade
    }
}
