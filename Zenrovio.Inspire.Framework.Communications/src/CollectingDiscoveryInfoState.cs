/*
 * Tries the collected connection addresses one at a time, strongest signal first. For each it
 * queues a single-device discovery task and blocks until that task's callback signals before
 * queuing the next. The callback records compatible results on the state machine. When targeting
 * is on and the state machine reports all targets found, the callback marks the state complete,
 * which stops the loop. Abort or completion ends with no next state. Otherwise the next state is a
 * pause, chosen by the discovery method or by the remaining active-loop count, and that pause
 * leads back to address collection.
 */
using System;
using System.Linq;
using System.Threading;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Communications.Tasks;
using Zenrovio.Hia.Engineering;

namespace Zenrovio.Inspire.Framework.Communications
{
    public class CollectingDiscoveryInfoState:  DiscoveryStateBase
    {
        /// <summary>
        /// Written from the task callback and read by the Enter loop, so both accessors take the
        /// lock.
        /// </summary>
        private bool _isCompleted = false;

        public void SetComplete()
        {
            lock (_completedLock)
            {
                _isCompleted = true;
            }
        }

        public bool IsCompleted
        {
            get
            {
                lock (_completedLock)
                {
                    return _isCompleted;
                }
            }
        }

        private AutoResetEvent _autoResetEvent = new AutoResetEvent(false);
        private readonly object _completedLock = new object();

        public CollectingDiscoveryInfoState(BleDiscoveryStateMachine stateMachine): base(stateMachine)
        {
        }

        public override IDiscoveryState Enter()
        {
            base.Enter();
            StateMachine.Log("...CollectingDiscoveryInfoState.OnActivate()");

            _autoResetEvent.Reset();
            _isCompleted = false;

            // Sorted by descending SignalStrength into a new list that is consumed from the front.
            // For example, strengths -40, -70, -55 are tried in the order -40, -55, -70.
            var connectionAddrs = StateMachine.GetConnectionAddrs()
                .OrderByDescending(device => device.SignalStrength).ToList();
            while (!IsAborted && !IsCompleted && connectionAddrs.Count > 0)
            {
                var connectionAddr = connectionAddrs[0];
                connectionAddrs.RemoveAt(0);

                StateMachine.Log("...Queueing DiscoverOneAid Task");
                try
                {
                    StateMachine.Agent.CreateAndQueueDiscoverOneAidTask(OnDiscoverOneAidTaskEnded, connectionAddr);
                }
                catch (Exception ex)
                {
                    StateMachine.Log("BLE Discovery state machine: Exception caught in CollectingDiscoveryInfoState");
                    return null;
                }

                // Blocks until OnDiscoverOneAidTaskEnded sets the event, so at most one discovery
                // task is outstanding at a time.
                _autoResetEvent.WaitOne();
            }

            if (IsAborted || IsCompleted)
            {
                return null;
            }

            // Pause if PeriodicSelfAnnounce before going back to CollectingAddrsState
            if (StateMachine.WirelessDiscoveryMethod == WirelessDiscoveryMethod.SelfAnnouncePeriodic)
            {
                StateMachine.Log("...Pause before next periodic self announce.");
                return StateMachine.GetStateFromType(typeof (PauseDuringPeriodicSelfAnnounceState));
            }
            // Each decrement allows one more manual-discovery round through the pause state; once
            // the counter reaches zero, the machine finishes.
            if (StateMachine.ActiveDiscoveryLoopCtr > 0)
            {
                StateMachine.ActiveDiscoveryLoopCtr--;
                StateMachine.Log("...ActiveDiscoveryLoopCtr--");
                return StateMachine.GetStateFromType(typeof (PauseDuringManualDiscoveryState));
            }

            // otherwise return to StateMachine and finish-up.
            return null;
        }

        private void OnDiscoverOneAidTaskEnded(IAsyncResult task)
        {
            // Still signals on abort or completion, so the blocked Enter loop wakes and exits.
            if (IsAborted || IsCompleted)
            {
                _autoResetEvent.Set();
                return;
            }

            var doa = (TaskDiscoverOneAid)task;

            // ignore ProgrammerException. Result IsCompleted will be false
            if (doa.WirelessAidDiscoveryInfo != null)
            {
                // Only results that are compatible with the catalog, or whose AppId passes the
                // application id check, are stored; any other result is dropped without being
                // logged.
                if (SharcCollectDiscoveryResultsState.IsDiscoveryInfoCompatibleWithCatalog(doa.WirelessAidDiscoveryInfo) ||
                    PiccoloApplicationIdCheck.GetIsPiccoloApplicationId(doa.WirelessAidDiscoveryInfo.AppId))
                {
                    StateMachine.AddOrUpdateWirelessAidDiscoveryInfo(doa.ConnectionAddressAndStatus,
                        doa.WirelessAidDiscoveryInfo);

                    StateMachine.Log("...Got Aid. ConnAddr:" + doa.ConnectionAddressAndStatus.BLEAddress + " NodeAddr:" + doa.WirelessAidDiscoveryInfo.NodeAddress);

                    // did we find them all?
                    if (StateMachine.IsTargeted && StateMachine.ProcessTargetAddress(doa.WirelessAidDiscoveryInfo.NodeAddress))
                    {
                        StateMachine.Log("...Found all targets!");
                        SetComplete();
                    }
                }
            }
            _autoResetEvent.Set();
        }
    }
}
