/*
 * Manages the data log for one ear's fitting instrument, building the log lazily from the bound
 * audiology instrument and building a recommendations manager from that log. Binding a new
 * instrument drops the cached log and recommendations, raises an event when support changes, and
 * starts listening for communication events through the base read sequence. For live instruments,
 * the log is built only after this side has no pending feature reads. When the initial read
 * completes, listening stops and DataLogChanged prompts subscribers to fetch the log again.
 * Clearing goes through the side's communication services and, on success, marks the session and
 * resets recommendations.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class DataLogSideManager : MemoryReadSequenceBase
    {
        public DataLogSideManager(FittingInstrument fi, ICommunicationsServiceProvider commServices) : base(commServices)
        {
            _FittingInstrument = fi;
        }

        public bool IsDataLogSupported
        {
            get
            {
                // This is false until BindToInstrument supplies an instrument, and the other
                // support checks require it.
                return (_AudiologyInstrument != null) && _AudiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DataLogging);
            }
        }

        public bool IsDirectionalDataLogSupported
        {
            get
            {
                return IsDataLogSupported
                    && _AudiologyInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.DirectionalDataLogging)
                    && !_AudiologyInstrument.IsFixedDirectional;
            }
        }

        public bool IsSelfLearningSupported
        {
            get
            {
                return IsDataLogSupported 
                    && _AudiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning);
            }
        }

        public event EventHandler DataLogSupportedChanged;

        public void BindToInstrument(IAudiologyInstrument ai)
        {
            // Support is sampled before and after the swap, so the event fires only on a change,
            // for example when an unsupported instrument is replaced by a supported one.
            var wasAlreadySupported = IsDataLogSupported;
            _AudiologyInstrument = ai;

            // Dropping the cached log also raises DataLogChanged, and the next DataLog read
            // rebuilds the log for the new instrument.
            BindToDataLog(null);
            _RecommendationsManager = null;

            if (wasAlreadySupported != IsDataLogSupported)
            {
                if (DataLogSupportedChanged != null)
                {
                    DataLogSupportedChanged(this, EventArgs.Empty);
                }
            }

            StartListeningForCommunicationEvents();
        }

        public void BindToDataLog(IDataLog dataLog)
        {
            _DataLog = dataLog;
            OnDataLogChanged();
        }

        public event EventHandler DataLogChanged;

        private void OnDataLogChanged()
        {
            if (DataLogChanged != null)
            {
                DataLogChanged(this, EventArgs.Empty);                
            }
        }

        private Boolean DataLogHasBeenReadFromAid()
        {
            // Cloud instruments count as already read, and live ones count as read when no feature
            // reads are pending or the state cannot be determined; every other source counts as
            // unread.
            if (_FittingInstrument.Source == FittingInstrumentSource.Cloud)
            {
                return true;
            }
            else if (_FittingInstrument.Source == FittingInstrumentSource.Live)
            {
                var pendingReads = GetFeatureCommandReadPendingState(_FittingInstrument.Side);
                if ((pendingReads != ReadPendingState.NoReadsPending)
                && (pendingReads != ReadPendingState.CannotDetermine))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        public IDataLog DataLog
        {
            get
            {
                // The log is built only when none is cached; without support, the getter returns
                // whatever BindToDataLog last stored.
                if ((IsDataLogSupported) && (_DataLog == null))
                {
                    if (_FittingInstrument.Source == FittingInstrumentSource.ChosenFromSimulation)
                    {
                      // An instrument chosen from simulation builds its log immediately, passing
                      // true, while the read path below passes false.
                      _DataLog = _AudiologyInstrument.ConstructDataLog(true);
                    } 
                    else if (DataLogHasBeenReadFromAid())
                    {
                      // If the aid has not been read yet, nothing is built and the getter returns
                      // null, so a later call tries again.
                      _DataLog = _AudiologyInstrument.ConstructDataLog(false);
                      CommonFittingDataFunctions.LogDataLogData(_DataLog as IDataLogV1, _FittingInstrument.Side);
                    }
                }
                return _DataLog;
            }
        }

        public IRecommendationsManager RecommendationsManager
        {
            get
            {
                // This reads the cached field, not the DataLog getter, so the manager stays null
                // until the log has been built elsewhere.
                if (_RecommendationsManager == null && _DataLog != null)
                {
                    _RecommendationsManager = _AudiologyInstrument.ConstructRecommendationsManager(_DataLog);
                }
                return _RecommendationsManager;
            }
        }

        public bool CanClearDataLog
        {
            // Reading DataLog here can build the log as a side effect.
            get { return (DataLog != null && _FittingInstrument.Source == FittingInstrumentSource.Live); }
        }

        public event EventHandler DataLogCleared;

        public bool DataLogClearedThisSession
        {
            get { return _DataLogClearedThisSession; }
        }

        public void ClearDataLog(bool enableDataLog = true)
        {
            if (CanClearDataLog)
            {
                // A failed clear leaves the session flag, the event and the recommendations
                // untouched.
                bool successfulClear = _FittingInstrument.SideCommServices.GetInterface<IFittingInstrumentClearDataLogServices>().AttemptClearDataLog(enableDataLog);
                if (successfulClear)
                {
                    _DataLogClearedThisSession = true;
                }
                if (DataLogCleared != null && successfulClear)
                {
                    DataLogCleared(this, EventArgs.Empty);
                }
                // This goes through the getter, which may construct the manager at this point if a
                // log is cached.
                if (RecommendationsManager != null && successfulClear)
                {
                    RecommendationsManager.UpdateRecommendationsForDataLogReset();
                }
            }            
        }

        protected override void InitialReadCompleteChanged(Side side)
        {
            // This acts only for this manager's side while the instrument is live and its reads
            // are done; it then stops listening and raises DataLogChanged so subscribers read the
            // log that is now available.
            if (CommServices.GetSideInterface<ISideConnectionStatusServices>(side).IsInstrumentCurrentlyLiveOnWire && side == _FittingInstrument.Side && DataLogHasBeenReadFromAid())
            {
                StopListeningForCommunicationEvents(_FittingInstrument.Side);
                OnDataLogChanged();
            }            
        }

        protected override FittingInstrument GetFittingInstrument(Side side)
        {
            // A request for the other ear gets null, so the base sequence works only with this
            // side.
            if (side != _FittingInstrument.Side)
            {
                return null;
            }

            return _FittingInstrument;
        }

        protected override bool IsFeatureCommandReady(ReadCompleteState readCompleteState)
        {
            // Feature reads count as ready once the read-complete state reports the data log
            // ready.
            return readCompleteState.IsDataLogReady;
        }

        private readonly FittingInstrument _FittingInstrument;
        private IAudiologyInstrument _AudiologyInstrument;
        private IDataLog _DataLog;
        private IRecommendationsManager _RecommendationsManager;

        /// <summary>
        /// Only a successful clear sets this, and nothing here resets it.
        /// </summary>
        private bool _DataLogClearedThisSession = false;
    }

}
