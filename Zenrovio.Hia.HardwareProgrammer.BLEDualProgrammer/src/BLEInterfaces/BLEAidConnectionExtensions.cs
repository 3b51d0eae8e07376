/*
 * Adds a Send extension to BLEAidConnection that takes a characteristic pair and a byte array and
 * returns a byte array.
 */
namespace BLEInterfaces
{
    using Zenrovio.Hia.HardwareProgrammer.BLEDualProgrammer;
    using Zenrovio.Hia.HardwareProgrammer.BLEProgrammer;

    public static class BLEAidConnectionExtensions
    {
        public static byte[] Send(this BLEAidConnection aid, BLECharacteristicPair targetBuffer, byte[] data)
        {
            return null;
        }
    }
}
