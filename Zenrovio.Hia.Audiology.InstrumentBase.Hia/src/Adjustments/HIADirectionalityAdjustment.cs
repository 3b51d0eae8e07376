/*
 * Maps a memory's directionality mode to a taper position and back. The mode is kept in the
 * Directionality parameter plus, where the firmware defines it, an adaptive flag.
 * GetModeFromParameters and SetParametersForMode are the only readers and writers of those
 * parameters; syncing and position changes go through them. When the parent is set, the taper is
 * chosen by TaperName and its enabled states are computed. Position 3 is disabled unless the
 * global availability parameter allows it. An external change also resyncs Directionality+ and
 * refreshes the feedback canceller's enabled positions; an internal change writes only this
 * memory's parameters.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Microphone directionality of a memory. The position is the DirectionalityMode (0 omni,
    /// 1 directional, 2 automatic, 3 automatic adaptive on four-position tapers). The taper value
    /// is written to the memory's Directionality parameter; the automatic adaptive position
    /// writes the automatic value and sets the adaptive flag where the firmware has one.
    /// </summary>
    public class HIADirectionalityAdjustment : HIAMemoryAdjustmentBase, IDirectionalityAdjustment, ISetEnablePropertyExternally
    {
        public HIADirectionalityAdjustment()
        {
            m_name = "Directionality";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.Directionality);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.DirectionalityUndoText);
            m_undoTextType = UndoTextType.Feature;
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Discrete; }
        }

        /// <summary>
        /// The taper (and performance strings) of this memory's directionality.
        /// </summary>
        public virtual string TaperName
        {
            get
            {
                // Instruments with the automatic adaptive feature use the four-position taper;
                // others use the plain one. The same name also selects the performance strings.
                return ParentMemory.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityParameters)
                    ? "FourPositionDirectionality"
                    : "Directionality";
            }
        }

        protected override void OnParentSet()
        {
            // The taper must be loaded first, because RefreshTaperEnabledStates returns early when
            // Taper is null.
            GetAdjustmentsTaper();
            RefreshTaperEnabledStates();
        }

        /// <summary>
        /// Loads the taper named by TaperName.
        /// </summary>
        protected virtual void GetAdjustmentsTaper()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(TaperName);
        }

        /// <summary>
        /// Moves off a position that is no longer offered, to omni.
        /// </summary>
        protected virtual void EnsurePosition()
        {
            bool[] states = Taper == null ? null : Taper.EnabledStates;
            // A position beyond the states array, or no states at all, counts as enabled and is
            // left alone.
            if (states != null && Position < states.Length && !states[Position])
            {
                // E.g. states true, true, true, false with position 3 moves the position to 0.
                Position = (int)DirectionalityMode.Omni;
            }
        }

        #region IDirectionalityAdjustment

        public DirectionalityMode GetModeFromParameters()
        {
            HIAInstrument instrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            // The stored value is read as an int, so a fractional value is cut down before
            // matching.
            int value = (int)instrument.GetParamValue(memory, ParamIdentifier.Directionality, 0);
            int position = Taper.FindNearestPositionForValue(value);
            // The value alone cannot tell automatic from automatic adaptive when both positions
            // share a taper value. So position 3 is taken only on a taper with at least four
            // positions, when the value equals Taper[3] and the adaptive flag is defined and set
            // to 1.
            if (Taper.Count > (int)DirectionalityMode.AutomaticAdaptive && value == (int)Taper[(int)DirectionalityMode.AutomaticAdaptive]
                && instrument.GetParamDefinition(memory, ParamIdentifier.IsAdaptiveDirectional, 0) != null
                && instrument.GetParamValue(memory, ParamIdentifier.IsAdaptiveDirectional, 0) == 1)
            {
                position = (int)DirectionalityMode.AutomaticAdaptive;
            }
            // Without the flag, or with it at 0, the mode is the nearest taper position.
            return (DirectionalityMode)position;
        }

        public void SetParametersForMode(DirectionalityMode dirMode)
        {
            HIAInstrument instrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            // A mode beyond the taper is clamped to the last position, e.g. mode 3 on a
            // three-position taper writes Taper[2].
            int position = (int)dirMode < Taper.Count ? (int)dirMode : Taper.Count - 1;
            instrument.SetParamValue(memory, ParamIdentifier.Directionality, Taper[position]);
            // The adaptive flag is written only where the firmware defines it, as 1 for automatic
            // adaptive and 0 for every other mode.
            if (instrument.GetParamDefinition(memory, ParamIdentifier.IsAdaptiveDirectional, 0) != null)
            {
                instrument.SetParamValue(memory, ParamIdentifier.IsAdaptiveDirectional, dirMode == DirectionalityMode.AutomaticAdaptive ? 1 : 0);
            }
        }

        #endregion

        /// <summary>
        /// The automatic adaptive position is offered only while the instrument reports it
        /// available; the other positions stay enabled.
        /// </summary>
        public void RefreshTaperEnabledStates()
        {
            // Tapers with three or fewer positions have no adaptive position, so their enabled
            // states are left unchanged.
            if (Taper == null || Taper.Count <= (int)DirectionalityMode.AutomaticAdaptive)
            {
                return;
            }
            HIAInstrument instrument = (HIAInstrument)ParentMemory.ParentInstrument;
            // An undefined availability parameter counts as available; a defined one must be
            // exactly 1.
            bool adaptiveAvailable = instrument.GetParamDefinition(MemoryTypeID.Global, ParamIdentifier.AutomaticAdaptiveDirectionalityAvailable, 0) == null
                || instrument.GetParamValue(MemoryTypeID.Global, ParamIdentifier.AutomaticAdaptiveDirectionalityAvailable, 0) == 1;
            bool[] states = new bool[Taper.Count];
            for (int i = 0; i < states.Length; i++)
            {
                // Only index 3 can be disabled, e.g. a four-position taper with availability 0
                // gives true, true, true, false.
                states[i] = i != (int)DirectionalityMode.AutomaticAdaptive || adaptiveAvailable;
            }
            Taper.EnabledStates = states;
        }

        /// <summary>
        /// Recomputes which positions are offered and leaves a position that is no longer offered.
        /// </summary>
        public virtual void RefreshEnabledStates()
        {
            RefreshTaperEnabledStates();
            EnsurePosition();
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            int oldPosition = Position;
            double oldValue = Value;
            // The mode from the parameters is the new position, so the adaptive flag takes part in
            // the sync.
            int newPosition = (int)GetModeFromParameters();
            if (oldPosition == newPosition)
            {
                // Only the Directionality value is compared; an untrusted sync rewrites both
                // parameters through SetParametersForMode.
                if (!trusted && oldValue != Taper[newPosition])
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
            else if (trusted)
            {
                SetPositionInternallyWithoutParameterChanges(newPosition);
                // Trusted sync leaves the parameters as read and only sets the position and its
                // text.
                CalculateAndSetPerformanceString(newPosition);
            }
            else
            {
                SetPositionInternally(newPosition);
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            // Only an external change reaches the dependent adjustments; internal changes,
            // including syncs, stop after writing this memory's parameters.
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            SetParametersForMode((DirectionalityMode)e.NewPosition);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Directionality+ and the feedback canceller depend on whether the mode is fixed.
        /// </summary>
        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            var directionalityPlus = ParentMemory.Adjustments["DirectionalityPlus"] as HIAAdjustmentBase;
            if (directionalityPlus != null)
            {
                // Directionality+ rereads its own parameters untrusted, so it can rewrite them.
                directionalityPlus.SyncPositionWithParameters(false);
            }
            var feedbackCancellation = ParentMemory.Adjustments["FeedbackCancellation"] as HIAFeedbackCancellationAdjustment;
            if (feedbackCancellation != null)
            {
                feedbackCancellation.RefreshTaperEnabledStates();
            }
        }

        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                // The strings come from TaperName, matching the taper that was loaded, and are
                // cached after the first fill.
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(TaperName, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        #region ISetEnablePropertyExternally

        public void SetEnabledToCallInternalMethod(bool enable)
        {
            // Both interface members forward to SetEnabled.
            SetEnabled(enable);
        }

        public void Enable(bool enable)
        {
            SetEnabled(enable);
        }

        #endregion
    }
}
