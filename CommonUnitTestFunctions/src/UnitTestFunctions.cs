using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace CommonUnitTestFunctions
{
    /// <summary>
    /// Builds instruments from a handful of product values, the way tests and tools ask for one.
    /// </summary>
    public static class UnitTestFunctions
    {
        /// <summary>
        /// Builds the instrument of the given family, circuit, style, matrix and fit depth through
        /// the family's instrument builder. Design group and product line are left undefined (0).
        /// </summary>
        public static IAudiologyInstrument GetInstrument(
            ProductFamily productFamily,
            CircuitFeaturePackageID circuitFeaturePackageId,
            Style style,
            Matrix matrix,
            FitDepth fitDepth,
            bool keepMemoryDataSynced)
        {
            AudiologyInstrumentConfig config = new AudiologyInstrumentConfig(
                productFamily, style, matrix, 0, (uint)circuitFeaturePackageId, fitDepth, 0);

            return AudiologyInstrumentBuilder.CreateInstrument(config, null, keepMemoryDataSynced);
        }
    }
}
