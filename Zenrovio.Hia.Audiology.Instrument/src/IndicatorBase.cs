using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Common state of an indicator built from its enable, level, frequency and alert
    /// adjustments: availability, visibility, the default level, the dependency sync with the
    /// indicator manager and the change events forwarded from the adjustments. Product classes
    /// supply the cue keys, the presentation and the availability rules.
    /// </summary>
    public abstract class IndicatorBase : IIndicator
    {
        /// <summary>
        /// The instrument this indicator belongs to, set through <see cref="AudiologyInstrument"/>.
        /// </summary>
        protected IAudiologyInstrument m_parentInstrument;

        /// <summary>
        /// Whether an indicator's tone cue key ends in "_Tone". Every indicator ID starts at
        /// false; product classes set their own entries.
        /// </summary>
        protected Dictionary<IndicatorID, bool> m_tonesWithExtraToneAtEnd;

        private bool m_isIndicatorAvailable = true;

        protected IndicatorBase()
        {
            m_tonesWithExtraToneAtEnd = new Dictionary<IndicatorID, bool>();
            foreach (IndicatorID id in Enum.GetValues(typeof(IndicatorID)))
            {
                m_tonesWithExtraToneAtEnd[id] = false;
            }

            IsVisible = true;
        }

        public event EventHandler IndicatorAvailableChanged;
        public event EventHandler WaveFileStringChanged;
        public event EventHandler LevelPerformanceStringChanged;
        public event EventHandler IsVoiceChanged;
        public event EventHandler IsMaxChanged;
        public event EventHandler IsMinChanged;

        public IAdjustment Enable { get; protected set; }
        public IAdjustment Level { get; protected set; }
        public IAdjustment Frequency { get; protected set; }
        public IAdjustment Alert { get; protected set; }

        public IndicatorID ID { get; protected set; }

        public bool IsVisible { get; protected set; }

        public bool IsChimes { get; set; }

        public virtual bool PreventManualChanges { get; protected set; }

        public bool IsIndicatorAvailable
        {
            get { return m_isIndicatorAvailable; }
        }

        public IAudiologyInstrument AudiologyInstrument
        {
            set { m_parentInstrument = value; }
        }

        /// <summary>
        /// The global default of the indicator's presentation type: the speech default for a
        /// voice indicator, the tone default otherwise.
        /// </summary>
        public virtual double DefaultLevel
        {
            get
            {
                return IsVoice
                    ? m_parentInstrument.IndicatorMgr.GlobalSpeech.DefaultLevel
                    : m_parentInstrument.IndicatorMgr.GlobalTones.DefaultLevel;
            }
        }

        /// <summary>
        /// The alert cue plays before the indicator when its alert adjustment is on.
        /// </summary>
        public bool PlayAnAlertBeforeIndicator
        {
            get { return Alert != null && Alert.Position == 1; }
        }

        public virtual bool PlayAnAlertAfterIndicator
        {
            get { return false; }
        }

        public virtual string PostAlertCueFileKey
        {
            get { return string.Empty; }
        }

        public abstract bool IsVoice { get; }
        public abstract string WaveFileString { get; }
        public abstract string WaveFileKey { get; }
        public abstract string PreAlertCueFileKey { get; }
        public abstract IndicatorGroupType Group { get; }
        public abstract bool IsSpeechAvailable { get; }
        public abstract string LevelPerformanceString { get; }
        public abstract string ToolTipTextWithSide { get; }
        public abstract string ToolTipTextBase { get; }
        public abstract string UndoText { get; }
        public abstract bool IsMax { get; }
        public abstract bool IsMin { get; }

        public abstract void Increment();
        public abstract void Decrement();
        public abstract void Reset();

        public abstract void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup);

        /// <summary>
        /// Recalculates the availability and sets the enabled position as well.
        /// </summary>
        public void CalculateAvailableStateAndEnabledPosition(PediatricGroup pediatricGroup)
        {
            CalculateAvailableStateAndEnabledPosition(true, pediatricGroup);
        }

        /// <summary>
        /// Recalculates the availability only; the enabled position is left as it is.
        /// </summary>
        public void CalculateAvailableState(PediatricGroup pediatricGroup)
        {
            CalculateAvailableStateAndEnabledPosition(false, pediatricGroup);
        }

        /// <summary>
        /// Sets the availability, raising IndicatorAvailableChanged when it changes.
        /// </summary>
        public void SetIndicatorAvailable(bool isAvailable)
        {
            if (m_isIndicatorAvailable == isAvailable)
            {
                return;
            }

            m_isIndicatorAvailable = isAvailable;
            IndicatorAvailableChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void SetIsIndicatorAvailableProperty(bool isAvailable)
        {
            SetIndicatorAvailable(isAvailable);
        }

        /// <summary>
        /// Copies this indicator's availability, and its enable position when that is being set
        /// too, to the indicators registered as its dependents in the indicator manager.
        /// </summary>
        protected void SyncDependentIndicators(bool setEnabledPositionAlso)
        {
            IndicatorManager indicatorManager = m_parentInstrument.IndicatorMgr;
            indicatorManager.SyncDependentIndicators(ID, IndicatorDependencyType.AvailableState);
            if (setEnabledPositionAlso)
            {
                indicatorManager.SyncDependentIndicators(ID, IndicatorDependencyType.EnablePosition);
            }
        }

        /// <summary>
        /// True when a remote control is enabled, or, when the app counts as a remote, when the
        /// TruLink app is enabled.
        /// </summary>
        protected virtual bool RemoteControlEnabled(bool includeTruLinkAppAsRemote = true)
        {
            if (m_parentInstrument.Adjustments["RemoteControlEnabled"]?.Position == 1)
            {
                return true;
            }

            return includeTruLinkAppAsRemote && m_parentInstrument.Adjustments["TruLinkEnabled"]?.Position == 1;
        }

        /// <summary>
        /// True when the T2 (DTMF) remote volume control is enabled; false without that adjustment.
        /// </summary>
        protected bool T2Enabled()
        {
            return m_parentInstrument.Adjustments["DTMFVolumeControlEnabled"]?.Position == 1;
        }

        /// <summary>
        /// Forwards the adjustments' change events as this indicator's events. Call it once the
        /// adjustments are assigned.
        /// </summary>
        protected void BindEvents()
        {
            if (Level != null)
            {
                Level.PerformanceStringChanged += (sender, e) => LevelPerformanceStringChanged?.Invoke(this, EventArgs.Empty);
                Level.IsMaxChanged += (sender, e) => IsMaxChanged?.Invoke(this, EventArgs.Empty);
                Level.IsMinChanged += (sender, e) => IsMinChanged?.Invoke(this, EventArgs.Empty);
            }

            if (Frequency != null)
            {
                // The frequency selects the cue and whether it is a tone or a voice.
                Frequency.PerformanceStringChanged += (sender, e) =>
                {
                    WaveFileStringChanged?.Invoke(this, EventArgs.Empty);
                    IsVoiceChanged?.Invoke(this, EventArgs.Empty);
                };
            }
        }
    }
}
