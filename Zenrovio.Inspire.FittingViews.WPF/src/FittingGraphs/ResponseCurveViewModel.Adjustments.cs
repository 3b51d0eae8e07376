using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    public partial class ResponseCurveViewModel
    {
        /// <summary>
        /// The adjustments behind the given handles of a curve on the current memory, as the curves' drag
        /// and selection code asks for them: a handle is a band of the memory (the curves' adjustable
        /// frequencies are the bands' display frequencies). The average curve moves the band's own
        /// adjustment; the soft, loud and maximum-output curves move the GSoft, GLoud and MaxOutput
        /// adjustments of the channels whose model centre frequency lies in the band.
        /// </summary>
        private IEnumerable<IAdjustment> GetAdjustmentsOnCurrentMemory(CurveInputLevel cil, FittingInstrument fi, List<int> indices)
        {
            IMemory memory = fi?.CurrentMemory;
            if (memory == null || indices == null)
            {
                yield break;
            }

            string channelAdjustmentName = cil == CurveInputLevel.Soft ? "GSoft"
                : cil == CurveInputLevel.Loud ? "GLoud"
                : cil == CurveInputLevel.MaxOutput ? "MaxOutput"
                : null;

            foreach (int index in indices)
            {
                if (index < 0 || index >= memory.Bands.Count)
                {
                    continue;
                }

                Band band = memory.Bands[index];
                if (cil == CurveInputLevel.Medium)
                {
                    if (band.Adjustment != null)
                    {
                        yield return band.Adjustment;
                    }
                    continue;
                }

                if (channelAdjustmentName == null)
                {
                    continue;
                }

                foreach (IChannel channel in memory.Channels)
                {
                    if (channel.ModelCenterFrequency >= band.LowFrequency && channel.ModelCenterFrequency <= band.HighFrequency &&
                        channel.Adjustments.ContainsKey(channelAdjustmentName) && channel.Adjustments[channelAdjustmentName] is IAdjustment adjustment)
                    {
                        yield return adjustment;
                    }
                }
            }
        }

        private List<IMinMaxMeasurableAdjustment> GetMinMaxAdjustmentOnCurrentMemory(CurveInputLevel cil, List<int> indices)
        {
            return GetAdjustmentsOnCurrentMemory(cil, FittingInstrument, indices).Cast<IMinMaxMeasurableAdjustment>().ToList();
        }

        private List<IUpDownAdjustment> GetUpDownAdjustmentsOnCurrentMemory(CurveInputLevel cil, FittingInstrument fi, List<int> indices)
        {
            return GetAdjustmentsOnCurrentMemory(cil, fi, indices).Cast<IUpDownAdjustment>().ToList();
        }
    }
}
