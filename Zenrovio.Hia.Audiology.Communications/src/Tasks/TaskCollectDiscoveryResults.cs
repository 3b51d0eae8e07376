/*
 * Polls the programming service for discovered wireless aids and keeps the latest array for
 * readers on other threads. A nonzero poll frequency sets UseAutoResetEvent and a repeat duration
 * in milliseconds; TimeSpan.Zero leaves both off. The flush flag applies only to the first run. An
 * optional predicate can skip a run, which leaves the previous nodes in place.
 */
namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using System.Reflection;

    [Obfuscation(Exclude = true)]
    // DO NOT RENAME CLASS (IT IS CALLED BY REFLECTION BY TASKEXECUTIVE.CS)
    public class TaskCollectDiscoveryResults : CommunicationAgent.Task
    {
        private bool _flushDiscoveryInfoOnCollection;
        private Func<bool> _proceedWithDiscovery;
        /// <summary>
        /// Starts as an empty array, so Nodes returns an empty result rather than null before the
        /// first collection.
        /// </summary>
        private WirelessAidDiscoveryInfo[] _nodes = new WirelessAidDiscoveryInfo[0];
        private object _nodesLock = new object();

        public TaskCollectDiscoveryResults(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, TimeSpan pollFrequency, bool flushDiscoveryInfoOnFirstCollection, Func<bool> proceedWithDiscovery = null)
            : base(userCallback, stateObject, commAgent)
        {
            // For example, a 500 ms poll frequency gives true and a repeat of 500 ms, while
            // TimeSpan.Zero gives false and 0.
            this.UseAutoResetEvent = pollFrequency != TimeSpan.Zero;
            this._flushDiscoveryInfoOnCollection = flushDiscoveryInfoOnFirstCollection;
            _repeatDuration = TaskExecutive.TimeDiff.FromMilliseconds(pollFrequency.TotalMilliseconds);
            this._proceedWithDiscovery = proceedWithDiscovery;
        }

        public override bool IsWriteTask
        {
            get { return false; }
        }

        public override bool AbortOnWriteFailure
        {
            get { return false; }
        }

        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            lock (_nodesLock)
            {
                // A null predicate means every run discovers. A predicate that returns false keeps
                // the old nodes for this run.
                if (_proceedWithDiscovery == null || _proceedWithDiscovery())
                {
                    this._nodes = programmingService.DiscoverWirelessAids(this._flushDiscoveryInfoOnCollection);
                }
            }
            // Cleared after every run, including skipped ones and outside the lock. If the
            // predicate skips the first run, no later run flushes.
            this._flushDiscoveryInfoOnCollection = false;
        }

        public WirelessAidDiscoveryInfo[] Nodes
        {
            get
            {
                lock (_nodesLock)
                {
                    // Returns the stored array reference itself, so callers and the task share the
                    // same array until the next discovery replaces it.
                    return this._nodes;
                }
            }
        }
    }
}
