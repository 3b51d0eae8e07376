namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Adjustments
{
    using System;
    using System.Collections.Generic;
    using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

    /// <summary>
    /// Tatra Mute_Enable memory adjustment
    /// </summary>
    public partial class HIATinnitusMuteMicEnabledAdjustment : HIAMemoryAdjustmentBase,
        ISetEnablePropertyExternally,
        IReconcileInitialState
    {
        private readonly ITaperLookup<HIATinnitusMuteMicEnabledAdjustment> _taperLookup;

        /// <summary>
        /// Initializes a new instance of the HIATinnitusMuteMicEnabledAdjustment class.
        /// </summary>
        /// <param name="taperLookup">
        /// Provides the performance strings and positions for each adjustment
        /// </param>
        public HIATinnitusMuteMicEnabledAdjustment(ITaperLookup<HIATinnitusMuteMicEnabledAdjustment> taperLookup)
        {
            _taperLookup = taperLookup;

            m_name = "TinnitusMuteMicEnabled";
            m_ToolTipTextBase = "zzzMute Mic Tooltip";
            m_undoText = "zzzMute Mic";
        }

        /// <summary>
        /// Gets the type of adjustment this is.
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get
            {
                // Hidden keeps this setting out of the visible adjustment controls, while it is
                // still driven through its position.
                return AdjustmentType.Hidden;
            }
        }

        /// <summary>
        /// Handles the code that needs to run when Position is set internally
        /// </summary>
        /// <param name="e">holds the change attempted values</param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Handles the code that needs to run when Position is set externally
        /// </summary>
        /// <param name="e">holds the change attempted values</param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Only external position changes spread to the codependent adjustments. Internal sets
            // update this adjustment and its memory alone.
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// A public way to toggle Adjustment enable property
        /// </summary>
        /// <param name="enable">true to enable</param>
        public void Enable(Boolean enable)
        {
            // Repeating the current enable state is a no-op and does not touch the mic mode.
            if (enable == Enabled)
            {
                return;
            }

            SetEnabled(enable);

            // SetParentMemoryMicMode does nothing while disabled, so re-enabling reapplies the mic
            // mode from the current position.
            if (Enabled)
            {
                SetParentMemoryMicMode(Position == (int)OnOff.On);
            }
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Muting is refused while tinnitus is off for this memory. The requested position is
            // reverted to the old one, and the early return skips the mic mode, telecoil and
            // performance-string updates.
            if (!IsTinnitusEnabled && e.NewPosition == (int)OnOff.On)
            {
                e.NewPosition = e.OldPosition;
                return;
            }

            SetParentMemoryMicMode(e.NewPosition == (int)OnOff.On);
            // Telecoil parameters for the memory are refreshed after every accepted position
            // change, whether it mutes or unmutes.
            CommonAdjustmentFunctions.SetTelecoilParametersForMemory(Memory);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void SetParentMemoryMicMode(bool mute)
        {
            if (Enabled && IsTinnitusEnabled)
            {
                // Mute maps to PhonemicRegulating and unmute to Normal. The mode is only written
                // while this adjustment is enabled and tinnitus is on, otherwise the request is
                // dropped.
                ParentMemory.MicMode = mute ? MicMode.TinnitusMicMuted : MicMode.MicEnabled;
            }
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // An unchanged position has nothing to reconcile, so the other adjustments are left
            // untouched.
            if (e.NewPosition == e.OldPosition)
            {
                return;
            }

            // Nothing is reconciled for a disabled memory or for a memory whose environment is
            // Tinnitus. In those cases feedback cancellation, frequency translation and streaming
            // mic keep their current state.
            if (!ParentMemory.Enabled ||
                ParentMemory.MemoryEnvironment == MemoryEnvironment.Tinnitus)
            {
                return;
            }

            bool newIsMicMuted = e.NewPosition == (int)OnOff.On;
            ReconcileStateWithOtherAdjustments(newIsMicMuted);
        }

        /// <summary>
        /// Checks the provided memory's own state against the provided state as if they may have been changed
        /// and make adjustments to its state as needed
        /// </summary>
        /// <param name="isMicMuted">is mic muted to be used instead of current state</param>
        public void ReconcileStateWithOtherAdjustments(bool isMicMuted)
        {
            // Feedback cancellation is handled first, then the three frequency translation
            // adjustments, then the streaming microphone.
            ChangeFeedbackCancellationAdjustment(isMicMuted);

            // The true argument checks normal candidacy and the false argument checks borderline
            // candidacy.
            bool isNormalFTCandidate = m_parentInstrument.IsFrequencyTranslationBestFitCandidate(true);
            bool isBorderlineFTCandidate = m_parentInstrument.IsFrequencyTranslationBestFitCandidate(false);

            ChangeFrequencyTranslationEnabledAdjustment(isMicMuted, isBorderlineFTCandidate, isNormalFTCandidate);
            ChangeFrequencyTranslationRangeAdjustment(isMicMuted, isBorderlineFTCandidate, isNormalFTCandidate);
            ChangeFrequencyTranslationGainAdjustment(isMicMuted, isBorderlineFTCandidate, isNormalFTCandidate);
            ChangeAudioStreamingMicrophoneEnabledPerMemoryAdjustment(isMicMuted);
        }

        /// <summary>
        /// Initializes initial state of the memeory
        /// </summary>
        public void ReconcileInitialState()
        {
            // Reconciliation at start-up only happens for a memory that is already muted. An
            // unmuted memory keeps its loaded state.
            if (Position == (int)OnOff.On)
            {
                IEnumerable<AdjustmentState> stateBeforeReconcile = GetCodependentAdjustmentState();
                ReconcileStateWithOtherAdjustments(true);
                IEnumerable<AdjustmentState> stateAfterReconcile = GetCodependentAdjustmentState();

                IEnumerator<AdjustmentState> beforeEnumerator = stateBeforeReconcile.GetEnumerator();
                IEnumerator<AdjustmentState> afterEnumerator = stateAfterReconcile.GetEnumerator();

                // The walk stops at the end of the shorter snapshot.
                while (beforeEnumerator.MoveNext() && afterEnumerator.MoveNext())
                {
                    AdjustmentState beforeState = beforeEnumerator.Current;
                    AdjustmentState afterState = afterEnumerator.Current;

                    if (beforeState.Name == afterState.Name && beforeState.Enabled == afterState.Enabled)
                    {
                        int beforePosition = beforeState.Position;
                        int afterPosition = afterState.Position;
                    }
                }
            }
        }

        private IEnumerable<AdjustmentState> GetCodependentAdjustmentState()
        {
            var adjustments = ParentMemory.Adjustments;
            // These names must match the keys used by the Change methods so that the snapshot
            // covers the same adjustments that reconcile alters.
            string[] codependentAdjustmentNames =
            {
                "FeedbackCancellation",
                "FrequencyTranslationEnabled",
                "FrequencyTranslationRange",
                "FrequencyTranslationGain",
                "AudioStreamingMicrophoneEnabledPerMemory"
            };

            var ret = new List<AdjustmentState>();

            foreach (var name in codependentAdjustmentNames)
            {
                // Adjustments absent from this memory are skipped. The snapshot can therefore hold
                // fewer than five entries, and the entries keep the order of the names array.
                var adjustment = adjustments[name];

                if (adjustment != null)
                {
                    var state = new AdjustmentState()
                    {
                        Name = name,
                        Enabled = adjustment.Enabled,
                        Position = adjustment.Position
                    };

                    ret.Add(state);
                }
            }

            return ret;
        }

        /// <summary>
        /// Disables Audio streaming microphone in case the microphone on the paired device is muted
        /// Enables it if microphone is not on mute allowing this adjustment to override the default
        /// per memory value
        /// </summary>
        /// <param name="isMicMuted">true if the microphone on the pared device is muted</param>
        private void ChangeAudioStreamingMicrophoneEnabledPerMemoryAdjustment(bool isMicMuted)
        {
            // The cast yields null for a missing or differently typed adjustment. Both branches
            // then do nothing.
            var adjustment = ParentMemory.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"] as HIAAudioStreamingMicrophoneEnabledPerMemory;

            if (isMicMuted)
            {
                if (adjustment != null && adjustment.Enabled)
                {
                    // The position is set to Mute before disabling, so the adjustment is left
                    // disabled at Mute.
                    adjustment.SetPositionInternally((int)HIAAudioStreamingMicrophoneEnabledPerMemoryPositions.Mute);
                    adjustment.Enable(false);
                }
            }
            else if (adjustment != null && !adjustment.Enabled)
            {
                // When restoring, the adjustment is enabled first and then given its vent-based
                // default position.
                adjustment.Enable(true);
                adjustment.SetPositionInternally(adjustment.DefaultPositionBasedOnVent);
            }
        }

        /// <summary>
        /// Forces frequency translation adjustment to off no matter what the candidate status is
        /// if microphone is muted
        /// It becomes enabled if not mic on the paired device is muted and the fit candidate is set
        /// </summary>
        /// <param name="isMicMuted">true if the microphone on the pared device is muted</param>
        /// <param name="isNormalFTCandidate">true if this is candidate for normal FT</param>
        /// <param name="isBorderlineFTCandidate">true if this is candidate for borderline FT</param>
        private void ChangeFrequencyTranslationEnabledAdjustment(bool isMicMuted, bool isNormalFTCandidate, bool isBorderlineFTCandidate)
        {
            var adjustment = ParentMemory.Adjustments["FrequencyTranslationEnabled"] as HIAFrequencyTranslationEnabledAdjustment;

            if (adjustment == null)
            {
                return;
            }

            if (isMicMuted)
            {
                adjustment.SetPositionInternally((int)OnOff.Off);
            }
            else
            {
                adjustment.SetPositionInternally(isNormalFTCandidate || isBorderlineFTCandidate ?
                    (byte)OnOff.On :
                    (byte)OnOff.Off);
            }

            // Enabled follows only the mute state. When unmuted it is enabled even if the position
            // is Off because there is no candidate.
            adjustment.SetEnabledInternal(!isMicMuted);
        }

        /// <summary>
        /// Forces frequency translation range adjustment to off and disabled no matter what the candidate status is
        /// if microphone is muted
        /// It becomes enabled and the best fit range based on the candidate status if
        /// not mic on the paired device is muted
        /// </summary>
        /// <param name="isMicMuted">true if the microphone on the pared device is muted</param>
        /// <param name="isNormalFTCandidate">true if this is candidate for normal FT</param>
        /// <param name="isBorderlineFTCandidate">true if this is candidate for borderline FT</param>
        private void ChangeFrequencyTranslationRangeAdjustment(bool isMicMuted, bool isNormalFTCandidate, bool isBorderlineFTCandidate)
        {
            var adjustment = ParentMemory.Adjustments["FrequencyTranslationRange"] as HIAFrequencyTranslationRangeAdjustment;

            if (adjustment == null)
            {
                return;
            }

            if (isMicMuted)
            {
                // When muted, the adjustment is disabled and then forced to Off.
                adjustment.SetEnabledInternal(false);
                adjustment.SetPositionInternally((int)OnOff.Off);
            }
            else
            {
                bool isCandidate = isNormalFTCandidate || isBorderlineFTCandidate;
                int bestFitPosition = (int)OnOff.Off;

                if (isCandidate)
                {
                    // Normal candidacy takes precedence. If both flags are true, the normal
                    // best-fit range is used.
                    bestFitPosition = isNormalFTCandidate ?
                        FrequencyTranslation.BestFitNormalCandidateRangePosition :
                        FrequencyTranslation.BestFitBorderlineCandidateRangePosition;
                }

                adjustment.SetPositionInternally(bestFitPosition);
                // Unlike the enabled adjustment, range stays disabled when there is no candidate.
                adjustment.SetEnabledInternal(isCandidate);
            }
        }

        /// <summary>
        /// Forces frequency translation gain adjustment to off and disabled no matter what the candidate status is
        /// if microphone is muted
        /// It becomes enabled and the best fit gain based on the candidate status if
        /// not mic on the paired device is muted
        /// </summary>
        /// <param name="isMicMuted">true if the microphone on the pared device is muted</param>
        /// <param name="isNormalFTCandidate">true if this is candidate for normal FT</param>
        /// <param name="isBorderlineFTCandidate">true if this is candidate for borderline FT</param>
        private void ChangeFrequencyTranslationGainAdjustment(bool isMicMuted, bool isNormalFTCandidate, bool isBorderlineFTCandidate)
        {
            var adjustment = ParentMemory.Adjustments["FrequencyTranslationGain"] as HIAFrequencyTranslationGainAdjustment;

            if (adjustment == null)
            {
                return;
            }

            if (isMicMuted)
            {
                adjustment.SetEnabledInternal(false);
                adjustment.SetPositionInternally((int)OnOff.Off);
            }
            else
            {
                bool isCandidate = isNormalFTCandidate || isBorderlineFTCandidate;

                // Both candidate kinds share one best-fit gain. Non-candidates get Off.
                int bestFitPosition = isCandidate ? FrequencyTranslation.BestFitGainPosition : (int)OnOff.Off;

                adjustment.SetPositionInternally(bestFitPosition);
                // Gain is enabled only for a candidate, matching the range rule.
                adjustment.SetEnabledInternal(isCandidate);
            }
        }

        private static bool IsCros(IAdjustment adjDAI)
        {
            if (adjDAI == null)
            {
                return false;
            }

            // Both left and right Cros positions count. A null adjustment counts as not Cros.
            return adjDAI.Position == (int)DAIType.CROS ||
                   adjDAI.Position == (int)DAIType.BiCROS;
        }

        /// <summary>
        /// Updates the performance strings based on current algorithm
        /// </summary>
        /// <param name="trusted">trusted</param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // The string is recomputed from the stored position, not from a pending change.
            CalculateAndSetPerformanceString(m_position);
        }

        /// <summary>
        /// Calculates and sets the performance string of the adjustment
        /// </summary>
        protected override void OnParentSet()
        {
            // The taper is fetched when the parent is set. This happens before the performance
            // string is computed, because the list is built from Taper.
            m_taper = _taperLookup.GetAdjustmentTaper(this);
            CalculateAndSetPerformanceString(m_position);
        }

        private void CalculateAndSetPerformanceString(int position)
        {
            // The performance string list is built once and cached for later calls.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = _taperLookup.FillPerformanceStringList(this, Taper);
                m_performanceStringList = Instrument.TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }

            // The position is used directly as the list index, so it must lie within the list's
            // range.
            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// Disables this adjustment from the feature provider. This is required for features that control
        /// the enablement of adjustments during diagnostic sessions. This is done directly from the feature to
        /// this adjustment instead of going through the OverrideManager.
        /// The desired behavior was to simply disable/enable the control bindings from the DXAdjust.
        /// </summary>
        public void DisableFromFeatureProvider()
        {
            // Disabling an already disabled adjustment does nothing.
            if (!Enabled)
            {
                return;
            }

            SetEnabled(false);
        }

        /// <summary>
        /// Enables this adjustment from the feature provider. This is required for features that control
        /// the enablement of adjustments during diagnostic sessions. This is done directly from the feature to
        /// this adjustment instead of going through the OverrideManager.
        /// The desired behavior was to simply disable/enable the control bindings from the DXAdjust.
        /// </summary>
        public void EnableFromFeatureProvider()
        {
            // Enabling an already enabled adjustment does nothing. Unlike Enable, it does not
            // reapply the mic mode.
            if (Enabled)
            {
                return;
            }

            SetEnabled(true);
        }

        private HIAInstrument Instrument
        {
            // The cast throws InvalidCastException if the parent instrument is not an
            // HIAInstrument.
            get { return (HIAInstrument)ParentMemory.ParentInstrument; }
        }

        private bool IsTinnitusEnabled
        {
            get
            {
                return ParentMemory.IsTinnitusEnabled;
            }
        }

        private HIAMemory Memory
        {
            // The cast throws InvalidCastException if the parent memory is not an HIAMemory.
            get { return (HIAMemory)ParentMemory; }
        }

        /// <summary>
        /// This struct holds one adjustment's name, enabled flag and position at the moment the
        /// snapshot was taken.
        /// </summary>
        private struct AdjustmentState
        {
            public string Name { get; set; }
            public bool Enabled { get; set; }
            public int Position { get; set; }
        }
    }
}
