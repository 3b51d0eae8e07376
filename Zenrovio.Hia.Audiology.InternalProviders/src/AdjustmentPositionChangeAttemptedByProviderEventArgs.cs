using System;

namespace Zenrovio.Hia.Audiology.InternalProviders
{
    /// <summary>
    /// This event args allow a system external to the audiology lib to change the provider's internals after
    /// an attempted change has taken place.
    /// <p/>
    /// You can set the new
    /// position by assigning the NewPosition field to the new value
    /// </summary>
    public class AdjustmentPositionChangeAttemptedByProviderEventArgs: EventArgs
    {
        /// <summary>
        /// Holds the three positions of one attempted change; only the new position can be written
        /// after construction, so handlers can override the computed result but not the old or
        /// requested values.
        /// </summary>
        int m_oldPosition;
        int m_newPosition;
        int m_attemptedPosition;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oldPosition">Prechange adjustment position</param>
        /// <param name="attemptedPosition">The adjustment position requested for the change</param>
        /// <param name="newPosition">The computed position of the actual change</param>
        public AdjustmentPositionChangeAttemptedByProviderEventArgs( int oldPosition,int attemptedPosition, int newPosition )
        {
            // The argument order is old, attempted, new, which differs from the field order here;
            // callers must pass the requested position before the computed one.
            m_attemptedPosition = attemptedPosition;
            m_oldPosition = oldPosition;
            m_newPosition = newPosition;
        }

        public int AttemptedPosition
        {
            get{ return m_attemptedPosition; }
        }

        public int OldPosition
        {
            get{ return m_oldPosition; }
        }

        /// <summary>
        /// Assigning a new adjustment position at the end of the event handler will change the position to whatever you need.
        /// </summary>
        public int NewPosition
        {
            get{ return m_newPosition; }
            // Whichever handler writes last wins, because every handler of the event shares this
            // one instance.
            set{ m_newPosition = value; }
        }

    }

}
