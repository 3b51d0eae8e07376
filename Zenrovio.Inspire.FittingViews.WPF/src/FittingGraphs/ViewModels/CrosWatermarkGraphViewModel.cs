/*
 * Carries only the ear Side that a CROS watermark graph view is bound to.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.ViewModels
{
    public class CrosWatermarkGraphViewModel : PropertyChangedViewModel
    {
        public Side Side { get; set; }
    }
}
