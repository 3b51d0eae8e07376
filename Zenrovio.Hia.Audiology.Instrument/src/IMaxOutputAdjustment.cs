/*
 * A maximum-output channel adjustment that reports peak-clipping and OCL-plus zones and the OCL
 * and OCL-plus maximum positions. It also refreshes after OCL-plus changes.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IMaxOutputAdjustment : IChannelAdjustment
    {
        bool IsInPeakClippingZone { get; }
        bool IsInOCLPlusZone { get; }
        int MaxOCLPlusPosition{ get; }
        int MaxOCLPosition { get; }
        void RefreshForOCLPlusChange();
    }
}
