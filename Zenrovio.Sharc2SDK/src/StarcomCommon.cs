namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Used as bit counts, for example when shifting the high byte of a 16-bit word by 8.
    /// </summary>
    internal enum ByteSizes
    {
        NumberOfBitsInAByte = 8,
        NumberOfBitsInAWord = 16
    }

    internal enum CommandIDs
    {
        /// <summary>
        /// The all-ones ushort value. Command codes such as 267 are ushort, so this cannot collide
        /// with any real command code below it.
        /// </summary>
        INVALID = 0xFFFF,
    }

    //result codes that can be returned with a starcom command response
    internal enum CommandResult
    {
        /// <summary>
        /// The values after this one are implicit and count up from 0 in declaration order. For
        /// example, USB_CMD_UNSUPPORTED_RF_PROFILE is 20. Inserting or reordering members would
        /// change the codes read from device responses.
        /// </summary>
        USB_CMD_SUCCESS = 0, //!< No errors
        USB_CMD_FAILURE, //!< General failure code
        USB_CMD_NOT_LOGGED_IN, //!< Application is not logged in, must log in to perform functionX
        USB_CMD_PARAMETER_OUT_OF_RANGE, //!< Command has parameter that is out of range
        USB_CMD_NOT_SUPPORTED, //!< Command is not supported by this specific node type
        USB_CMD_CONFIG_ERROR, //!< Configuration data is missing
        USB_CMD_STATE_ERROR, //!< Unexpected state, cannot perform reset while waiting for login
        USB_CMD_LIMIT_EXCEEDED, //!< Received too many commands over time
        USB_CMD_IMPROPER_CMD, //!< Command is not available right now
        USB_CMD_IMPROPER_FORMAT, //!< Command is badly formed
        USB_CMD_UNEXPECTED, //!< Error code that should not appear
        USB_CMD_RADIO_TUNE_FAIL, //!< Failed to tune properly
        USB_CMD_NVM_ERROR, //!< Error accessing Flash memory
        USB_CMD_XACT_XMIT_FAIL, //!< No CTS to begin transaction
        USB_CMD_XACT_RECV_FAIL, //!< No FTS received after a Transaction
        USB_CMD_LOST_CONTACT, //!< Not behaving well while communicating with DC
        USB_CMD_RESYNCD, //!< A SURF path has recovered
        USB_CMD_NO_RF_PROFILE, //!< An action is attempted without an RF profile set
        USB_CMD_MISSING_CRITICAL_DATA, //!< Missing critical data that is required for this profile
        USB_CMD_MISSING_CALIBRATION_DATA, //!< Missing the calibration data for this profile
        USB_CMD_UNSUPPORTED_RF_PROFILE //!< Specified RF profile is not supported by current hardware
    }
}
