using System;
using System.Linq;
using Zenrovio.Framework.IO;

namespace Zenrovio.Hia.Audiology.Definition
{
    /// <summary>
    /// Data field definitions for the Discovery Mda version 8 over BLE.
    /// Defines the same fields as WirelessDiscoveryMdaBLEV6 plus heart rate and NFMI address fields.
    /// </summary>
    public static class MdaDefinitionsWirelessDiscoveryMdaBLEV8
    {
        /// <summary>
        /// Offset for Audiology Identity fields (from V2).
        /// </summary>
        private const int AudiologyIdentityOffset = -1;

        /// <summary>
        /// Offset for Fitting MDA fields (from V6, same offset as V6).
        /// </summary>
        private const int FittingMdaOffset = 14;

        /// <summary>
        /// End offset for Fitting MDA fields (before other V8-specific fields).
        /// Fitting fields have a specific end offset so we can append additional V8 fields after.
        /// </summary>
        private const int EndOfFittingMdaOffset = 62;

        /// <summary>
        /// End offset for V8 data.
        /// </summary>
        public const int EndOfDataOffset = 110;

        /// <summary>
        /// Helper method to create a new BitMaskFieldDefinition with an offset applied to StartByte.
        /// </summary>
        /// <param name="definition">The base field definition</param>
        /// <param name="byteOffset">The byte offset to add to StartByte</param>
        /// <returns>A new BitMaskFieldDefinition with the offset applied</returns>
        private static BitMaskFieldDefinition OffsetBy(this BitMaskFieldDefinition definition, int byteOffset)
        {
            // Builds a new definition rather than changing the shared V2 or V6 one, so the same
            // base field can be shifted differently by each discovery version. Only the start byte
            // moves; the name, most significant bit index and bit length are copied as they are.
            // With an offset of -1, a base field at byte 5 is read at byte 4 in this message.
            return new BitMaskFieldDefinition(
                definition.Name,
                definition.StartByte + byteOffset,
                definition.MostSignificantBitIndex,
                definition.BitLength);
        }

        /// <summary>
        /// Version field definition. Same as MdaDefinitionsWirelessDiscoveryMdaBLEV6.
        /// </summary>
        public static readonly BitMaskFieldDefinition Version = new BitMaskFieldDefinition(
            "Version",
            startByte: 0,
            mostSignificantBitIndex: 7,
            bitLength: 8);

        // Audiology Identity Fields (V2) - offset by -1 byte
        public static readonly BitMaskFieldDefinition ProductFamilyId = MdaDefinitionsAudiologyIdentityV2.ProductFamilyId.OffsetBy(AudiologyIdentityOffset);
        /// <summary>
        /// The identity fields sit one byte earlier here than in the V2 layout. Every field in this
        /// group must use the same offset so they keep their relative spacing; shifting one field
        /// alone would make it read bytes that belong to its neighbour.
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

        // Fitting MDA V6 Fields - offset by 14 bytes (same as V6)
        public static readonly BitMaskFieldDefinition AutoFitHasRun = MdaDefinitionsFittingV6.AutoFitHasRun.OffsetBy(FittingMdaOffset);
        /// <summary>
        /// The fitting fields are the V6 fitting layout moved 14 bytes into the message, the same
        /// as in the BLE V6 layout. A base field at byte 10 is therefore read at byte 24. These
        /// fields include IsDemoUnit, which the V7 and V9 layouts leave out.
        /// </summary>
        public static readonly BitMaskFieldDefinition Side = MdaDefinitionsFittingV6.Side.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition CrosBiCrosDeviceType = MdaDefinitionsFittingV6.CrosBiCrosDeviceType.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition IsResetSettingsInProgress = MdaDefinitionsFittingV6.IsResetSettingsInProgress.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition IsDemoUnit = MdaDefinitionsFittingV6.IsDemoUnit.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition AllowedToBeReadByAnyZenrovioInspire = MdaDefinitionsFittingV6.AllowedToBeReadByAnyZenrovioInspire.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition HAFirmwareUpgradeStatus = MdaDefinitionsFittingV6.HAFirmwareUpgradeStatus.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition FittingFormula = MdaDefinitionsFittingV6.FittingFormula.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition PatientName = MdaDefinitionsFittingV6.PatientName.OffsetBy(FittingMdaOffset);

