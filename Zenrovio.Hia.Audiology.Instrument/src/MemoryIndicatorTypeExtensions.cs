namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// This class holds extension methods for the memory indicator id class.
    /// </summary>
    public static class MemoryIndicatorTypeExtensions
    {
        /// <summary>
        /// Checks if this memory indicator type is Telephone.
        /// </summary>
        /// <param name="type">The type to check.</param>
        /// <returns>True if this is a telephone type, false otherwise.</returns>
        public static bool IsIndicatorTypeTelephone(this MemoryIndicatorType type)
        {
            // Both helpers test for one exact value; every other value returns false.
            return type == MemoryIndicatorType.Telephone;
        }

        /// <summary>
        /// Checks if this memory indicator type is memory change.
        /// </summary>
        /// <param name="type">The type to check.</param>
        /// <returns>True if this is a MemoryChange type, false otherwise.</returns>
        public static bool IsIndicatorTypeMemoryChange(this MemoryIndicatorType type)
        {
            return type == MemoryIndicatorType.MemoryChange;
        }
    }
}
