using Zenrovio.Framework.IO;

namespace Zenrovio.Hia.Audiology.Definition
{
    /// <summary>
    /// Data field definitions for the Discovery Mda version 7.
    /// Defines data structure for V7 MDA advertisements.
    /// </summary>
    public static class MdaDefinitionsWirelessDiscoveryMdaV7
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
            // Returns a new definition so the V2 and V6 base fields stay unchanged for the other
            // layouts. Name, bit index and bit length are copied, and only the start byte is
            // moved.
            return new BitMaskFieldDefinition(
                definition.Name,
                definition.StartByte + byteOffset,
                definition.MostSignificantBitIndex,
                definition.BitLength);
        }

        /// <summary>
        /// Version field definition.
        /// </summary>
        public static readonly BitMaskFieldDefinition Version = new BitMaskFieldDefinition(
            "Version",
            startByte: 3,
            mostSignificantBitIndex: 7,
            bitLength: 8);

        // Audiology Identity Fields (V2) - offset by 2 bytes
        public static readonly BitMaskFieldDefinition ProductFamilyId = MdaDefinitionsAudiologyIdentityV2.ProductFamilyId.OffsetBy(AudiologyIdentityOffset);
        /// <summary>
        /// The identity fields are offset by 2, the same as in V9. V9 is described as adding to
        /// this layout, so if this offset changes, V9 has to be checked as well.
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
        /// The fitting fields are offset by 17, the same as V9, and use the same field set as V9.
        /// That set includes DisplayPair and leaves out IsDemoUnit. A base field at byte 10 is read
        /// at byte 27.
        /// </summary>
        public static readonly BitMaskFieldDefinition Side = MdaDefinitionsFittingV6.Side.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition CrosBiCrosDeviceType = MdaDefinitionsFittingV6.CrosBiCrosDeviceType.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition IsResetSettingsInProgress = MdaDefinitionsFittingV6.IsResetSettingsInProgress.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition AllowedToBeReadByAnyZenrovioInspire = MdaDefinitionsFittingV6.AllowedToBeReadByAnyZenrovioInspire.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition HAFirmwareUpgradeStatus = MdaDefinitionsFittingV6.HAFirmwareUpgradeStatus.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition FittingFormula = MdaDefinitionsFittingV6.FittingFormula.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition PatientName = MdaDefinitionsFittingV6.PatientName.OffsetBy(FittingMdaOffset);
        /// <summary>
        /// DisplayPair is the last field in this layout. V9's HybridCircuitCode follows at byte 65
        /// and runs for 4 bytes, up to byte 68.
        /// </summary>
        public static readonly BitMaskFieldDefinition DisplayPair = MdaDefinitionsFittingV6.DisplayPair.OffsetBy(FittingMdaOffset);
    }
}
