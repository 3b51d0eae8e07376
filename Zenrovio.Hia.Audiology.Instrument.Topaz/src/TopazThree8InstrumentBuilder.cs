/*
 * Adjusts the adjustment set that the inherited builder creates for this instrument by overriding
 * its factory methods. Several methods return null rather than an object, including expansion
 * attack/release, comfort-clarity, push-and-hold memory switching and the combined
 * fail-and-reminder beep frequency. Self-learning depends on an instrument feature. Volume-step
 * and reserve-gain choices depend on which volume-control adjustments the instrument already
 * holds, so those adjustments must be registered before these methods run.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using System.Reflection;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument.Topaz
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TopazThree8InstrumentBuilder : Topaz8NXInstrumentBuilder
    {
       
        protected override HIACompressionExpansionTransition CreateHIAExpansionAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAComfortClarityAdjustment CreateComfortClarityAdjustment()
        {
            return null;
        }

        /// <summary>
        /// The self-learning adjustment is created only when the instrument definition reports the
        /// SelfLearning feature.
        /// </summary>
        protected override HIASelfLearningEnable CreateSelfLearningEnableAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning))
            {
                return new HIASelfLearningEnable();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A physical volume control is checked first, so an instrument holding both keys gets
        /// null. A digital control selects the DRVC variant, and any other instrument gets the
        /// plain step-size adjustment, which the return type requires to derive from the DRVC
        /// class.
        /// </summary>
        protected override HIAVolumeControlStepSizeForDRVCAdjustment CreateVolumeControlStepSizeAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Adjustments.ContainsKey("PhysicalVolumeControl"))
            {
                return null;
            }
            if (ai.Adjustments.ContainsKey("DigitalVolumeControl"))
            {
                return new HIAVolumeControlStepSizeForDRVCAdjustment();
            }
            else
            {
                return new HIAVolumeControlStepSizeAdjustment();
            }
        }

        /// <summary>
        /// This uses the same key precedence as the volume step size: physical gives null, digital
        /// gives the DRVC reserve gain, and otherwise the plain reserve gain.
        /// </summary>
        protected override HIAReserveGainForDRVCAdjustment CreateReserveGainAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Adjustments.ContainsKey("PhysicalVolumeControl"))
            {
                return null;
            }
            if (ai.Adjustments.ContainsKey("DigitalVolumeControl"))
            {
                return new HIAReserveGainForDRVCAdjustment();
            }
            else
            {
                return new HIAReserveGainAdjustment();
            }
        }

        protected override HIAPushAndHoldSwitchMemoriesEnabled CreatePushAndHoldSwitchMemoriesEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Self-diagnosis mixes classes from other instrument families: the enable flag and fail
        /// beep frequency come from TopazTwo classes, and the pass beep frequency comes from a
        /// Tatra class.
        /// </summary>
        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            return new TopazTwoSelfDiagEnable();
        }

        protected override HIASelfDiagFailAndReminderBeepToneFrequency CreateSelfDiagFailAndReminderBeepToneFrequency()
        {
            return null;
        }

        protected override HIASelfDiagFailBeepToneFrequency CreateSelfDiagFailBeepToneFrequencyAdjustment()
        {
            return new TopazTwoSelfDiagFailBeepToneFrequency();
        }

        protected override HIASelfDiagPassBeepToneFrequency CreateSelfDiagPassBeepToneFrequency()
        {
            return new TatraSelfDiagPassBeepToneFrequency();
        }

        /// <summary>
        /// The remaining self-diagnosis enable, alert and level adjustments use the shared HIA
        /// classes unchanged.
        /// </summary>
        protected override HIASelfDiagFailBeepToneEnabled CreateSelfDiagFailBeepToneEnabled()
        {
            return new HIASelfDiagFailBeepToneEnabled();
        }

        protected override HIASelfDiagPassBeepToneEnabled CreateSelfDiagPassBeepToneEnabled()
        {
            return new HIASelfDiagPassBeepToneEnabled();
        }

        protected override HIASelfDiagPassBeepToneAlert CreateSelfDiagPassBeepToneAlert()
        {
            return new HIASelfDiagPassBeepToneAlert();
        }

        protected override HIASelfDiagFailBeepToneAlert CreateSelfDiagFailBeepToneAlert()
        {
            return new HIASelfDiagFailBeepToneAlert();
        }

        protected override HIASelfDiagFailBeepToneLevel CreateSelfDiagFailBeepToneLevel()
        {
            return new HIASelfDiagFailBeepToneLevel();
        }

        protected override HIASelfDiagPassBeepToneLevel CreateSelfDiagPassBeepToneLevel()
        {
            return new HIASelfDiagPassBeepToneLevel();
        }
    }
}
