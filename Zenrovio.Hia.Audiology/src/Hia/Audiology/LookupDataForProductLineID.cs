namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// The identity of an instrument (catalog edition, family, circuit feature package, design group,
    /// style and matrix) used to look up its product line in the product catalog.
    /// </summary>
    public class LookupDataForProductLineID
    {
        public LookupDataForProductLineID(int catalogID, int productFamilyID, int circuitFeaturePackageID, int designGroupID,
                                          int style, int peakOutput, int gain, string slope)
        {
            CatalogID = catalogID;
            ProductFamilyID = productFamilyID;
            CircuitFeaturePackageID = circuitFeaturePackageID;
            DesignGroupID = designGroupID;
            Style = style;
            PeakOutput = peakOutput;
            Gain = gain;
            Slope = slope;
        }

        public int CatalogID { get; }
        public int ProductFamilyID { get; }
        public int CircuitFeaturePackageID { get; }
        public int DesignGroupID { get; }
        public int Style { get; }
        public int PeakOutput { get; }
        public int Gain { get; }
        public string Slope { get; }
    }
}
