/*
 * Provides the Star.link remote device guide page view model by reusing the Paris remote page view
 * model and replacing its image, title and legend in the constructor. Two overrides pick the
 * pairing header and text. With no instrument, or a hearing-aid-only instrument, they keep the
 * generic remote wording. Otherwise they use device-programmer pairing wording, and the text names
 * an ear for each of two slots.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.AccessoryImageWithLegend;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{

    /// <summary>
    /// The Device Guide print page ViewModel for Star.link Remotes.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceGuideStarLinkRemotePageViewModel : DeviceGuideParisRemotePageViewModel
    {
        #region Public

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">The FittingViewModelContext.</param>
        [ImportingConstructor]
        public DeviceGuideStarLinkRemotePageViewModel(IFittingViewModelContext context) :
            base(context)
        {
            // These assignments dereference ImageWithLegendViewModel, so they rely on the base
            // constructor having created it. They overwrite the legend, title and image that the
            // base constructor set.
            ImageWithLegendViewModel.LegendItems = GetLegendItems();
            ImageWithLegendViewModel.Title = DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideStarLinkRemote);
            ImageWithLegendViewModel.ImageType = AccessoryImageType.StarLinkRemote;
        }

        #endregion

        protected override string GetPairingInstructionText()
        {
            if (!TryGetAnAudiologyInstrument(out IAudiologyInstrument instrument))
            {
                return DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuidePairingInstructions);
            }
            // HearingAidOnly is treated like the no-instrument case and gets the generic pairing
            // text.
            if (instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
            {
                return DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuidePairingInstructions);
            }
            Side leftDeviceSide;
            Side rightDeviceSide;
            // A receiver puts its own side in the left slot and the opposite side in the right
            // slot; every other CROS/BiCROS type swaps them. Example: a receiver on Side.Left
            // gives left slot Left and right slot Right, while a non-receiver on Side.Left gives
            // left slot Right and right slot Left.
            if (instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Receiver)
            {
                leftDeviceSide = instrument.Side;
                rightDeviceSide = instrument.Side.GetOppositeSide();
            }
            else
            {
                leftDeviceSide = instrument.Side.GetOppositeSide();
                rightDeviceSide = instrument.Side;
            }

            // Only Side.Right maps to the translated Right label; any other side value falls back
            // to Left.
            string rightEar = rightDeviceSide == Side.Right
                ? DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideRight)
                : DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideLeft);
            string leftEar = leftDeviceSide == Side.Right
                ? DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideRight)
                : DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideLeft);

            // The format string takes the left-slot label as {0} and the right-slot label as {1}.
            return string.Format(CultureInfo.InvariantCulture,
                DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideDeviceProgrammerPairingText),
                leftEar,
                rightEar);
        }

        protected override string GetPairingInstructionHeader()
        {
            if (!TryGetAnAudiologyInstrument(out IAudiologyInstrument instrument))
            {
                return DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideParisRemoteHeader);
            }
            if (instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
            {
                return DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideParisRemoteHeader);
            }
            // Any instrument type other than HearingAidOnly gets the device-programmer header,
            // which matches the text override above.
            return DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideDevice_Programmer_Pairing_Header);
        }

        #region Private

        /// <summary>
        /// Builds the seven translated legend strings that replace the base legend; the legend view
        /// model receives them in this order.
        /// </summary>
        private IEnumerable<string> GetLegendItems()
        {
            List<string> imageLegend;

            imageLegend = new List<string>
            {
                DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideStarLinkRemoteOnOffLegend),
                DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideStarlinkRemoteVolumeLegend),
                DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideStarlinkRemoteProgramLegend),
                DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideStarlinkRemoteToneLegend),
                DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideStarlinkRemoteTeleLegend),
                DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideStarlinkRemoteCrossLegend),
                DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideStarlinkRemoteMuteLegend)
            };
            return imageLegend;
        }

        #endregion
    }

}
