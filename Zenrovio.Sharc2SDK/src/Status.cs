/*
 * Holds three state bytes reported for a device as a read-only value object that only SDK code can
 * construct.
 */
namespace Zenrovio.Sharc2SDK
{
    public class Status
    {
        byte m_CurrentState;
        byte m_ProcomAppState;
        byte m_StarcomAppState;

        /// <summary>
        /// Bytes are stored as passed, with no validation, and cannot change after construction.
        /// </summary>
        internal Status(byte CurrentState, byte ProcomAppState, byte StarcomAppState)
        {
            m_CurrentState = CurrentState;
            m_ProcomAppState = ProcomAppState;
            m_StarcomAppState = StarcomAppState;
        }

        public byte CurrentState
        {
            get { return m_CurrentState; }
        }

        public byte ProcomAppState
        {
            get { return m_ProcomAppState; }
        }

        public byte StarcomAppState
        {
            get { return m_StarcomAppState; }
        }
    }
}
