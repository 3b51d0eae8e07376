namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2
{
    /// <summary>
    /// These 1-byte values are sent as the first byte of SSI buffer to control DSP SSI operations.
    ///     
    /// <br /><br /><u>Send these <b>SSI</b> commands with the following <b>PecsFirmwareCommand</b>(s):</u>
    /// <ul><li><b>AbortSelfDiagnostics</b> - Abort</li>
    /// </ul>
    /// 
    /// </summary>
    public enum CustomSSICommands
    {
        /// <summary>
        /// The first byte of a CRC control block carries one of these values. The write path uses
        /// 0x52 and the read path 0x51.
        /// </summary>
        SSI_EnableAutoExecute           = 0x50,   
        SSI_DisableAutoExecute          = 0x51,
        SSI_AbortFBCInitialization      = 0x52,         
        SSI_StopCustomToneSequence      = 0x53,
        SSI_ReadSetupWithCRC            = 0x71,
        SSI_WriteWithCRC                = 0x72,
    }   
}
