/*
 * Turns calls from the communications layer into .NET events about identifying and reading
 * instruments. Each Update, Set or Handle method wraps its arguments in an event args object and
 * raises the matching event. When no one is subscribed, the call does nothing. Events are raised
 * synchronously on the caller's thread, with this notifier as the sender.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class UpdateReadProgressNotifier : IUpdateReadProgressNotifier
    {
        //IDENTIFY
        public event EventHandler<IdentifyCompleteEventArgs> IdentifyComplete;
        //READING
        public event EventHandler<ReadProgressEventArgs> ReadProgress;
        public event EventHandler<ReadInProgressChangedEventArgs> ReadInProgressChanged;
        public event EventHandler<CommSideEventArgs> ReadIsReadyToFit;
        public event EventHandler<CommSideEventArgs> ReadFinished;
        public event EventHandler<ReadExceptionEventArgs> ReadException;

        public void UpdateIdentifyComplete(Side side, bool isReconnect)
        {
            // The args object is created only when at least one handler is attached.
            if (IdentifyComplete != null)
                IdentifyComplete(this, new IdentifyCompleteEventArgs(side, isReconnect));
        }

        /// <summary>
        /// Unlike the other methods, this one carries no side. Handlers get the side, if they need
        /// it, only through the read transaction.
        /// </summary>
        public void UpdateReadProgress(Hia.Audiology.Communications.IInstrumentReadTransaction readTransaction)
        {
            if (ReadProgress != null)
                ReadProgress(this, new ReadProgressEventArgs() { ReadTransaction = readTransaction });
        }

        public void UpdateReadIsReadyToFit(Side side)
        {
            if (ReadIsReadyToFit != null)
                ReadIsReadyToFit(this, new CommSideEventArgs(side));
        }

        public void UpdateReadFinished(Side side)
        {
            if (ReadFinished != null)
                ReadFinished(this, new CommSideEventArgs(side));
        }

        /// <summary>
        /// Raises ReadInProgressChanged. The method name breaks the Update pattern, but it behaves
        /// the same way: the true or false value goes straight to handlers.
        /// </summary>
        public void SetReadInProgress(Side side, bool value)
        {
            if (ReadInProgressChanged != null)
                ReadInProgressChanged(this, new ReadInProgressChangedEventArgs(side, value));
        }

        public void HandleReadException(Side side, Exception ex)
        {
            if (ReadException != null)
                ReadException(this, new ReadExceptionEventArgs(side, ex));
        }
    }
}
