namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Identifies a parameter set (a <see cref="ParameterCollection"/>). A firmware definition can
    /// name further sets, which <see cref="ParamSetTypeStrings"/> numbers above the last member.
    /// </summary>
    public enum ParamSetType
    {
        None = 0,
        Nominal,
        System,
        PARAM_SET_TYPE_SYSTEM,
        ADVANCED,
        CROSS_BAND,
        HiRx,
        SmnrPowerFilter
    }
}
