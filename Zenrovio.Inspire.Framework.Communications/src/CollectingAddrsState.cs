/*
 * Queues a BLE address collection task on the agent and blocks the calling thread until that
 * task's callback signals, then names CollectingDiscoveryInfoState as the next state. The callback
 * stores the collected addresses on the state machine unless the state was aborted. It signals the
 * event in either case, so Enter wakes once the callback runs. If queuing throws, Enter returns
 * null at once without waiting.
 */
using System;
using System.Globalization;
using System.Threading;
using Zenrovio.Hia.Audiology.Communications.Tasks;
using Zenrovio.Hia.HardwareProgrammer.BLEProgrammer;

namespace Zenrovio.Inspire.Framework.Communications
{
    public class CollectingAddrsState: DiscoveryStateBase
    {
        private AutoResetEvent _autoResetEvent = new AutoResetEvent(false);

        public CollectingAddrsState(BleDiscoveryStateMachine stateMachine) : base(stateMachine)
        {
        }

        public override IDiscoveryState Enter()
        {
            base.Enter();

            // Clears any signal left from an earlier pass, so WaitOne below waits for this entry's
            // own task.
            _autoResetEvent.Reset();

            StateMachine.Log("...CollectingAddrsState.OnActivate()");
            try
            {
                StateMachine.Agent.CreateAndQueueCollectBLEAddressesTask(OnTaskEnded, true);
            }
            catch (Exception ex)
            {
                StateMachine.Log("BLE Discovery state machine: Exception caught in CollectingAddrsState");
                return null;
            }
            _autoResetEvent.WaitOne();

            return StateMachine.GetStateFromType(typeof(CollectingDiscoveryInfoState));
        }

        private void OnTaskEnded(IAsyncResult task)
        {
            if (!IsAborted)
            {
                var ccba = (TaskCollectBLEAddresses)task;
                var addrs = ccba.AddressesAndConnectionStatus;
                StateMachine.Log("...CollectingAddrsState: Addresses Count: " + addrs.Count.ToString(CultureInfo.CurrentCulture));

                StateMachine.SetConnectionAddrs(addrs);                
            }
            _autoResetEvent.Set();
        }
    }
}
