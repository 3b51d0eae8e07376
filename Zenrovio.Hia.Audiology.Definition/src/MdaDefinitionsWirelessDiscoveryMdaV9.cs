using Zenrovio.Framework.IO;

namespace Zenrovio.Hia.Audiology.Definition
{
    /// <summary>
    /// Data field definitions for the Discovery Mda version 9.
    /// Defines data structure for V9 MDA advertisements.
    /// 
    /// V9 adds to the V7 layout:
    ///   - HybridCircuitCode at byte 65 (4 bytes/32 bits)
    /// </summary>
    public static class MdaDefinitionsWirelessDiscoveryMdaV9
    {
        /// <summary>
        /// Offset for Audiology Identity fields (from V2).
        /// </summary>
        private const int AudiologyIdentityOffset = 2;

        /// <summary>
        /// Offset for Fitting MDA fields (from V6).
        /// </summary>
        private const int FittingMdaOffset = 17;

        /// <summary>
        /// Helper method to create a new BitMaskFieldDefinition with an offset applied to StartByte.
        /// </summary>
        /// <param name="definition">The base field definition</param>
        /// <param name="byteOffset">The byte offset to add to StartByte</param>
        /// <returns>A new BitMaskFieldDefinition with the offset applied</returns>
        private static BitMaskFieldDefinition OffsetBy(this BitMaskFieldDefinition definition, int byteOffset)
        {
            // Returns a new definition and leaves the shared base definition untouched. Only the
            // start byte moves, by a positive offset of 2 or 17 in this layout.
            return new BitMaskFieldDefinition(
                definition.Name,
                definition.StartByte + byteOffset,
                definition.MostSignificantBitIndex,
                definition.BitLength);
        }

        /// <summary>
        /// Version field definition. Same as V7.
        /// </summary>
        public static readonly BitMaskFieldDefinition Version = new BitMaskFieldDefinition(
            "Version",
            startByte: 3,
            mostSignificantBitIndex: 7,
            bitLength: 8);

        // Audiology Identity Fields (V2) - offset by 2 bytes
        public static readonly BitMaskFieldDefinition ProductFamilyId = MdaDefinitionsAudiologyIdentityV2.ProductFamilyId.OffsetBy(AudiologyIdentityOffset);
        /// <summary>
        /// The identity fields sit two bytes later than in the V2 layout. That is three bytes later
        /// than in the BLE layouts, which use -1. This matches Version moving from byte 0 in the
        /// BLE layouts to byte 3 here.
        /// </summary>
        public static readonly BitMaskFieldDefinition ProductLineId = MdaDefinitionsAudiologyIdentityV2.ProductLineId.OffsetBy(AudiologyIdentityOffset);
        public static readonly BitMaskFieldDefinition MatrixPeakOutput = MdaDefinitionsAudiologyIdentityV2.MatrixPeakOutput.OffsetBy(AudiologyIdentityOffset);
        public static readonly BitMaskFieldDefinition MatrixGain = MdaDefinitionsAudiologyIdentityV2.MatrixGain.OffsetBy(AudiologyIdentityOffset);
        public static readonly BitMaskFieldDefinition DesignGroupId = MdaDefinitionsAudiologyIdentityV2.DesignGroupId.OffsetBy(AudiologyIdentityOffset);
        public static readonly BitMaskFieldDefinition IsBrandedBySuite = MdaDefinitionsAudiologyIdentityV2.IsBrandedBySuite.OffsetBy(AudiologyIdentityOffset);
        public static readonly BitMaskFieldDefinition SerialNumberLength = MdaDefinitionsAudiologyIdentityV2.SerialNumberLength.OffsetBy(AudiologyIdentityOffset);
        public static readonly BitMaskFieldDefinition SerialNumber = MdaDefinitionsAudiologyIdentityV2.SerialNumber.OffsetBy(AudiologyIdentityOffset);
        public static readonly BitMaskFieldDefinition StyleId = MdaDefinitionsAudiologyIdentityV2.StyleId.OffsetBy(AudiologyIdentityOffset);
        public static readonly BitMaskFieldDefinition CircuitFeaturePackageId = MdaDefinitionsAudiologyIdentityV2.CircuitFeaturePackageId.OffsetBy(AudiologyIdentityOffset);

        // Fitting MDA V6 Fields - offset by 17 bytes
        public static readonly BitMaskFieldDefinition AutoFitHasRun = MdaDefinitionsFittingV6.AutoFitHasRun.OffsetBy(FittingMdaOffset);
        /// <summary>
        /// The fitting offset is 17, which is three bytes more than the BLE offset of 14. This is
        /// the same three-byte shift applied to Version and the identity fields. IsDemoUnit is not
        /// defined in this group.
        /// </summary>
        public static readonly BitMaskFieldDefinition Side = MdaDefinitionsFittingV6.Side.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition CrosBiCrosDeviceType = MdaDefinitionsFittingV6.CrosBiCrosDeviceType.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition IsResetSettingsInProgress = MdaDefinitionsFittingV6.IsResetSettingsInProgress.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition AllowedToBeReadByAnyZenrovioInspire = MdaDefinitionsFittingV6.AllowedToBeReadByAnyZenrovioInspire.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition HAFirmwareUpgradeStatus = MdaDefinitionsFittingV6.HAFirmwareUpgradeStatus.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition FittingFormula = MdaDefinitionsFittingV6.FittingFormula.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition PatientName = MdaDefinitionsFittingV6.PatientName.OffsetBy(FittingMdaOffset);
        /// <summary>
        /// DisplayPair is defined in V7 and V9 but not in either BLE layout.
        /// </summary>
        public static readonly BitMaskFieldDefinition DisplayPair = MdaDefinitionsFittingV6.DisplayPair.OffsetBy(FittingMdaOffset);

        // Hybrid circuit code field (V9)
        public static readonly BitMaskFieldDefinition HybridCircuitCode = new BitMaskFieldDefinition(
            "HybridCircuitCode",
            startByte: 65,
            mostSignificantBitIndex: 7,
            bitLength: 32);  // 4 bytes
    }
}
