/*
 * Writes default firmware parameter values into an HIAInstrument for two setups: a hearing aid
 * alone, and a hearing aid with a receiver. Each public method first walks every DSP memory, maps
 * its index to a firmware memory block, and writes per-memory values there. It then writes global
 * values into the main control memory and the in-situ calibration memories, branching on feature
 * support and product family. The hearing-aid method also rewrites certain stored easy-tune-less
 * control codes into other codes. The receiver method rewrites air-cond and swimming codes across
 * a set of blocks chosen by contextual UI support.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using static Zenrovio.Hia.Engineering.Firmware.ParamIdentifier;

#endregion

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
   public partial class CommonAdjustmentFunctions
   {
      /// <summary>
      /// Contains functions to write default firmware params.
      /// </summary>
      public static partial class Tesla
      {
         #region Public Methods

         /// <summary>
         /// Write firmware params for a hearing aid ONLY family.
         /// One specific command to write entire hearing aid.
         /// </summary>
         /// <param name="hiaInstrument">Instrument to be configured.</param>
         public static void SetDefaultParamForHearingAid(HIAInstrument hiaInstrument)
         {
            // Every DSP memory gets the same fixed values. None of them depend on the memory's
            // environment, unlike the receiver path's CROS mode.
            foreach (IMemory dspmemory in hiaInstrument.Memories)
            {
               // The DSP memory index is mapped to the firmware block that holds that memory's
               // parameters. All writes in this iteration go to that block.
               MemoryTypeID firmwareMemoryId = GetFirmwareMemory(dspmemory.MemoryIndex);
               
               // Deactivated 
               double deactivated = 0;
               hiaInstrument.SetParamValue(firmwareMemoryId, CROS_BI_CROS_MODE, deactivated);

               // Filter Band
               double filterBand = 5;
               // The value 5 for HYBRID_ENABLE is the same one the receiver path writes, so both
               // setups end with it.
               hiaInstrument.SetParamValue(firmwareMemoryId, HYBRID_ENABLE, filterBand);

               // Feedback Coupler, Ear Light RX 
               double noCoupler = 0;
               // This and the three writes below clear the flags that the receiver path sets to 1
               // on Quebec-or-newer families.
               hiaInstrument.SetParamValue(firmwareMemoryId, USER_CONTROL_FEEDBACK_COUPLER, noCoupler);

               // Noise Reduction Penalty.
               double disableNPenalty = 0;
               hiaInstrument.SetParamValue(firmwareMemoryId, SPEECH_TO_NOISE_REDUCTION_PENALTY, disableNPenalty);

               // Disable Additional Forward Gain.
               double disableAdditionalForwardGain = 0;
               hiaInstrument.SetParamValue(firmwareMemoryId, ADDITIONAL_FORWARD_GAIN_ENABLE, disableAdditionalForwardGain);

               // Optional treble rising at high vol for linear receiver.
               double disableOptionalTrebleRising = 0;
               hiaInstrument.SetParamValue(firmwareMemoryId, OPTIONAL_TREBLE_RISING_ENABLE, disableOptionalTrebleRising);
            }

            // MAIN CONTROL=NULL
            if ( hiaInstrument.GetParamDefinition(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_MAIN_CONTROL, 0) != null )
            {
               // Written only when the firmware definition contains the parameter. The receiver
               // path writes 1 here under the same guard.
               hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_MAIN_CONTROL, 0);
            }

            // PARAM:10537
            hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS, 0, 5, false);
            // With the index-0 write above, indices 0 to 10 get 5 down to -5, that is value = 5 -
            // index (index 3 gives 2). The receiver path writes this same table for non-2.4GHz
            // families and the reversed one for 2.4GHz families.
            hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS, 1, 4, false);
            hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS, 2, 3, false);
            hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS, 3, 2, false);
            hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS, 4, 1, false);
            hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS, 5, 0, false);
            hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS, 6, -1, false);
            hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS, 7, -2, false);
            hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS, 8, -3, false);
            hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS, 9, -4, false);
            hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS, 10, -5, false);

            // With in-situ measurement support, the ISI adjusted flag is cleared in the
            // calibration and alias blocks. Without it, every ISI operation flag in the main
            // control memory is cleared instead.
            if (hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ActiveInSituMeasurement))
            {
               hiaInstrument.SetParamValue(MemoryTypeID.ISI_CALIBRATION_MEM1, ISI_USER_ISI_ADJUSTED, 0);
               // The calibration layout varies. When MEM2 exists only it is cleared beside MEM1;
               // otherwise MEM3 and MEM4 are cleared.
               if (hiaInstrument.EngineeringInstrument.FirmwareData.MemoryBlockExists(MemoryTypeID.ISI_CALIBRATION_MEM2))
               {  
                  hiaInstrument.SetParamValue(MemoryTypeID.ISI_CALIBRATION_MEM2, ISI_USER_ISI_ADJUSTED, 0);
               }
               else
               {
                  hiaInstrument.SetParamValue(MemoryTypeID.ISI_CALIBRATION_MEM3, ISI_USER_ISI_ADJUSTED, 0);
                  hiaInstrument.SetParamValue(MemoryTypeID.ISI_CALIBRATION_MEM4, ISI_USER_ISI_ADJUSTED, 0);
               }
               
               // All four alias blocks are cleared whichever calibration layout was found, unlike
               // the receiver path, which touches only the backward ones.
               hiaInstrument.SetParamValue(MemoryTypeID.WEI_ALIAS_FORWARD1, ISI_USER_ISI_ADJUSTED, 0);
               hiaInstrument.SetParamValue(MemoryTypeID.WEI_ALIAS_FORWARD2, ISI_USER_ISI_ADJUSTED, 0);
               hiaInstrument.SetParamValue(MemoryTypeID.WEI_ALIAS_BACKWARD1, ISI_USER_ISI_ADJUSTED, 0);
               hiaInstrument.SetParamValue(MemoryTypeID.WEI_ALIAS_BACKWARD2, ISI_USER_ISI_ADJUSTED, 0);
            }
            else
            {
               hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, ISI_OPERATION_PATIENT_SELECT_DISABLE, 0);
               hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, ISI_OPERATION_PATIENT_PUSH_DISABLE, 0);
               hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, ISI_OPERATION_CANCEL_DISABLE_1,    0);
               hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, ISI_OPERATION_ZERO_DISABLE,        0);
               hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, ISI_OPERATION_CANCEL_DISABLE_2,    0);
               hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, ISI_OPERATION_ENABLE,              0);
            }
            
            #region EASYTUNE LESS

            //This is for Easy Tune Less.
            if (hiaInstrument.GetParamDefinition(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ET_LESS_LEVEL_1, 0) != null)
            {
               // The whole easy-tune-less block runs only when level 1 is defined. The double
               // value is cast to int, so any fraction is dropped before matching. Codes 22 and 23
               // become 6 and 7; any other code is left as stored.
               int easyTuneLessLevel1 = (int) hiaInstrument.GetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ET_LESS_LEVEL_1, 0);
               switch (easyTuneLessLevel1)
               {
                  case 22:
                     hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ET_LESS_LEVEL_1, 6.0);
                     break;
                  case 23:
                     hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ET_LESS_LEVEL_1, 7.0);
                     break;
               }

               // Level 2 is remapped by the same rule as level 1, independently of what level 1
               // held.
               int easyTuneLessLevel2 = (int) hiaInstrument.GetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ET_LESS_LEVEL_2, 0);
               switch (easyTuneLessLevel2)
               {
                  case 22:
                     hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ET_LESS_LEVEL_2, 6.0);
                     break;
                  case 23:
                     hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ET_LESS_LEVEL_2, 7.0);
                     break;
               }
               

               // User control adjustments related to ET Less.
               //   The switch value is mapped to its hearing aid only value,
               //   the decrease value follows it when both were equal.

               int currentEasyTuneLessSwitchValue = (int) hiaInstrument.GetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS_LESS, 0);
               int currentEasyTuneLessIncreaseValue = (int) hiaInstrument.GetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ET_LESS_INCREASE, 0);
               int currentEasyTuneLessDecreaseValue = (int) hiaInstrument.GetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ET_LESS_DECREASE, 0);
               
               // Starting from the current value means an unmatched code leaves valueToSet
               // unchanged and skips the switch write. The decrease logic below then compares
               // against that same value.
               int valueToSet = currentEasyTuneLessSwitchValue;
               // Codes map 54→2, 25→9, 24→8, 23→7, 22→6, and 45, 46 and 49 to 52 all map to 0. The
               // switch value is read before any write, so the mapping always sees the original
               // code.
               switch (currentEasyTuneLessSwitchValue)
               {
                  case 54:
                     valueToSet = 2;
                     hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS_LESS, valueToSet);
                     break;
                  case 25:
                     valueToSet = 9;
                     hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS_LESS, valueToSet);
                     break;
                  case 24:
                     valueToSet = 8;
                     hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS_LESS, valueToSet);
                     break;
                  case 23:
                     valueToSet = 7;
                     hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS_LESS, valueToSet);
                     break;
                  case 22:
                     valueToSet = 6;
                     hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS_LESS, valueToSet);
                     break;
                  case 45:
                  case 46:
                  case 49:
                  case 50:
                  case 51:
                  case 52:
                     valueToSet = 0;
                     hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS_LESS, valueToSet);
                     break;
               }

               // This write happens on every run, even for unmatched codes. For example, switch 24
               // with decrease 24 gives decrease 8, and switch 24 with decrease 10 gives 0. Switch
               // 3 with decrease 3 stays 3.
               hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ET_LESS_DECREASE, currentEasyTuneLessSwitchValue == currentEasyTuneLessDecreaseValue ? valueToSet : 0);

               // Only an increase code of 17 is rewritten, to 1. Other increase values stay
               // untouched.
               if (currentEasyTuneLessIncreaseValue == 17)
               {
                  hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ET_LESS_INCREASE, 1);
               }

               // Air-cond code 57 becomes 15 in the main control memory. This matches the pair the
               // receiver path picks between by platform.
               int userControlAirCond = (int) hiaInstrument.GetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_AIR_COND, 0);
               if (userControlAirCond == 57)
               {
                  hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_AIR_COND, 15);
               }

               // Swimming code 58 becomes 16, mirroring the air-cond rewrite above.
               int userControlTwoHSwimming = (int) hiaInstrument.GetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_TWO_H_SWIMMING, 0);
               if (userControlTwoHSwimming == 58)
               {
                  hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_TWO_H_SWIMMING, 16);
               }
            }
            #endregion EASYTUNE LESS
         }

         /// <summary>
         /// Write firmware params for Receiver platforms.
         /// Global and per memory parameters.
         /// </summary>
         /// <param name="hiaInstrument">Instrument to be configured.</param>
         public static void SetDefaultParamForReceiver(HIAInstrument hiaInstrument)
         {
            // Both family checks are evaluated once, before the loop, and reused for per-memory
            // and global decisions below.
            bool isPerseusQuebecOrNewerPlatform =  hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsQuebecOrNewer2_4GHz();
            // True for any family that is not Rome-or-newer 2.4GHz. This flag alone gates the FFT
            // volume and CROS NOLM writes.
            bool platformIsNotNewerThanRome2_4GHz = !hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ();
            // Contextual UI support selects which memory blocks hold the air-cond and swimming
            // values at the end of this method.
            bool supportsContextualUi = IAudiologyInstrumentExtensions.Has(hiaInstrument, AudiologyFeature.ContextualUI);

            foreach (IMemory dspmemory in hiaInstrument.Memories)
            {
               // Same index-to-block mapping as the hearing-aid path, so both methods write the
               // same firmware blocks.
               MemoryTypeID firmwareMemoryId = GetFirmwareMemory(dspmemory.MemoryIndex);

               /*Set FFT volume Related To ET More*/
               hiaInstrument.SetParamValue(firmwareMemoryId, BAND_EQ_MANUAL, 0);

               /*Set FFT volume Related To ET Less*/
               hiaInstrument.SetParamValue(firmwareMemoryId, VALUE_CONTROLLED_MAPPING_BAND, 0);

               // Filter Band
               hiaInstrument.SetParamValue(firmwareMemoryId, HYBRID_ENABLE, 5);

               // Memory's CROS/BiCROS mode, by memory environment.
               var switchMode = HearingAidOnlyEnvironments.Contains(dspmemory.MemoryEnvironment) ? 0 : 2;
               // Memories whose environment is in HearingAidOnlyEnvironments get mode 0; all
               // others get 2. The hearing-aid path writes 0 to every memory.
               hiaInstrument.SetParamValue(firmwareMemoryId, CROS_BI_CROS_MODE, switchMode);

               // Only instruments with the 2021v2 feature set are touched here. The stored speech
               // mode 1 is rewritten to 3, and any other value is kept.
               if (IAudiologyInstrumentExtensions.Has(hiaInstrument, AudiologyFeature.CoreSoftwareFeatureSet_2021v2))
               {
                  var currentSpeechModeValue = hiaInstrument.GetParamValue(firmwareMemoryId, TINNITUS_SPEECH_ENABLE);
                  if(currentSpeechModeValue == 1)
                  {
                     hiaInstrument.SetParamValue(firmwareMemoryId, TINNITUS_SPEECH_ENABLE, 3);
                  }
               }
               
               // Applies Only For Perseus Platform
               if (isPerseusQuebecOrNewerPlatform)
               {
                  // Feedback Coupler, Ear Light RX.
                  hiaInstrument.SetParamValue(firmwareMemoryId, USER_CONTROL_FEEDBACK_COUPLER, 1);

                  // Noise reduction penalty.
                  hiaInstrument.SetParamValue(firmwareMemoryId, SPEECH_TO_NOISE_REDUCTION_PENALTY, 1);

                  // Additional Forward Gain.
                  hiaInstrument.SetParamValue(firmwareMemoryId, ADDITIONAL_FORWARD_GAIN_ENABLE, 1);

                  // Optional treble rising at high vol.
                  hiaInstrument.SetParamValue(firmwareMemoryId, OPTIONAL_TREBLE_RISING_ENABLE, 1);
               }
            }

            // Guarded by the same definition check as the hearing-aid path, which writes 0 where
            // this writes 1.
            if (hiaInstrument.GetParamDefinition(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_MAIN_CONTROL, 0) != null)
            {
               hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_MAIN_CONTROL, 1);
            }

            // 2.4GHz wireless families get an ascending table; other families get the hearing-aid
            // path's descending one. For example, index 0 holds -5 in the first case and 5 in the
            // second.
            double[] userControlAdjustments = ProductFamilyExtensions.Is2_4GhzWirelessProductFamily(hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily)
                                                 ? new[] { -5.0,-4.0, -3.0, -2.0, -1.0, 0.0, 1.0, 2.0, 3.0, 4.0, 5.0 }
                                                 : new[] { 5.0, 4.0, 3.0, 2.0, 1.0,0.0,-1.0,-2.0, -3.0, -4.0, -5.0 };

            // User Control Adjustments.
            for (int array_index = 0; array_index < userControlAdjustments.Length; array_index++)
            {
               // Each index receives its table entry. The table length (11) sets how many indices
               // are written.
               hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_ADJUSTMENTS, array_index, userControlAdjustments[array_index], false);
            }

            // Written for every receiver instrument, regardless of family or features.
            hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, WDRC_LBCF0, 1);

            // Applies only to Turing
            if (platformIsNotNewerThanRome2_4GHz)
            {
               // The condition is the negated Rome check, so these two flags are cleared for every
               // family that is not Rome-or-newer 2.4GHz.
               hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, FFT_VOL_ENABLE, 0);
               hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, CROS_NOLM_ENABLE, 0);
            }

            // With in-situ support, only the two backward alias blocks get the flag set to 1; the
            // forward and calibration blocks are not written here. Without it, two ISI operation
            // flags in main control memory are set to 1.
            if (hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ActiveInSituMeasurement))
            {
               hiaInstrument.SetParamValue(MemoryTypeID.WEI_ALIAS_BACKWARD1, ISI_USER_ISI_ADJUSTED, 1);
               hiaInstrument.SetParamValue(MemoryTypeID.WEI_ALIAS_BACKWARD2, ISI_USER_ISI_ADJUSTED, 1);
            }
            else
            {
               hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, ISI_OPERATION_CANCEL_DISABLE_2, 1);
               hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, ISI_OPERATION_ENABLE, 1);
            }

            // Applies only to platforms older than Quebec
            if (!isPerseusQuebecOrNewerPlatform)
            {
               // Telecoil mix mode is cleared only on families that are not Quebec-or-newer.
               hiaInstrument.SetParamValue(MemoryTypeID.MAIN_CONTROL_MEMORY, USER_CONTROL_TELECOIL_MIX_MODE_ENABLE, 0);
            }

            /*start of user control params*/

            //For NFMI and 2.4Ghz platforms"USER_CONTROL_AIR_COND","USER_CONTROL_TWO_H_SWIMMING","USER_CONTROL_WIND" firmware is mapped to contexual UI.
            if (isPerseusQuebecOrNewerPlatform)
            {
               // User control setup splits by family. The air-cond and swimming reads below run
               // after these calls, so they see anything the calls wrote.
               SetUserControlAdjustmentsForNFMIReceiver(hiaInstrument);
            }
            else
            {
               SetUserControlParams(hiaInstrument);
            }

            IEnumerable<MemoryTypeID> gmrMemoryBlocks = GetGMRMemoryBlocks(supportsContextualUi);
            MemoryTypeID GMRPositionMemoryBlock = GetGMRPositionMemoryBlock(supportsContextualUi);
            // The value is read from the position block, which is the first block the list below
            // yields. It is cast to int before comparing.
            int userControlAirCond = (int) hiaInstrument.GetParamValue(GMRPositionMemoryBlock, USER_CONTROL_AIR_COND, 0);
            if (userControlAirCond == 31)
            {
               // Code 31 is replaced in every listed block: by 15 on Quebec-or-newer families, by
               // 57 otherwise. 57 is a code the hearing-aid path rewrites back to 15.
               int valueToSet = isPerseusQuebecOrNewerPlatform ? 15 : 57;
               gmrMemoryBlocks.ForEach((memoryBlock) => hiaInstrument.SetParamValue
               (memoryBlock,
                USER_CONTROL_AIR_COND,
                valueToSet));
            }

            int userControlTwoHSwimming = (int) hiaInstrument.GetParamValue(GMRPositionMemoryBlock, USER_CONTROL_TWO_H_SWIMMING, 0);
            // Code 32 is replaced the same way, by 16 or 58, across the same blocks.
            if (userControlTwoHSwimming == 32)
            {
               int valueToSet = isPerseusQuebecOrNewerPlatform ? 16 : 58;
               gmrMemoryBlocks.ForEach((memoryBlock) => hiaInstrument.SetParamValue
               (memoryBlock,
                USER_CONTROL_TWO_H_SWIMMING,
                valueToSet));
            }

            /*end of user control params*/
         }

         /// <summary>
         /// Yields three METADSP blocks with contextual UI, or USER_CONTROL_MEMORY alone without
         /// it. The iterator is lazy and runs again on each enumeration, yielding the same sequence
         /// each time.
         /// </summary>
         private static IEnumerable<MemoryTypeID> GetGMRMemoryBlocks(bool supportsContextualUI)
         {
            if (supportsContextualUI)
            {
               yield return MemoryTypeID.METADSP_BANDS_SHAPE_WFA_10_26_66_106_2;
               yield return MemoryTypeID.METADSP_BANDS_SHAPE_WFA_10_26_66;
               yield return MemoryTypeID.METADSP_BANDS_SHAPE_WFA_6_10_26_66;
            }
            else
            {
               yield return MemoryTypeID.USER_CONTROL_MEMORY;
            }
         }

         /// <summary>
         /// Returns the first block that GetGMRMemoryBlocks yields for the same flag. So the block
         /// read for the current code is always one of the blocks written.
         /// </summary>
         private static MemoryTypeID GetGMRPositionMemoryBlock(bool supportsContextualUI)
         {
            if (!supportsContextualUI)
            {
               return MemoryTypeID.USER_CONTROL_MEMORY;
            }
            return MemoryTypeID.METADSP_BANDS_SHAPE_WFA_10_26_66_106_2;
         }

         #endregion //Public Methods
      }
   }
}
