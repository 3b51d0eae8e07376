using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Provides event data for cancellation of position change.
    /// </summary>
    public class PositionChangeCanceledEventArgs : EventArgs
    {
        /// <summary>
        /// Both positions are fixed at construction; handlers see the values exactly as the raiser
        /// passed them.
        /// </summary>
        private readonly int _attemptedPosition;
        private readonly int _currentPosition;

        /// <summary>
        /// Gets the attempted position.
        /// </summary>
        /// <value>The attempted position.</value>
        public int AttemptedPosition
        {
            get { return _attemptedPosition; }
        }

        /// <summary>
        /// Gets the current position.
        /// </summary>
        /// <value>The current position.</value>
        public int CurrentPosition
        {
            get { return _currentPosition; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Zenrovio.Hia.Audiology.Instrument.PositionChangeCanceledEventArgs"/> class.
        /// </summary>
        /// <param name="attemptedPosition">The attempted position.</param>
        /// <param name="currentPosition">The current position.</param>
        public PositionChangeCanceledEventArgs(int attemptedPosition, int currentPosition)
            : base()
        {
            // No range check is made, so either position may be negative or equal to the other.
            _attemptedPosition = attemptedPosition;
            _currentPosition = currentPosition;
        }
    }
}
