/*
 * Declares four events covering identify completion, read progress, read completion and read
 * errors, beside six methods; UpdateReadIsReadyToFit and SetReadInProgress have no same-named
 * event here.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IUpdateReadProgressNotifier
	{
		event EventHandler<IdentifyCompleteEventArgs> IdentifyComplete;
		event EventHandler<ReadProgressEventArgs> ReadProgress;
		event EventHandler<CommSideEventArgs> ReadFinished;
		event EventHandler<ReadExceptionEventArgs> ReadException;

		void UpdateIdentifyComplete(Side side, bool isReconnect);
		void UpdateReadProgress(IInstrumentReadTransaction readTransaction);
		void UpdateReadFinished(Side side);
		void UpdateReadIsReadyToFit(Side side);
		void SetReadInProgress(Side side, bool value);
		void HandleReadException(Side side, Exception ex);
	}
}
