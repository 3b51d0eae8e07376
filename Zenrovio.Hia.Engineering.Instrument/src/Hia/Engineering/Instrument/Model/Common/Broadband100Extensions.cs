namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    /// <summary>
    /// Provides extension methods for the <see cref="Broadband100" /> enumeration.
    /// </summary>
    public static class Broadband100Extensions
    {
        /// <summary>
        /// Converts the broadband100 value to its frequency: 100 Hz bands from 100 Hz, so _100Hz
        /// gives 100 Hz and _10KHz gives 10000 Hz.
        /// </summary>
        public static int Frequency(this Broadband100 value)
        {
            return ((int)value + 1) * 100;
        }

        /// <summary>
        /// Converts the specified frequency to a broadband100 value (frequency / 100 - 1).
        /// Precondition: frequency >= 100 Hz and frequency <= 10,000 Hz.
        /// </summary>
        public static Broadband100 Broadband100(this int value)
        {
            return (Broadband100)((value / 100) - 1);
        }
    }
}
