namespace Zenrovio.Hia.Audiology
{
    public static partial class Constants
    {
        /// <summary>
        /// The number of memories a fitting shows (the multicurve graph's six memory curves, as its caller states).
        /// </summary>
        public const int NUMBER_OF_MEMORIES = 6;
    }
}
