/*
 * Builds the view model for the mobile page of a device guide. The constructor reads the
 * favourite-button setting once from the instrument on the current side. It then builds two
 * image-with-legend models from translated strings: one for the main screen and one for the answer
 * screen. The favourite-button description is made later, on each read, from that stored setting,
 * so it never reflects changes made to the instrument after construction.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.AccessoryImageWithLegend;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// NonShared makes the container create a new instance for each import, so every page gets the
    /// setting as it stands at creation time.
    /// </summary>
    [Export(typeof(DeviceGuideSurfLinkMobilePageViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceGuideSurfLinkMobilePageViewModel : DeviceGuidePageViewModel
    {
        /// <summary>
        /// The context is supplied by the container. Only a CurrentSide of exactly Right reads the
        /// right instrument, and every other value falls through to the left one.
        /// </summary>
        [ImportingConstructor]
        public DeviceGuideSurfLinkMobilePageViewModel(IFittingViewModelContext context)
            : base(context)
        {
            // The adjustment is read from the instrument on CurrentSide.
            IAdjustment top1FavButtonAdjustment = context.CurrentSideProvider.CurrentSide == Side.Right
                ? context.RightInstrument.GetAdjustment("RemoteControlSpecialFeature")
                : context.LeftInstrument.GetAdjustment("RemoteControlSpecialFeature");
            // When there is no adjustment, _favoriteButtonSetting keeps its default enum value.
            if (top1FavButtonAdjustment != null)
            {
                // The cast from Position does no range check, so a position with no named enum
                // member is still stored and later shows the unknown text.
                _favoriteButtonSetting =
                    (RemoteControlSpecialFeature) top1FavButtonAdjustment.Position;
            }

            // Each GetString result is stored as a plain string, so the legend keeps the language
            // that was active when the page was built.
            MainImageWithLegendViewModel = new AccessoryImageWithLegendControlViewModel
            {
                ImageType = AccessoryImageType.Mobile,
                LegendItems = new List<string>
                              {
                                  DeviceGuideTranslator.GetString((InspireStringKeys)1643661), // select
                                  DeviceGuideTranslator.GetString((InspireStringKeys)1643662), // back
                                  DeviceGuideTranslator.GetString((InspireStringKeys)1643663), // minus
                                  DeviceGuideTranslator.GetString((InspireStringKeys)1643664), // plus
                                  DeviceGuideTranslator.GetString((InspireStringKeys)1643665), // pairing
                                  DeviceGuideTranslator.GetString((InspireStringKeys)1643666), // dl
                                  DeviceGuideTranslator.GetString((InspireStringKeys)1643667), // main
                              },
                Title = DeviceGuideTranslator.GetString((InspireStringKeys)1643670)
            };
            // This shares the title of the main image, but uses the answer-screen image and only
            // the call-related buttons.
            IncomingCallImageWithLegendViewModel = new AccessoryImageWithLegendControlViewModel
            {
                ImageType = AccessoryImageType.MobileAnswerScreen,
                LegendItems = new List<string>
                              {
                                  DeviceGuideTranslator.GetString((InspireStringKeys)1643661), // select
                                  DeviceGuideTranslator.GetString((InspireStringKeys)1643662), // back
                                  DeviceGuideTranslator.GetString((InspireStringKeys)1643668), // answer
                                  DeviceGuideTranslator.GetString((InspireStringKeys)1643669), // end call
                              },
                Title = DeviceGuideTranslator.GetString((InspireStringKeys)1643670)
            };
        }

        /// <summary>
        /// This is assigned only in the constructor and read only by FavoriteButtonDescriptionText.
        /// </summary>
        private readonly RemoteControlSpecialFeature _favoriteButtonSetting;

        /// <summary>
        /// The constructor always sets this, but the public setter lets a caller replace the whole
        /// model afterwards.
        /// </summary>
        public AccessoryImageWithLegendControlViewModel MainImageWithLegendViewModel { get; set; }

        public AccessoryImageWithLegendControlViewModel IncomingCallImageWithLegendViewModel { get; set; }

        /// <summary>
        /// Built again on every get. A setting not listed, including UserGainControl, falls back to
        /// the unknown text. The detail line is the same for every setting.
        /// </summary>
        public DualStyleTextBlockViewModel FavoriteButtonDescriptionText
        {
            get
            {
                string favoriteTxt;
                // Only four settings have their own text, and the switch tests them in no
                // particular order because the cases are exclusive.
                switch (_favoriteButtonSetting)
                {
                    case RemoteControlSpecialFeature.VolumeControl:
                        favoriteTxt = DeviceGuideTranslator.GetString((InspireStringKeys)1643672); // Volume control;
                        break;
                    case RemoteControlSpecialFeature.Mute:
                        favoriteTxt = DeviceGuideTranslator.GetString((InspireStringKeys)1643678);
                        break;
                    case RemoteControlSpecialFeature.EnvironmentControl:
                        favoriteTxt = DeviceGuideTranslator.GetString((InspireStringKeys)1643679);
                        break;
                    case RemoteControlSpecialFeature.MemoryControl:
                        favoriteTxt = DeviceGuideTranslator.GetString((InspireStringKeys)1643680); // Memory control
                        break;
                    default:
                        favoriteTxt = DeviceGuideTranslator.GetString((InspireStringKeys)1643702); // Unknown
                        break;
                }

                // The details are a list with a single entry, so every setting shows exactly one
                // detail line beneath its heading.
                var favoriteTxtDetails = new List<string>
                                         {
                                             DeviceGuideTranslator.GetString((InspireStringKeys)1643750)
                                         };

                // A new object is returned on every read, so repeated bindings get separate
                // instances with equal content.
                return new DualStyleTextBlockViewModel(favoriteTxt, favoriteTxtDetails);
            }
        }
    }
}
