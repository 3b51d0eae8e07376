/*
 * Builds the remote page on top of the streaming-remote page. It keeps the base's
 * image-with-legend view model but replaces its legend with the base's advanced legend items, its
 * title and its image type. The pairing header and instruction text are computed once, from one
 * fitted instrument's CROS/BiCROS role and side, and stored in get-only properties, so they do not
 * follow later fitting changes. Both builders are virtual and are called from the constructor, so
 * an override runs before a subclass's own constructor body has run.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    using System.ComponentModel.Composition;
    using System.Globalization;

    using InspireStringEnums;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.AccessoryImageWithLegend;
    using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.Translation;
    using Zenrovio.Inspire.Framework.FittingLogicCore;

    /// <summary>
    /// Provides functionality for the surf link remote page of the device guide
    /// </summary>
    /// <seealso cref="Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.DeviceGuideSurfLinkRemotePageViewModel" />
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceGuideParisRemotePageViewModel : DeviceGuideSurfLinkRemotePageViewModel
    {
        /// <summary>
        /// Non-shared export, so the container creates a new instance, with freshly translated
        /// text, each time the page is imported.
        /// </summary>
        [ImportingConstructor]
        public DeviceGuideParisRemotePageViewModel(IFittingViewModelContext context) : base(context)
        {
            ImageWithLegendViewModel.LegendItems = DeviceGuideSurfLinkRemotePageViewModel.GetAdvancedLegendItems();
            ImageWithLegendViewModel.Title = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.ParisRemote);
            ImageWithLegendViewModel.ImageType = AccessoryImageType.ParisRemote;

            this.PairingInstructionText = GetPairingInstructionText();
            this.PairingInstructionHeader = GetPairingInstructionHeader();
        }

        protected virtual string GetPairingInstructionText()
        {
            // With no instrument, or with a plain hearing aid that has no CROS/BiCROS role, the
            // text says that no binaural pair is given.
            if (!TryGetAnAudiologyInstrument(out IAudiologyInstrument device))
            {
                return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.NoBinauralPairGiven);
            }

            if (device.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
            {
                return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.NoBinauralPairGiven);
            }

            Side pairedSide;
            Side unpairedSide;

            // For a receiver, its own side is the unpaired one and the opposite side is paired.
            // Any other role takes its own side as paired. Example: a receiver on Left gives
            // unpaired Left, paired Right and the color Blue.
            if (device.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Receiver)
            {
                unpairedSide = device.Side;
                pairedSide = device.Side.GetOppositeSide();
            }
            else
            {
                pairedSide = device.Side;
                unpairedSide = device.Side.GetOppositeSide();
            }

            string pairedSideString = pairedSide == Side.Right ? DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.Right) :
                DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.Left);
            string unpairedSideString = unpairedSide == Side.Right ? DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.Right) :
                DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.Left);
            // The color word follows the unpaired side: Red for Right and Blue for every other
            // side value.
            string unpairedSideColor = unpairedSide == Side.Right ? DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.Red) :
                DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.Blue);

            // The translated format receives the unpaired side as {0}, its color as {1} and the
            // paired side as {2}, formatted with the invariant culture.
            return string.Format(CultureInfo.InvariantCulture, DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.OnHearingAidXShouldNotBlinkMessageFormat),
                unpairedSideString,
                unpairedSideColor,
                pairedSideString);
        }

        protected virtual string GetPairingInstructionHeader()
        {
            // Uses the same two fallback cases as the instruction text and returns the recognition
            // header for them. Every other role gets the pair-confirmation header.
            if (!TryGetAnAudiologyInstrument(out IAudiologyInstrument device))
            {
                return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.HearingAidRecognition);
            }
            if (device.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
            {
                return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.HearingAidRecognition);
            }

            return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.BinauralHearingAidPairConfirmation);
        }

        public string PairingInstructionText { get; }

        public string PairingInstructionHeader { get; }
    }
}
