using System;
using System.Linq;
using Zenrovio.Framework.IO;

namespace Zenrovio.Hia.Audiology.Definition
{
    /// <summary>
    /// Data field definitions for the Discovery Mda version 6 over BLE.
    /// Defines data structure for BLE advertisements that use the V6 MDA format.
    /// </summary>
    public static class MdaDefinitionsWirelessDiscoveryMdaBLEV6
    {
        /// <summary>
        /// Offset for Audiology Identity fields (from V2).
        /// </summary>
        private const int AudiologyIdentityOffset = -1;

        /// <summary>
        /// Offset for Fitting MDA fields (from V6).
        /// </summary>
        private const int FittingMdaOffset = 14;

        /// <summary>
        /// End offset for Fitting MDA fields (before other V6-specific fields).
        /// Fitting fields have a specific end offset so we can append additional V6 fields after.
        /// </summary>
        private const int EndOfFittingMdaOffset = 62;

        /// <summary>
        /// End offset for V6 data (end of the Other HearingAid ID field).
        /// </summary>
        public const int EndOfDataOffset = 102;

        /// <summary>
        /// Helper method to create a new BitMaskFieldDefinition with an offset applied to StartByte.
        /// </summary>
        /// <param name="definition">The base field definition</param>
        /// <param name="byteOffset">The byte offset to add to StartByte</param>
        /// <returns>A new BitMaskFieldDefinition with the offset applied</returns>
        private static BitMaskFieldDefinition OffsetBy(this BitMaskFieldDefinition definition, int byteOffset)
        {
            // Returns a new definition instead of changing the shared base one, so other layouts
            // that use the same V2 or V6 field are not affected. Only the start byte changes; the
            // name, most significant bit index and bit length stay the same.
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
            startByte: 0,
            mostSignificantBitIndex: 7,
            bitLength: 8);

        // Audiology Identity Fields (V2) - offset by -1 byte
        public static readonly BitMaskFieldDefinition ProductFamilyId = MdaDefinitionsAudiologyIdentityV2.ProductFamilyId.OffsetBy(AudiologyIdentityOffset);
        /// <summary>
        /// The identity fields are shifted one byte earlier than in the V2 layout, and they use the
        /// same offset as BLE V8. All fields in the group share one offset so their spacing
        /// relative to each other stays the same.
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

        // Fitting MDA V6 Fields - offset by 14 bytes
        public static readonly BitMaskFieldDefinition AutoFitHasRun = MdaDefinitionsFittingV6.AutoFitHasRun.OffsetBy(FittingMdaOffset);
        /// <summary>
        /// Fitting fields are the V6 fitting layout moved 14 bytes in. This block includes
        /// IsDemoUnit but not DisplayPair, unlike the V7 and V9 layouts. The two ID fields after it
        /// start at byte 62, which is EndOfFittingMdaOffset.
        /// </summary>
        public static readonly BitMaskFieldDefinition Side = MdaDefinitionsFittingV6.Side.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition CrosBiCrosDeviceType = MdaDefinitionsFittingV6.CrosBiCrosDeviceType.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition IsResetSettingsInProgress = MdaDefinitionsFittingV6.IsResetSettingsInProgress.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition IsDemoUnit = MdaDefinitionsFittingV6.IsDemoUnit.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition AllowedToBeReadByAnyZenrovioInspire = MdaDefinitionsFittingV6.AllowedToBeReadByAnyZenrovioInspire.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition HAFirmwareUpgradeStatus = MdaDefinitionsFittingV6.HAFirmwareUpgradeStatus.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition FittingFormula = MdaDefinitionsFittingV6.FittingFormula.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition PatientName = MdaDefinitionsFittingV6.PatientName.OffsetBy(FittingMdaOffset);

        // Additional V6 Fields - after fitting data
        // HearingAid ID: 20 bytes (160 bits) starting at byte 62
        public static readonly BitMaskFieldDefinition HearingAidID = new BitMaskFieldDefinition(
            "HearingAidID",
            startByte: 62,
            mostSignificantBitIndex: 7,
            bitLength: 160);

        // Other HearingAid ID: 20 bytes (160 bits) starting at byte 82
        public static readonly BitMaskFieldDefinition OtherHearingAidID = new BitMaskFieldDefinition(
            "OtherHearingAidID",
            startByte: 82,
            mostSignificantBitIndex: 7,
            bitLength: 160);
    }
}
