/*
 * Turns a memory's EnableMT switch into a microphone mode and keeps the related telecoil
 * attenuation and feedback cancellation adjustments in step. A change is accepted only while the
 * memory's TelecoilEnabled or AutocoilEnabled adjustment is at position 1. Otherwise the proposed
 * position is put back to the old one. Internal sets update only this adjustment and the memory's
 * MicMode. External sets also push new positions and enabled states onto TelecoilMicAttenuation
 * and FeedbackCancellation. The displayed performance string comes from a list that is filled once
 * from the instrument's taper lookup and then indexed by position.
 */
using System.Text;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAEnableMTAdjustment : HIAMemoryAdjustmentBase
    {
        #region Constructors
        public HIAEnableMTAdjustment()
        {
            // m_name is the key that OnParentSet passes to the taper lookup, so it has to match
            // the taper entry for this adjustment.
            m_name = "EnableMT";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.EnableMTAdjustment_ToolTip);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.EnableMT_Undo);
        }
        #endregion  // Constructors

        #region IAdjustment Members

        /// <summary>
        /// Get the AdjustmentType for this object.
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Discrete; }
        }
        #endregion

        #region Base member override methods for member Variables

        /// <summary>
        /// Called when the Adjustment's Parent has been set.
        /// </summary>
        protected override void OnParentSet()
        {
            // The taper comes from the parent instrument, so it can only be loaded once the parent
            // is set. The performance string for the current m_position is then computed from it.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            CalculateAndSetPerformanceString(m_position);
        }

        /// <summary>
        /// Called when the adjustment is told to synchronize itself with the parameters it is supposed to control.
        /// </summary>
        /// <param name="trusted">If <c>true</c> then the adjustment should set it's position in a trusted manner (i.e. a <see cref="MemoryEnvironmentTrustedPositionChangeEventHandler"/>).<br/>
        /// If <c>false</c> then the adjustment should set it's position in an untrusted manner (i.e. a <see cref="MemoryEnvironmentPositionChangeEventHandler"/>).</param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // Nothing is read back from firmware here. A sync only refreshes the displayed string
            // from the stored position.
            CalculateAndSetPerformanceString(m_position);
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // This call must run first because it may put e.NewPosition back to the old position,
            // and the next call should act on the final value.
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }
        #endregion
        #region Private Members

        /// <summary>
        /// Change things that affect myself.
        /// </summary>
        /// <param name="e">The e.</param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            IAdjustment xCoil = ParentMemory.Adjustments["TelecoilEnabled"];
            IAdjustment autoCoil = ParentMemory.Adjustments["AutocoilEnabled"];

            // One of the two coil adjustments is enough. The exception is thrown only when both
            // lookups come back null.
            if ((xCoil == null) && (autoCoil == null))
            {
                throw new AudiologyException("TelecoilEnabled or AutocoilEnabled Adjustment cannot be found.  It should be present when the EnableMT Adjustment is present.");
            }

            // Either coil at position 1 allows the change. If neither is at 1, the new position is
            // refused.
            if (((xCoil != null) && (xCoil as IPositionAdjustment).Position == 1) || 
                ((autoCoil != null) && (autoCoil as IPositionAdjustment).Position == 1))
            {
                // Position 0 passes mute = true and selects Loopback. Any other position, such as
                // 1, selects Omni.
                SetParentMemoryMicMode(e.NewPosition == 0);
            }
            else
            {
                // Writing the old position back into the event args cancels the change. Returning
                // early also leaves the performance string unchanged.
                e.NewPosition = e.OldPosition;
                return;
            }
            // process my changes
            CalculateAndSetPerformanceString(e.NewPosition);

        }

        private void SetParentMemoryMicMode(bool mute)
        {
            // While this adjustment is disabled, MicMode is left as it is, but the new position is
            // still accepted and its performance string is set.
            if (Enabled)
            {
                ParentMemory.MicMode = mute ? MicMode.Loopback : MicMode.Omni;
            }
        }

        /// <summary>
        /// Change things that affect other adjustments.
        /// </summary>
        /// <param name="e">The e.</param>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The "as" casts yield null when an entry is missing or has another type, and each use
            // below is guarded for that.
            HIAFeedbackCancellationAdjustment feedbackCancellationAdjustment = ParentMemory.Adjustments["FeedbackCancellation"] as HIAFeedbackCancellationAdjustment;
            HIADirectAudioInputAdjustment directAudioInputAdjustment = ParentMemory.Adjustments["DirectAudioInput"] as HIADirectAudioInputAdjustment;
            HIATelecoilMicAttenuationAdjustment telecoilMicAttenuation = ParentMemory.Adjustments["TelecoilMicAttenuation"] as HIATelecoilMicAttenuationAdjustment;
            if (telecoilMicAttenuation != null)
            {
                // EnableMT at 1 sets the attenuation to position 0. Any other EnableMT position
                // sets it to 4.
                int telecoilMicAttenuationPosition = (e.NewPosition == 1) ? 0 : 4;
                telecoilMicAttenuation.SetPositionInternally(telecoilMicAttenuationPosition);
            }

            // adjust DAI
            if ((directAudioInputAdjustment != null) &&
                ((directAudioInputAdjustment.Position == 3) ||
                 (directAudioInputAdjustment.Position == 2)))
            {
                // DAI/Telecoil affects FBC
                if (feedbackCancellationAdjustment != null)
                {
                    // When DirectAudioInput is at position 2 or 3, feedback cancellation is turned
                    // off and disabled whatever the EnableMT position is.
                    feedbackCancellationAdjustment.SetPositionInternally((int)Feedback.Off);
                    feedbackCancellationAdjustment.SetEnabledInternal(false);
                }
            }
            else if (e.NewPosition == 1)
            {
                if (feedbackCancellationAdjustment != null)
                {
                    // Only an FBC that is Off is moved to On with its sensitivity reset to 0. An
                    // FBC at any other position keeps it, but is still enabled below.
                    if (feedbackCancellationAdjustment.Position == (int)Feedback.Off)
                    {
                        // MT mode set if the DAI/Telecoil wasn't set
                        feedbackCancellationAdjustment.SetPositionInternally((int)Feedback.On);
                        HIAFBCSensitivityAdjustment feedbackCancellationSensitivityAdjustment = ParentMemory.Adjustments["FeedbackCancellationSensitivity"] as HIAFBCSensitivityAdjustment;
                        if (feedbackCancellationSensitivityAdjustment != null)
                        {
                            feedbackCancellationSensitivityAdjustment.SetPositionInternally(0);
                            // The sensitivity adjustment refreshes its enabled states after its
                            // position is reset here.
                            feedbackCancellationSensitivityAdjustment.RefreshTaperEnabledStates();
                        }
                    }
                    feedbackCancellationAdjustment.SetEnabledInternal(true);
                }
            }
            else if (feedbackCancellationAdjustment != null)
            {
                // This covers EnableMT not at 1 while DirectAudioInput is not at 2 or 3. FBC is
                // turned off and disabled.
                feedbackCancellationAdjustment.SetPositionInternally((int)Feedback.Off);
                feedbackCancellationAdjustment.SetEnabledInternal(false);
            }
        }

        /// <summary>
        /// Calculates AdjustmentPerformanceString and sets the string property to it.
        /// </summary>
        /// <param name="position">The position.</param>
        private void CalculateAndSetPerformanceString(int position)
        {
            // The list is built on the first call and reused afterwards. The position must be a
            // valid index into it.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        #endregion  // Private Members  
    }
}
