/*
 * Names real-time display options for thresholds, soft, average and loud targets and max output,
 * plus a provider listing their info.
 */
using System.Collections.Generic;
namespace Zenrovio.Inspire.FittingViews.WPF.RealTime
{
    public enum DisplayOption
    {
        AudiometricThresholds,
        SoftTarget,
        AverageTarget,
        LoudTarget,
        MaxOutput
    }

    public interface IDisplayOptionsInfoProvider
    {
        IEnumerable<DisplayOptionInfo> DisplayOptions { get; }
    }
}
