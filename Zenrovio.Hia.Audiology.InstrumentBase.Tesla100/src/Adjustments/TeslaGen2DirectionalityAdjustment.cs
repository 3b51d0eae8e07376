/*
 * Drives a three-stage directionality setting. The set position is overridden by the memory's
 * state: music MECO memories refuse disabled positions, direct audio input positions 2 and 3 force
 * 0, and fixed-directional instruments force 1. The result is written through the directionality
 * manager and the AHL threshold offsets. An external set then refreshes the dependent feedback,
 * natural-ear and DirectionalityPlus adjustments. Positions 2 and 3 are enabled only outside
 * music, and a memory environment change re-checks them.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using System;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public sealed class TeslaGen2DirectionalityAdjustment : TatraDirectionalityAdjustment, IDisposable
    {
        /// <summary>
        /// HASE_USE_500000 is checked first, so it wins even when BEST_OF_BOTH is also supported.
        /// </summary>
        public override string TaperName
        {
            get
            {
                if (ParentMemory.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.HASE_USE_500000))
                {
                    return "ThreeStageDirectionality_OmniDir";
                }
                
                if (ParentMemory.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BEST_OF_BOTH))
                {
                    return "ThreeStageDirectionality_OmniDirDynAdapt";
                }

                return "ThreeStageDirectionality_OmniDirDyn";
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        protected override void GetAdjustmentsTaper()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(this.TaperName);
        }

        /// <summary>
        /// The later overrides win: a fixed-directional instrument gives 1 even in a music memory
        /// where 1 is disabled. Because e is changed in place,
        /// ChangeThingsThatAffectOtherAdjustments sees the adjusted position. The position is
        /// stored before the directionality parameters and AHL offsets are refreshed.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument parentInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
            // Example: a music memory asked for a disabled position 2 keeps its old position, say
            // 0.
            if ((ParentMemory.IsMusicMECOMemory() && !Taper.EnabledStates[e.NewPosition]))
            {
                e.NewPosition = e.OldPosition;
            }

            HIADirectAudioInputAdjustment directAudioInputAdjustment = ParentMemory.Adjustments["DirectAudioInput"] as HIADirectAudioInputAdjustment;
            if (directAudioInputAdjustment != null)
            {
                if (directAudioInputAdjustment.Position == 3 || directAudioInputAdjustment.Position == 2)
                {
                    e.NewPosition = 0;
                }
            }

            if (parentInstrument.IsFixedDirectional)
            {
                e.NewPosition = 1;
            }

            m_position = e.NewPosition;
            ParentMemory.DirectionalityManager.SetParametersForCurrentAdjustmentPositions();
            CommonAdjustmentFunctions.UpdateAHLThresholdOffsets(ParentMemory);

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (ParentMemory == null)
            {
                return;
            }

            if (ParentMemory.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.EAR_ALIGNMENT_DIRECTIONALITY))
            {
                HIAFeedbackCancellationAdjustment feedbackCancellation = (HIAFeedbackCancellationAdjustment)ParentMemory.Adjustments["FeedbackCancellation"];
                if (feedbackCancellation != null)
                {
                    feedbackCancellation.RefreshTaperEnabledStates();
                }
            }

            HIANaturalEarEnabledAdjustment naturalEarEnabled = ParentMemory.Adjustments["NaturalEarEnabled"] as HIANaturalEarEnabledAdjustment;
            if (naturalEarEnabled != null)
            {
                naturalEarEnabled.RefreshEnabledState();
            }

            // A fixed mode resets DirectionalityPlus to 0 and disables it; any other mode
            // re-enables it.
            HIADirectionalityPlusAdjustment d = ParentMemory.Adjustments["DirectionalityPlus"] as HIADirectionalityPlusAdjustment;
            if (d != null)
            {
                if (((DirectionalityMode)e.NewPosition).IsFixed())
                {
                    d.SetPositionInternally(0);
                    d.Enable(false);
                }
                else
                {
                    d.Enable(true);
                }
            }
        }

        /// <summary>
        /// In a music memory, any mode that is not fixed falls back to 0.
        /// </summary>
        protected override void EnsurePosition()
        {
            if (ParentMemory.IsMusicMECOMemory() &&
                !((DirectionalityMode)Position).IsFixed())
            {
                Position = 0;
            }
        }

        /// <summary>
        /// Works on a copy, so only indexes 2 and 3 change and the new array replaces the taper's
        /// states. It does nothing when there is no taper or no states array.
        /// </summary>
        public override void RefreshEnabledStates()
        {
            if (Taper == null || Taper.EnabledStates == null)
                return;

            bool[] enabledStates = Taper.EnabledStates.ToArray();

            bool enabled = !ParentMemory.IsMusicMECOMemory();
            UpdateState(enabledStates, 2, enabled);
            UpdateState(enabledStates, 3, enabled);

            Taper.EnabledStates = enabledStates;
        }
        /// <summary>
        /// Indexes past the end are ignored, so a three-state taper only has index 2 changed.
        /// </summary>
        private void UpdateState(bool[] states, int potentialIndex, bool state)
        {
            if (states.Length > potentialIndex)
                states[potentialIndex] = state;
        }

        #region Dispose

        private IMemory _subscribedMemory = null;

        /// <summary>
        /// The memory's environment changed, which may move it into or out of music: the enabled
        /// positions are worked out again and the position checked against them.
        /// </summary>
        private void ParentMemory_MemoryEnvironmentPartiallyChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            RefreshEnabledStates();
            EnsurePosition();
        }

        /// <summary>
        /// Detaches the environment handler from whichever memory _subscribedMemory holds and then
        /// clears that field.
        /// </summary>
        protected override void PerformDispose()
        {
            if (_subscribedMemory != null)
            {
                _subscribedMemory.MemoryEnvironmentPartiallyChanged -= ParentMemory_MemoryEnvironmentPartiallyChanged;
                _subscribedMemory = null;
            }
        }

        #endregion
    }
}
