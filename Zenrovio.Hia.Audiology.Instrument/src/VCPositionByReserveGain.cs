/*
 * Volume control positions tied to reserve gain, with -1 marking an invalid position.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Invalid is -1, so MaxReserverGain takes 0 and ZeroReserveGain takes 4; FourDB = 5 then
    /// continues the run up to 17.
    /// </summary>
    public enum VCPositionByReserveGain { Invalid = -1, MaxReserverGain, HighReserveGain, NormalReserverGain, LowReserveGain, ZeroReserveGain,
 // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
 FourDB = 5,
 SixDB = 6,
 ThreeDB = 7,
 TopPosition = 8,
 TwoDB = 9,
 VCAtMaximumMPO = 10,
 VCAtMaximumReserveGain = 11,
 VCAtMinimumCR = 12,
 VCAtMinimumGain = 13,
 VCAtTargetGains = 14,
 Zero = 15,
 _180dB = 16,
 _90dB = 17 };
}
