/*
 * Builds the view model for a device-guide remote-control page from the current instrument, which
 * is read once at construction. GetRemoteType picks the remote type, GetFavoriteSectionText maps
 * the RemoteControlSpecialFeature adjustment to a translated string, and then
 * ImageWithLegendViewModel is created with an image and legend that depend on the remote type.
 * ShowFavoriteSection and FavoriteSectionText expose those cached results to the page. The order
 * of the constructor's steps matters because the image and legend builders read _remoteType.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.AccessoryImageWithLegend;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    [Export(typeof(DeviceGuideSurfLinkRemotePageViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceGuideSurfLinkRemotePageViewModel : DeviceGuidePageViewModel
    {
        [ImportingConstructor]
        public DeviceGuideSurfLinkRemotePageViewModel(IFittingViewModelContext context)
            : base(context)
        {
            // This must come before the ImageWithLegendViewModel initializer, because GetImageType
            // and GetLegendItems both read _remoteType.
            _remoteType = GetRemoteType();
            // The text is computed for every remote type, although ShowFavoriteSection is true
            // only for Advanced.
            _favoriteSectionText = GetFavoriteSectionText();

            // The TruLink subclass replaces Title after this constructor returns, so the title set
            // here is only the default.
            ImageWithLegendViewModel = new AccessoryImageWithLegendControlViewModel
            {
                ImageType = GetImageType(),
                LegendItems = GetLegendItems(),
                Title = DeviceGuideTranslator.GetString((InspireStringKeys)1643929)
            };
        }

        /// <summary>
        /// Fixed at construction. With CreationPolicy.NonShared the container creates a new instance
        /// for each import, so the current instrument is read each time.
        /// </summary>
        private readonly Zenrovio.Hia.Audiology.WirelessRemoteType _remoteType;
        private readonly string _favoriteSectionText;
        /// <summary>
        /// Returns the empty string when no instrument is found or it has no
        /// RemoteControlSpecialFeature adjustment. Otherwise it casts the adjustment's Position to
        /// RemoteControlSpecialFeature and returns the translated text for that feature.
        /// </summary>
        private string GetFavoriteSectionText()
        {
            string returnValue;
            Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument;
            if (!TryGetAnAudiologyInstrument(out instrument))
            {
                returnValue = string.Empty;
            }
            else
            {
                // A null result is treated the same as having no instrument, and gives the empty
                // string.
                var remoteControlSpecialFeatureAdjustment = instrument.Adjustments["RemoteControlSpecialFeature"];
                if (remoteControlSpecialFeatureAdjustment == null)
                {
                    returnValue = string.Empty;
                }
                else
                {
                    switch ((RemoteControlSpecialFeature)remoteControlSpecialFeatureAdjustment.Position)
                    {
                        case RemoteControlSpecialFeature.VolumeControl:
                            // VolumeControl is the only case that depends on firmware:
                            // Firmware1200 or newer gets one string, and older firmware gets
                            // another.
                            if (instrument.Definition.AudiologyInstrumentConfig.Firmware
                                .IsGreaterThanOrEqualTo(Firmware.Firmware1200))
                            {
                                returnValue = DeviceGuideTranslator.GetString((InspireStringKeys)1644247);
                            }
                            else
                            {
                                returnValue = DeviceGuideTranslator.GetString((InspireStringKeys)1643709);
                            }
                            break;
                        case RemoteControlSpecialFeature.EnvironmentControl:
                            returnValue = DeviceGuideTranslator.GetString((InspireStringKeys)1643710);
                            break;
                        case RemoteControlSpecialFeature.MemoryControl:
                            returnValue = DeviceGuideTranslator.GetString((InspireStringKeys)1643711);
                            break;
                        case RemoteControlSpecialFeature.Mute:
                            returnValue = DeviceGuideTranslator.GetString((InspireStringKeys)1643712);
                            break;
                        case RemoteControlSpecialFeature.UserGainControl:
                            returnValue = DeviceGuideTranslator.GetString((InspireStringKeys)1645046);
                            break;
                        // Any other position gets this fallback text, including values that match
                        // no named member of the enum.
                        default:
                            returnValue = DeviceGuideTranslator.GetString((InspireStringKeys)1643702);
                            break;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// An Advanced remote gets the eight-entry legend. Every other type gets the five-entry
        /// basic legend, including the MiniQ default used when no instrument is found.
        /// </summary>
        private IEnumerable<string> GetLegendItems()
        {
            if (_remoteType == WirelessRemoteType.Advanced)
                return GetAdvancedLegendItems();
            else
                return GetBasicLegendItems();
        }

        /// <summary>
        /// The five basic entries are the on/off, select, back, main and favorite entries.
        /// </summary>
        private static IEnumerable<string> GetBasicLegendItems()
        {
            return new List<string>
            {
                DeviceGuideTranslator.GetString((InspireStringKeys)1643675), // on/off switch
                DeviceGuideTranslator.GetString((InspireStringKeys)1643661), // select
                DeviceGuideTranslator.GetString((InspireStringKeys)1643662), // back
                DeviceGuideTranslator.GetString((InspireStringKeys)1643667), // main
                DeviceGuideTranslator.GetString((InspireStringKeys)1643704), // favorite
            };
        }

        /// <summary>
        /// The advanced legend has no "main" entry. In its place it lists plus, minus, DL and VC,
        /// and it keeps on/off, select, back and favorite. Because it is protected, subclasses can
        /// call it too.
        /// </summary>
        protected static IEnumerable<string> GetAdvancedLegendItems()
        {
            return new List<string>
            {
                DeviceGuideTranslator.GetString((InspireStringKeys)1643675), // on/off switch
                DeviceGuideTranslator.GetString((InspireStringKeys)1643661), // select
                DeviceGuideTranslator.GetString((InspireStringKeys)1643662), // back
                DeviceGuideTranslator.GetString((InspireStringKeys)1643664), // plus
                DeviceGuideTranslator.GetString((InspireStringKeys)1643663), // minus
                DeviceGuideTranslator.GetString((InspireStringKeys)1643666), // DL
                DeviceGuideTranslator.GetString((InspireStringKeys)1643708), // VC
                DeviceGuideTranslator.GetString((InspireStringKeys)1643704), // favorite
            };
        }

        /// <summary>
        /// The setter is public because the TruLink subclass changes Title on the instance after
        /// construction.
        /// </summary>
        public AccessoryImageWithLegendControlViewModel ImageWithLegendViewModel { get; set; }

        /// <summary>
        /// Falls back to MiniQ when no instrument is found or when its FittingMDA does not
        /// implement IFittingMdaV2.
        /// </summary>
        private Zenrovio.Hia.Audiology.WirelessRemoteType GetRemoteType()
        {
            Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument;
            var returnValue = Zenrovio.Hia.Audiology.WirelessRemoteType.MiniQ;
            if (TryGetAnAudiologyInstrument(out instrument))
            {
                // The "as" cast gives null for an MDA without the V2 interface, and then the MiniQ
                // default is kept.
                var fittingMdaV2 = instrument.FittingMDA as Zenrovio.Hia.Audiology.Instrument.IFittingMdaV2;
                if (fittingMdaV2 != null)
                    returnValue = fittingMdaV2.WirelessRemoteType;
            }

            return returnValue;
        }

        private AccessoryImageType GetImageType()
        {
            // Only Advanced maps to RemoteAdvanced. MiniQ and every other remote type show the
            // basic remote image.
            switch (_remoteType)
            {
                case Hia.Audiology.WirelessRemoteType.Advanced:
                    return AccessoryImageType.RemoteAdvanced;
                default:
                    return AccessoryImageType.RemoteBasic;
            }
        }

        public bool ShowFavoriteSection
        {
            // This follows the same Advanced-only rule as the legend and image, so all three stay
            // consistent with one another.
            get { return _remoteType == Hia.Audiology.WirelessRemoteType.Advanced; }
        }

        public string FavoriteSectionText
        {
            get { return _favoriteSectionText; }
        }
    }
}
