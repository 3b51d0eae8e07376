namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// This enumerator contains the themes available for indicator graphs
    /// </summary>
    public enum IndicatorGraphTheme
    {
        /// <summary>
        /// Low battery theme.
        /// </summary>
        LowBattery,

        /// <summary>
        /// Memory Change theme.
        /// </summary>
        MemoryChange,

        /// <summary>
        /// Reminder theme.
        /// </summary>
        Reminder,

        /// <summary>
        /// Self Check Fail theme.
        /// </summary>
        SelfCheckFail,

        /// <summary>
        /// Self Check Pass theme.
        /// </summary>
        SelfCheckPass,

        /// <summary>
        /// Indicator Shutdown theme.
        /// </summary>
        Shutdown,

        /// <summary>
        /// Standby theme.
        /// </summary>
        Standby,

        /// <summary>
        /// Telephone / streamer theme.
        /// </summary>
        Telephone,

        /// <summary>
        /// Volume control theme.
        /// </summary>
        VolumeControl,
        // Names that Zenrovio.Inspire.Main uses.
        IndicatorGraphBatteryLevelFailTheme,
        IndicatorGraphBatteryLevelPassTheme,
        IndicatorGraphLowBatteryTheme,
        IndicatorGraphMemoryChangeTheme,
        IndicatorGraphReminderTheme,
        IndicatorGraphShutDownTheme,
        IndicatorGraphStandByTheme,
        IndicatorGraphTelephoneTheme,
        IndicatorGraphVolumeControlTheme,
    }
}
