using System.Globalization;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    /// <summary>
    /// Turns the paired NFMI instrument address, as the fitting shows it, into the id the firmware
    /// stores.
    /// </summary>
    internal static class NfmiIdEncoder
    {
        /// <summary>
        /// The address is a string of decimal digits (the caller passes nothing else); its number
        /// is the id. A value too large for an int throws OverflowException.
        /// </summary>
        public static int GenerateId(string address)
        {
            return int.Parse(address, NumberStyles.None, CultureInfo.InvariantCulture);
        }
    }
}
