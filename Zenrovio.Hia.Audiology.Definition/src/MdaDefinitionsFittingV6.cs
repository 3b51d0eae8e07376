/*
 * Maps a fitting data block, addressed by byte offset from its start, onto named bit fields such
 * as version numbers, device flags, audiogram points, per-memory settings, timestamps and measured
 * curves. Each static readonly field pairs a name with a byte offset, the highest bit it uses in
 * that byte, and a width in bits, as the byte-3 comment lays out. A field wider than the bits left
 * in its byte runs on from bit 7 of the following bytes. The definitions hold no buffer and no
 * logic; they are read-only state built by the static initializer before first use, and code that
 * reads or writes the block picks them out by field. Many bytes are shared by several definitions,
 * so a change to any offset or width must be checked against its neighbours.
 */
namespace Zenrovio.Hia.Audiology.Definition
{
   using Zenrovio.Framework.IO;

   /// <summary>
   /// Declaration order does not follow byte order: bytes 45, 77 to 84, 121 and 149 gain entries
   /// far from their neighbours, so scan the whole class before reusing a bit. No definition here
   /// covers bytes 124 to 127 or byte 170, and several bytes leave their top bits unassigned.
   /// </summary>
   public static class MdaDefinitionsFittingV6
   {
      /// <summary>
      /// Occupies bits 7 to 2 of byte 0, a 6-bit value from 0 to 63.
      /// </summary>
      public static readonly BitMaskFieldDefinition ReleaseVersion = new BitMaskFieldDefinition(nameof(ReleaseVersion), 0, 7, 6);
      /// <summary>
      /// Starts at bit 1 of byte 0 and, with only two bits left there, continues into bits 7 to 4
      /// of byte 1: 2 + 4 = 6 bits. Byte 0 is therefore fully used by this field and the one above
      /// it.
      /// </summary>
      public static readonly BitMaskFieldDefinition DevelopmentVersion = new BitMaskFieldDefinition(nameof(DevelopmentVersion), 0, 1, 6);
      /// <summary>
      /// Takes the low four bits of byte 1 (bits 3 to 0) plus all of byte 2, 4 + 8 = 12 bits,
      /// ending exactly where byte 3 begins; widening it would spill into the byte-3 fields.
      /// </summary>
      public static readonly BitMaskFieldDefinition ReceiverModelId = new BitMaskFieldDefinition(nameof(ReceiverModelId), 1, 3, 12);
      /// <summary>
      /// Byte 3 is fully packed: bits 7..5 here, bit 4 AllowedToBeReadByAnyZenrovioInspire, bits
      /// 3..2 CrosBiCrosDeviceType, bit 1 Side, bit 0 AutoFitHasRun.
      /// </summary>
      public static readonly BitMaskFieldDefinition HAFirmwareUpgradeStatus = new BitMaskFieldDefinition(nameof(HAFirmwareUpgradeStatus), 3, 7, 3);
      public static readonly BitMaskFieldDefinition AllowedToBeReadByAnyZenrovioInspire = new BitMaskFieldDefinition(nameof(AllowedToBeReadByAnyZenrovioInspire), 3, 4, 1);
      public static readonly BitMaskFieldDefinition CrosBiCrosDeviceType = new BitMaskFieldDefinition(nameof(CrosBiCrosDeviceType), 3, 3, 2);
      /// <summary>
      /// The name passed here is a string literal rather than the field's own identifier, so
      /// anything that looks definitions up or reports them by name sees that string, not the field
      /// name. The flag sits at bit 6 of byte 4, between the bit-7 flag below and the 6-bit field
      /// at bits 5 to 0.
      /// </summary>
      public static readonly BitMaskFieldDefinition IsResetSettingsInProgress = new BitMaskFieldDefinition("IsResetInProgress", 4, 6, 1);
      public static readonly BitMaskFieldDefinition IsDemoUnit = new BitMaskFieldDefinition(nameof(IsDemoUnit), 4, 7, 1);
      public static readonly BitMaskFieldDefinition Side = new BitMaskFieldDefinition(nameof(Side), 3, 1, 1);
      public static readonly BitMaskFieldDefinition AutoFitHasRun = new BitMaskFieldDefinition(nameof(AutoFitHasRun), 3, 0, 1);
      /// <summary>
      /// Bits 5 to 0 of byte 4, six bits, which together with the two flags at bits 7 and 6 fill
      /// byte 4 completely.
      /// </summary>
      public static readonly BitMaskFieldDefinition FittingFormula = new BitMaskFieldDefinition(nameof(FittingFormula), 4, 5, 6);
      /// <summary>
      /// 320 bits is 40 whole bytes starting at bit 7 of byte 5, so it covers bytes 5 to 44 and
      /// ends just before byte 45, where the flags at bits 7 and 6 and the 22-bit field below
      /// begin.
      /// </summary>
      public static readonly BitMaskFieldDefinition PatientName = new BitMaskFieldDefinition(nameof(PatientName), 5, 7, 320);
      /// <summary>
      /// Starts at bit 5 of byte 45, under the two single-bit flags declared further down at bits 7
      /// and 6, and runs 6 + 8 + 8 = 22 bits through the end of byte 47; byte 48 is next used by a
      /// bit-7 flag.
      /// </summary>
      public static readonly BitMaskFieldDefinition DisplayPair = new BitMaskFieldDefinition(nameof(DisplayPair), 45, 5, 22);
      /// <summary>
      /// The three 2-bit source selectors share byte 54: this one at bits 5 and 4, the next at bits
      /// 3 and 2, the last at bits 1 and 0. Bits 7 and 6 of that byte are not assigned here.
      /// </summary>
      public static readonly BitMaskFieldDefinition AudiogramUCLSource = new BitMaskFieldDefinition(nameof(AudiogramUCLSource), 54, 5, 2);
      public static readonly BitMaskFieldDefinition AudiogramBCLSource = new BitMaskFieldDefinition(nameof(AudiogramBCLSource), 54, 3, 2);
      public static readonly BitMaskFieldDefinition AudiogramThresholdSource = new BitMaskFieldDefinition(nameof(AudiogramThresholdSource), 54, 1, 2);
      /// <summary>
      /// Bytes 55 to 65 hold eleven audiogram points indexed 0 to 10, one byte each: a 1-bit point
      /// type at bit 7 and a 6-bit value at bits 5 to 0, leaving bit 6 unassigned. Point n is at
      /// byte 55 + n, so point 10 lands on byte 65.
      /// </summary>
      public static readonly BitMaskFieldDefinition ACAudiogramPointType0 = new BitMaskFieldDefinition(nameof(ACAudiogramPointType0), 55, 7, 1);
      public static readonly BitMaskFieldDefinition AudiogramThresholds0 = new BitMaskFieldDefinition(nameof(AudiogramThresholds0), 55, 5, 6);
      public static readonly BitMaskFieldDefinition ACAudiogramPointType1 = new BitMaskFieldDefinition(nameof(ACAudiogramPointType1), 56, 7, 1);
      public static readonly BitMaskFieldDefinition AudiogramThresholds1 = new BitMaskFieldDefinition(nameof(AudiogramThresholds1), 56, 5, 6);
      public static readonly BitMaskFieldDefinition ACAudiogramPointType2 = new BitMaskFieldDefinition(nameof(ACAudiogramPointType2), 57, 7, 1);
      public static readonly BitMaskFieldDefinition AudiogramThresholds2 = new BitMaskFieldDefinition(nameof(AudiogramThresholds2), 57, 5, 6);
      public static readonly BitMaskFieldDefinition ACAudiogramPointType3 = new BitMaskFieldDefinition(nameof(ACAudiogramPointType3), 58, 7, 1);
      public static readonly BitMaskFieldDefinition AudiogramThresholds3 = new BitMaskFieldDefinition(nameof(AudiogramThresholds3), 58, 5, 6);
      public static readonly BitMaskFieldDefinition ACAudiogramPointType4 = new BitMaskFieldDefinition(nameof(ACAudiogramPointType4), 59, 7, 1);
      public static readonly BitMaskFieldDefinition AudiogramThresholds4 = new BitMaskFieldDefinition(nameof(AudiogramThresholds4), 59, 5, 6);
      public static readonly BitMaskFieldDefinition ACAudiogramPointType5 = new BitMaskFieldDefinition(nameof(ACAudiogramPointType5), 60, 7, 1);
      public static readonly BitMaskFieldDefinition AudiogramThresholds5 = new BitMaskFieldDefinition(nameof(AudiogramThresholds5), 60, 5, 6);
      public static readonly BitMaskFieldDefinition ACAudiogramPointType6 = new BitMaskFieldDefinition(nameof(ACAudiogramPointType6), 61, 7, 1);
      public static readonly BitMaskFieldDefinition AudiogramThresholds6 = new BitMaskFieldDefinition(nameof(AudiogramThresholds6), 61, 5, 6);
      public static readonly BitMaskFieldDefinition ACAudiogramPointType7 = new BitMaskFieldDefinition(nameof(ACAudiogramPointType7), 62, 7, 1);
      public static readonly BitMaskFieldDefinition AudiogramThresholds7 = new BitMaskFieldDefinition(nameof(AudiogramThresholds7), 62, 5, 6);
      public static readonly BitMaskFieldDefinition ACAudiogramPointType8 = new BitMaskFieldDefinition(nameof(ACAudiogramPointType8), 63, 7, 1);
      public static readonly BitMaskFieldDefinition AudiogramThresholds8 = new BitMaskFieldDefinition(nameof(AudiogramThresholds8), 63, 5, 6);
      public static readonly BitMaskFieldDefinition ACAudiogramPointType9 = new BitMaskFieldDefinition(nameof(ACAudiogramPointType9), 64, 7, 1);
      public static readonly BitMaskFieldDefinition AudiogramThresholds9 = new BitMaskFieldDefinition(nameof(AudiogramThresholds9), 64, 5, 6);
      public static readonly BitMaskFieldDefinition ACAudiogramPointType10 = new BitMaskFieldDefinition(nameof(ACAudiogramPointType10), 65, 7, 1);
      public static readonly BitMaskFieldDefinition AudiogramThresholds10 = new BitMaskFieldDefinition(nameof(AudiogramThresholds10), 65, 5, 6);
      /// <summary>
      /// Bytes 66 to 76 repeat the same one-byte-per-point layout for the eleven points of this
      /// second set, type at bit 7 and value at bits 5 to 0, so point n is at byte 66 + n.
      /// </summary>
      public static readonly BitMaskFieldDefinition BCAudiogramPointType0 = new BitMaskFieldDefinition(nameof(BCAudiogramPointType0), 66, 7, 1);
      public static readonly BitMaskFieldDefinition BCL0 = new BitMaskFieldDefinition(nameof(BCL0), 66, 5, 6);
      public static readonly BitMaskFieldDefinition BCAudiogramPointType1 = new BitMaskFieldDefinition(nameof(BCAudiogramPointType1), 67, 7, 1);
      public static readonly BitMaskFieldDefinition BCL1 = new BitMaskFieldDefinition(nameof(BCL1), 67, 5, 6);
      public static readonly BitMaskFieldDefinition BCAudiogramPointType2 = new BitMaskFieldDefinition(nameof(BCAudiogramPointType2), 68, 7, 1);
      public static readonly BitMaskFieldDefinition BCL2 = new BitMaskFieldDefinition(nameof(BCL2), 68, 5, 6);
      public static readonly BitMaskFieldDefinition BCAudiogramPointType3 = new BitMaskFieldDefinition(nameof(BCAudiogramPointType3), 69, 7, 1);
      public static readonly BitMaskFieldDefinition BCL3 = new BitMaskFieldDefinition(nameof(BCL3), 69, 5, 6);
      public static readonly BitMaskFieldDefinition BCAudiogramPointType4 = new BitMaskFieldDefinition(nameof(BCAudiogramPointType4), 70, 7, 1);
      public static readonly BitMaskFieldDefinition BCL4 = new BitMaskFieldDefinition(nameof(BCL4), 70, 5, 6);
      public static readonly BitMaskFieldDefinition BCAudiogramPointType5 = new BitMaskFieldDefinition(nameof(BCAudiogramPointType5), 71, 7, 1);
      public static readonly BitMaskFieldDefinition BCL5 = new BitMaskFieldDefinition(nameof(BCL5), 71, 5, 6);
      public static readonly BitMaskFieldDefinition BCAudiogramPointType6 = new BitMaskFieldDefinition(nameof(BCAudiogramPointType6), 72, 7, 1);
      public static readonly BitMaskFieldDefinition BCL6 = new BitMaskFieldDefinition(nameof(BCL6), 72, 5, 6);
      public static readonly BitMaskFieldDefinition BCAudiogramPointType7 = new BitMaskFieldDefinition(nameof(BCAudiogramPointType7), 73, 7, 1);
      public static readonly BitMaskFieldDefinition BCL7 = new BitMaskFieldDefinition(nameof(BCL7), 73, 5, 6);
      public static readonly BitMaskFieldDefinition BCAudiogramPointType8 = new BitMaskFieldDefinition(nameof(BCAudiogramPointType8), 74, 7, 1);
      public static readonly BitMaskFieldDefinition BCL8 = new BitMaskFieldDefinition(nameof(BCL8), 74, 5, 6);
      public static readonly BitMaskFieldDefinition BCAudiogramPointType9 = new BitMaskFieldDefinition(nameof(BCAudiogramPointType9), 75, 7, 1);
      public static readonly BitMaskFieldDefinition BCL9 = new BitMaskFieldDefinition(nameof(BCL9), 75, 5, 6);
      public static readonly BitMaskFieldDefinition BCAudiogramPointType10 = new BitMaskFieldDefinition(nameof(BCAudiogramPointType10), 76, 7, 1);
      public static readonly BitMaskFieldDefinition BCL10 = new BitMaskFieldDefinition(nameof(BCL10), 76, 5, 6);
      /// <summary>
      /// Bytes 77 to 87 hold eleven 6-bit values at bits 5 to 0. For indexes 0 to 7 the top two
      /// bits of the same byte belong to the stimulus-shape fields declared below, so a write to
      /// either group must change only its own bits; bytes 85 to 87 leave bits 7 and 6 unassigned.
      /// </summary>
      public static readonly BitMaskFieldDefinition UCL0 = new BitMaskFieldDefinition(nameof(UCL0), 77, 5, 6);
      public static readonly BitMaskFieldDefinition UCL1 = new BitMaskFieldDefinition(nameof(UCL1), 78, 5, 6);
      public static readonly BitMaskFieldDefinition UCL2 = new BitMaskFieldDefinition(nameof(UCL2), 79, 5, 6);
      public static readonly BitMaskFieldDefinition UCL3 = new BitMaskFieldDefinition(nameof(UCL3), 80, 5, 6);
      public static readonly BitMaskFieldDefinition UCL4 = new BitMaskFieldDefinition(nameof(UCL4), 81, 5, 6);
      public static readonly BitMaskFieldDefinition UCL5 = new BitMaskFieldDefinition(nameof(UCL5), 82, 5, 6);
      public static readonly BitMaskFieldDefinition UCL6 = new BitMaskFieldDefinition(nameof(UCL6), 83, 5, 6);
      public static readonly BitMaskFieldDefinition UCL7 = new BitMaskFieldDefinition(nameof(UCL7), 84, 5, 6);
      public static readonly BitMaskFieldDefinition UCL8 = new BitMaskFieldDefinition(nameof(UCL8), 85, 5, 6);
      public static readonly BitMaskFieldDefinition UCL9 = new BitMaskFieldDefinition(nameof(UCL9), 86, 5, 6);
      public static readonly BitMaskFieldDefinition UCL10 = new BitMaskFieldDefinition(nameof(UCL10), 87, 5, 6);
      /// <summary>
      /// Eight 7-bit values, one per byte from 88 to 95 at bits 6 to 0; memory n is at byte 88 + n,
      /// and bit 7 of each of these bytes is not assigned here.
      /// </summary>
      public static readonly BitMaskFieldDefinition MemoryEnvironment0 = new BitMaskFieldDefinition(nameof(MemoryEnvironment0), 88, 6, 7);
      public static readonly BitMaskFieldDefinition MemoryEnvironment1 = new BitMaskFieldDefinition(nameof(MemoryEnvironment1), 89, 6, 7);
      public static readonly BitMaskFieldDefinition MemoryEnvironment2 = new BitMaskFieldDefinition(nameof(MemoryEnvironment2), 90, 6, 7);
      public static readonly BitMaskFieldDefinition MemoryEnvironment3 = new BitMaskFieldDefinition(nameof(MemoryEnvironment3), 91, 6, 7);
      public static readonly BitMaskFieldDefinition MemoryEnvironment4 = new BitMaskFieldDefinition(nameof(MemoryEnvironment4), 92, 6, 7);
      public static readonly BitMaskFieldDefinition MemoryEnvironment5 = new BitMaskFieldDefinition(nameof(MemoryEnvironment5), 93, 6, 7);
      public static readonly BitMaskFieldDefinition MemoryEnvironment6 = new BitMaskFieldDefinition(nameof(MemoryEnvironment6), 94, 6, 7);
      public static readonly BitMaskFieldDefinition MemoryEnvironment7 = new BitMaskFieldDefinition(nameof(MemoryEnvironment7), 95, 6, 7);
      /// <summary>
      /// Eight 3-bit values packed end to end with no gaps, 8 × 3 = 24 bits filling bytes 96 to 98
      /// exactly. Each start bit is three below the previous one and wraps into the next byte:
      /// memory 0 at byte 96 bits 7 to 5, memory 1 at bits 4 to 2.
      /// </summary>
      public static readonly BitMaskFieldDefinition MusicAdaptationLevelMemory0 = new BitMaskFieldDefinition(nameof(MusicAdaptationLevelMemory0), 96, 7, 3);
      public static readonly BitMaskFieldDefinition MusicAdaptationLevelMemory1 = new BitMaskFieldDefinition(nameof(MusicAdaptationLevelMemory1), 96, 4, 3);
      /// <summary>
      /// Only bits 1 and 0 remain in byte 96, so this value continues into bit 7 of byte 97. The
      /// same split occurs for memory 5, which takes bit 0 of byte 97 and bits 7 and 6 of byte 98.
      /// </summary>
      public static readonly BitMaskFieldDefinition MusicAdaptationLevelMemory2 = new BitMaskFieldDefinition(nameof(MusicAdaptationLevelMemory2), 96, 1, 3);
      public static readonly BitMaskFieldDefinition MusicAdaptationLevelMemory3 = new BitMaskFieldDefinition(nameof(MusicAdaptationLevelMemory3), 97, 6, 3);
      public static readonly BitMaskFieldDefinition MusicAdaptationLevelMemory4 = new BitMaskFieldDefinition(nameof(MusicAdaptationLevelMemory4), 97, 3, 3);
      public static readonly BitMaskFieldDefinition MusicAdaptationLevelMemory5 = new BitMaskFieldDefinition(nameof(MusicAdaptationLevelMemory5), 97, 0, 3);
      public static readonly BitMaskFieldDefinition MusicAdaptationLevelMemory6 = new BitMaskFieldDefinition(nameof(MusicAdaptationLevelMemory6), 98, 5, 3);
      public static readonly BitMaskFieldDefinition MusicAdaptationLevelMemory7 = new BitMaskFieldDefinition(nameof(MusicAdaptationLevelMemory7), 98, 2, 3);
      /// <summary>
      /// These eight 2-bit values reuse bits 7 and 6 of bytes 77 to 84, the bytes that already
      /// carry the 6-bit values 0 to 7 declared above at bits 5 to 0. Moving or widening either
      /// group changes the other's byte.
      /// </summary>
      public static readonly BitMaskFieldDefinition TinnitusStimulusShapeMemory0 = new BitMaskFieldDefinition(nameof(TinnitusStimulusShapeMemory0), 77, 7, 2);
      public static readonly BitMaskFieldDefinition TinnitusStimulusShapeMemory1 = new BitMaskFieldDefinition(nameof(TinnitusStimulusShapeMemory1), 78, 7, 2);
      public static readonly BitMaskFieldDefinition TinnitusStimulusShapeMemory2 = new BitMaskFieldDefinition(nameof(TinnitusStimulusShapeMemory2), 79, 7, 2);
      public static readonly BitMaskFieldDefinition TinnitusStimulusShapeMemory3 = new BitMaskFieldDefinition(nameof(TinnitusStimulusShapeMemory3), 80, 7, 2);
      public static readonly BitMaskFieldDefinition TinnitusStimulusShapeMemory4 = new BitMaskFieldDefinition(nameof(TinnitusStimulusShapeMemory4), 81, 7, 2);
      public static readonly BitMaskFieldDefinition TinnitusStimulusShapeMemory5 = new BitMaskFieldDefinition(nameof(TinnitusStimulusShapeMemory5), 82, 7, 2);
      public static readonly BitMaskFieldDefinition TinnitusStimulusShapeMemory6 = new BitMaskFieldDefinition(nameof(TinnitusStimulusShapeMemory6), 83, 7, 2);
      public static readonly BitMaskFieldDefinition TinnitusStimulusShapeMemory7 = new BitMaskFieldDefinition(nameof(TinnitusStimulusShapeMemory7), 84, 7, 2);
      /// <summary>
      /// Byte 99 carries five flags at bits 4 to 0; bits 7 to 5 are not assigned here.
      /// </summary>
      public static readonly BitMaskFieldDefinition MiniMobileEnabled = new BitMaskFieldDefinition(nameof(MiniMobileEnabled), 99, 4, 1);
      public static readonly BitMaskFieldDefinition ReceiverChangePromptOccurred = new BitMaskFieldDefinition(nameof(ReceiverChangePromptOccurred), 99, 3, 1);
      public static readonly BitMaskFieldDefinition ReceiverChangeInProgress = new BitMaskFieldDefinition(nameof(ReceiverChangeInProgress), 99, 2, 1);
      public static readonly BitMaskFieldDefinition UserTestMode = new BitMaskFieldDefinition(nameof(UserTestMode), 99, 1, 1);
      public static readonly BitMaskFieldDefinition AidInTestMode = new BitMaskFieldDefinition(nameof(AidInTestMode), 99, 0, 1);
      /// <summary>
      /// Bit 7 of byte 45; with the bit-6 flag declared near the end of the class and the 22-bit
      /// field that starts at bit 5, byte 45 is fully used.
      /// </summary>
      public static readonly BitMaskFieldDefinition IsEnvironmentChangeInProgress = new BitMaskFieldDefinition(nameof(IsEnvironmentChangeInProgress), 45, 7, 1);
      /// <summary>
      /// Single flag at bit 7 of byte 48, the first byte after the 22-bit field that ends at byte
      /// 47.
      /// </summary>
      public static readonly BitMaskFieldDefinition ReadByInspire = new BitMaskFieldDefinition(nameof(ReadByInspire), 48, 7, 1);
      /// <summary>
      /// Bytes 100 and 101 are each fully used by eight 1-bit flags, one per bit from 7 down to 0.
      /// </summary>
      public static readonly BitMaskFieldDefinition CustomizedParameters = new BitMaskFieldDefinition(nameof(CustomizedParameters), 100, 7, 1);
      public static readonly BitMaskFieldDefinition CheckForFittingFormulaConflict = new BitMaskFieldDefinition(nameof(CheckForFittingFormulaConflict), 100, 6, 1);
      public static readonly BitMaskFieldDefinition FirstTargetMatchAppliedToMem6 = new BitMaskFieldDefinition(nameof(FirstTargetMatchAppliedToMem6), 100, 5, 1);
      public static readonly BitMaskFieldDefinition AutoAcclimatizationStartLevel = new BitMaskFieldDefinition(nameof(AutoAcclimatizationStartLevel), 100, 4, 1);
      public static readonly BitMaskFieldDefinition AdaptiveExpansionApplied = new BitMaskFieldDefinition(nameof(AdaptiveExpansionApplied), 100, 3, 1);
      public static readonly BitMaskFieldDefinition AFIStateIsValid = new BitMaskFieldDefinition(nameof(AFIStateIsValid), 100, 2, 1);
      public static readonly BitMaskFieldDefinition ProcessedAutoPathCondition = new BitMaskFieldDefinition(nameof(ProcessedAutoPathCondition), 100, 1, 1);
      public static readonly BitMaskFieldDefinition TouchMemoryAndVolumeControlConfigurationPromptOccurred = new BitMaskFieldDefinition(nameof(TouchMemoryAndVolumeControlConfigurationPromptOccurred), 100, 0, 1);
      /// <summary>
      /// As with the reset flag in byte 4, the stored name is this string literal rather than the
      /// field identifier, so name-based lookups and reports see the literal.
      /// </summary>
      public static readonly BitMaskFieldDefinition FunctionsLikeDigitalRotaryTinnitus = new BitMaskFieldDefinition("FunctionsLikeDigitalRotrayTinnitus", 101, 7, 1);
      public static readonly BitMaskFieldDefinition RemoteMicEnabled = new BitMaskFieldDefinition(nameof(RemoteMicEnabled), 101, 6, 1);
      public static readonly BitMaskFieldDefinition FittedAsBinaural = new BitMaskFieldDefinition(nameof(FittedAsBinaural), 101, 5, 1);
      public static readonly BitMaskFieldDefinition SubscriptionEnabled = new BitMaskFieldDefinition(nameof(SubscriptionEnabled), 101, 4, 1);
      public static readonly BitMaskFieldDefinition VentSetByInspire = new BitMaskFieldDefinition(nameof(VentSetByInspire), 101, 3, 1);
      public static readonly BitMaskFieldDefinition ChangedByBestFitPro = new BitMaskFieldDefinition(nameof(ChangedByBestFitPro), 101, 2, 1);
      public static readonly BitMaskFieldDefinition PushButtonMixed = new BitMaskFieldDefinition(nameof(PushButtonMixed), 101, 1, 1);
      public static readonly BitMaskFieldDefinition FunctionsLikeDRVC = new BitMaskFieldDefinition(nameof(FunctionsLikeDRVC), 101, 0, 1);
      /// <summary>
      /// Five bits at bits 4 to 0 of byte 102; bits 7 to 5 of that byte are not assigned here.
      /// </summary>
      public static readonly BitMaskFieldDefinition EarHookID = new BitMaskFieldDefinition(nameof(EarHookID), 102, 4, 5);
      /// <summary>
      /// Sixteen bits starting at bit 7 of byte 103 cover bytes 103 and 104 whole.
      /// </summary>
      public static readonly BitMaskFieldDefinition BestFitParameterSetVersion = new BitMaskFieldDefinition(nameof(BestFitParameterSetVersion), 103, 7, 16);
      /// <summary>
      /// Four bits at bits 3 to 0 of byte 105, values 0 to 15; the upper four bits of byte 105 are
      /// not assigned here.
      /// </summary>
      public static readonly BitMaskFieldDefinition TatraTelephoneBeepTonesLevelOffsetFrom60dB = new BitMaskFieldDefinition(nameof(TatraTelephoneBeepTonesLevelOffsetFrom60dB), 105, 3, 4);
      public static readonly BitMaskFieldDefinition TatraTelephoneBackCompatHasBeenRun = new BitMaskFieldDefinition(nameof(TatraTelephoneBackCompatHasBeenRun), 106, 7, 1);
      public static readonly BitMaskFieldDefinition TatraTelephoneBeepTonesEnabled = new BitMaskFieldDefinition(nameof(TatraTelephoneBeepTonesEnabled), 106, 6, 1);
      /// <summary>
      /// Byte 106 is fully packed: two flags at bits 7 and 6, then three 2-bit fields at bits 5 to
      /// 4, 3 to 2 and 1 to 0.
      /// </summary>
      public static readonly BitMaskFieldDefinition RicReceiverType = new BitMaskFieldDefinition(nameof(RicReceiverType), 106, 5, 2);
      public static readonly BitMaskFieldDefinition WirelessRemoteStyle = new BitMaskFieldDefinition(nameof(WirelessRemoteStyle), 106, 3, 2);
      public static readonly BitMaskFieldDefinition WirelessRemoteType = new BitMaskFieldDefinition(nameof(WirelessRemoteType), 106, 1, 2);
      /// <summary>
      /// Five single-bit flags fill bits 4 to 0 of byte 107; bits 7 to 5 are not assigned here.
      /// </summary>
      public static readonly BitMaskFieldDefinition E2EAccessoryStreamEnabled = new BitMaskFieldDefinition(nameof(E2EAccessoryStreamEnabled), 107, 4, 1);
      public static readonly BitMaskFieldDefinition E2ETinnitusEnabled = new BitMaskFieldDefinition(nameof(E2ETinnitusEnabled), 107, 3, 1);
      public static readonly BitMaskFieldDefinition E2EMuteEnabled = new BitMaskFieldDefinition(nameof(E2EMuteEnabled), 107, 2, 1);
      public static readonly BitMaskFieldDefinition E2EVolumeControlEnabled = new BitMaskFieldDefinition(nameof(E2EVolumeControlEnabled), 107, 1, 1);
      public static readonly BitMaskFieldDefinition E2EMemoryEnabled = new BitMaskFieldDefinition(nameof(E2EMemoryEnabled), 107, 0, 1);
      /// <summary>
      /// Byte 108 is fully packed: four flags at bits 7 to 4, then two 2-bit input levels at bits 3
      /// to 2 and 1 to 0.
      /// </summary>
      public static readonly BitMaskFieldDefinition UseMeasuredRECD = new BitMaskFieldDefinition(nameof(UseMeasuredRECD), 108, 7, 1);
      public static readonly BitMaskFieldDefinition IsRealEarCapable = new BitMaskFieldDefinition(nameof(IsRealEarCapable), 108, 6, 1);
      public static readonly BitMaskFieldDefinition IsTestREMToneLevelSetToPediatric = new BitMaskFieldDefinition(nameof(IsTestREMToneLevelSetToPediatric), 108, 5, 1);
      public static readonly BitMaskFieldDefinition UseAdvancedRealEarModelError = new BitMaskFieldDefinition(nameof(UseAdvancedRealEarModelError), 108, 4, 1);
      public static readonly BitMaskFieldDefinition AverageAREInputLevel = new BitMaskFieldDefinition(nameof(AverageAREInputLevel), 108, 3, 2);
      public static readonly BitMaskFieldDefinition SoftAREInputLevel = new BitMaskFieldDefinition(nameof(SoftAREInputLevel), 108, 1, 2);
      /// <summary>
      /// Byte 109 is fully used: two 2-bit values at bits 7 to 6 and 5 to 4, then a 4-bit value at
      /// bits 3 to 0.
      /// </summary>
      public static readonly BitMaskFieldDefinition PediatricGroup = new BitMaskFieldDefinition(nameof(PediatricGroup), 109, 7, 2);
      public static readonly BitMaskFieldDefinition ExperienceManagerLevel = new BitMaskFieldDefinition(nameof(ExperienceManagerLevel), 109, 5, 2);
      public static readonly BitMaskFieldDefinition VentID = new BitMaskFieldDefinition(nameof(VentID), 109, 3, 4);
      /// <summary>
      /// Fourteen bits: bits 5 to 0 of byte 110 (six) plus all eight bits of byte 111, so bits 7
      /// and 6 of byte 110 are not assigned here.
      /// </summary>
      public static readonly BitMaskFieldDefinition HaLockCode = new BitMaskFieldDefinition(nameof(HaLockCode), 110, 5, 14);
      /// <summary>
      /// Two 32-bit values on byte boundaries, bytes 112 to 115 and 116 to 119; how the four bytes
      /// combine into a number is up to the code that applies the definition.
      /// </summary>
      public static readonly BitMaskFieldDefinition FitTime = new BitMaskFieldDefinition(nameof(FitTime), 112, 7, 32);
      public static readonly BitMaskFieldDefinition DataLogClearedTimeInUTC = new BitMaskFieldDefinition(nameof(DataLogClearedTimeInUTC), 116, 7, 32);
      /// <summary>
      /// Byte 120 is fully packed: three bits at 7 to 5, four bits at 4 to 1 and a flag at bit 0.
      /// </summary>
      public static readonly BitMaskFieldDefinition EarpieceID = new BitMaskFieldDefinition(nameof(EarpieceID), 120, 7, 3);
      public static readonly BitMaskFieldDefinition EarbudID = new BitMaskFieldDefinition(nameof(EarbudID), 120, 4, 4);
      public static readonly BitMaskFieldDefinition IsTinnitusEnabledInAnyMemory = new BitMaskFieldDefinition(nameof(IsTinnitusEnabledInAnyMemory), 120, 0, 1);
      /// <summary>
      /// Byte 121 is declared out of bit order: its five definitions sit at bits 2 to 0, bit 3,
      /// bits 5 to 4, bit 7 and bit 6, which together fill the byte.
      /// </summary>
      public static readonly BitMaskFieldDefinition ExperienceLevelGeneration2 = new BitMaskFieldDefinition(nameof(ExperienceLevelGeneration2), 121, 2, 3);
      public static readonly BitMaskFieldDefinition HasBinauralNoiseReductionBeenModifiedInAFittingSession = new BitMaskFieldDefinition(nameof(HasBinauralNoiseReductionBeenModifiedInAFittingSession), 121, 3, 1);
      public static readonly BitMaskFieldDefinition InitialFitExperienceLevel = new BitMaskFieldDefinition(nameof(InitialFitExperienceLevel), 121, 5, 2);
      public static readonly BitMaskFieldDefinition CloudRemoteProgrammingEnabled = new BitMaskFieldDefinition(nameof(CloudRemoteProgrammingEnabled), 121, 7, 1);
      public static readonly BitMaskFieldDefinition IsSuiteFirmwareDownloadInProgress = new BitMaskFieldDefinition(nameof(IsSuiteFirmwareDownloadInProgress), 121, 6, 1);
      /// <summary>
      /// Ten bits: all of byte 122 plus bits 7 and 6 of byte 123, leaving bits 5 to 0 of byte 123
      /// unassigned.
      /// </summary>
      public static readonly BitMaskFieldDefinition LastCatalogRead = new BitMaskFieldDefinition(nameof(LastCatalogRead), 122, 7, 10);
      /// <summary>
      /// Bit 6 of byte 45, between the bit-7 flag and the 22-bit field at bit 5 declared earlier.
      /// </summary>
      public static readonly BitMaskFieldDefinition IsHeartRateReceiver = new BitMaskFieldDefinition(nameof(IsHeartRateReceiver), 45, 6, 1);
      /// <summary>
      /// Shares byte 149 with the first 7-bit model-error value below, which takes bits 6 to 0 of
      /// that byte.
      /// </summary>
      public static readonly BitMaskFieldDefinition UseAutoREMModelError = new BitMaskFieldDefinition(nameof(UseAutoREMModelError), 149, 7, 1);

