/*
 * Decides whether a definition gets Florence-level features, using its firmware configuration or
 * its product family. On each of two platforms the firmware ID must reach that platform's
 * threshold and must not equal ReleaseCandidate. Topaz Four or Hawk families qualify regardless of
 * firmware.
 */
namespace Zenrovio.Hia.Audiology.Definition
{
    public static class AudiologyInstrumentDefinitionExtensions
    {
        public static bool SupportsFlorenceFeatures(this AudiologyInstrumentDefinition definition)
        {
            if ((definition.FirmwareConfig.PlatformID == (int)Platform.FLearCBass)
                && (definition.FirmwareConfig.FirmwareID >= (int)HAFirmwareID.Florence)
                && (definition.FirmwareConfig.FirmwareID != (uint)HAFirmwareID.ReleaseCandidate))
            {
                return true;
            }

            if ((definition.FirmwareConfig.PlatformID == (int)Platform.FSphere)
                && (definition.FirmwareConfig.FirmwareID >= (int)HAFirmwareID.FlorenceCBass)
                && (definition.FirmwareConfig.FirmwareID != (uint)HAFirmwareID.ReleaseCandidate))
            {
                return true;
            }

            // This test runs after both platform tests, so these families pass even on other
            // platforms or with lower firmware IDs.
            if (definition.AudiologyInstrumentConfig.ProductFamily.IsTopazFourOrHawkProductFamily())
            {
                return true;
            }

            return false;
        }
    }
}
