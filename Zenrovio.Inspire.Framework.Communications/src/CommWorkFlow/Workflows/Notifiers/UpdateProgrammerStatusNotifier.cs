/*
 * Publishes programmer status transitions. UpdateProgrammerStatus passes the new status, the
 * previous status, whether the programmer is wireless and its handle string in one arguments
 * object, so handlers can react to the transition without keeping their own history.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class UpdateProgrammerStatusEventArgs : EventArgs
    {
        #region Properties

        public InspireProgrammerStatus ProgrammerStatus { get; private set; }
        /// <summary>
        /// Supplied by the caller, not tracked here; the notifier does not check that it differs
        /// from ProgrammerStatus, so passing two equal values produces an update in which nothing
        /// changed.
        /// </summary>
        public InspireProgrammerStatus PreviousProgrammerStatus { get; private set; }
        public bool IsWireless { get; private set; }
        public string ProgrammerHandle { get; private set; }

        #endregion Properties

        #region Constructors

        public UpdateProgrammerStatusEventArgs(InspireProgrammerStatus programmerStatus, InspireProgrammerStatus previousProgrammerStatus,
                                                bool isWireless, string programmerHandle)
        {
            this.ProgrammerStatus = programmerStatus;
            this.PreviousProgrammerStatus = previousProgrammerStatus;
            this.IsWireless = isWireless;
            this.ProgrammerHandle = programmerHandle;
        }

        #endregion Constructors
    }

    public class UpdateProgrammerStatusNotifier : IUpdateProgrammerStatusNotifier
    {
        #region IUpdateProgrammerStatusNotifier Members

        public event EventHandler<UpdateProgrammerStatusEventArgs> UpdateProgrammerStatusEvent;
        /// <summary>
        /// Both statuses have the same type and sit side by side, so swapping them at a call site
        /// still compiles; the current status comes first.
        /// </summary>
        public void UpdateProgrammerStatus(InspireProgrammerStatus programmerStatus, InspireProgrammerStatus previousProgrammerStatus,
                                           bool isWireless, string programmerHandle)
        {
            //Notifier: Update Programmer Status
            if (this.UpdateProgrammerStatusEvent != null)
                this.UpdateProgrammerStatusEvent(this, new UpdateProgrammerStatusEventArgs(programmerStatus, previousProgrammerStatus, isWireless, programmerHandle));
        }

        #endregion IUpdateProgrammerStatusNotifier Members
    }
}
