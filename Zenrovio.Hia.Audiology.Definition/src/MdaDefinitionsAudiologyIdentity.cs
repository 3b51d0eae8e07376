/*
 * Lays out the fields of the audiology identity memory area as BitMaskFieldDefinition constants.
 * Each constant gives a name, a start byte, a most significant bit index and a bit length. Two
 * layouts exist, V4 and V2, and they match in every field except ProductLineId. V4 reads that
 * field as 16 bits from bit 7 of byte 4, and V2 reads it as 15 bits from bit 6. The wireless
 * discovery layout reuses the V4 fields, shifted by an offset.
 */
namespace Zenrovio.Hia.Audiology.Definition
{
    using Zenrovio.Framework.IO;

    /// <summary>
    /// This is a collection of structures that define the various versions of the Audiology identity mda.  The MDAs are 
    /// versions according to their breaking versions associated in the files above, with the largest
    /// possible breaking version being used to interpret the memory.  The ID in IIC's is the user fittable ADC.
    /// NOTE: this file should only contain constants.
    /// </summary>
    public static class MdaDefinitionsAudiologyIdentityV4
    {
        /// <summary>
        /// ReleaseVersion and DevelopmentVersion both start at byte 0: the first from bit 7 and the
        /// second from bit 1, each 6 bits long.
        /// </summary>
        public static readonly BitMaskFieldDefinition ReleaseVersion = new BitMaskFieldDefinition( nameof(ReleaseVersion), 0, 7, 6);
        public static readonly BitMaskFieldDefinition DevelopmentVersion = new BitMaskFieldDefinition( nameof(DevelopmentVersion),0, 1, 6);

        public static readonly BitMaskFieldDefinition ProductFamilyId = new BitMaskFieldDefinition(nameof(ProductFamilyId), 2, 3, 12);
        /// <summary>
        /// This field is 16 bits here against 15 in V2, and it is the only field whose layout
        /// differs between the two versions.
        /// </summary>
        public static readonly BitMaskFieldDefinition ProductLineId = new BitMaskFieldDefinition(nameof(ProductLineId), 4, 7, 16);
        /// <summary>
        /// Bytes 6 and 7 hold the matrix described by the Matrix class: peak output takes all 8
        /// bits of byte 6, and gain takes 7 bits from bit 6 of byte 7.
        /// </summary>
        public static readonly BitMaskFieldDefinition MatrixPeakOutput = new BitMaskFieldDefinition(nameof(MatrixPeakOutput), 6, 7, 8);

        public static readonly BitMaskFieldDefinition MatrixGain = new BitMaskFieldDefinition(nameof(MatrixGain), 7, 6, 7);
        public static readonly BitMaskFieldDefinition DesignGroupId = new BitMaskFieldDefinition(nameof(DesignGroupId), 8, 4, 13);
        /// <summary>
        /// Byte 10 is shared by three fields, going down from bit 7: a 1-bit branding flag, a 4-bit
        /// serial number length from bit 6, and a 40-bit serial number from bit 2.
        /// </summary>
        public static readonly BitMaskFieldDefinition IsBrandedBySuite = new BitMaskFieldDefinition(nameof(IsBrandedBySuite), 10, 7, 1);

        public static readonly BitMaskFieldDefinition SerialNumberLength = new BitMaskFieldDefinition(nameof(SerialNumberLength), 10, 6, 4);
        public static readonly BitMaskFieldDefinition SerialNumber = new BitMaskFieldDefinition(nameof(SerialNumber), 10, 2, 40);

        /// <summary>
        /// StyleId and CircuitFeaturePackageId share byte 16, starting from bits 7 and 1.
        /// </summary>
        public static readonly BitMaskFieldDefinition StyleId = new BitMaskFieldDefinition(nameof(StyleId), 16, 7, 6);
        public static readonly BitMaskFieldDefinition CircuitFeaturePackageId = new BitMaskFieldDefinition(nameof(CircuitFeaturePackageId), 16, 1, 10);

        /// <summary>
        /// FitDepthId (2 bits from bit 5) and AidState (4 bits from bit 3) share byte 18.
        /// </summary>
        public static readonly BitMaskFieldDefinition FitDepthId = new BitMaskFieldDefinition(nameof(FitDepthId), 18, 5, 2);
        public static readonly BitMaskFieldDefinition AidState = new BitMaskFieldDefinition(nameof(AidState), 18, 3, 4);

        /// <summary>
        /// BrandTime is 32 bits, written here as 8 * 4 and in V2 as 32; the two values are equal.
        /// </summary>
        public static readonly BitMaskFieldDefinition BrandTime = new BitMaskFieldDefinition(nameof(BrandTime), 19, 7, 8 * 4);

        /// <summary>
        /// With a zero bit length, this marks a position rather than holding data.
        /// </summary>
        public static readonly BitMaskFieldDefinition EndOfUserAreaA = new BitMaskFieldDefinition(nameof(EndOfUserAreaA), 30, 7, 0);
    }

    /// <summary>
    /// Same layout as V4 apart from ProductLineId.
    /// </summary>
    public static class MdaDefinitionsAudiologyIdentityV2
    {
        public static readonly BitMaskFieldDefinition ReleaseVersion = new BitMaskFieldDefinition(nameof(ReleaseVersion), 0, 7, 6);
        public static readonly BitMaskFieldDefinition DevelopmentVersion = new BitMaskFieldDefinition(nameof(DevelopmentVersion), 0, 1, 6);

        public static readonly BitMaskFieldDefinition ProductFamilyId = new BitMaskFieldDefinition(nameof(ProductFamilyId), 2, 3, 12);
        public static readonly BitMaskFieldDefinition ProductLineId = new BitMaskFieldDefinition(nameof(ProductLineId), 4, 6, 15);
        public static readonly BitMaskFieldDefinition MatrixPeakOutput = new BitMaskFieldDefinition(nameof(MatrixPeakOutput), 6, 7, 8);

        public static readonly BitMaskFieldDefinition MatrixGain = new BitMaskFieldDefinition(nameof(MatrixGain), 7, 6, 7);
        public static readonly BitMaskFieldDefinition DesignGroupId = new BitMaskFieldDefinition(nameof(DesignGroupId), 8, 4, 13);
        public static readonly BitMaskFieldDefinition IsBrandedBySuite = new BitMaskFieldDefinition(nameof(IsBrandedBySuite), 10, 7, 1);

        public static readonly BitMaskFieldDefinition SerialNumberLength = new BitMaskFieldDefinition(nameof(SerialNumberLength), 10, 6, 4);
        public static readonly BitMaskFieldDefinition SerialNumber = new BitMaskFieldDefinition(nameof(SerialNumber), 10, 2, 40);

        public static readonly BitMaskFieldDefinition StyleId = new BitMaskFieldDefinition(nameof(StyleId), 16, 7, 6);
        public static readonly BitMaskFieldDefinition CircuitFeaturePackageId = new BitMaskFieldDefinition(nameof(CircuitFeaturePackageId), 16, 1, 10);

        public static readonly BitMaskFieldDefinition FitDepthId = new BitMaskFieldDefinition(nameof(FitDepthId), 18, 5, 2);
        public static readonly BitMaskFieldDefinition AidState = new BitMaskFieldDefinition(nameof(AidState), 18, 3, 4);

        public static readonly BitMaskFieldDefinition BrandTime = new BitMaskFieldDefinition(nameof(BrandTime), 19, 7, 32);

        public static readonly BitMaskFieldDefinition EndOfUserAreaA = new BitMaskFieldDefinition(nameof(EndOfUserAreaA), 30, 7, 0);
    }
}
