/*
 * Event data pairing an IInstrumentReadTransaction with the Side it came from and a flag for
 * whether the initial read is complete, all set once.
 */
using System;

namespace Zenrovio.Hia.Audiology.Communications
{
	public class InitialReadProgressEventArgs : EventArgs
	{
		private IInstrumentReadTransaction _readTransaction;
		private Side _side;
		private bool _readComplete;


		/// <summary>
		/// The transaction reference is stored as given, so handlers see the caller's object.
		/// </summary>
		public InitialReadProgressEventArgs(IInstrumentReadTransaction readTransaction, Side side, bool readComplete)
		{
			_readTransaction = readTransaction;
			_side = side;
			_readComplete = readComplete;
		}

		public IInstrumentReadTransaction ReadTransaction
		{
			get { return _readTransaction; }
		}

		public Side Side
		{
			get { return _side; }
		}

		public bool ReadComplete
		{
			get { return _readComplete; }
		}


	}
}
