/*
 * Indicator events numbered from 1, so the default value 0 matches no named member.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Indicators
{
    public enum VoiceIndicator
    {
        Cue = 1,
        MemoryChange = 2,
        Telephone = 3,
        Standby = 4,
        Shutdown = 5,
        SelfCheckPass = 6,
        SelfCheckFail = 7,
        VolumeControl = 8,
        LowBattery = 9,
        Reminder = 10
    }
}
