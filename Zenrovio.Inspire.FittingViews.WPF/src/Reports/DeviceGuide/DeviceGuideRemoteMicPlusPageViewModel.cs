/*
 * Supplies the view model for the Remote MicPlus device guide print page. MEF exports it as
 * non-shared, so every import gets a new instance built through the importing constructor. That
 * constructor passes the fitting context to the base page view model. It then fills
 * ImageWithLegendViewModel, the one property this class adds, with an image type, a translated
 * title and a translated legend.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using InspireStringEnums;
using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.AccessoryImageWithLegend;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// The Device Guide print page ViewModel for Remote MicPlus.
    /// </summary>
    [Export]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class DeviceGuideRemoteMicPlusPageViewModel : DeviceGuidePageViewModel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">The FittingViewModelContext.</param>
        [ImportingConstructor]
        public DeviceGuideRemoteMicPlusPageViewModel(IFittingViewModelContext context) :
            base(context)
        {
            // The title and legend strings are translated once, here, and kept as plain strings.
            // The eight legend entries reach the legend view model in the order listed. ParisMfa
            // is the image type used for this page.
            ImageWithLegendViewModel = new AccessoryImageWithLegendControlViewModel
            {
                ImageType = AccessoryImageType.ParisMfa,
                LegendItems = new List<string>
                {
                    DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideRocker),
                    DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideProgram),
                    DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideVolume),
                    DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideMemoryDial),
                    DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideDirectIn),
                    DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideMicrophone),
                    DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideReceiverDial),
                    DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideRemoteMicPlusMiddleButton)
                },
                Title = DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideRemoteMicPlus)
            };
        }

        /// <summary>
        /// Gets or sets the Paris remote image and legend view model.
        /// </summary>
        public AccessoryImageWithLegendControlViewModel ImageWithLegendViewModel { get; set; }
    }
}
