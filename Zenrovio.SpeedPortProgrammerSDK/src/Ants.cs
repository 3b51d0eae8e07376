namespace Zenrovio.SpeedPortProgrammerSDK
{
    internal enum ByteSizes : int
    {
        NumberOfBitsInAByte = 8,
        NumberOfBitsInAWord = 16
    };

    /// <summary>
    /// INVALID is 0xFF, 255, the largest value that fits in one byte.
    /// </summary>
    internal enum CommandIDs : int
    {
        // Command is not supported or is unable to be decoded.
        INVALID = 0xFF
    };

    /// <summary>
    /// Members take implicit values in declaration order, from USB_CMD_SUCCESS = 0 to
    /// USB_CMD_INVALID_COMMAND = 5, so inserting or reordering members changes every later code.
    /// </summary>
    internal enum CommandResult : int
    {
        USB_CMD_SUCCESS,			//! Command successfully executed.
        USB_CMD_UNCLASSIFIED_FAILURE,	//! Could not execute command or command not supported.
        USB_CMD_NOT_LOGGED_IN,		//! Must be logged in to execute command.
        USB_CMD_ALREADY_LOGGED_IN,		//! Cannot log in until logging out.
        USB_CMD_INVALID_PARAMETER,		//! Parameter out of range.
        USB_CMD_INVALID_COMMAND,		//! Command is not supported or indecipherable.
    };

}
