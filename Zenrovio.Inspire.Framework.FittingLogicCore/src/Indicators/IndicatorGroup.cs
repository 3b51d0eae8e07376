namespace Zenrovio.Inspire.Framework.FittingLogicCore.Indicators
{
    /// <summary>
    /// The high-level options for a given Indicator Group (eg. Power On, Reminders, etc.)
    /// </summary>
    public enum IndicatorGroup
    {
        /// <summary>
        /// Specifies all indicators.
        /// </summary>
        AllIndicators,

        /// <summary>
        /// The low battery of a device.
        /// </summary>
        LowBattery,

        /// <summary>
        /// The Power on Indicator Group.
        /// </summary>
        PowerOn,

        /// <summary>
        /// The indicates a memory change of an Indicator Group.
        /// </summary>
        MemChange,

        /// <summary>
        /// The informative memory of the of an Indicator Group.
        /// </summary>
        InformativeMemories,

        /// <summary>
        /// The telephone of an Indicator Group.
        /// </summary>
        Telephone,

        /// <summary>
        /// The informative memory telephone of an Indicator Group.
        /// </summary>
        InformativeMemoryTelephone,

        /// <summary>
        /// The stand by indicator of the Indicator Group.
        /// </summary>
        Standby,

        /// <summary>
        /// The self check pass of the Indicator Group.
        /// </summary>
        SelfCheckPass,

        /// <summary>
        /// The self check fail of the Indicator Group.
        /// </summary>
        SelfCheckFail,

        /// <summary>
        /// The Reminder of the Indicator Group.
        /// </summary>
        Reminder,

        /// <summary>
        /// The t2 wake of the Indicator Group.
        /// </summary>
        T2Wake,

        /// <summary>
        /// The special feature of the Indicator Group.
        /// </summary>
        SpecialFeature,

        /// <summary>
        /// Phone Alert is deprecated.
        /// </summary>
        PhoneAlertIndicator,

        /// <summary>
        /// A failure occurred.
        /// </summary>
        GenericFail,

        /// <summary>
        /// The tru link of the Indicator Group
        /// </summary>
        TruLinkStreamBoost,

        /// <summary>
        /// The noise control of the Indicator Group.
        /// </summary>
        NoiseControl,

        /// <summary>
        /// The volume control max of the Indicator Group.
        /// </summary>
        VCMax,

        /// <summary>
        /// The VC increase of the Indicator Group.
        /// </summary>
        VCIncrease,

        /// <summary>
        /// The VC programmed of the Indicator Group.
        /// </summary>
        VCProgrammed,

        /// <summary>
        /// The VC Decrease of the Indicator Group.
        /// </summary>
        VCDecrease,

        /// <summary>
        /// The VC minimum of the Indicator Group.
        /// </summary>
        VCMin,

        /// <summary>
        /// The VC intermediate of the Indicator Group.
        /// </summary>
        VCIntermediate,

        /// <summary>
        /// The volume control.
        /// </summary>
        VC,

        /// <summary>
        /// The Tinnitus of the Indicator Group.
        /// </summary>
        Tinnitus,

        /// <summary>
        /// The cros stream start of the Indicator Group.
        /// </summary>
        CrosStreamStart,

        /// <summary>
        /// The cros stream stop of the Indicator Group.
        /// </summary>
        CrosStreamStop,

        /// <summary>
        /// The cros volume control balance of the Indicator Group.
        /// </summary>
        CrosVCBalance,

        /// <summary>
        /// The cros balance of the Indicator Group.
        /// </summary>
        CrosBalance,

        /// <summary>
        /// The power off of the Indicator Group.
        /// </summary>
        PowerOff,

        /// <summary>
        /// The accessory stream of the Indicator Group.
        /// </summary>
        AccessoryStream,

        /// <summary>
        /// The auto fall management of the Indicator Group.
        /// </summary>
        AutoFallManagement,

        /// <summary>
        /// The manual fall management of the Indicator Group.
        /// </summary>
        ManualFallManagment,

        /// <summary>
        /// The personal assistant of the Indicator Group.
        /// </summary>
        PersonalAssistant,

        /// <summary>
        /// The tuning assistant of the Indicator Group.
        /// </summary>
        TuningAssistant
    }
}
