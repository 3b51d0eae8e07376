/*
 * Sixteen band indexes valued 0 to 15, whose names run from 200 Hz up to 9400 Hz rather than
 * stopping near 7.5 kHz as Broadband16 does.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Model.Common {
    public enum Broadband16To10KHz {
        _200Hz = 0,
        _600Hz = 1,
        _1300hz = 2,
        _1900Hz = 3,
        _2500Hz = 4,
        _3100Hz = 5,
        _3800Hz = 6,
        _4400Hz = 7,
        _5000Hz = 8,
        _5600Hz = 9,
        _6300Hz = 10,
        _6900Hz = 11,
        _7500Hz = 12,
        _8100Hz = 13,
        _8800Hz = 14,
        _9400Hz = 15
    }
}
