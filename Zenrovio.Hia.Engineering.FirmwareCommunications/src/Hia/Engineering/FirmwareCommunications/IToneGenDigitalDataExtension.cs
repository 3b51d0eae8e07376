/*
 * Gives IToneGenDigitalData a GetSSIDataStream with no arguments, which calls the overload that
 * has an out flag and discards the flag.
 */
namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    public static class IToneGenDigitalDataExtension
    {
        public static byte[] GetSSIDataStream(this IToneGenDigitalData toneGen)
        {
            bool unused = false;
            return toneGen.GetSSIDataStream(out unused);
        }
    }
}