      /// <summary>
      /// Twenty-one 7-bit values at bits 6 to 0 of bytes 128 to 148, index n at byte 128 + n; bit 7
      /// of each of these bytes is unassigned.
      /// </summary>
      public static readonly BitMaskFieldDefinition MeasuredREUG0 = new BitMaskFieldDefinition(nameof(MeasuredREUG0), 128, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG1 = new BitMaskFieldDefinition(nameof(MeasuredREUG1), 129, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG2 = new BitMaskFieldDefinition(nameof(MeasuredREUG2), 130, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG3 = new BitMaskFieldDefinition(nameof(MeasuredREUG3), 131, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG4 = new BitMaskFieldDefinition(nameof(MeasuredREUG4), 132, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG5 = new BitMaskFieldDefinition(nameof(MeasuredREUG5), 133, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG6 = new BitMaskFieldDefinition(nameof(MeasuredREUG6), 134, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG7 = new BitMaskFieldDefinition(nameof(MeasuredREUG7), 135, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG8 = new BitMaskFieldDefinition(nameof(MeasuredREUG8), 136, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG9 = new BitMaskFieldDefinition(nameof(MeasuredREUG9), 137, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG10 = new BitMaskFieldDefinition(nameof(MeasuredREUG10), 138, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG11 = new BitMaskFieldDefinition(nameof(MeasuredREUG11), 139, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG12 = new BitMaskFieldDefinition(nameof(MeasuredREUG12), 140, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG13 = new BitMaskFieldDefinition(nameof(MeasuredREUG13), 141, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG14 = new BitMaskFieldDefinition(nameof(MeasuredREUG14), 142, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG15 = new BitMaskFieldDefinition(nameof(MeasuredREUG15), 143, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG16 = new BitMaskFieldDefinition(nameof(MeasuredREUG16), 144, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG17 = new BitMaskFieldDefinition(nameof(MeasuredREUG17), 145, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG18 = new BitMaskFieldDefinition(nameof(MeasuredREUG18), 146, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG19 = new BitMaskFieldDefinition(nameof(MeasuredREUG19), 147, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredREUG20 = new BitMaskFieldDefinition(nameof(MeasuredREUG20), 148, 6, 7);
      /// <summary>
      /// Another twenty-one 7-bit values at bits 6 to 0 of bytes 149 to 169, index n at byte 149 +
      /// n. Among these bytes only byte 149 has its bit 7 taken, by the flag declared above.
      /// </summary>
      public static readonly BitMaskFieldDefinition MeasuredModelError0 = new BitMaskFieldDefinition(nameof(MeasuredModelError0), 149, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError1 = new BitMaskFieldDefinition(nameof(MeasuredModelError1), 150, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError2 = new BitMaskFieldDefinition(nameof(MeasuredModelError2), 151, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError3 = new BitMaskFieldDefinition(nameof(MeasuredModelError3), 152, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError4 = new BitMaskFieldDefinition(nameof(MeasuredModelError4), 153, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError5 = new BitMaskFieldDefinition(nameof(MeasuredModelError5), 154, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError6 = new BitMaskFieldDefinition(nameof(MeasuredModelError6), 155, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError7 = new BitMaskFieldDefinition(nameof(MeasuredModelError7), 156, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError8 = new BitMaskFieldDefinition(nameof(MeasuredModelError8), 157, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError9 = new BitMaskFieldDefinition(nameof(MeasuredModelError9), 158, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError10 = new BitMaskFieldDefinition(nameof(MeasuredModelError10), 159, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError11 = new BitMaskFieldDefinition(nameof(MeasuredModelError11), 160, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError12 = new BitMaskFieldDefinition(nameof(MeasuredModelError12), 161, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError13 = new BitMaskFieldDefinition(nameof(MeasuredModelError13), 162, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError14 = new BitMaskFieldDefinition(nameof(MeasuredModelError14), 163, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError15 = new BitMaskFieldDefinition(nameof(MeasuredModelError15), 164, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError16 = new BitMaskFieldDefinition(nameof(MeasuredModelError16), 165, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError17 = new BitMaskFieldDefinition(nameof(MeasuredModelError17), 166, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError18 = new BitMaskFieldDefinition(nameof(MeasuredModelError18), 167, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError19 = new BitMaskFieldDefinition(nameof(MeasuredModelError19), 168, 6, 7);
      public static readonly BitMaskFieldDefinition MeasuredModelError20 = new BitMaskFieldDefinition(nameof(MeasuredModelError20), 169, 6, 7);
      /// <summary>
      /// Zero width, so it covers no bits and gives only a position, byte 171, one past byte 170,
      /// which no definition here uses.
      /// </summary>
      public static readonly BitMaskFieldDefinition EndOfUserAreaB = new BitMaskFieldDefinition(nameof(EndOfUserAreaB), 171, 7, 0);
   }
}
