/*
 * Gives the designer a filled-in accessory view model: setting ImageType to RemoteMic runs the
 * base setter, which also fills UriSource, while the title and legend list are sample text only.
 */
using System.Collections.Generic;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.AccessoryImageWithLegend
{
    public class AccessoryImageWithLegendControlViewModelDesignerInstance : AccessoryImageWithLegendControlViewModel
    {
        public AccessoryImageWithLegendControlViewModelDesignerInstance()
        {
            ImageType = AccessoryImageType.RemoteMic;
            LegendItems = new List<string> {
                "ON/OFF Slider",
                "Microphones",
                "Puppies",
                "Unicorns",
                "Leprechauns",
                "Evil Leprechauns"
            };
            Title = "SurfLink Remote Microphone";
        }
    }
}
