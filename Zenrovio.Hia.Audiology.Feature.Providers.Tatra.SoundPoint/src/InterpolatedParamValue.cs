using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    /// <summary>
    /// A moderately cheesy class for holding a
    /// parameter identifier / channel index / value triple
    /// </summary>
    internal class InterpolatedParamValue
    {
        /// <summary>
        /// Bundles one interpolation result with its parameter and channel so it can be applied
        /// later.
        /// </summary>
        public InterpolatedParamValue(ParamIdentifier paramId, int channelIndex, double value)
        {
            ParamID = paramId;
            Value = value;
            ChannelIndex = channelIndex;
        }

        public ParamIdentifier ParamID { get; private set; }
        /// <summary>
        /// Value and ChannelIndex stay mutable after construction; ParamID does not.
        /// </summary>
        public double Value { get; set; }
        public int ChannelIndex { get; set; }
    }
}
