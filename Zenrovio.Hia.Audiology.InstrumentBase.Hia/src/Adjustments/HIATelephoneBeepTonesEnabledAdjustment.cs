using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// HIA Warble Tones Enabled Adjustment
    /// </summary>
    public class HIATelephoneBeepTonesEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public HIATelephoneBeepTonesEnabledAdjustment()
        {
            // The frequency and level adjustment names set below must match the m_name values of
            // the telephone frequency and level adjustments, or the link between the three breaks.
            m_name = "TelephoneBeepTonesEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.HeadTopCTELECOILWarbleToneEnable;
            m_frequencyAdjustmentName = "TelephoneBeepTonesFrequency";
            m_levelAdjustmentName = "TelephoneBeepTonesLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AdjustmentTelephoneBeepTones_ToolTip);
        }

        /// <summary>
        /// Method to get the Taper after parent is set.
        /// </summary>
        protected override void OnParentSet()
        {
            // The taper is looked up by m_name, so it can only be read once the parent instrument
            // is set, not in the constructor.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        /// <summary>
        /// Method to allow HIA Adjustments to handle parameter changes beyond just the underlying parameter it uses
        /// </summary>
        /// <param name="e"></param>
        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument instrument = (HIAInstrument)ParentInstrument;

            // Only position 1 counts as on; any other position takes the off path below.
            if (e.NewPosition == 1)
            {
                //Turning on Telephone Tones, so we need to enable them in any environment where Phone is used
                var availableNonAtModeMemories = ParentInstrument.BaseMemories.Where(m => m.MemoryIndex >= 1); //At Mode shouldnt use telephone stuff
                foreach (IMemory memory in availableNonAtModeMemories)
                {
                    var myEnv = ParentInstrument.GetMemory(memory.MemoryIndex);
                    var mEnvironment = myEnv.MemoryEnvironment;
                    // Only memories whose environment is a telephone environment are changed;
                    // every other memory keeps its value.
                    if (CommonAdjustmentFunctions.IsTelephoneMemoryEnvironment(mEnvironment))
                    {
                        MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memory.MemoryIndex);
                        // When the firmware memory has no per-memory tone parameter, the value is
                        // written into the global parameter at this memory's index instead.
                        if (instrument.GetParamDefinition(firmwareMemory, ParamIdentifier.PerImagHeadTopCTELECOILWarbleToneON, 0) == null)
                        {
                            // Turning on writes the value 5 for every telephone memory.
                            instrument.SetParamValue(MemoryTypeID.HearingInstrumentGlobal, ParamIdentifier.GlbRAMImagesPerimagVolumeLevel, memory.MemoryIndex, 5, false);
                        }
                        else
                        {
                            instrument.SetParamValue(firmwareMemory, ParamIdentifier.PerImagHeadTopCTELECOILWarbleToneON, 5);
                        }
                    }
                }
            }
            else
            {
                //Turning off Telephone Tones, so need to disable them in any environment where Phone is used
                var availableMemories = ParentInstrument.BaseMemories.Where(m => m.MemoryIndex >= 1); //All MUST stay ON :)
                foreach (IMemory memory in availableMemories)
                {
                    var myEnv = ParentInstrument.GetMemory(memory.MemoryIndex);
                    var mEnvironment = myEnv.MemoryEnvironment;
                    if (CommonAdjustmentFunctions.IsTelephoneMemoryEnvironment(mEnvironment))
                    {
                        MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memory.MemoryIndex);
                        if (instrument.GetParamDefinition(firmwareMemory, ParamIdentifier.PerImagHeadTopCTELECOILWarbleToneON, 0) == null)
                        {
                            // Turning off writes the memory's own index rather than a fixed value,
                            // so memory 3 gets 3 and memory 4 gets 4.
                            instrument.SetParamValue(MemoryTypeID.HearingInstrumentGlobal, ParamIdentifier.GlbRAMImagesPerimagVolumeLevel, memory.MemoryIndex, memory.MemoryIndex, false);
                        }
                        else
                        {
                            instrument.SetParamValue(firmwareMemory, ParamIdentifier.PerImagHeadTopCTELECOILWarbleToneON, memory.MemoryIndex);
                        }
                    }
                }
            }

            // The global indicator values are only recalculated when the device supports the
            // program-indicator-only feature and has an indicator manager.
            if (ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.IndicatorProgramIndicatorOnly) && ParentInstrument.IndicatorMgr != null)
            {
                // The values written above may share a global with other adjustments, so the
                // indicator manager must rebuild them after every change.
                ParentInstrument.IndicatorMgr.RecalcGlobal(); //If two adjs use the same global, this helps with that
            }
        }
    }
}
