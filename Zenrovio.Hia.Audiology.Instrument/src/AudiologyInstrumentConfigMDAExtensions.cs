/*
 * Decides whether an instrument configuration supports audiology identity MDA versions 2, 3 and 4.
 * Each check first reads the DisableMDAv16Support app setting. When that setting is present and
 * true, the answer is false for every version. When it is missing or false, the answer comes from
 * a product family test specific to that version.
 */
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument {
    public static class AudiologyInstrumentConfigMDAExtensions {

        public static bool SupportsAudiologyIdentityV2(this AudiologyInstrumentConfig config) {
            var disableMdaV16Support = SDKAppSettings.GetAppSettingBool("DisableMDAv16Support");
            if (disableMdaV16Support.HasValue && disableMdaV16Support.Value) {
                return false;
            }
            return config.ProductFamily.IsKoalaOrNewerProductFamily();
        }

        public static bool SupportsAudiologyIdentityV3(this AudiologyInstrumentConfig config) {
            var disableMdaV16Support = SDKAppSettings.GetAppSettingBool("DisableMDAv16Support");
            if (disableMdaV16Support.HasValue && disableMdaV16Support.Value) {
                return false;
            }
            return config.ProductFamily.IsNapaOrNewer();
        }
        public static bool SupportsAudiologyIdentityV4(this AudiologyInstrumentConfig config) {
            var disableMdaV16Support = SDKAppSettings.GetAppSettingBool("DisableMDAv16Support");
            if (disableMdaV16Support.HasValue && disableMdaV16Support.Value) {
                return false;
            }
            return config.ProductFamily.IsTulumOrNewer2_4GHz();
        }
    }
}
