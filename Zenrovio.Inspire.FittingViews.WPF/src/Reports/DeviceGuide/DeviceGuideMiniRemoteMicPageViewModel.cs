namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.AccessoryImageWithLegend;

    /// <summary>
    /// View model class for the Mini Remote Mic page of the Device Guide.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceGuideMiniRemoteMicPageViewModel : DeviceGuidePageViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGuideMiniRemoteMicPageViewModel"/> class.
        /// </summary>
        /// <param name="context">Fitting view model context object.</param>
        [ImportingConstructor]
        public DeviceGuideMiniRemoteMicPageViewModel(IFittingViewModelContext context) : base(context)
        {
            // This page has no memory table and no SetActive override, so only the picture and
            // legend are prepared, once, at construction. Legend order must match the labels in
            // the picture.
            ImageWithLegendViewModel = new AccessoryImageWithLegendControlViewModel
            {
                ImageType = AccessoryImageType.MiniRemoteMic,
                LegendItems = new List<string>
                {
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextMiniRemoteMicSimpleDisplay),
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextMiniRemoteMicBatteryChargingCradle),
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextMaxC),
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextSlClipMicrophoneHolder)
                },
                Title = DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageTitleMiniRemoteMic)
            };
        }

        /// <summary>
        /// Gets or sets the view model for the Mini-Remote-Mic image with legend control.
        /// </summary>
        public AccessoryImageWithLegendControlViewModel ImageWithLegendViewModel { get; set; }
    }
}
