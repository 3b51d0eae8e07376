/*
 * Reports a programmer failure to subscribers. DisplayProgrammerFailure packs the bookmark name,
 * the programmer handle string, the failure type and the remote error into a
 * DisplayProgrammerFailureEventArgs and raises DisplayProgrammerFailureEvent synchronously.
 */
using System;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class DisplayProgrammerFailureEventArgs : EventArgs
    {
        #region Properties

        public string BookmarkName { get; private set; }
        public string ProgrammerHandle { get; private set; }
        public ProgrammerFailureType FailureType { get; private set; }
        /// <summary>
        /// Stored exactly as given; the notifier neither relates it to FailureType nor validates
        /// either value.
        /// </summary>
        public RemoteProgrammerError RemoteError { get; private set; }

        #endregion Properties

        #region Constructors

        public DisplayProgrammerFailureEventArgs(string bookmarkName, string programmerHandle, ProgrammerFailureType failureType,
                                                RemoteProgrammerError remoteError)
        {
            this.BookmarkName = bookmarkName;
            this.ProgrammerHandle = programmerHandle;
            this.FailureType = failureType;
            this.RemoteError = remoteError;
        }

        #endregion Constructors
    }

    public class DisplayProgrammerFailureNotifier : IDisplayProgrammerFailureNotifier
    {
        #region IDisplayProgrammerFailureNotifier Members

        public event EventHandler<DisplayProgrammerFailureEventArgs> DisplayProgrammerFailureEvent;
        /// <summary>
        /// Handlers run on the caller's thread before this returns; an exception thrown by one
        /// handler reaches the caller and the remaining handlers are skipped. With no subscriber
        /// nothing is raised.
        /// </summary>
        public void DisplayProgrammerFailure(string bookmarkName, string programmerHandle, ProgrammerFailureType failureType,
                                            RemoteProgrammerError remoteError)
        {
            //Notifier: Display Programmer Failure
            if (this.DisplayProgrammerFailureEvent != null)
                this.DisplayProgrammerFailureEvent(this, new DisplayProgrammerFailureEventArgs(bookmarkName, programmerHandle, failureType, remoteError));
        }

        #endregion IDisplayProgrammerFailureNotifier Members
    }
}
