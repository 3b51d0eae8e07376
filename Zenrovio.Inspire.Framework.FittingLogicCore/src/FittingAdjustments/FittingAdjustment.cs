/*
 * Models a fitting adjustment as a discrete scale of positions, one per performance string, with a
 * parallel tool-tip array and a Taper whose entries and enabled flags are sized to match.
 * Initialize builds all three, so derived classes that use the protected constructor must call it
 * before touching Position or Taper. Every position write goes through the Position setter, which
 * clamps into range and then routes through the overridable OnPositionChangeAttempted before
 * PositionChangeAttempted is raised. Enabled flags held on the Taper drive the enabled-position
 * queries, the Enable and IsEnabled pair, and the step-to-enabled helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    public class FittingAdjustment : IFittingAdjustment
    {
        public FittingAdjustment(string name, string[] performanceStrings)
        {
            Initialize(name, performanceStrings);
        }

        public FittingAdjustment(string name, string[] performanceStrings, string[] toolTipList)
        {
            Initialize(name, performanceStrings, toolTipList);
        }

        protected FittingAdjustment()
        {
        }

        protected void Initialize(string name, string[] performanceStrings)
        {
            // One empty tool tip per performance string keeps the two arrays index-aligned; for
            // example three strings give three empty tool tips.
            var toolTipList = performanceStrings.Select(s => String.Empty).ToArray();
            Initialize(name, performanceStrings, toolTipList);
        }

        protected void Initialize(string name, string[] performanceStrings, string[] toolTipList)
        {
            Name = name;
            PerformanceStringList = performanceStrings;
            ToolTipList = toolTipList;

            // The list starts empty with only its capacity reserved, so the loop below is what
            // makes Taper.Count equal the number of performance strings, and therefore MaxPosition
            // equal to the last performance-string index.
            Taper = new Taper(new List<double>(performanceStrings.Length));
            for (var i = 0; i < performanceStrings.Length; i++)
            {
                Taper.Add(0.0);
            }

            // Every enabled flag is set true, so each position starts enabled.
            for (var j = 0; j < Taper.EnabledStates.Length; j++)
            {
                Taper.EnabledStates[j] = true;
            }
        }

        public event EventHandler<AdjustmentPositionChangeFailedEventArgs> AdjustmentPositionChangeFailed;

        protected void OnAdjustmentPositionChangeFailed(Side side, string errorMessage)
        {
            AdjustmentPositionChangeFailed?.Invoke(this, new AdjustmentPositionChangeFailedEventArgs(side, errorMessage));
        }

        public event EventHandler<PostAdjustmentPositionChangeCleanupRequiredEventArgs>
            PostAdjustmentPositionChangeCleanupRequired;

        protected void OnPostAdjustmentPositionChangeCleanupRequired(
            IPostAdjustmentPositionChangeProvider postChangeProvider)
        {
            PostAdjustmentPositionChangeCleanupRequired?.Invoke(
                this,
                new PostAdjustmentPositionChangeCleanupRequiredEventArgs(postChangeProvider));
        }

        public event EventHandler PerformanceStringListChanged;

        protected void OnPerformanceStringListChanged()
        {
            PerformanceStringListChanged?.Invoke(this, EventArgs.Empty);
        }

        public AdjustmentType AdjustmentType => AdjustmentType.Absolute;

        private bool _Enabled = true;

        public bool Enabled
        {
            get { return _Enabled; }
            // Only a real change raises EnabledChanged, so assigning the same value repeatedly
            // stays silent.
            protected set
            {
                if (_Enabled != value)
                {
                    _Enabled = value;
                    OnEnabledChanged();
                }
            }
        }

        public event EventHandler EnabledChanged;

        private void OnEnabledChanged()
        {
            EnabledChanged?.Invoke(this, EventArgs.Empty);
        }

        public string Name { get; private set; }

        /// <summary>
        /// Indexes by Position, which the setter keeps between 0 and the last index, so this is
        /// valid whenever the list is non-empty.
        /// </summary>
        public string PerformanceString => PerformanceStringList[Position];

        public event EventHandler PerformanceStringChanged;

        private void OnPerformanceStringChanged()
        {
            PerformanceStringChanged?.Invoke(this, EventArgs.Empty);
        }

        private string[] _PerformanceStringList;

        /// <summary>
        /// Assigning a new list raises PerformanceStringChanged rather than
        /// PerformanceStringListChanged; Position is not re-clamped against the new length.
        /// </summary>
        public string[] PerformanceStringList
        {
            get { return _PerformanceStringList; }
            protected set
            {
                _PerformanceStringList = value;
                OnPerformanceStringChanged();
            }
        }

        public void PositionReset()
        {
            throw new InvalidOperationException("Not implemented.");
        }

        private int _position;

        public virtual int Position
        {
            get { return _position; }
            set
            {
                // The requested value is clamped to the range from 0 to Length - 1. A value at or
                // below 0 raises IsMinChanged, and a value at or past the last index raises
                // IsMaxChanged. For example, with two strings, setting 5 stores 1 and raises
                // IsMaxChanged. Assigning the current value skips the clamp.
                var prevPosition = _position;
                if (_position != value)
                {
                    if (value <= 0)
                    {
                        _position = 0;
                        OnIsMinChanged();
                    }
                    else if (value >= PerformanceStringList.Length - 1)
                    {
                        _position = PerformanceStringList.Length - 1;
                        OnIsMaxChanged();
                    }
                    else
                    {
                        _position = value;
                    }
                }

                // The attempt is reported on every assignment, including unchanged or clamped
                // ones, and carries the previous, requested and stored positions.
                OnPositionChangeAttempted(new AdjustmentPositionChangeAttemptedEventArgs(prevPosition, value, _position));
            }
        }

        public int MaxPosition => Taper.Count - 1;
        public IEnumerable<int> Positions => Enumerable.Range(0, MaxPosition + 1);

        protected UndoTextType _UndoTextType;

        public UndoTextType UndoTextType => _UndoTextType;

        protected virtual void OnPositionChangeAttempted(AdjustmentPositionChangeAttemptedEventArgs positionChangeAttemptedArgs)
        {
            // Overrides that call this base first have the stored position updated and listeners
            // notified before they run their own logic.
            _position = positionChangeAttemptedArgs.NewPosition;
            FirePositionChangeAttempted(positionChangeAttemptedArgs);
        }

        protected void FirePositionChangeAttempted(AdjustmentPositionChangeAttemptedEventArgs positionChangeAttemptedArgs)
        {
            OnPositionChangeAttempted_IMPL(positionChangeAttemptedArgs);
        }

        public event AdjustmentPositionChangeAttemptedEventHandler PositionChangeAttempted;

        private void OnPositionChangeAttempted_IMPL(AdjustmentPositionChangeAttemptedEventArgs positionChangeAttemptedArgs)
        {
            PositionChangeAttempted?.Invoke(this, positionChangeAttemptedArgs);
        }

        private Taper _Taper;

        public Taper Taper
        {
            get { return _Taper; }
            private set
            {
                _Taper = value;
                OnTaperChanged();
            }
        }

        /// <summary>
        /// FirstOrDefault returns 0 when no position is enabled, so 0 here does not prove position
        /// 0 is enabled; MaxEnabledPosition likewise returns 0.
        /// </summary>
        public int MinEnabledPosition => EnabledPositions.FirstOrDefault();

        public int MaxEnabledPosition => EnabledPositions.LastOrDefault();

        /// <summary>
        /// The setter is skipped when the chosen position equals the current one, so no attempt
        /// event is raised in that case.
        /// </summary>
        public void IncrementToNextEnabled()
        {
            var positionToSet = GetNextEnabledIncrementPosition();
            if (positionToSet != Position)
            {
                Position = positionToSet;
            }
        }

        public void DecrementToNextEnabled()
        {
            var positionToSet = GetNextEnabledDecrementPosition();
            if (positionToSet != Position)
            {
                Position = positionToSet;
            }
        }

        public int GetNextEnabledIncrementPosition()
        {
            var currentPosition = Position;
            // Takes the nearest enabled position below the current one, or stays put if there is
            // none.
            var enabledPositions = EnabledPositions.Where(x => x < currentPosition).ToList();
            if (enabledPositions.Any())
            {
                return enabledPositions.Last();
            }

            return currentPosition;
        }

        public int GetNextEnabledDecrementPosition()
        {
            var currentPosition = Position;
            // Takes the nearest enabled position above the current one, or stays put if there is
            // none.
            var enabledPositions = EnabledPositions.Where(x => x > currentPosition).ToList();
            if (enabledPositions.Any())
            {
                return enabledPositions.First();
            }

            return currentPosition;
        }

        /// <summary>
        /// Yields indexes in ascending order, which the First and Last calls in the helpers above
        /// rely on.
        /// </summary>
        public IEnumerable<int> EnabledPositions => Enumerable.Range(0, Taper.Count).Where(x => Taper.EnabledStates[x]);

        public event EventHandler TaperChanged;

        private void OnTaperChanged()
        {
            TaperChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<AdjustmentPositionChangeWithCancelEventArgs> ShouldCancelAdjustment;

        public void MatrixChangeRefresh()
        {
            throw new NotSupportedException();
        }

        public double Value => 0;
        public virtual void ClearPerformanceStringList()
        {
        }

        public void Decrement()
        {
            // Goes through the setter, so at position 0 this stays at 0 but still raises
            // IsMinChanged and the attempt event.
            Position--;
        }

        public void Increment()
        {
            Position++;
        }

        /// <summary>
        /// Judged against the performance-string length, while MaxPosition uses Taper.Count; after
        /// Initialize the two agree.
        /// </summary>
        public bool IsMax => Position >= PerformanceStringList.Length - 1;
        public event EventHandler IsMaxChanged;

        private void OnIsMaxChanged()
        {
            IsMaxChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool IsMin => Position <= 0;
        public event EventHandler IsMinChanged;

        private void OnIsMinChanged()
        {
            IsMinChanged?.Invoke(this, EventArgs.Empty);
        }

        public virtual string UndoText { get; internal set; }

        public string ToolTipTextBase => "ToolTipTextBase";
        public string ToolTipTextWithSide => "ToolTipTextWithSide";

        public void BeginMinMaxMeasurement()
        {
        }

        public void EndMinMaxMeasurement()
        {
        }

        public void SetToMax()
        {
            Position = PerformanceStringList.Length - 1;
        }

        public void SetToMin()
        {
            Position = 0;
        }

        private string[] _ToolTipList;

        public string[] ToolTipList
        {
            get { return _ToolTipList; }
            private set
            {
                _ToolTipList = value;
                OnToolTipListChanged();
            }
        }

        public void Enable(int index, bool isEnabled)
        {
            // Out-of-range indexes and requests that match the current state return without
            // touching the Taper.
            if (index < 0 || index >= Taper.Count || isEnabled == IsEnabled(index))
            {
                return;
            }

            // The flags are copied and the whole array is reassigned rather than edited in place,
            // so code still holding the old array keeps seeing the old states.
            var enableStates = (bool[])Taper.EnabledStates.Clone();
            enableStates[index] = isEnabled;

            Taper.EnabledStates = enableStates;
        }

        public bool IsEnabled(int index)
        {
            // Out-of-range indexes report disabled rather than throwing.
            if (index < 0 || index >= Taper.Count)
            {
                return false;
            }

            return Taper.EnabledStates[index];
        }

        public event EventHandler ToolTipListChanged;
        public event AdjustmentPositionChangeAttemptingEventHandler PositionChangeAttempting;

        private void OnToolTipListChanged()
        {
            ToolTipListChanged?.Invoke(this, EventArgs.Empty);
        }
        public virtual void Dispose()
        {
        }
    }
}
