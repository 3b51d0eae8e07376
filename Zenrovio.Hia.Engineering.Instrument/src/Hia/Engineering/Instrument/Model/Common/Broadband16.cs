/*
 * Sixteen bands numbered 0 to 15 by position; the model calculation contract takes a member of
 * this enum as its channel argument.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Model.Common {
    public enum Broadband16 {
        _200Hz = 0,
        _500Hz = 1,
        _1Khz = 2,
        _1_5KHz = 3,
        _2KHz = 4,
        _2_5KHz = 5,
        _3KHz = 6,
        _3_5KHz = 7,
        _4KHz = 8,
        _4_5KHz = 9,
        _5KHz = 10,
        _5_5KHz = 11,
        _6KHz = 12,
        _6_6KHz = 13,
        _7KHz = 14,
        _7_5_KHz = 15
    }
}
