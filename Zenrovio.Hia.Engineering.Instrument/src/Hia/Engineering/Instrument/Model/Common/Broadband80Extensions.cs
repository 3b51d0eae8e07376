namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    /// <summary>
    /// Provides extension methods for the <see cref="Broadband80" /> enumeration.
    /// </summary>
    public static class Broadband80Extensions
    {
        /// <summary>
        /// Converts the broadband80 value to an approximate frequency.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>int.</returns>
        public static int Frequency(this Broadband80 value)
        {
            // Bands are 100 Hz wide starting at 100 Hz. For example, value 0 gives 100 Hz and
            // value 79 gives 8000 Hz.
            return ((int)value + 1) * 100;
        }

        /// <summary>
        /// Converts the specified frequency to a broadband80 value.
        /// Precondition: frequency >= 100 Hz and frequency <= 8,000 Hz.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Broadband80.</returns>
        public static Broadband80 Broadband(this int value)
        {
            // Integer division truncates toward zero. For example, 250 Hz gives 2 - 1 = 1 (200
            // Hz), and 8000 Hz gives 79. Values below 100 Hz give -1 or lower, and the cast
            // performs no range check.
            return (Broadband80)((value / 100) - 1);
        }
    }
}
