using System;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    /// <summary>
    /// Wrapper for the original IAdjustment so the adjustment can be changed and have the change reflected in the display.
    /// this will also listen for changes to the original  and re-reflect the new value in the display
    /// </summary>
    public class DataBoundAdjustmentWrapper
    {
        /// <summary>
        /// Wrapped adjustment; it must also implement IPositionAdjustment, because the constructor
        /// casts it without a check and the cast throws otherwise.
        /// </summary>
        private IAdjustment _adj;                        // the adjustment we are wrapping, can not be null
        private AudiologyDisplayParameter _parameter;    // the update component
        /// <summary>
        /// -1 means not memory or channel specific; only the index constructors overwrite these
        /// defaults.
        /// </summary>
        private int _memoryIndex = -1;                   // memory index if this adjustment is memory specific
        private int _channelIndex = -1;                  // channel index if this adjustment is memory specific


        /// <summary>
        /// Simple constructor for an adjustment
        /// </summary>
        /// <param name="adj"></param>
        /// <param name="param"></param>
        public DataBoundAdjustmentWrapper(IAdjustment adj, AudiologyDisplayParameter param)
        {
            _parameter = param;
            // This handler is attached before the adjustment cast, so a failed cast still leaves
            // the parameter holding a subscription to this wrapper.
            _parameter.PropertyChanged += _parameter_PropertyChanged;
            _adj = adj;
            _adj.EnabledChanged += adj_EnabledChanged;
            _adj.PositionChangeAttempted += adj_PositionChangeAttempted;
            _adj.PerformanceStringChanged += adj_PerformanceStringChanged;
            _adj.TaperChanged += adj_TaperChanged;
        }

        /// <summary>
        /// Slightly more advanced constructor, adds memory index reference support
        /// </summary>
        /// <param name="adj"></param>
        /// <param name="param"></param>
        /// <param name="memoryIndex"></param>
        public DataBoundAdjustmentWrapper(IAdjustment adj, AudiologyDisplayParameter param, int memoryIndex)
            : this(adj, param)
        {
            _memoryIndex = memoryIndex;
        }

        /// <summary>
        /// Advanced constructor, adds memory index and channel index references support
        /// </summary>
        /// <param name="adj"></param>
        /// <param name="param"></param>
        /// <param name="memoryIndex"></param>
        /// <param name="channelIndex"></param>
        public DataBoundAdjustmentWrapper(IAdjustment adj, AudiologyDisplayParameter param, int memoryIndex, int channelIndex)
            : this(adj, param)
        {
            _memoryIndex = memoryIndex;
            _channelIndex = channelIndex;
        }

        /// <summary>
        /// Returns the adjustment underlying this data wrapper
        /// </summary>
        public IAdjustment Adjustment
        {
            get { return _adj; }
        }

        /// <summary>
        /// Returns the memory index if this adjustment is memory specific
        /// </summary>
        public int MemoryIndex
        {
            get { return _memoryIndex; }
        }

        /// <summary>
        /// Returns the channel index if this adjustment is memory specific
        /// </summary>
        public int ChannelIndex
        {
            get { return _channelIndex; }
        }

        /// <summary>
        /// Only one member of the display data is mutable: Position
        /// </summary>
        void _parameter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Position flows back to the adjustment. Enabled, PerformanceString and the taper
            // values are written by the adjustment handlers below and are ignored here.
            if (e.PropertyName.Equals("Position", StringComparison.InvariantCultureIgnoreCase))
            {
                AudiologyDisplayParameter changedParameter = sender as AudiologyDisplayParameter;
                // Ignores notifications from any parameter other than the one this wrapper was
                // built with.
                if (changedParameter != null && changedParameter == _parameter)
                {
                    try
                    {
                        _adj.Position = changedParameter.Position;
                    }
                    catch (Exception) //thrown by ISetDimension if not in settable range
                    {
                        // A rejected position is only logged. The adjustment keeps its old value
                        // and the display parameter is not reset here.
                        BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(ExceptionVerbosityLevel.MinorException, "");
                    }
                }
            }
        }

        /// <summary>
        /// The value is read from the sender rather than _adj. No position arguments are passed for
        /// this kind of change.
        /// </summary>
        void adj_EnabledChanged(object sender, EventArgs e)
        {
            // update our wrapped instance
            _parameter.Enabled = ((IAdjustment)sender).Enabled;

            // notify
            AdjustmentChanged(AdjustmentChangeType.Enabled, null);
        }

        /// <summary>
        /// Position is read back from the adjustment, not from e. e is only forwarded so listeners
        /// can inspect the attempt.
        /// </summary>
        void adj_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // update our wrapped instance
            _parameter.Position = ((IAdjustment)sender).Position;

            // notify
            AdjustmentChanged(AdjustmentChangeType.Position, e);
        }

        void adj_PerformanceStringChanged(object sender, EventArgs e)
        {
            // update our wrapped instance
            try
            {
                _parameter.PerformanceString = ((IAdjustment)sender).PerformanceString;
            }
            catch (Exception) //getter may throw
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(ExceptionVerbosityLevel.MinorException, "");
                // If the getter fails, the display shows "N/A" and listeners are still notified.
                _parameter.PerformanceString = "N/A";
            }

            // notify
            AdjustmentChanged(AdjustmentChangeType.PerformanceString, null);
        }

        void adj_TaperChanged(object sender, EventArgs e)
        {
            try
            {
                // A null Taper maps to a count of 0 and null arrays.
                var adj = ((IAdjustment)sender);

                // update our wrapped instance
                _parameter.TaperCount = adj.Taper == null ? 0 : adj.Taper.Count;
                _parameter.Taper = adj.Taper == null ? null : adj.Taper.ToArray();
                _parameter.EnabledStates = adj.Taper == null ? null : adj.Taper.EnabledStates;
            }
            catch (Exception) //getter may throw
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(ExceptionVerbosityLevel.MinorException, "");
                // All three values are reset, because a failure part way through would otherwise
                // leave the count and arrays out of step.
                _parameter.TaperCount = 0;
                _parameter.Taper = null;
                _parameter.EnabledStates = null;
            }

            // notify
            AdjustmentChanged(AdjustmentChangeType.Taper, null);
        }

        /// <summary>
        /// This is raised after the display parameter was updated, so handlers see the new values.
        /// args is non-null only for Position changes.
        /// </summary>
        protected virtual void AdjustmentChanged(AdjustmentChangeType changeType, AdjustmentPositionChangeAttemptedEventArgs args)
        {
            if (DataBoundAdjustmentChanged != null)
            {
                DataBoundAdjustmentChanged(this, new DataBoundAdjustmentChangedEventArgs(changeType, args));
            }
        }


        public event DataBoundAdjustmentChangedEventHandler DataBoundAdjustmentChanged;
    }

    /// <summary>
    /// AdjustmentPositionChangeAttemptedArgs is null for every change type except Position.
    /// </summary>
    public class DataBoundAdjustmentChangedEventArgs : EventArgs
    {
        private AdjustmentPositionChangeAttemptedEventArgs _args;
        private AdjustmentChangeType _changeType;

        public DataBoundAdjustmentChangedEventArgs(AdjustmentChangeType changeType, AdjustmentPositionChangeAttemptedEventArgs args)
        {
            _args = args;
            _changeType = changeType;
        }

        public AdjustmentChangeType AdjustmentChangeType
        {
            get { return _changeType; }
        }

        public AdjustmentPositionChangeAttemptedEventArgs AdjustmentPositionChangeAttemptedArgs
        {
            get { return _args; }
        }
    }
}
