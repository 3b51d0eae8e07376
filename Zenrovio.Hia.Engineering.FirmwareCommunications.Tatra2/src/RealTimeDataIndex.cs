namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2
{
    /// <summary>
    /// Start index of each field in the 138-entry real-time data array (RealTimeArrayLength):
    /// 16 output levels, the broadband input, 16 expansion flags, the directional and adaptation
    /// states, 16 adaptation gains, 16 final gains, 16 fast log means, 12 feedback detector
    /// flags, 12 false-alarm flags, 12 whoop management gains, 16 signal-to-noise ratios and
    /// 3 voice activity results. The same layout as FlorenceRealTimeData.PackResult.
    /// </summary>
    public enum RealTimeDataIndex
    {
        Output = 0,
        BroadbandInput = 16,
        EnvAdapt = 17,
        SDD_State = 33,
        EAD_Status = 34,
        EnvAdaptGain = 35,
        MECO_Final = 51,
        Fast_Log_Mean = 67,
        FBC_Status = 83,
        FBC_FA_Status = 95,
        FBC_WhoopManagement = 107,
        SNR = 119,
        VoiceActivityDetector = 135,
    }
}
