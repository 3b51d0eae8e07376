/*
 * Classifies a CROS/BiCROS device type: Receiver and Transmitter count as part of a CROS system,
 * and every other value counts as not part of one.
 */
namespace Zenrovio.Hia.Audiology.Definition
{
    public static class CrosBiCrosDeviceTypeExtensions
    {
        public static bool IsPartOfCrosSystem(this CrosBiCrosDeviceType crosBiCrosPairType)
        {
            return (crosBiCrosPairType == CrosBiCrosDeviceType.Receiver) || (crosBiCrosPairType == CrosBiCrosDeviceType.Transmitter);
        }

        public static bool IsNotPartOfCrosBiCrosSystem(this CrosBiCrosDeviceType crosBiCrosPairType)
        {
            return !crosBiCrosPairType.IsPartOfCrosSystem();
        }
    }
}
