/*
 * Clears the abort flag, waits 100 ms on the calling thread, then names CollectingAddrsState as
 * the next state for another manual discovery round.
 */
using System.Threading;

namespace Zenrovio.Inspire.Framework.Communications
{
    public class PauseDuringManualDiscoveryState: DiscoveryStateBase
    {
        public PauseDuringManualDiscoveryState(BleDiscoveryStateMachine stateMachine) : base(stateMachine)
        {
        }

        public override IDiscoveryState Enter()
        {
            base.Enter();

            Thread.Sleep(100);
            return StateMachine.GetStateFromType(typeof (CollectingAddrsState));
        }
    }
}
