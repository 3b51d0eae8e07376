namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Bit index within <see cref="ParamIdentifier.PARAM_ID_UserOptions"/>.
    /// </summary>
    public enum ParamIdentifierUserOptions
    {
        IOS_USER_OPTIONS_IncludeCustomParams = 0
    }

    /// <summary>
    /// Bit index within <see cref="ParamIdentifier.PARAM_ID_USER_Memory_DisplayFlags"/>.
    /// </summary>
    public enum ParamIdentifierUserMemoryDisplayFlag
    {
        iOS_IncludeCustomMemory = 0
    }
}
