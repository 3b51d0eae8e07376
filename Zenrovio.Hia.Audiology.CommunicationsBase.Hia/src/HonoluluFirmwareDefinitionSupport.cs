/*
 * Extends the Charleston firmware-definition support with a table from content-type slots to
 * firmware memory type IDs and with a callback that runs after a read. The callback checks which
 * content types the read covered and refreshes the matching state on the HIA instrument: global
 * parameters, each memory's parameters and self-learning values, real-ear and self-diagnostic
 * data, wireless settings and voice notifications. It then fires a model-changed event for every
 * memory. Engineering exceptions raised on the way go to
 * ExceptionMapper.MapAndThrowEngineeringException. CreateSelfLearning fills a memory's
 * self-learning object from firmware parameters, guarded by a flag so it does this only once.
 */
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    public class HonoluluFirmwareDefinitionSupport : CharlestonFirmwareDefinitionSupport
    {
        #region Mapping between InstrumentContentTypes and MemoryTypeIDs
        /// <summary>
        /// Builds a jagged array in which each slot lists the memory type IDs that hold that slot's
        /// content. Unassigned slots stay null, so callers must handle null entries. Several slots
        /// share a memory type: slots 4, 18 and 19 all map to AR_TRAN1, slots 30 and 31 both map to
        /// 590, slots 21 and 34 both map to 610, and 631 appears in both slot 9 and slot 68.
        /// </summary>
        protected override MemoryTypeID[][] CreateContentTypeMapping()
        {
            // The highest slot set here is 69, so 125 leaves unused room. Asking for slot 125 or
            // above throws IndexOutOfRangeException.
            const int ArraySize = 125;
            MemoryTypeID[][] mapping = new MemoryTypeID[ArraySize][];

            mapping[1] = new MemoryTypeID[] { (MemoryTypeID)524 };
            mapping[50] = new MemoryTypeID[] { (MemoryTypeID)25 };
            mapping[2] = new MemoryTypeID[] { (MemoryTypeID)523 };
            mapping[51] = new MemoryTypeID[] { (MemoryTypeID)24 };
            mapping[3] = new MemoryTypeID[] { (MemoryTypeID)522 };
            mapping[4] = new MemoryTypeID[] { MemoryTypeID.AR_TRAN1 };
            mapping[5] = new MemoryTypeID[] { (MemoryTypeID)14 };
            mapping[6] = new MemoryTypeID[] { (MemoryTypeID)15 };
            mapping[7] = new MemoryTypeID[] { (MemoryTypeID)16 };
            mapping[8] = new MemoryTypeID[] { (MemoryTypeID)17 };
            mapping[39] = new MemoryTypeID[] { (MemoryTypeID)81 };
            // Slot 9 is the only slot that lists more than one memory type, with five entries.
            mapping[9] = new MemoryTypeID[] { (MemoryTypeID)631, (MemoryTypeID)92, (MemoryTypeID)93, (MemoryTypeID)94, (MemoryTypeID)95 };
            mapping[11] = new MemoryTypeID[] { (MemoryTypeID)11 };
            mapping[10] = new MemoryTypeID[] { (MemoryTypeID)501 };
            mapping[12] = new MemoryTypeID[] { (MemoryTypeID)44 };
            mapping[13] = new MemoryTypeID[] { (MemoryTypeID)560 };
            mapping[14] = new MemoryTypeID[] { (MemoryTypeID)550 };
            mapping[15] = new MemoryTypeID[] { (MemoryTypeID)570 };
            mapping[18] = new MemoryTypeID[] { MemoryTypeID.AR_TRAN1 };
            mapping[19] = new MemoryTypeID[] { MemoryTypeID.AR_TRAN1 };
            mapping[20] = new MemoryTypeID[] { (MemoryTypeID)539 };
            mapping[22] = new MemoryTypeID[] { (MemoryTypeID)574 };
            mapping[21] = new MemoryTypeID[] { (MemoryTypeID)610 };
            mapping[23] = new MemoryTypeID[] { (MemoryTypeID)563 };
            mapping[24] = new MemoryTypeID[] { (MemoryTypeID)22 };
            mapping[28] = new MemoryTypeID[] { (MemoryTypeID)40 };
            mapping[30] = new MemoryTypeID[] { (MemoryTypeID)590 };
            mapping[31] = new MemoryTypeID[] { (MemoryTypeID)590 };
            mapping[32] = new MemoryTypeID[] { (MemoryTypeID)62 };
            mapping[33] = new MemoryTypeID[] { (MemoryTypeID)63 };
            mapping[34] = new MemoryTypeID[] { (MemoryTypeID)610 };
            mapping[36] = new MemoryTypeID[] { (MemoryTypeID)76 };
            mapping[37] = new MemoryTypeID[] { (MemoryTypeID)78 };
            mapping[40] = new MemoryTypeID[] { (MemoryTypeID)65 };
            mapping[41] = new MemoryTypeID[] { (MemoryTypeID)66 };
            mapping[45] = new MemoryTypeID[] { (MemoryTypeID)70 };
            mapping[46] = new MemoryTypeID[] { (MemoryTypeID)617 };
            // Assigning null leaves this slot exactly as it would be if the line were absent. It
            // is written out so the slot is visibly left without a memory type.
            mapping[47] = null;
            mapping[48] = new MemoryTypeID[] { (MemoryTypeID)504 };
            mapping[49] = new MemoryTypeID[] { (MemoryTypeID)629 };
            mapping[52] = new MemoryTypeID[] { (MemoryTypeID)83 };
            mapping[53] = new MemoryTypeID[] { (MemoryTypeID)99 };
            mapping[54] = new MemoryTypeID[] { (MemoryTypeID)98 };
            mapping[59] = new MemoryTypeID[] { (MemoryTypeID)608 };
            mapping[63] = new MemoryTypeID[] { (MemoryTypeID)1011 };
            mapping[64] = new MemoryTypeID[] { (MemoryTypeID)1012 };
            mapping[65] = new MemoryTypeID[] { (MemoryTypeID)1014 };
            mapping[66] = new MemoryTypeID[] { (MemoryTypeID)1041 };
            mapping[68] = new MemoryTypeID[] { (MemoryTypeID)631 };
            mapping[69] = new MemoryTypeID[] { (MemoryTypeID)632 };

            return mapping;
        }
        #endregion
        #region Callbacks

        /// <summary>
        /// Does nothing when instrument is null. Each block is driven by whether contentTypes
        /// contains a given content type. Global state is handled first, then the memories in index
        /// order, then wireless and voice settings. Model-changed events fire last, so listeners
        /// see the refreshed values.
        /// </summary>
        protected override void OnSyncAdjustmentsSeparateFromApplyReadTransaction(IAudiologyInstrument instrument, InstrumentContentTypes contentTypes)
        {
            try
            {
                if (instrument != null)
                {
                    // Reading either the critical block or the global parameters is enough to
                    // resync the global adjustments.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.TatraCriticalBlock_A) || contentTypes.ContainsContent(InstrumentContentTypes.GlobalParameters))
                    {
                        (instrument as HIAInstrument).SyncInstrumentAdjustmentsWithUntrustedParameters();
                        // Every side other than Left gets the right-side enable value. For
                        // example, if Side held a value other than Left or Right, it would still
                        // be written as enable-right.
                        Side side = instrument.Side;
                        (instrument as HIAInstrument).SetParamValue(MemoryTypeID.AR_TRAN1, ParamIdentifier.BF_VCLENABLE, side == Side.Left ? (double)VCLEnableState.VCLENABLE_ENABLE_LEFT : (double)VCLEnableState.VCLENABLE_ENABLE_RIGHT);
						UpdateAcousticPlumbingItemOnRead(instrument);
                        ((AudiologyInstrumentBase)(instrument as HIAInstrument)).UpdateTwoStateOutputMode();
                    }

                    // Memory 0 is refreshed on a critical-block read as well as on a
                    // Memory1Parameters read. Its self-learning values are loaded straight after,
                    // from the freshly read parameters.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.TatraCriticalBlock_A) || contentTypes.ContainsContent(InstrumentContentTypes.Memory1Parameters))
                    {
                        (instrument as HIAInstrument).RefreshMemoryFromInstrument(0);
                        CreateSelfLearning(instrument, 0);
                    }

                    if (contentTypes.ContainsContent(InstrumentContentTypes.RealEarMeasurementData))
                    {
                        // Real-ear data is loaded only when the definition supports the real-ear
                        // feature. A read of that content on other definitions has no effect.
                        if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RealEarOnWeb))
                        {
                            instrument.Model.LoadAdvancedRealEarErrorFromEngineeringOnRead();
                            instrument.Model.LoadAdvancedRealEarResponsesFromEngineeringOnRead();
                        }
                    }

                    if (contentTypes.ContainsContent(InstrumentContentTypes.SelfDiagnosisData))
                    {
                        if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
                        {
                            // Switches self-diagnostics to data read from the aid rather than
                            // session data before the adjustments are refreshed from the captured
                            // baseline.
                            instrument.SelfDiagnostics.UseSessionFlag = false;
                            instrument.SelfDiagnostics.UseAidDataFlag = true;

                            (instrument as HIAInstrument).RefreshSelfDiagnosticAdjustments(instrument.SelfDiagnostics.BaselineCaptured);
                        }
                    }

                    if (contentTypes.ContainsContent(InstrumentContentTypes.UserCalibration2ParametersRAM))
                    {
                        instrument.Model.SaveMSGCurvesOnRead();
                    }

                    // A read of either virtual range refreshes every memory from index 1 to 4 that
                    // exists. The count check skips memories the instrument does not have.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange02) || contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange03) || contentTypes.ContainsContent(InstrumentContentTypes.Memory2Parameters))
                    {
                        if (instrument.Memories.Count > 1)
                        {
                            (instrument as HIAInstrument).RefreshMemoryFromInstrument(1);
                            CreateSelfLearning(instrument, 1);
                        }
                    }

                    if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange02) || contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange03) || contentTypes.ContainsContent(InstrumentContentTypes.Memory3Parameters))
                    {
                        if (instrument.Memories.Count > 2)
                        {
                            (instrument as HIAInstrument).RefreshMemoryFromInstrument(2);
                            CreateSelfLearning(instrument, 2);
                        }
                    }

                    if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange02) || contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange03) || contentTypes.ContainsContent(InstrumentContentTypes.Memory4Parameters))
                    {
                        if (instrument.Memories.Count > 3)
                        {
                            (instrument as HIAInstrument).RefreshMemoryFromInstrument(3);
                            CreateSelfLearning(instrument, 3);
                        }
                    }

                    if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange02) || contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange03) || contentTypes.ContainsContent(InstrumentContentTypes.Memory5Parameters))
                    {
                        // Unlike memories 1 to 3, the presence of memory 4 is tested with
                        // GetMemory(4) instead of the memory count.
                        if (instrument.GetMemory(4) != null)
                        {
                            (instrument as HIAInstrument).RefreshMemoryFromInstrument(4);
                            CreateSelfLearning(instrument, 4);
                        }
                    }

                    if (contentTypes.ContainsContent(InstrumentContentTypes.Wireless_Configuration))
                    {
                        (instrument as HIAInstrument).RefreshRemoteControlAdjustment();
                        (instrument as HIAInstrument).RefreshVolumeControlDirectionAdjustment();
                    }

                    if (contentTypes.ContainsContent(InstrumentContentTypes.VoiceOCLNotificationDirectory) || contentTypes.ContainsContent(InstrumentContentTypes.VoiceNotificationDirectory))
                    {
                        (instrument as HIAInstrument).RefreshVoiceNotificationAdjustments();
                    }

                    // Fires for every memory, whatever content was read, including memories that
                    // were not refreshed above.
                    for (int i = 0; i < instrument.Memories.Count; i++)
                    {
                        (instrument.Model.ModelAdapter as HIAModelAdapter).ManuallyFireModelChangedEvent(i);
                    }
                }
            }
            catch (Zenrovio.Hia.Engineering.EngineeringException ex)
            {
                // Only engineering exceptions are caught here. Every other exception propagates
                // unchanged.
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }
        }
        #endregion

        /// <summary>
        /// Runs only when the definition supports self-learning. Reads the saved volume level and
        /// the iteration count from the firmware memory for memoryIndex and copies them into the
        /// memory's SelfLearningBase. It assumes GetMemory(memoryIndex) returns a memory; the
        /// callers check this before calling.
        /// </summary>
        protected void CreateSelfLearning(IAudiologyInstrument ai, int memoryIndex)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning))
            {
                SelfLearningBase sl = (SelfLearningBase)ai.GetMemory(memoryIndex).SelfLearning;

                // Once DataWasReadFromAid is true, later reads leave the self-learning values
                // untouched. Values the object already holds are therefore not overwritten by
                // repeated reads.
                if (!sl.DataWasReadFromAid)
                {
                    bool slApplied = false;
                    double savedLevel = 0;

                    // Converts the memory index into the firmware memory type that holds that
                    // memory's parameters.
                    MemoryTypeID firmwareMemory = Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex);

                    var iInstrument = (HIAInstrument)ai;

                    savedLevel = iInstrument.GetParamValue(firmwareMemory, ParamIdentifier.BF_VCSAVELEVEL, 0);
                    double iterationCount = (iInstrument as HIAInstrument).GetParamValue(firmwareMemory, ParamIdentifier.BF_VCITERCOUNT, 0);

                    // Self-learning counts as applied whenever any iteration has run. For example,
                    // a count of 0 gives false and a count of 3 gives true.
                    slApplied = iterationCount == 0 ? false : true;

                    sl.SelfLearnedVC = savedLevel;
                    sl.SelfLearningApplied = slApplied;
                    // Set last, after both values are stored, so the next call for this memory
                    // skips the firmware reads.
                    sl.DataWasReadFromAid = true;
                }
            }
        }
    }

}
