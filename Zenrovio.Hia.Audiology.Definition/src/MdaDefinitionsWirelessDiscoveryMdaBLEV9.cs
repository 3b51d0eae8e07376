/*
 * Lays out the wireless discovery block as BitMaskFieldDefinition constants. A one-byte Version
 * opens the block. The identity fields follow, reused from the V4 identity layout and moved one
 * byte earlier. Fitting fields come from the V6 fitting layout, moved 14 bytes later. Four IDs
 * fill bytes 62 to 109, ending at EndOfDataOffset. OffsetBy builds each moved field by copying the
 * name, bit index and length and adding the offset to the start byte.
 */
namespace Zenrovio.Hia.Audiology.Definition
{
    using Zenrovio.Framework.IO;

    /// <summary>
    /// This is a collection of structures that define the various versions of the wireless discovery mda.  The MDAs are 
    /// versions according to their breaking versions associated in the files above, with the largest
    /// possible breaking version being used to interpret the memory. 
    /// The WDMDA structure is not a real mda and only exists within the heart of the hearing aids.  The structure starts at 0x05F2 and is 128.
    /// It cannot be read from the hearing aid as MDAs and must be read prior to beginning any operation.  
    /// NOTE: this file should only contain constants.
    /// </summary>
    public static class MdaDefinitionsWirelessDiscoveryMdaBLEV9
    {
        /// <summary>
        /// Added to V4 start bytes, so each field moves one byte earlier. Byte 0 holds Version
        /// instead, and the V4 version fields, which would land at byte -1, are not mirrored.
        /// </summary>
        private const int AudiologyIdentityOffset = -1;
        private const int FittingMdaOffset = 14;
        /// <summary>
        /// Fitting fields end where the NFMI address begins; StartByteForNFMIID reuses this value.
        /// </summary>
        private const int EndOfFittingMdaOffset = 62;
        /// <summary>
        /// Equals the end of OtherHearingAidID: 62 + 4 + 4 + 20 + 20 = 110.
        /// </summary>
        public const int EndOfDataOffset = 110;

        /// <summary>
        /// Necessary because BitMaskFieldDefinition is readonly
        /// </summary>
        /// <param name="definition"></param>
        /// <param name="byteOffset"></param>
        /// <returns></returns>
        private static BitMaskFieldDefinition OffsetBy(this BitMaskFieldDefinition definition, int byteOffset)
        {
            // Returns a new definition rather than changing the source, so the V4 and V6 constants
            // stay as they are.
            return new BitMaskFieldDefinition(definition.Name,
                definition.StartByte + byteOffset,
                definition.MostSignificantBitIndex,
                definition.BitLength);
        }

        public static readonly BitMaskFieldDefinition Version = new BitMaskFieldDefinition( nameof(Version),0, 7, 8);

        /// <summary>
        /// Example: V4 ProductFamilyId starts at byte 2, bit 3, and is 12 bits long. Here it starts
        /// at byte 1, with the same bit index and length.
        /// </summary>
        public static readonly BitMaskFieldDefinition ProductFamilyId = MdaDefinitionsAudiologyIdentityV4.ProductFamilyId.OffsetBy(AudiologyIdentityOffset);
        public static readonly BitMaskFieldDefinition ProductLineId = MdaDefinitionsAudiologyIdentityV4.ProductLineId.OffsetBy(AudiologyIdentityOffset);
        public static readonly BitMaskFieldDefinition MatrixPeakOutput = MdaDefinitionsAudiologyIdentityV4.MatrixPeakOutput.OffsetBy(AudiologyIdentityOffset);

        public static readonly BitMaskFieldDefinition MatrixGain = MdaDefinitionsAudiologyIdentityV4.MatrixGain.OffsetBy(AudiologyIdentityOffset);
        public static readonly BitMaskFieldDefinition DesignGroupId = MdaDefinitionsAudiologyIdentityV4.DesignGroupId.OffsetBy(AudiologyIdentityOffset);
        public static readonly BitMaskFieldDefinition IsBrandedBySuite = MdaDefinitionsAudiologyIdentityV4.IsBrandedBySuite.OffsetBy(AudiologyIdentityOffset);

        public static readonly BitMaskFieldDefinition SerialNumberLength = MdaDefinitionsAudiologyIdentityV4.SerialNumberLength.OffsetBy(AudiologyIdentityOffset);
        public static readonly BitMaskFieldDefinition SerialNumber = MdaDefinitionsAudiologyIdentityV4.SerialNumber.OffsetBy(AudiologyIdentityOffset);

