using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Class to control memory beep tone level
    /// </summary>
    public class HIAMemoryChangeBeepTonesLevel : HIABeepTonesLevelAdjustmentBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HIAMemoryChangeBeepTonesLevel()
        {
            m_name = "MemoryChangeBeepTonesLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.MemoryChangeBeepTonesLevelToolTip);

            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.MEM_T_BEEP_INPUT;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.MEM_T_SPEECH_INPUT;
            m_speechLevelFirmwareParameter = ParamIdentifier.MEM_T_SPEECH_INPUT;
            m_indicatorFrequencyAdjustmentName = "MemoryChangeBeepTonesFrequency";
        }

        /// <summary>
        /// Called when the parent is set. Gets the taper and sets the adjustment name accordingly
        /// </summary>
        protected override void OnParentSet()
        {
            //XA15 AS3 SIO holds CC level, CC4/CL4 holds all AS 
            HIAInstrument instrument = (HIAInstrument)ParentInstrument;
            // When the beep input parameter exists at index 1, the level adjustment uses channels
            // up to index 3. This is set before base.OnParentSet so the base sees the value.
            if (instrument.GetParamDefinition(MemoryTypeID.MTYPE_POLICE, ParamIdentifier.MEM_T_BEEP_INPUT, 1) != null)
            {
                MaxChannelIndexToUse = 3;
            }

            base.OnParentSet();
        }

        /// <summary>
        /// Call SyncPositionWithParameter from a HIA Adjustment IParamChangeWatcher OnParmLinkedParameterChange
        /// </summary>
        public void SyncPositionWithParametersForToneIndexChanges(bool trusted)
        {
            SyncPositionWithParameters(trusted);
        }
    }
}
