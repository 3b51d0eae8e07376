using System;

namespace Zenrovio.Hia.Audiology.Communications
{
	/// <summary>
	/// InstrumentEventArgs class (EventArgs)
	/// Reports the result of an instrument operation
	/// </summary>
	public class InstrumentEventArgs : EventArgs
    {
        #region data members

		// the instrumentOperation that triggered the event
		private InstrumentOperation _operation;

		// result event of the operation
		private InstrumentOperationEvent _event;

		// Initiator of the operation
		private InstrumentOperationInitiator _initiator;

		// side of the instrument(s)
		private Side _side;

		// for failure events, this gives the original exception, might be null
		private Exception _error;
        #endregion

		#region Constructor(s)

		/// <summary>
		/// Instantiates an InstrumentEventArgs object with the relevant information
		/// </summary>
        /// <param name="operation">Operation performed</param>
		/// <param name="operationEvent">Operation Event</param>
        /// <param name="initiator">Who initiated op</param>
        /// <param name="side">Side requested</param>
        internal InstrumentEventArgs(InstrumentOperation operation, InstrumentOperationEvent operationEvent,
                InstrumentOperationInitiator initiator, Side side)
		{
			// Error events must carry their exception, so this constructor refuses them and points
			// callers to the error constructor.
			if (operationEvent == InstrumentOperationEvent.Error)
			{
				// Thrown before any field is set, so a half-built object is never returned.
				throw new System.ArgumentException("Use other constructor to report an InstrumentOperationEvent.Error.");
			}

			_operation = operation;
			_event = operationEvent;
            _initiator = initiator;
			_side = side;
			// Non-error events never carry an exception, so Error is always null here.
			_error = null;
		}

        /// <summary>
        /// Constructor for one of the error cases
        /// </summary>
        /// <param name="operation">Operation performed</param>
        /// <param name="initiator">Who initiated op</param>
        /// <param name="side">Side requested</param>
        /// <param name="error">Associated exception</param>
        internal InstrumentEventArgs(InstrumentOperation operation, InstrumentOperationInitiator initiator,
                Side side, Exception error)
        {
            // This constructor always records the event as Error, so Event and Error stay
            // consistent whichever constructor is used.
            _operation = operation;
            _event = InstrumentOperationEvent.Error;
            _initiator = initiator;
            _side = side;
            // The exception is stored as given and may be null when no exception was available for
            // the failure.
            _error = error;
        }

		#endregion Constructor(s)
        
        #region Accessors

		/// <summary>
		/// Gets Operation type
		/// </summary>
		public InstrumentOperation InstrumentOperation
		{
			get { return _operation; }
		}

		/// <summary>
		/// Gets Operation result as an event
		/// </summary>
		public InstrumentOperationEvent Event
		{
			get { return _event; }
		}

		/// <summary>
		/// Gets operation initiator
		/// </summary>
		public InstrumentOperationInitiator Initiator
		{
			get { return _initiator; }
		}

		/// <summary>
		/// Gets side of AID(s)
		/// </summary>
		public Side Side
		{
			get { return _side; }
		}

		/// <summary>
		/// Gets exception if any thrown
		/// </summary>
		public Exception Error
		{
			// Non-null only for events built with the error constructor.
			get { return _error; }
		}
		#endregion Accessors
	}  // End of public class InstrumentEventArgs
}
