/*
 * Writes fixed parameter defaults into a hearing instrument's firmware memory blocks and provides
 * helpers that read and adjust that parameter store. The main routine exits early for one product
 * family; otherwise it writes per-memory compression, noise and gain values, then global
 * noise-band, input and output values, and finally one of two blocks of zeroing writes chosen by
 * whether the product supports the SplitDSP feature. Other helpers rewrite button data values,
 * clear end-to-end gesture flags, list environments and indicator block IDs, test spatial-hearing
 * support, fill indicator tone slots and filter the voice indicator phrase types.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	public partial class CommonAdjustmentFunctions
	{
		/// <summary>
		/// These are adjustment functions that are reused by different gestures. Currently they are only valid in Tesla firmware
		/// </summary>
		public static partial class Tesla
		{

			/// <summary>
			/// Makes one pass of SetParamValue writes in a fixed order; later writes to the same
			/// parameter would win, so any new default added after an existing one overrides it.
			/// </summary>
			public static void SetDefaultParamForTransmitter(HIAInstrument hiaInstrument)
			{
				// BC_2_4GHz Requirement - Do not overwrite if it's HearClear Family >= Quebec2.4
				if (hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsQuebecOrNewer2_4GHz())
				{
					// Returning here leaves every parameter on the instrument as it was, including
					// the per-memory values below.
					return;
				}
				EngineeringInstrument cinst = ((EngineeringInstrument)hiaInstrument);
				// Written once in the global audio section before the loop, unlike the values that
				// follow, which are written into each memory's own block.
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.NUM_CHANNELS_IN_BANK, 0);

				foreach (IMemory memory in hiaInstrument.Memories)
				{
					// The firmware block comes from the memory's index, so every memory in
					// hiaInstrument.Memories gets its own copy of the values below.
					MemoryTypeID memoryBlock = GetFirmwareMemory(memory.MemoryIndex);

					hiaInstrument.SetParamValue(memoryBlock, ParamIdentifier.CROSS_OVER_FREQ, 0); // LPT - Low pass threshold
					hiaInstrument.SetParamValue(memoryBlock, ParamIdentifier.ATTACK_DETECTOR_THRESHOLD, 0); // TK - Compression threshold
					// The compression ratio is the only nonzero raw value in this group of five
					// compression settings.
					hiaInstrument.SetParamValue(memoryBlock, ParamIdentifier.COMPRESSION_RATIO, 5); // Compression ratio
					hiaInstrument.SetParamValue(memoryBlock, ParamIdentifier.TIME_CONSTANT_0, 0);  // Attack time
					hiaInstrument.SetParamValue(memoryBlock, ParamIdentifier.TIME_CONSTANT_1, 0);  // Release time

					// Set the noise management threshold to zero.
					hiaInstrument.SetParamValue(memoryBlock, ParamIdentifier.MAX_ADAPTIVE_DELTA, 0); // NMT - Noise management threshold
					hiaInstrument.SetParamValue(memoryBlock, ParamIdentifier.ADAP_NOISE_MGR_TIME_CONSTANT, 2);  // Syl/Synch detection timeconstant

					// Set the Gain Adjustments.
					hiaInstrument.SetParamValue(memoryBlock, ParamIdentifier.GAIN_ADJUSTMENT_0, 10);
					// Together with GAIN_ADJUSTMENT_0, the six gain adjustments step down over
					// indices 0 to 5 as 10, 10, 9, 8, 7, 7, and every memory gets the same set.
					hiaInstrument.SetParamValue(memoryBlock, ParamIdentifier.GAIN_ADJUSTMENT_1, 10);
					hiaInstrument.SetParamValue(memoryBlock, ParamIdentifier.GAIN_ADJUSTMENT_2, 9);
					hiaInstrument.SetParamValue(memoryBlock, ParamIdentifier.GAIN_ADJUSTMENT_3, 8);
					hiaInstrument.SetParamValue(memoryBlock, ParamIdentifier.GAIN_ADJUSTMENT_4, 7);
					hiaInstrument.SetParamValue(memoryBlock, ParamIdentifier.GAIN_ADJUSTMENT_5, 7);

				}
				//For D&S transmitter Noise band frequency parameter is PUCP
				if (hiaInstrument.GetParamDefinition(MemoryTypeID.AudioSectionGlobal,
					ParamIdentifier.NUM_NOISE_FREQ_BANDS, 0) != null)
				{
					// This write runs only when the instrument defines NUM_NOISE_FREQ_BANDS, so
					// instruments without it skip it instead of receiving an undefined parameter.
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.NUM_NOISE_FREQ_BANDS, 1);
				}
				// The eleven divider entries at indices 0 to 10 get the value index minus 5, so
				// index 0 gets -5, index 7 gets 2 and index 10 gets 5. Unlike the band count
				// above, these writes are not guarded by a definition check.
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.NOISE_FREQ_BAND_DIVIDERS, 0, -5, false);
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.NOISE_FREQ_BAND_DIVIDERS, 1, -4, false);
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.NOISE_FREQ_BAND_DIVIDERS, 2, -3, false);
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.NOISE_FREQ_BAND_DIVIDERS, 3, -2, false);
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.NOISE_FREQ_BAND_DIVIDERS, 4, -1, false);
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.NOISE_FREQ_BAND_DIVIDERS, 5, 0, false);
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.NOISE_FREQ_BAND_DIVIDERS, 6, 1, false);
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.NOISE_FREQ_BAND_DIVIDERS, 7, 2, false);
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.NOISE_FREQ_BAND_DIVIDERS, 8, 3, false);
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.NOISE_FREQ_BAND_DIVIDERS, 9, 4, false);
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.NOISE_FREQ_BAND_DIVIDERS, 10, 5, false);
				// All of these global input, output and volume writes set zero, except
				// MASTER_VOL_MANUAL_OFFSET, which gets 1.
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.INPUT_LEVEL_REAL_TIME, 0);
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.INPUT_LEVEL_USER_NC_VOLUME, 0);
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.MASTER_VOL_MANUAL_OFFSET, 1);
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.MAX_OUTPUT, 0);
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.OUTPUT_LIMIT_ENABLED, 0);
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.DIGITAL_VOLUME, 0);
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.PRESSURE_OUTPUT_CONTROL, 0);
				hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.PRESSURE_OUTPUT_LEVEL, 0);

				//If product supports splitdec, hard-code 0dB - same as ApplyRightHandHas shuts off directional microphone.
				if (hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SplitDSP))
				{
					// FC_BIN2_MICROPHONES is zeroed in the four blocks DECAudioRight3 to
					// DECAudioRight6. The MNL_THRESHOLD writes that follow mix the indexed
					// overload (index 0, false) with the short overload.
					hiaInstrument.SetParamValue(MemoryTypeID.DECAudioRight3, ParamIdentifier.FC_BIN2_MICROPHONES, 0);
					hiaInstrument.SetParamValue(MemoryTypeID.DECAudioRight4, ParamIdentifier.FC_BIN2_MICROPHONES, 0);
					hiaInstrument.SetParamValue(MemoryTypeID.DECAudioRight5, ParamIdentifier.FC_BIN2_MICROPHONES, 0);
					hiaInstrument.SetParamValue(MemoryTypeID.DECAudioRight6, ParamIdentifier.FC_BIN2_MICROPHONES, 0);
					hiaInstrument.SetParamValue(MemoryTypeID.BinauraLinkingRight3, ParamIdentifier.MNL_THRESHOLD, 0, 0, false);
					hiaInstrument.SetParamValue(MemoryTypeID.BinauraLinkingRight4, ParamIdentifier.MNL_THRESHOLD, 0, 0, false);
					hiaInstrument.SetParamValue(MemoryTypeID.DECAudioRight1, ParamIdentifier.MNL_THRESHOLD, 0);
					hiaInstrument.SetParamValue(MemoryTypeID.DECAudioRight2, ParamIdentifier.MNL_THRESHOLD, 0);

					// Exactly one of these two paths runs. Either the single TransmitterLeft0
					// block is written, or both XceedXbx blocks are written in its place.
					if (hiaInstrument.EngineeringInstrument.FirmwareData.MemoryBlockExists(MemoryTypeID.TransmitterLeft0))
					{
						hiaInstrument.SetParamValue(MemoryTypeID.TransmitterLeft0, ParamIdentifier.MNL_THRESHOLD, 0);
					}
					else
					{
						//XceedXbxDevelopmentConfig only has Right TRANSMITTER0 - Left TRANSMITTER0 has been removed.
						hiaInstrument.SetParamValue(MemoryTypeID.TransmitterLeft0_XceedXbx, ParamIdentifier.MNL_THRESHOLD, 0);
						hiaInstrument.SetParamValue(MemoryTypeID.TransmitterLeft1_XceedXbx, ParamIdentifier.MNL_THRESHOLD, 0);
					}
					// TransmitterLeft1 to TransmitterLeft3 are written with no existence check,
					// whichever branch ran above.
					hiaInstrument.SetParamValue(MemoryTypeID.TransmitterLeft1, ParamIdentifier.MNL_THRESHOLD, 0);
					hiaInstrument.SetParamValue(MemoryTypeID.TransmitterLeft2, ParamIdentifier.MNL_THRESHOLD, 0);
					hiaInstrument.SetParamValue(MemoryTypeID.TransmitterLeft3, ParamIdentifier.MNL_THRESHOLD, 0);

					// Uses the same existence test as TransmitterLeft0, choosing between
					// TransmitterLeft4 and the XceedXbx Left4/Left5 pair.
					if (hiaInstrument.EngineeringInstrument.FirmwareData.MemoryBlockExists(MemoryTypeID.TransmitterLeft4))
					{
						hiaInstrument.SetParamValue(MemoryTypeID.TransmitterLeft4, ParamIdentifier.MNL_THRESHOLD, 0, 0, false);
					}
					else
					{
						//XceedXbxDevelopmentConfig only contains Right Transmitter memories from TRANSMITTER4.
						hiaInstrument.SetParamValue(MemoryTypeID.TransmitterLeft4_XceedXbx, ParamIdentifier.MNL_THRESHOLD, 0, 0, false);
						hiaInstrument.SetParamValue(MemoryTypeID.TransmitterLeft5_XceedXbx, ParamIdentifier.MNL_THRESHOLD, 0, 0, false);
					}

					// These five writes run on every SplitDSP instrument, whichever branches were
					// taken above, so the XceedXbx Left6, Left8, Left9 and Right0 blocks are
					// always written here.
					hiaInstrument.SetParamValue(MemoryTypeID.TransmitterLeft11, ParamIdentifier.MNL_THRESHOLD, 0, 0, false);
					hiaInstrument.SetParamValue(MemoryTypeID.TransmitterLeft8_XceedXbx, ParamIdentifier.MNL_THRESHOLD, 0, 0, false);
					hiaInstrument.SetParamValue(MemoryTypeID.TransmitterLeft9_XceedXbx, ParamIdentifier.MNL_THRESHOLD, 0, 0, false);
					hiaInstrument.SetParamValue(MemoryTypeID.TransmitterLeft6_XceedXbx, ParamIdentifier.MNL_THRESHOLD, 0);
					hiaInstrument.SetParamValue(MemoryTypeID.TransmitterRight0_XceedXbx, ParamIdentifier.MNL_THRESHOLD, 0);

				}
				else
				{
					// Without SplitDSP, all of these writes go to the global audio section.
					// STATIC_FC_B indices 0 to 3 are zeroed, and DEC, noise reduction, mode and
					// offset parameters are set to zero.
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.STATIC_FC_B, 0, 0, false);
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.STATIC_FC_B, 1, 0, false);
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.STATIC_FC_B, 2, 0, false);
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.STATIC_FC_B, 3, 0, false);
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.DEC_ENABLED, 0, 0, false);
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.ATTACK_DETECTOR_TIME_CONSTANT, 0, 0, false);
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.NOISE_REDUC_ENABLED, 0);
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.MAXIMUM_NLA_GAIN, 0);
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.NOISE_CONTROL_DEPTH, 0);
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.NOISE_MANAGEMENT_THRESHOLD, 0);
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.NOISE_FLOOR, 0);
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.INPUT_OFFSET, 0, 0, false);
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.BR_MODE_MICROPHONES, 0, 0, false);
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.MODE_ENABLED, 0, 0, false);
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.NOISE_OFFSET, 0, 0, false);
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.BR_MODE_WATERFILTER_OFFSET, 0);
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.CH_1_MN_INPUT_OFFSET, 0);
				}
			}

			/// <summary>
			/// SetUserControlParams - needed because for NFMI OMNI and Standard devices - acceleromter
			/// gets turned off in Automatic mode.  Changing 3 memories back to be consistent with 4 
			/// in this method
			/// </summary>
			private static void SetUserControlParams(HIAInstrument hiaInstrument)
			{
				// All three button values are read before any write, so both checks below compare
				// the values as they were on entry. The double result is cast to int, which
				// truncates.
				int memory4 = (int)hiaInstrument.GetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.BUTTON_DATA_MEMORY_4, 0);
				int memory2 = (int)hiaInstrument.GetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.BUTTON_DATA_MEMORY_2, 0);
				int memory3 = (int)hiaInstrument.GetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.BUTTON_DATA_MEMORY_3, 0);

				//if memory4 is 18  - trumpet memory  - then Memory3 has to be 18
				if (memory4 == 18)
				{
					//Memory4 corresponds to 54 which is binary for 110110
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.BUTTON_DATA_MEMORY_4, 54);
					// memory4 still holds the value read on entry (18), not the 54 just written.
					// This test is true only when memory3 was also 18 on entry, and memory3 then
					// follows memory4 to 54.
					if (memory4 == memory3)
					{
						//if memory  3 was set to 18 (trumpet) but should be set to memory 4 (54) then adjust memory3 parameter to 54
						hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.BUTTON_DATA_MEMORY_3, 54);
					}
				}
				//if memory 2 is set to 1 - quiet memeory and memory 3 set to power memory
				//then set memory 2 to home adn zero out memory 3.
				if (memory2 == 0X01 && memory3 == 33)
				{
					//make home 010001 (memory 1 and sensitive mic) bitwise calculation of 1 logical AND sensitive mic directto toggle the sensitive mic off.
					//to save time use 17 
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.BUTTON_DATA_MEMORY_2, 17);
					// Example: with memory2 = 1 and memory3 = 33 on entry, memory2 becomes 17
					// (binary 010001) and memory3 becomes 0. If memory3 was 18 and the first rule
					// fired, this rule cannot fire, because 18 is not 33.
					hiaInstrument.SetParamValue(MemoryTypeID.AudioSectionGlobal, ParamIdentifier.BUTTON_DATA_MEMORY_3, 0);
				}
			}

			/// <summary>
			/// Leaves every gesture adjustment with its end-to-end adjustment unset; the other
			/// gesture settings are not touched.
			/// </summary>
			private static void SetUserControlAdjustmentsForNFMIReceiver(HIAInstrument hiaInstrument)
			{
				foreach (IGestureAdjustment gestureAdjustment in hiaInstrument.UserControlManager.GestureAdjustments)
				{
					// The flag is written only where it is currently set, so adjustments that are
					// already clear get no assignment.
					if (gestureAdjustment.E2EAdjustment.IsSet)
					{
						gestureAdjustment.E2EAdjustment.IsSet = false;
					}
				}
			}

			/// <summary>
			/// Builds a new list of eight environments on each get, so a caller that casts the
			/// result and changes it does not affect later callers.
			/// </summary>
			public static IEnumerable<MemoryEnvironment> HearingAidOnlyEnvironments
			{
				get
				{
					return new List<MemoryEnvironment>
					{
						MemoryEnvironment.TOTAL_DARKNESS1,
						MemoryEnvironment.NO_PRESETS,
						MemoryEnvironment.SPEECH_NORMAL_SNR,
						MemoryEnvironment.SPEECH_LOW_SNR,
						MemoryEnvironment.NOISE,
						MemoryEnvironment.LOUD,
						MemoryEnvironment.Music,
						MemoryEnvironment.QUIET
					};
				}
			}
			/// <summary>
			/// An iterator that yields the same 67 block IDs in the same order on every
			/// enumeration. It does not check whether a block exists on the current instrument, so
			/// callers that need that must test each ID themselves.
			/// </summary>
			public static IEnumerable<MemoryTypeID> GetGen3IndicatorBlocks()
			{
				yield return MemoryTypeID.ReceiverRight;
				yield return MemoryTypeID.ReceiverLeft;
				yield return MemoryTypeID.TransmitterLeft2_Xbx;
				yield return MemoryTypeID.TransmitterRight2_Xbx;
				yield return MemoryTypeID.Transmitter1;
				yield return MemoryTypeID.Transmitter2;
				yield return MemoryTypeID.Transmitter3;
				yield return MemoryTypeID.Transmitter4;
				yield return MemoryTypeID.DECAudioRight1;
				yield return MemoryTypeID.TransmitterRight0;
				yield return MemoryTypeID.TransmitterLeft2_Xceed;
				yield return MemoryTypeID.DECAudioRight3;
				yield return MemoryTypeID.DECAudioRight4;
				yield return MemoryTypeID.DECAudioRight5;
				yield return MemoryTypeID.DECAudioRight6;
				yield return MemoryTypeID.TransmitterRight1;
				yield return MemoryTypeID.TransmitterRight2_Xceed;
				yield return MemoryTypeID.BinauraLinkingRight4;
				yield return MemoryTypeID.TransmitterWireless;
				yield return MemoryTypeID.TransmitterLeft2_XceedXbx;
				yield return MemoryTypeID.TransmitterLeft5;
				yield return MemoryTypeID.TransmitterLeft10;
				yield return MemoryTypeID.TransmitterLeft11;
				yield return MemoryTypeID.TransmitterLeft8_XceedXbx;
				yield return MemoryTypeID.TransmitterLeft9_XceedXbx;
				yield return MemoryTypeID.TransmitterLeft6_XceedXbx;
				yield return MemoryTypeID.TransmitterRight0_XceedXbx;
				yield return MemoryTypeID.TransmitterLeft1;
				yield return MemoryTypeID.TransmitterLeft3;
				yield return MemoryTypeID.TransmitterLeft2;
				yield return MemoryTypeID.HAdLeft;
				yield return MemoryTypeID.HAdRight;
				yield return MemoryTypeID.ShowCase;
				yield return MemoryTypeID.ShowCaseMedia;
				yield return MemoryTypeID.HearingInstrumentID;
				yield return MemoryTypeID.GlobalGestureInfo;
				yield return MemoryTypeID.TransmitterLeft4;
				yield return MemoryTypeID.TransmitterLeft0_XceedXbx;
				yield return MemoryTypeID.TransmitterLeft1_XceedXbx;
				yield return MemoryTypeID.DECAudioRight2;
				yield return MemoryTypeID.WirelessSystemParamsLeft;
				yield return MemoryTypeID.WirelessSystemParamsRight;
				yield return MemoryTypeID.BinauraLinkingRight3;
				yield return MemoryTypeID.TransmitterLeft4_XceedXbx;
				yield return MemoryTypeID.TransmitterLeft5_XceedXbx;
				yield return MemoryTypeID.TransmitterLeft7;
				yield return MemoryTypeID.TransmitterLeft6;
				yield return MemoryTypeID.TransmitterRight6;
				yield return MemoryTypeID.TransmitterRight7;
				yield return MemoryTypeID.Audiogram;
				yield return MemoryTypeID.GlobalGestureInfo_XceedXbx;
				yield return MemoryTypeID.GlobalGestureInfoAdjustmentVolumesLeft;
				yield return MemoryTypeID.GlobalGestureInfoAdjustmentVolumesRight;
				yield return MemoryTypeID.ReceiverRight_L7l6;
				yield return MemoryTypeID.ReceiverLeft_L7l6;
				yield return MemoryTypeID.AudioSection_Xceed_XbxGlobal;
				yield return MemoryTypeID.TransmitterRight3_Xceed_Xbx;
				yield return MemoryTypeID.TransmitterRight4_Xceed_Xbx;
				yield return MemoryTypeID.TransmitterRight5_Xceed_Xbx;
				yield return MemoryTypeID.TransmitterWireless2;
				yield return MemoryTypeID.TransmitterLeft3_XceedXbx;
				yield return MemoryTypeID.TransmitterRight6_Xceed_Xbx;
				yield return MemoryTypeID.TransmitterLeft0;
				yield return MemoryTypeID.GlobalGestureInfo_Xceed_Xbx;
				yield return MemoryTypeID.HearingInstrumentID_Xceed_Xbx;
				yield return MemoryTypeID.GlobalAudiologySettingsLeft;
				yield return MemoryTypeID.GlobalAudiologySettingsRight;
			}

			/// <summary>
			/// Resolves the memory index to its target environment and hands off to the environment
			/// overload. An index with no memory gives false instead of an exception.
			/// </summary>
			public static bool DoesCurrentInstrumentStateSupportSpatialHearing(IAudiologyInstrument ai, int memoryIndex)
			{
				IMemory memory = ai.GetMemory(memoryIndex);
				if (memory == null)
					return false;
				return DoesCurrentInstrumentStateSupportSpatialHearing(ai, memory.TargetMemoryEnvironment);
			}

			/// <summary>
			/// True only when the instrument has the TargetGeneration feature and both the
			/// environment and the fitting formula report spatial-hearing support. The feature test
			/// comes first, so instruments without it never reach the fitting MDA.
			/// </summary>
			public static bool DoesCurrentInstrumentStateSupportSpatialHearing(IAudiologyInstrument ai, MemoryEnvironment memoryEnvironment)
			{
				if (!ai.Has(AudiologyFeature.TargetGeneration))
					return false;
				// An explicit cast, so a FittingMDA that is not an IFittingMdaV1 throws
				// InvalidCastException here.
				IFittingMdaV1 mda = (IFittingMdaV1)ai.FittingMDA;
				var ff = mda.FittingFormula;
				return
					memoryEnvironment.IsSpatialHearingSupported()
					&& ff.IsSpatialHearingSupported();
			}
			/// <summary>
			/// The start slot comes from BK_IND_MULTITONE_MAP in the given memoryTypeID, and the
			/// tone count from the indicator's Fixed presentation. The writes always go to
			/// ReceiverLeft whatever block was passed. Example: with start 4 and three tones, slots
			/// 4, 5 and 6 each get taperValue and its DSP channel. A tone count of zero writes
			/// nothing.
			/// </summary>
			public static void SetFrequencyParametersForPolyphonicPureToneIndicators(HIAInstrument hiaInstrument, IndicatorID indicatorID, MemoryTypeID memoryTypeID, double taperValue)
			{
				int indexToPark = (int)hiaInstrument.GetParamValue(memoryTypeID, ParamIdentifier.BK_IND_MULTITONE_MAP, 0);
				int toneCountForIndicatorID = GetToneCountInTST(indicatorID, IndicatorPresentationType.Fixed);

				for (int i = 0; i < toneCountForIndicatorID; i++)
				{
					hiaInstrument.SetParamValue(MemoryTypeID.ReceiverLeft, ParamIdentifier.BK_IND_TONE_FREQUENCIES, indexToPark + i, taperValue, false);
					// The frequency is truncated to int before lookup, so 1000.7 is looked up as
					// 1000. Because taperValue does not change inside the loop, every slot gets
					// the same channel.
					int valueForSignalBracketDsp = hiaInstrument.GetDSPChannelFromFrequency((int)taperValue);
					hiaInstrument.SetParamValue(MemoryTypeID.ReceiverLeft, ParamIdentifier.BK_IND_TONE_FREQUENCIES_DSP, indexToPark + i, valueForSignalBracketDsp, false);
				}
			}

			/// <summary>
			/// Obtain list of all PresentationBeepToneAdjustments this instrument supports
			/// </summary>
			/// <param name="ai">GrimmManagedInstrument</param>
			/// <returns><List<PresentationBeepToneAdjustment>/returns>
			public static List<PresentationBeepToneAdjustment> GetVoiceIndicatorPhraseTypesThisInstrumentSupports(IAudiologyInstrument ai)
			{
				// Builds a fresh list of every value declared in the enum, in the order
				// GetEnumValues returns them, so callers may change the returned list freely.
				List<PresentationBeepToneAdjustment> isAvailableTypes =
					typeof(PresentationBeepToneAdjustment).GetEnumValues().Cast<PresentationBeepToneAdjustment>().ToList();
				// Without the FlexKeypad feature, ProgramToneMemory4 is dropped; with it, every
				// enum value is kept.
				if (!ai.Has(AudiologyFeature.FlexKeypad))
				{
					isAvailableTypes.Remove(PresentationBeepToneAdjustment.ProgramToneMemory4);
				}

				return isAvailableTypes;
			}
		}
	}
}
