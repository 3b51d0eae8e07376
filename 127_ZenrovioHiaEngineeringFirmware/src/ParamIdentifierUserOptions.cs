namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Bit index within <see cref="ParamIdentifier.PARAM_ID_UserOptions"/>.
    /// </summary>
    public enum ParamIdentifierUserOptions
    {
        // no file gives the number of this bit
        IOS_USER_OPTIONS_IncludeCustomParams = 0
    }

    /// <summary>
    /// Bit index within <see cref="ParamIdentifier.PARAM_ID_USER_Memory_DisplayFlags"/>.
    /// </summary>
    public enum ParamIdentifierUserMemoryDisplayFlag
    {
        // no file gives the number of this bit
        iOS_IncludeCustomMemory = 0
    }
}
