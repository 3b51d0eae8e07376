/*
 * Holds two settable byte calibration values; the parameterless constructor leaves both zero, and
 * the other takes the offset first, then the value.
 */
using System;

namespace Zenrovio.Sharc2SDK
{
    public class GenericCalibrationBlock
    {
        public GenericCalibrationBlock() { }

        public GenericCalibrationBlock(Byte lqatocommsurfrssioffset, Byte commsurfrssivalue)
        {
            LQAtoCommSURFRSSIOffset = lqatocommsurfrssioffset;
            CommSURFRSSIValue = commsurfrssivalue;
        }

        public byte LQAtoCommSURFRSSIOffset { get; set; }

        public byte CommSURFRSSIValue { get; set; }
    }
}
