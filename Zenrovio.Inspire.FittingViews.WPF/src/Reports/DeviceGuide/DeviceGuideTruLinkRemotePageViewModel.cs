/*
 * Reuses the SurfLink remote page view model unchanged for TruLink. The only difference is that
 * the image legend's title is replaced after the base constructor has built it.
 */
using System.ComponentModel.Composition;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    [Export(typeof(DeviceGuideTruLinkRemotePageViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceGuideTruLinkRemotePageViewModel : DeviceGuideSurfLinkRemotePageViewModel
    {
        [ImportingConstructor]
        public DeviceGuideTruLinkRemotePageViewModel(IFittingViewModelContext context)
            : base(context)
        {
            // This runs after the base constructor, so it overwrites the title that was set there.
            ImageWithLegendViewModel.Title = DeviceGuideTranslator.GetString((InspireStringKeys)1643930);
        }
    }
}
