/*
 * Encodes left and right pairing states with explicit values 0 to 6, including two monaural cases.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public enum E2EPairingInfo
    {
        NeitherPaired = 0,
        LeftPairedRightNotPaired = 1,
        LeftNotPairedRightPaired = 2,
        LeftAndRightPairedTogether = 3,
        LeftAndRightPairedNotTogether = 4,
        MonaurallyPaired = 5,
        MonaurallyNotPaired = 6
    }
}
