/*
 * Gives the four-channel spectrum type a channel range of 0 to 3, while the eight-channel type
 * adds nothing to the base.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class D4EconomyHIAThresholdSpectrumType : HIAThresholdSpectrumType
    {
        public override int[] ChannelRange
        {
            get
            {
                return new[] { 0, 1, 2, 3 };
            }
        }
    }

    public class D8EconomyHIAThresholdSpectrumType : HIAThresholdSpectrumType
    {
    }
}
