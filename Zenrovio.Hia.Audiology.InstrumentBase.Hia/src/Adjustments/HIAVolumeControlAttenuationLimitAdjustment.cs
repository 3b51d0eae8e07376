using System;
using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// How far (in dB, 0 or below) the user may turn the volume down from the programmed level.
    /// The limit reaches the firmware as the output level limit counter of the digital volume
    /// control, which the range calculation derives from this value. It is offered only while a
    /// volume control is enabled.
    /// </summary>
    public class HIAVolumeControlAttenuationLimitAdjustment : HIAInstrumentAdjustmentBase
    {
        private int _stepSize = 2;

        /// <summary>
        /// Only the 2 dB step has a taper, as for the reserve gain.
        /// </summary>
        protected List<int> ValidStepSizes = new List<int>() { 2 };

        public HIAVolumeControlAttenuationLimitAdjustment()
        {
            m_name = "VolumeControlAttenuationLimit";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlAdjUndo);
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlAdjTooltip);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.DiscretePosition; }
        }

        /// <summary>
        /// The step in dB between positions; the volume control step size keeps it equal to its
        /// own. Setting an unsupported step throws.
        /// </summary>
        public virtual int StepSize
        {
            get { return _stepSize; }
            set
            {
                if (!ValidStepSizes.Contains(value))
                {
                    throw new ArgumentOutOfRangeException("value", "StepSize");
                }
                if (m_taper != null && value == _stepSize)
                {
                    return;
                }
                _stepSize = value;
                m_taper = BuildTaper(_stepSize);
                m_position = EnsureValidNewPosition(m_position);
                m_performanceListFilled = false;
                OnTaperChanged(EventArgs.Empty);
            }
        }

        protected override void OnParentSet()
        {
            m_taper = BuildTaper(_stepSize);
            RefreshEnabledState();
        }

        /// <summary>
        /// The lowest level of the volume control tapers lies 30 dB below the programmed level.
        /// </summary>
        private const int MaxAttenuationInDb = 30;

        /// <summary>
        /// 0 dB down to the largest attenuation in steps of the step size, e.g. 0, -2, ..., -30.
        /// </summary>
        private static Taper BuildTaper(int stepSize)
        {
            var values = new List<double>();
            for (int attenuation = 0; attenuation <= MaxAttenuationInDb; attenuation += stepSize)
            {
                values.Add(-attenuation);
            }
            return new Taper(values.ToArray());
        }

        /// <summary>
        /// Enabled while any volume control intent is enabled and no analog rotary control is.
        /// </summary>
        public void RefreshEnabledState()
        {
            IUserControlManager ucm = ParentInstrument.UserControlManager;
            SetEnabled(ucm.IsAnyVolumeControlIntentEnabled && !ucm.IsAnalogRotaryVolumeControlEnabled);
        }

        /// <summary>
        /// The limit is the distance in dB from the initialization position down to the output
        /// level limit counter of the digital volume control.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)ParentInstrument;
            Taper digitalTaper = CommonAdjustmentFunctions.GetDigitalVolumeControlTaper(instrument);
            int top = (int)instrument.GetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_DIGITAL_VOLUME_CONTROL_INITIALIZATION_POSITION, 0);
            int bottom = (int)instrument.GetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_DIGITAL_VOLUME_CONTROL_OUTPUT_LEVEL_LIMIT_COUNTER, 0);
            if (top >= 0 && top < digitalTaper.Count && bottom >= 0 && bottom < digitalTaper.Count)
            {
                int newPosition = Taper.FindNearestPositionForValue(digitalTaper[bottom] - digitalTaper[top]);
                if (newPosition != m_position)
                {
                    if (trusted)
                    {
                        SetPositionInternallyWithoutParameterChanges(newPosition);
                    }
                    else
                    {
                        SetPositionInternally(newPosition);
                    }
                }
            }
            RefreshEnabledState();
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            CommonAdjustmentFunctions.SetDigitalVCRangeFromPosition((HIAInstrument)ParentInstrument, this, e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            CommonAdjustmentFunctions.SetDigitalVCRangeFromPosition((HIAInstrument)ParentInstrument, this, e);
            ChangeThingsThatAffectOtherAdjustments();
        }

        /// <summary>
        /// The volume indicators follow the number of volume steps left.
        /// </summary>
        protected virtual void ChangeThingsThatAffectOtherAdjustments()
        {
            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForVolumeIndicators(ParentInstrument, true, false);
        }
    }
}
