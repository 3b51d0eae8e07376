/*
 * Orders Firmware values by their underlying integer, so higher-numbered members compare as
 * greater or equal.
 */
namespace Zenrovio.Hia.Audiology.Definition
{
    public static class FirmwareEnumExtensions
    {
        public static bool IsGreaterThanOrEqualTo(this Firmware baseFirmware, Firmware compareFirmware)
        {
            return (int)baseFirmware >= (int)compareFirmware;
        }
    }
}
