/*
 * Defines two Jaguar adjustments: an E2E dynamic directionality toggle built on the Opal E2E
 * instrument base, and a short-press gesture that narrows what the wearer's push button can be set
 * to.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Jaguar.Adjustments
{
    using Engineering.Firmware;
    using InspireStringEnums;
    using Instrument.Opal.Adjustments;
    using InstrumentBase.Tatra100.Adjustments;

    public class JaguarE2EDynamicDirectionalityAdjustment : OpalE2EInstrumentBaseAdjustment
    {
        public JaguarE2EDynamicDirectionalityAdjustment()
        {
            this.m_name = @"E2EDynamicDirectionalityEnabled";
            this.m_undoTextType = UndoTextType.Feature;
            this.ParameterType = ParameterType.Normal;
            this.ParamIdentifier = ParamIdentifier.E2EDynamicDirectionalityEnabled;
            this.m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.low_prioritizedDirectionality_tooltip);
            // The undo label joins two translated strings around a literal colon,
            // "<bilateralSync>: <Directionality>", separate from the tooltip's text.
            this.m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.bilateralSync) + @": " + AudiologyTranslator.GetString(AudiologyStringKeys.Directionality);
        }
    }

    public class JaguarGestureShortPress : TatraGestureShortPress
    {
        protected override void SetEnabledStates()
        {
            // The array is sized from the enum's value count, so every entry starts false;
            // indexing by cast value assumes values run from zero without gaps.
            bool[] enabledStates = new bool[System.Enum.GetValues(typeof(UserControlFunction)).Length];
            enabledStates[(int) UserControlFunction.Disabled] = true;
            enabledStates[(int)UserControlFunction.Volume] = true;
            this.Taper.EnabledStates = enabledStates;
        }

        /// <summary>
        /// Reads the wearer's external-device control function parameter.
        /// </summary>
        protected override ParamIdentifier PushButtonConfigurationParameter =>
            ParamIdentifier.ExternalDeviceControlFunctionWearer;
    }
}
