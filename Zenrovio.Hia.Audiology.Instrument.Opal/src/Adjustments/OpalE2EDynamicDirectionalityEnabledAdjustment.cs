/*
 * Ear-to-ear sync switch for dynamic directionality, bound either to a per-memory firmware
 * parameter or to a single global one, chosen from the device's features at construction.
 * OnSyncPositionWithParameters reads the stored value, moves the switch to the nearest taper
 * position without writing back, and then re-evaluates whether the switch is enabled.
 * SynchronizeWithInstrument runs only while the switch is on. It writes each memory's sync bit
 * from a comparison of this ear's and the other ear's directionality positions.
 * RefreshEnabledState is called at the end of every sync read, so the enabled state tracks the
 * binaural noise reduction adjustments.
 */
using System;
using System.Text;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Definition;

using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments
{
    /// <summary>
    /// Ear-to-ear sync of dynamic directionality, disabled whenever adaptive binaural noise
    /// reduction is on in any memory.
    /// </summary>
    public class OpalE2EDynamicDirectionalityEnabledAdjustment : OpalE2EInstrumentBaseAdjustment, IE2ESynchronization, IRefreshEnabledState
    {

        public OpalE2EDynamicDirectionalityEnabledAdjustment(HIAInstrument audInst)
        {
            m_name = "E2EDynamicDirectionalityEnabled";  
         
            m_undoTextType = UndoTextType.IncreaseDecrease;
            // The undo label is the shared E2E text and the directionality text joined by ": ".
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.E2EUndoText)
                                + ": " + AudiologyTranslator.GetString(AudiologyStringKeys.DirectionalityUndoText);

            // This per-memory type is the default; the else branch below replaces it, and each
            // branch sets the parameter type, identifier and tooltip together.
            ParameterType = ParameterType.HIAParameter;

            // Devices with per-memory E2E bits use a per-memory parameter; others use a single
            // global one.
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware)
                || audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.E2EControlWithDynamicDirectionality))
            {
                ParamIdentifier = ParamIdentifier.DynamicDirectionalityEnabled;
                m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.E2EDynamicDirectionalityEnabledToolTip);
            }
            else
            {
                ParameterType = ParameterType.GlobalHIAParameter;
                ParamIdentifier = ParamIdentifier.GlobalDynamicDirectionalityEnabled;
                m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.GlobalDynamicDirectionalityEnabledToolTip);
            }
           
        }

        /// <summary>
        /// Moves the switch to match the stored value and refreshes its enabled state; the
        /// parameters themselves are not changed.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            var parentHIAInst = (HIAInstrument)ParentInstrument;
            double value = Value;
            double globalParamValue = 0;
            int newPosition;

            switch (ParameterType)
            {
                case ParameterType.GlobalHIAParameter:
                    // A global value is stored once, so Memory1 is read whatever memory is active.
                    globalParamValue = parentHIAInst.GetParamValue(MemoryTypeID.Memory1, ParamIdentifier);
                    break;

                // Communication-device memories are skipped; the first other memory with a value
                // above zero sets the position, otherwise the last one read.
                case ParameterType.HIAParameter:

                    bool hasMemoryBeenSynced  = false;
                    // Example: memory 1 is a communication device, memory 2 holds 0 and memory 3
                    // holds 1. Memory 1 is skipped, memory 2 yields 0 and the loop continues, and
                    // memory 3 yields 1 and ends the loop.
                    foreach (var mem in ParentInstrument.GetAllMemories())
                    {
                        if (((IFittingMdaV1)ParentInstrument.FittingMDA).GetMemoryEnvironment(mem.MemoryIndex) == MemoryEnvironment.CommunicationDevices)
                        {
                            continue;
                        }

                        hasMemoryBeenSynced = true;
                        globalParamValue = parentHIAInst.GetParamValue(CommonAdjustmentFunctions.GetFirmwareMemory(mem.MemoryIndex), ParamIdentifier);
                        if (globalParamValue > 0)
                            break;
                    }
                    // With every memory a communication device there is nothing to read, so
                    // syncing fails loudly instead of using 0.
                    if (!hasMemoryBeenSynced)
                    {
                        throw new ApplicationException("Couldn't find a memory that had wireless enabled for sync purposes");
                    }

                    break;
                default:
                    // The constructor assigns only the two types handled above.
                    throw new System.ApplicationException("Unhandled parameter type " + ParameterType + " passed to onSync");
            }

     

            int position = Position;

            // The nearest position is used, so a stored value that lies between taper values still
            // maps to a position.
            newPosition = Taper.FindNearestPositionForValue(globalParamValue);
            // The position is set without parameter changes so that reading from firmware does not
            // write the value back; an unchanged position skips the performance string update.
            if (position != newPosition)
            {
                SetPositionInternallyWithoutParameterChanges(newPosition);
                CalculateAndSetPerformanceString(newPosition);
            }

            // This runs even when the position did not move, because the binaural noise reduction
            // state may have changed on its own.
            RefreshEnabledState();
        }

        public void SynchronizeWithInstrument(IAudiologyInstrument otherInstrument)
        {
            var hiaInstrument = (HIAInstrument)ParentInstrument;

            // While the switch is off, the per-memory values are left as they are.
            if (Position == (int)OnOff.On)
            {
                foreach (var memory in hiaInstrument.GetAllMemories())
                {
                    // Each memory is matched to the same memory index on the other instrument.
                    var myDClassSetting = (IPositionAdjustment)memory.Adjustments["Directionality"];
                    var thisMemory = (IMemory) otherInstrument.GetMemory(memory.MemoryIndex);
                    // The other instrument may have fewer memories; unmatched ones are left
                    // unchanged.
                    if (thisMemory != null)
                    {
                        var theirDClassSetting = (IPositionAdjustment) thisMemory.Adjustments["Directionality"];
                        // Sync is turned on per memory only when both ears use the same
                        // directionality position and the memory is not a communication device.
                        int newParamValue =
                            (myDClassSetting.Position == theirDClassSetting.Position && memory.MemoryEnvironment != MemoryEnvironment.CommunicationDevices)
                            ? (int) OnOff.On
                            : (int) OnOff.Off;

                        // Only this instrument's parameter is written here.
                        hiaInstrument.SetParamValue(CommonAdjustmentFunctions.GetFirmwareMemory(memory.MemoryIndex), ParamIdentifier, newParamValue);
                    }
                }
            }
        }

        public void RefreshEnabledState()
        {
            bool isAdaptiveBNREnabled = false;
            foreach (var memory in this.m_parentInstrument.Memories)
            {
                // A null memory or a missing adjustment makes the comparison below false, so that
                // memory does not count as enabled.
                IMemoryAdjustment adjustment = memory?.Adjustments["BinauralNoiseReductionEnabled"];
                if (((IPositionAdjustment)adjustment)?.Position > 0)
                {
                    isAdaptiveBNREnabled = true;
                    break;
                }
            }
            SetEnabled(!isAdaptiveBNREnabled);
        }
    }
}
