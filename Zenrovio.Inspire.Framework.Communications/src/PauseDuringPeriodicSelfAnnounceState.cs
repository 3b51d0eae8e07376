/*
 * Clears the abort flag, blocks the calling thread for 4000 ms between periodic self-announce
 * rounds, then names CollectingAddrsState as the next state.
 */
using System.Threading;

namespace Zenrovio.Inspire.Framework.Communications
{
    public class PauseDuringPeriodicSelfAnnounceState: DiscoveryStateBase
    {
        public PauseDuringPeriodicSelfAnnounceState(BleDiscoveryStateMachine stateMachine) : base(stateMachine)
        {
        }

        public override IDiscoveryState Enter()
        {
            base.Enter();

            Thread.Sleep(4000);
            return StateMachine.GetStateFromType(typeof (CollectingAddrsState));
        }
    }
}
