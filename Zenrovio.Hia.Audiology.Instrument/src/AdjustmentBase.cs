using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Common behaviour of a position adjustment over a taper. Position 0 is the maximum end of the
    /// taper and the last position the minimum, so Increment moves the position down by one and
    /// Decrement moves it up. Only enabled taper positions count for IsMax and IsMin.
    /// </summary>
    public abstract partial class AdjustmentBase : IAdjustment, IDisposable
    {
        #region Fields

        protected IAudiologyInstrument m_parentInstrument;
        protected string m_name;
        protected Taper m_taper;
        protected int m_position;
        protected bool m_enabled = true;
        protected bool m_isMax;
        protected bool m_isMin;
        protected string m_undoText;
        protected UndoTextType m_undoTextType = UndoTextType.IncreaseDecrease;
        protected string m_ToolTipTextBase;
        protected string[] m_ToolTipList;
        protected string m_performanceString;
        protected string[] m_performanceStringList;
        protected bool m_performanceListFilled;
        protected bool m_minMaxMeasurementInProgress;

        /// <summary>
        /// Set by adjustments whose higher positions mean less (e.g. reserve gain), so that the
        /// undo text of a move reads the other way round.
        /// </summary>
        protected bool m_reverseUndoSuffix;

        /// <summary>
        /// While set, position changes raise no PositionChangeAttempted event (min/max measurement).
        /// </summary>
        protected internal bool m_suppressPositionChangeAttemptedEvent;

        #endregion

        #region Events

        public event EventHandler PerformanceStringChanged;
        public event EventHandler EnabledChanged;
        public event EventHandler TaperChanged;
        public event EventHandler<AdjustmentPositionChangeWithCancelEventArgs> ShouldCancelAdjustment;
        public event AdjustmentPositionChangeAttemptedEventHandler PositionChangeAttempted;
        public event AdjustmentPositionChangeAttemptingEventHandler PositionChangeAttempting;
        public event EventHandler IsMaxChanged;
        public event EventHandler IsMinChanged;

        #endregion

        #region Static helpers

        /// <summary>
        /// Builds the undo text of a position change: the adjustment's undo text with the increased
        /// or decreased word, or with the enabled or disabled word, as the text type asks.
        /// </summary>
        public static string FormatUndoText(string undoText, UndoTextType undoTextType, bool increase)
        {
            switch (undoTextType)
            {
                case UndoTextType.IncreaseDecrease:
                    return string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.UNDO_ARGS), undoText,
                        AudiologyTranslator.GetString(increase ? InspireStringEnums.AudiologyStringKeys.UNDO_INCREASED : InspireStringEnums.AudiologyStringKeys.UNDO_DECREASED).Trim());
                case UndoTextType.IncreaseDecreaseWithColon:
                    return undoText + ": " + AudiologyTranslator.GetString(increase ? InspireStringEnums.AudiologyStringKeys.UNDO_INCREASED : InspireStringEnums.AudiologyStringKeys.UNDO_DECREASED).Trim();
                case UndoTextType.EnableDisable:
                    return undoText + ": " + AudiologyTranslator.GetString(increase ? InspireStringEnums.AudiologyStringKeys.ENABLED : InspireStringEnums.AudiologyStringKeys.DISABLED).Trim();
                default:
                    return undoText;
            }
        }

        #endregion

        #region IAdjustment

        public abstract AdjustmentType AdjustmentType { get; }

        public virtual string Name
        {
            get { return m_name; }
        }

        public virtual Taper Taper
        {
            get { return m_taper; }
        }

        public virtual double Value
        {
            get { return m_taper[m_position]; }
        }

        public virtual bool Enabled
        {
            get { return m_enabled; }
        }

        public virtual string PerformanceString
        {
            get
            {
                if (m_performanceString != null)
                {
                    return m_performanceString;
                }
                string[] performanceStrings = PerformanceStringList;
                return (performanceStrings != null && m_position >= 0 && m_position < performanceStrings.Length) ? performanceStrings[m_position] : null;
            }
        }

        public virtual string[] PerformanceStringList
        {
            get { return m_performanceStringList; }
        }

        public virtual string[] ToolTipList
        {
            get { return m_ToolTipList; }
        }

        public virtual UndoTextType UndoTextType
        {
            get { return m_undoTextType; }
        }

        /// <summary>
        /// True when a move to a higher position is an increase for the undo text read the other
        /// way round.
        /// </summary>
        public bool ReverseUndoSuffix
        {
            get { return m_reverseUndoSuffix; }
        }

        public virtual string UndoText
        {
            get { return m_undoText; }
        }

        public virtual string ToolTipTextBase
        {
            get { return m_ToolTipTextBase; }
        }

        /// <summary>
        /// The tool tip followed by the instrument's side in lower case, e.g. base text plus " left".
        /// </summary>
        public virtual string ToolTipTextWithSide
        {
            get
            {
                if (m_parentInstrument == null)
                {
                    return ToolTipTextBase;
                }
                string translatedSide = SideEnumTranslator.GetTranslatedAudiologySide(m_parentInstrument.Side);
                return ToolTipTextBase + " " + translatedSide.ToLower(CultureInfo.InvariantCulture).Trim();
            }
        }

        public virtual int MaxPosition
        {
            get { return m_taper == null ? 0 : m_taper.Count - 1; }
        }

        public virtual IEnumerable<int> Positions
        {
            get { return Enumerable.Range(0, m_taper == null ? 0 : m_taper.Count); }
        }

        /// <summary>
        /// The taper positions whose enabled state is set; a taper without enabled states has all
        /// positions enabled.
        /// </summary>
        public virtual IEnumerable<int> EnabledPositions
        {
            get
            {
                bool[] states = m_taper == null ? null : m_taper.EnabledStates;
                return Positions.Where(p => states == null || p >= states.Length || states[p]);
            }
        }

        public virtual int MinEnabledPosition
        {
            get { return EnabledPositions.DefaultIfEmpty(m_position).Min(); }
        }

        public virtual int MaxEnabledPosition
        {
            get { return EnabledPositions.DefaultIfEmpty(m_position).Max(); }
        }

        public virtual bool IsMax
        {
            get { return m_isMax; }
        }

        public virtual bool IsMin
        {
            get { return m_isMin; }
        }

        public virtual int Position
        {
            get { return m_position; }
            set
            {
                int newPosition = EnsureValidNewPosition(value);
                OnPositionChangeAttempting(new AdjustmentPositionChangeAttemptingEventArgs(m_position, value));
                if (ExternalCancelAdjustment(newPosition))
                {
                    return;
                }
                AdjustmentPositionChangeAttemptedEventArgs e = new AdjustmentPositionChangeAttemptedEventArgs(m_position, value, newPosition);
                m_position = newPosition;
                OnPositionChangeAttempted(e);
                OnRecalculateIsMax();
                OnRecalculateIsMin();
            }
        }

        /// <summary>
        /// Sets the current position again, so that it is applied once more.
        /// </summary>
        public virtual void PositionReset()
        {
            OnPositionChangeAttempted(new AdjustmentPositionChangeAttemptedEventArgs(m_position, m_position, m_position));
        }

        public virtual void Increment()
        {
            if (!IsMax)
            {
                Position = m_position - 1;
            }
        }

        public virtual void Decrement()
        {
            if (!IsMin)
            {
                Position = m_position + 1;
            }
        }

        public virtual int GetNextEnabledIncrementPosition()
        {
            var lower = EnabledPositions.Where(p => p < m_position).ToList();
            return lower.Count == 0 ? m_position : lower.Max();
        }

        public virtual int GetNextEnabledDecrementPosition()
        {
            var higher = EnabledPositions.Where(p => p > m_position).ToList();
            return higher.Count == 0 ? m_position : higher.Min();
        }

        public virtual void IncrementToNextEnabled()
        {
            int next = GetNextEnabledIncrementPosition();
            if (next != m_position)
            {
                Position = next;
            }
        }

        public virtual void DecrementToNextEnabled()
        {
            int next = GetNextEnabledDecrementPosition();
            if (next != m_position)
            {
                Position = next;
            }
        }

        public virtual void ClearPerformanceStringList()
        {
            m_performanceStringList = null;
            m_performanceListFilled = false;
            OnPerformanceStringChanged();
        }

        /// <summary>
        /// After a matrix change the limits are worked out again and reported.
        /// </summary>
        public virtual void MatrixChangeRefresh()
        {
            OnForceRecalculateIsMax();
            OnForceRecalculateIsMin();
        }

        #endregion

        #region IMinMaxMeasurableAdjustment

        public virtual void BeginMinMaxMeasurement()
        {
            m_suppressPositionChangeAttemptedEvent = true;
            m_minMaxMeasurementInProgress = true;
        }

        public virtual void EndMinMaxMeasurement()
        {
            m_suppressPositionChangeAttemptedEvent = false;
            m_minMaxMeasurementInProgress = false;
            OnForceRecalculateIsMax();
            OnForceRecalculateIsMin();
        }

        public virtual void SetToMax()
        {
            Position = MinEnabledPosition;
        }

        public virtual void SetToMin()
        {
            Position = MaxEnabledPosition;
        }

        #endregion

        #region Protected

        /// <summary>
        /// Keeps the parent instrument and then lets the adjustment set itself up for it.
        /// </summary>
        protected virtual void SetParentInstrument(IAudiologyInstrument instrument)
        {
            m_parentInstrument = instrument;
            OnParentSet();
        }

        /// <summary>
        /// Called once the parent instrument is known; a derived adjustment loads its taper,
        /// performance strings and tool tips here.
        /// </summary>
        protected virtual void OnParentSet()
        {
        }

        protected virtual void UnSetParentInstrument()
        {
            m_parentInstrument = null;
        }

        /// <summary>
        /// Clamps a requested position to the taper, e.g. with 10 taper steps 12 becomes 9 and -3 becomes 0.
        /// </summary>
        protected virtual int EnsureValidNewPosition(int newPosition)
        {
            if (newPosition > MaxPosition)
            {
                newPosition = MaxPosition;
            }
            if (newPosition < 0)
            {
                newPosition = 0;
            }
            return newPosition;
        }

        /// <summary>
        /// Asks the ShouldCancelAdjustment listeners whether the move to the new position is refused.
        /// </summary>
        protected virtual bool ExternalCancelAdjustment(int newPositionValue)
        {
            var handler = ShouldCancelAdjustment;
            if (handler == null)
            {
                return false;
            }
            var args = new AdjustmentPositionChangeWithCancelEventArgs(m_position, newPositionValue);
            handler(this, args);
            return args.Cancel;
        }

        protected virtual void OnPositionChangeAttempting(AdjustmentPositionChangeAttemptingEventArgs e)
        {
            PositionChangeAttempting?.Invoke(this, e);
        }

        protected virtual void OnPositionChangeAttempted(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (!m_suppressPositionChangeAttemptedEvent)
            {
                PositionChangeAttempted?.Invoke(this, e);
            }
            if (m_performanceString == null)
            {
                OnPerformanceStringChanged();
            }
        }

        protected virtual bool IsAdjustmentAtMax()
        {
            return m_position <= MinEnabledPosition;
        }

        protected virtual bool IsAdjustmentAtMin()
        {
            return m_position >= MaxEnabledPosition;
        }

        /// <summary>
        /// Works out IsMax and raises IsMaxChanged when it changed.
        /// </summary>
        protected virtual void OnRecalculateIsMax()
        {
            bool isMax = IsAdjustmentAtMax();
            if (isMax != m_isMax)
            {
                m_isMax = isMax;
                OnIsMaxChanged(EventArgs.Empty);
            }
        }

        protected virtual void OnRecalculateIsMin()
        {
            bool isMin = IsAdjustmentAtMin();
            if (isMin != m_isMin)
            {
                m_isMin = isMin;
                OnIsMinChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Works out IsMax and raises IsMaxChanged whether or not it changed.
        /// </summary>
        protected virtual void OnForceRecalculateIsMax()
        {
            m_isMax = IsAdjustmentAtMax();
            OnIsMaxChanged(EventArgs.Empty);
        }

        protected virtual void OnForceRecalculateIsMin()
        {
            m_isMin = IsAdjustmentAtMin();
            OnIsMinChanged(EventArgs.Empty);
        }

        protected void OnIsMaxChanged(object sender, EventArgs e)
        {
            IsMaxChanged?.Invoke(sender, e);
        }

        protected void OnIsMinChanged(object sender, EventArgs e)
        {
            IsMinChanged?.Invoke(sender, e);
        }

        protected virtual void OnIsMaxChanged(EventArgs e)
        {
            OnIsMaxChanged(this, e);
        }

        protected virtual void OnIsMinChanged(EventArgs e)
        {
            OnIsMinChanged(this, e);
        }

        protected virtual void OnTaperChanged(EventArgs e)
        {
            TaperChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Sets the text shown for the current position and reports it.
        /// </summary>
        protected void SetPerformanceString(string performanceString)
        {
            m_performanceString = performanceString;
            OnPerformanceStringChanged();
        }

        #region Dispose

        protected bool Disposed { get; private set; }

        /// <summary>
        /// Runs the teardown once; later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (!Disposed)
            {
                Disposed = true;
                PerformDispose();
            }
        }

        /// <summary>
        /// A derived adjustment unhooks what it hooked in OnParentSet.
        /// </summary>
        protected virtual void PerformDispose()
        {
        }

        #endregion

        protected virtual void SetEnabled(bool enabled)
        {
            if (m_enabled != enabled)
            {
                m_enabled = enabled;
                EnabledChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected void OnPerformanceStringChanged()
        {
            PerformanceStringChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Takes a new taper and reports it; the position is kept within the new taper.
        /// </summary>
        protected void SetTaper(Taper taper)
        {
            m_taper = taper;
            m_position = EnsureValidNewPosition(m_position);
            OnTaperChanged(EventArgs.Empty);
            OnForceRecalculateIsMax();
            OnForceRecalculateIsMin();
        }

        #endregion
    }
}
