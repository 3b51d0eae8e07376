/*
 * Builds a display-only snapshot of one instrument. GetInstrumentInfo reads configuration,
 * firmware version, identity data, device type and user control gestures, then copies them into
 * plain properties. A null instrument yields empty strings, the given side and IsSuiteBranded
 * true. Product names differ by device type: CROS transmitters use a family-only name, and other
 * devices use product line plus style name. Secondary naming replaces the style part with a
 * translated string, but only for BTE13.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using System.Drawing;
using System.Linq;

namespace Zenrovio.Inspire.Controls.General.WPF.ViewModels
{
    /// <summary>
    /// Wraps the data needed to display product info on screens, either in the WPF or the
    /// legacy formats.
    /// </summary>
    public class InstrumentInfoViewModel
    {
        #region Properties

        public string ProductFamilyAndStyle { get; set; }
        public string SerialNumber { get; set; }
        public string FirmwareVersion { get; set; }
        /// <summary>
        /// Unlike the other strings, this one is left null rather than empty when no instrument is
        /// given.
        /// </summary>
        public string FirmwareVersionLabeled { get; set; }
        public Image InstrumentImage { get; set; }
        public Side Side { get; set; }
        public bool IsCros { get; set; }
        public bool IsSuiteBranded { get; set; }
        public bool SupportsPowerOffUserControlFunction { get; set; }

        #endregion
        #region Public methods

        /// <summary>
        /// Creates the view-model from the specified audiology instrument.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <param name="side">The side.</param>
        /// <param name="useSecondaryNaming">when true, appropriate secondary naming occurs on the product name. </param>
        public static InstrumentInfoViewModel GetInstrumentInfo(IAudiologyInstrument ai, Side side, bool useSecondaryNaming = false)
        {
            if (ai == null)
            {

                return new InstrumentInfoViewModel
                {
                    ProductFamilyAndStyle = string.Empty,
                    SerialNumber = string.Empty,
                    FirmwareVersion = string.Empty,
                    InstrumentImage = null,
                    Side = side,
                    IsSuiteBranded = true
                };
            }

            var config = ai.Definition.AudiologyInstrumentConfig;
            var familyType = config.ProductFamily;
            var fwVersion = ai.GetFirmwareVersion();

            // A default firmware value is treated as unknown, so both version strings below become
            // empty.
            if (fwVersion.IsDefaultValue())
            {
                fwVersion = null;
            }

            // Some product families show a shorter firmware version: 3 digits instead of 4.
            var digitsToShowInFWVersion = familyType.ShouldShowShortFirmwareVersion() ? 3 : 4;

            var isSuiteBranded = true;
            // This is a direct cast, so an identity object not implementing the V1 interface
            // throws InvalidCastException.
            var identityMdaV1 = (IAudiologyIdentityMdaV1)ai.IdentityMDA;
            // Only the V3 identity carries a branding flag; older identities keep the default of
            // true.
            if (identityMdaV1 is IAudiologyIdentityMdaV3)
            {
                isSuiteBranded = ((IAudiologyIdentityMdaV3)identityMdaV1).IsBrandedBySuite;
            }

            // IsCros is true for every device type except HearingAidOnly. Power-off support is
            // true if any gesture can be set to power off, and false when there are no gestures.
            var returnee = new InstrumentInfoViewModel
            {
                ProductFamilyAndStyle = useSecondaryNaming ? GetProductFamilyAndStyleWithSpecialNamingRequirements(ai) : GetProductFamilyAndStyle(ai),
                SerialNumber = identityMdaV1.SerialNumber,
                FirmwareVersion = fwVersion?.FormattedForDisplayWOLabel(digitsToShowInFWVersion) ?? string.Empty,
                FirmwareVersionLabeled = fwVersion?.FormattedForDisplay(digitsToShowInFWVersion) ?? string.Empty,
                InstrumentImage = Pictures.GetInstrumentImageSmall(config, side),
                Side = side,
                IsCros = ai.CrosBiCrosDeviceType != CrosBiCrosDeviceType.HearingAidOnly,
                IsSuiteBranded = isSuiteBranded,
                SupportsPowerOffUserControlFunction = ai.UserControlManager.GestureAdjustments.Any(gesture => gesture.SupportsBeingSetToPowerOff)
            };

            return returnee;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gets the product family and style.
        /// </summary>
        /// <param name="ai">The ai.</param>
        private static string GetProductFamilyAndStyle(IAudiologyInstrument ai)
        {
            if (ai == null)
            {
                return string.Empty;
            }

            var config = ai.Definition.AudiologyInstrumentConfig;

            // CROS transmitters are named by product family alone, with no style part.
            if (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros)
            {
                return Naming.GetTierAgnosticProductLineNameForCrosTransmitter(config.ProductFamilyID);
            }
            // The name is the product line name (which also depends on firmware version and
            // style), a space, then the style name.
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}",
                Naming.GetMasterProductLineName_FromProductLineIncludeID(config.ProductLineIncludeID, ai.GetFirmwareVersion(), config.Style),
                (Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(
                    config.StyleID, config.FitDepthID,
                    config.ProductLineIncludeID, config.CircuitFeaturePackageID)));
        }

        /// <summary>
        /// Gets the product family and style.
        /// </summary>
        /// <param name="ai">The ai.</param>
        private static string GetProductFamilyAndStyleWithSpecialNamingRequirements(IAudiologyInstrument ai)
        {
            if (ai == null)
            {
                return string.Empty;
            }

            var config = ai.Definition.AudiologyInstrumentConfig;

            if (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros)
            {
                return Naming.GetTierAgnosticProductLineNameForCrosTransmitter(config.ProductFamilyID);
            }

            // Only BTE13 gets the translated style name; every other style falls back to the
            // standard naming below.
            if (config.Style == Style.BTE13)
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}",
                    Naming.GetMasterProductLineName_FromProductLineIncludeID(config.ProductLineIncludeID, ai.GetFirmwareVersion(), config.Style),
                    AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.StyleNameForBTE13));
            return GetProductFamilyAndStyle(ai);
        }

        #endregion

    }
}
