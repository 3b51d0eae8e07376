/*
 * Drives directional switching from one taper position. The position writes four low-band target
 * gains with fixed offsets and two gamma transition speeds. OnParentSet must run before any set,
 * because it loads both tapers from the parent instrument's taper lookup. The current value is
 * read back from band 02, the only band written without an offset.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Instrument
{
    public class TeslaGen2DirectionalSwitching : HIADynDirSwitchingThresholds
    {
        /// <summary>
        /// This second taper is indexed with the same position as m_taper. It must have at least as
        /// many entries, and it stays null until the parent is set.
        /// </summary>
        private Taper m_AdaptBeamGammaStep;

        public TeslaGen2DirectionalSwitching()
            : base()
        {
            m_name = "DirectionalSwitching";
            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TeslaGenII_DirectionalSwitching_TipBase);
            m_undoText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TeslaGenII_DirectionalSwitching_Undo);
            m_undoTextType = UndoTextType.Adjustment;
        }


        /// <summary>
        /// When the parent instrument is set, the proper taper is retrieved from ivories for this adjustment
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper("DirectionalSwitching");
            // This lookup uses a different name from the line above, so the gamma speeds follow
            // their own table.
            m_AdaptBeamGammaStep = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper("TeslaGen2DynDirTransitionStep");
        }

        /// <summary>
        /// Band 02 receives the raw taper value, so reading it back gives the value the position
        /// was set from.
        /// </summary>
        protected override double GetMainParameterValue()
        {
            return ((HIAInstrument)ParentInstrument).GetParamValue(
                MemoryTypeID.MainMemory,
                ParamIdentifier.Tesla_Out_MixedOutputTargetGainTdLoBand02);
        }

        protected override void SetMainParameterValues(int newPosition)
        {
            double parameterValue;
            HIAInstrument instrument = (HIAInstrument)ParentInstrument;

            parameterValue = (double)m_taper[newPosition];

            // With a taper value of 20, the four bands get 14, 8, 20 and 14.
            instrument.SetParamValue(MemoryTypeID.MainMemory, ParamIdentifier.Tesla_Out_MixedOutputTargetGainTdLoBand00, parameterValue - 6.0);
            instrument.SetParamValue(MemoryTypeID.MainMemory, ParamIdentifier.Tesla_Out_MixedOutputTargetGainTdLoBand01, parameterValue - 12.0);
            instrument.SetParamValue(MemoryTypeID.MainMemory, ParamIdentifier.Tesla_Out_MixedOutputTargetGainTdLoBand02, parameterValue);
            instrument.SetParamValue(MemoryTypeID.MainMemory, ParamIdentifier.Tesla_Out_MixedOutputTargetGainTdLoBand03, parameterValue - 6.0);

            // Both gamma speed parameters get the same value from the second taper at the same
            // position.
            parameterValue = (double)m_AdaptBeamGammaStep[newPosition];//these are separate tapers
            instrument.SetParamValue(MemoryTypeID.MainMemory, ParamIdentifier.Tesla_In_MixedSpl2TdGammaTransitionSpeed, parameterValue);                
            instrument.SetParamValue(MemoryTypeID.MainMemory, ParamIdentifier.Tesla_In_MixedSpl1TdGammaTransitionSpeed, parameterValue);      
        }
    }
}