        // Additional V8 Fields
        /// <summary>
        /// "Is connected to a Heart Rate monitor" field (bit 6 of byte 59).
        /// </summary>
        public static readonly BitMaskFieldDefinition IsHeartRateReceiver = new BitMaskFieldDefinition(
            "IsHeartRateReceiver",
            startByte: 59,
            mostSignificantBitIndex: 6,
            bitLength: 1);

        // NFMI/HearingAid ID reading positions, following the end of the fitting data at 62
        private static int MostSignificantBitIndexForIds = 7;
        /// <summary>
        /// These are plain static fields, not constants, and C# runs static initializers in the
        /// order they are written. They must stay above the public fields that read them. If they
        /// were moved below, those definitions would be built while these values were still zero.
        /// </summary>
        private static int HearingAidIdLengthInBytes = 20;
        private static int HearingAidIdLengthInBits = HearingAidIdLengthInBytes * 8;
        private static int NFMIIdLengthInBytes = 4;
        private static int NFMIIdLengthInBits = NFMIIdLengthInBytes * 8;
        /// <summary>
        /// The NFMI addresses begin where the fitting data ends, at byte 62. They must move with
        /// EndOfFittingMdaOffset if the fitting block changes size.
        /// </summary>
        private static int StartByteForNFMIID = EndOfFittingMdaOffset;
        /// <summary>
        /// Each field starts right after the one before it: 62 + 4 = 66, then 66 + 4 = 70, then 70
        /// + 20 = 90. The last field ends at 90 + 20 = 110, which matches EndOfDataOffset. If any
        /// length here changes, every later start byte and EndOfDataOffset move with it.
        /// </summary>
        private static int StartByteForOtherNFMIID = StartByteForNFMIID + NFMIIdLengthInBytes;
        // HearingAidID reading position: 70 bytes from MDA start (62 + 4 + 4)
        private static int StartByteForHearingAidID = StartByteForOtherNFMIID + NFMIIdLengthInBytes;
        // OtherHearingAidID reading position: 90 bytes from MDA start (70 + 20 = 90)
        private static int StartByteForOtherHearingAidID = StartByteForHearingAidID + HearingAidIdLengthInBytes;

        /// <summary>
        /// NFMI instrument address (4 bytes at position 62).
        /// </summary>
        public static readonly BitMaskFieldDefinition NFMIInstrumentAddress = new BitMaskFieldDefinition(
            "NFMIInstrumentAddress",
            startByte: StartByteForNFMIID,
            mostSignificantBitIndex: MostSignificantBitIndexForIds,
            bitLength: NFMIIdLengthInBits);

        /// <summary>
        /// Paired NFMI instrument address (4 bytes at position 66).
        /// Position 66 is shifted from 62 by the 4-byte NFMI address.
        /// </summary>
        public static readonly BitMaskFieldDefinition PairedNFMIInstrumentAddress = new BitMaskFieldDefinition(
            "PairedNFMIInstrumentAddress",
            startByte: StartByteForOtherNFMIID,
            mostSignificantBitIndex: MostSignificantBitIndexForIds,
            bitLength: NFMIIdLengthInBits);

        /// <summary>
        /// HearingAid ID (20 bytes at position 70).
        /// </summary>
        public static readonly BitMaskFieldDefinition HearingAidID = new BitMaskFieldDefinition(
            "HearingAidID",
            startByte: StartByteForHearingAidID,
            mostSignificantBitIndex: MostSignificantBitIndexForIds,
            bitLength: HearingAidIdLengthInBits);

        /// <summary>
        /// Other HearingAid ID (20 bytes at position 90).
        /// Calculated as 70 + 20 = 90 bytes from MDA start.
        /// </summary>
        public static readonly BitMaskFieldDefinition OtherHearingAidID = new BitMaskFieldDefinition(
            "OtherHearingAidID",
            startByte: StartByteForOtherHearingAidID,
            mostSignificantBitIndex: MostSignificantBitIndexForIds,
            bitLength: HearingAidIdLengthInBits);
    }
}