        /// <summary>
        /// Byte 16 in V4 becomes byte 15 here. FitDepthId, AidState and BrandTime are not carried
        /// over.
        /// </summary>
        public static readonly BitMaskFieldDefinition StyleId = MdaDefinitionsAudiologyIdentityV4.StyleId.OffsetBy(AudiologyIdentityOffset);
        public static readonly BitMaskFieldDefinition CircuitFeaturePackageId = MdaDefinitionsAudiologyIdentityV4.CircuitFeaturePackageId.OffsetBy(AudiologyIdentityOffset);

        /// <summary>
        /// Each fitting field keeps its V6 bit index and length, with 14 added to its start byte.
        /// </summary>
        public static readonly BitMaskFieldDefinition AutoFitHasRun = MdaDefinitionsFittingV6.AutoFitHasRun.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition Side = MdaDefinitionsFittingV6.Side.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition CrosBiCrosDeviceType = MdaDefinitionsFittingV6.CrosBiCrosDeviceType.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition IsResetSettingsInProgress = MdaDefinitionsFittingV6.IsResetSettingsInProgress.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition IsDemoUnit = MdaDefinitionsFittingV6.IsDemoUnit.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition AllowedToBeReadByAnyZenrovioInspire = MdaDefinitionsFittingV6.AllowedToBeReadByAnyZenrovioInspire.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition HAFirmwareUpgradeStatus = MdaDefinitionsFittingV6.HAFirmwareUpgradeStatus.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition FittingFormula = MdaDefinitionsFittingV6.FittingFormula.OffsetBy(FittingMdaOffset);
        public static readonly BitMaskFieldDefinition PatientName = MdaDefinitionsFittingV6.PatientName.OffsetBy(FittingMdaOffset);
        /// <summary>
        /// Defined directly at byte 59, bit 6, one bit long, between FittingMdaOffset and
        /// EndOfFittingMdaOffset, rather than through OffsetBy.
        /// </summary>
        public static readonly BitMaskFieldDefinition IsHeartRateReceiver = new BitMaskFieldDefinition(nameof(IsHeartRateReceiver), 59, 6, 1);

        /// <summary>
        /// Static initializers run in textual order, so these values must stay above the public ID
        /// fields that read them. Moved below, those fields would see zeros.
        /// </summary>
        private static int MostSignificantBitIndexForIds = 7;
        private static int HearingAidIdLengthInBytes = 20;
        private static int HearingAidIdLengthInBits = HearingAidIdLengthInBytes * 8;
        private static int NFMIIdLengthInBytes = 4;
        private static int NFMIIdLengthInBits = NFMIIdLengthInBytes * 8;
        private static int StartByteForNFMIID = EndOfFittingMdaOffset;
        private static int StartByteForOtherNFMIID = StartByteForNFMIID + NFMIIdLengthInBytes;
        /// <summary>
        /// Worked layout: the NFMI address starts at byte 62, the paired NFMI address at 66, the
        /// hearing aid ID at 70 and the other hearing aid ID at 90, each from bit 7.
        /// </summary>
        private static int StartByteForHearingAidID = StartByteForOtherNFMIID + NFMIIdLengthInBytes;
        private static int StartByteForOtherHearingAidID = StartByteForHearingAidID + HearingAidIdLengthInBytes;
        /// <summary>
        /// NFMI address fields are 32 bits long, and hearing aid ID fields are 160 bits long.
        /// </summary>
        public static readonly BitMaskFieldDefinition NFMIInstrumentAddress = new BitMaskFieldDefinition(nameof(NFMIInstrumentAddress),StartByteForNFMIID, MostSignificantBitIndexForIds, NFMIIdLengthInBits);
        public static readonly BitMaskFieldDefinition PairedNFMIInstrumentAddress = new BitMaskFieldDefinition(nameof(PairedNFMIInstrumentAddress), StartByteForOtherNFMIID, MostSignificantBitIndexForIds, NFMIIdLengthInBits);
        public static readonly BitMaskFieldDefinition HearingAidID = new BitMaskFieldDefinition( nameof(HearingAidID),StartByteForHearingAidID, MostSignificantBitIndexForIds, HearingAidIdLengthInBits);
        public static readonly BitMaskFieldDefinition OtherHearingAidID = new BitMaskFieldDefinition( nameof(OtherHearingAidID), StartByteForOtherHearingAidID, MostSignificantBitIndexForIds, HearingAidIdLengthInBits);
    }
}
