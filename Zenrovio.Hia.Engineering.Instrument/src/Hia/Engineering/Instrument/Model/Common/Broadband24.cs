/*
 * Twenty-four band indexes valued 0 to 23, named from 200 Hz to 9400 Hz; the top seven names, from
 * 5600 Hz upward, match the top of Broadband16To10KHz.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Model.Common {
    public enum Broadband24 {
        _200Hz = 0,
        _500Hz = 1,
        _800Hz = 2,
        _1100Hz = 3,
        _1400Hz = 4,
        _1700Hz = 5,
        _2000Hz = 6,
        _2300Hz = 7,
        _2700Hz = 8,
        _3000Hz = 9,
        _3300Hz = 10,
        _3600Hz = 11,
        _3900Hz = 12,
        _4200Hz = 13,
        _4500Hz = 14,
        _4800Hz = 15,
        _5200Hz = 16,
        _5600Hz = 17,
        _6300Hz = 18,
        _6900Hz = 19,
        _7500Hz = 20,
        _8100Hz = 21,
        _8800Hz = 22,
        _9400Hz = 23
    }
}
