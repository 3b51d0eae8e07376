namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Defines all of the different sections available on the device guide device pages
    /// </summary>
    public enum LevelSectionType
    {
        /// <summary>
        /// Defines volume
        /// </summary>
        Volume,

        /// <summary>
        /// Defines the tinnitus setting
        /// </summary>
        Tinnitus,

        /// <summary>
        /// Defines the balance setting
        /// </summary>
        Balance,

        /// <summary>
        /// Defines the mute setting
        /// </summary>
        Mute,

        /// <summary>
        /// Defines the power off setting
        /// </summary>
        PowerOff,

        /// <summary>
        /// Defines the accessory stream setting
        /// </summary>
        AccessoryStream,

        /// <summary>
        /// Defines the accessory volume setting
        /// </summary>
        AccessoryVolume,

        /// <summary>
        /// Personal Assistant is enabled.
        /// </summary>
        PersonalVoiceAssistant,
       
        /// <summary>
        /// Hearing aid tuning assist is enabled
        /// </summary>
        TuningAssistant
    }
}
