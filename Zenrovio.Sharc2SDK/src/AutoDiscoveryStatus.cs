/*
 * Holds a read-only snapshot of an automatic node discovery run: its state, a count of completed
 * sets and an active time. Only code in this assembly can build one, through the internal
 * constructor, and callers can only read it.
 */
namespace Zenrovio.Sharc2SDK
{
    public class AutoDiscoveryStatus
    {
        private AUTO_NODE_DISCOVERY_STATE m_CurrentState;
        private ushort m_NDSetsCompleted;
        private uint m_NDProcessActiveTime;

        internal AutoDiscoveryStatus(AUTO_NODE_DISCOVERY_STATE CurrentState, ushort SetsCompleted, uint ActiveTime)
        {
            m_CurrentState = CurrentState;
            m_NDSetsCompleted = SetsCompleted;
            m_NDProcessActiveTime = ActiveTime;
        }

        public AUTO_NODE_DISCOVERY_STATE CurrentState { get { return m_CurrentState; } }
        public ushort SetsCompleted { get { return m_NDSetsCompleted; } }
        public uint ActiveTime { get { return m_NDProcessActiveTime; } }
    }
}
