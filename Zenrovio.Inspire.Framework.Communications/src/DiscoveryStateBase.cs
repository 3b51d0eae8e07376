
/*
 * Holds the state machine reference and a lock-guarded abort flag for the derived discovery
 * states. Abort may be called from another thread while Enter runs. The derived Enter overrides
 * call this base Enter first, so each entry starts with the flag cleared.
 */
namespace Zenrovio.Inspire.Framework.Communications
{
    public class DiscoveryStateBase: IDiscoveryState
    {
        public void Abort()
        {
            lock (_abortLock)
            {
                _isAborted = true;
            }
        }

        private bool _isAborted = false;
        public bool IsAborted
        {
            get
            {
                lock (_abortLock)
                {
                    return _isAborted;
                }
            }
        }
        private readonly object _abortLock = new object();
        private BleDiscoveryStateMachine _stateMachine;

        public DiscoveryStateBase(BleDiscoveryStateMachine stateMachine)
        {
            _stateMachine = stateMachine;
        }

        protected BleDiscoveryStateMachine StateMachine
        {
            get
            {
                return _stateMachine;
            }
        }

        public virtual IDiscoveryState Enter()
        {
            lock (_abortLock)
            {
                _isAborted = false;
            }
            // Returns no next state; derived classes supply their own.
            return null;
        }
    }
}
