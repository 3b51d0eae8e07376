/*
 * Supplies the TV streamer page with one image-with-legend view model holding the streamer image
 * type, three translated feature lines and a translated title. Everything is resolved once in the
 * constructor, so the static translator must already be set when the page is created, and later
 * translator changes do not reach this page.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    using InspireStringEnums;
    using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.AccessoryImageWithLegend;
    using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.Translation;
    using Zenrovio.Inspire.Framework.FittingLogicCore;

    /// <summary>
    /// Provides functionality for the TV streamer page of the device guide
    /// </summary>
    /// <seealso cref="Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.DeviceGuidePageViewModel" />
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceGuideParisTvStreamerPageViewModel : DeviceGuidePageViewModel
    {
        [ImportingConstructor]
        public DeviceGuideParisTvStreamerPageViewModel(IFittingViewModelContext context) : base(context)
        {
            // Assigned in the constructor before any view binds. The auto-property raises no
            // change notification itself, so replacing it later would not notify bound views.
            this.ImageWithLegendViewModel = new AccessoryImageWithLegendControlViewModel
            {
                ImageType = AccessoryImageType.ParisTvs,
                LegendItems = new List<string>
                {
                    DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.ParisTvStreamerFeatures1),
                    DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.ParisTvStreamerFeatures2),
                    DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.ParisTvStreamerFeatures3)
                },
                Title = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.ParisTvStreamer)
            };
        }

        /// <summary>
        /// Gets or sets the image with legend view model.
        /// </summary>
        public AccessoryImageWithLegendControlViewModel ImageWithLegendViewModel { get; set; }
    }
}
