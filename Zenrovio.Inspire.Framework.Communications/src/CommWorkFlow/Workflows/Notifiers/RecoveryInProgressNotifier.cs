/*
 * Reports the recovery-in-progress state for each side, raising RecoveryInProgressChanged with the
 * side and the new flag.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Extends CommSideEventArgs, so the side is passed to the base constructor and only the flag
    /// is stored here.
    /// </summary>
    public class RecoveryInProgressEventArgs : CommSideEventArgs
    {
        #region Properties

        public bool IsRecoveryInProgress { get; private set; }

        #endregion Properties

        #region Constructors

        public RecoveryInProgressEventArgs(Side side, bool recoveryInProgress) : base(side)
        {
            this.IsRecoveryInProgress = recoveryInProgress;
        }

        #endregion Constructors
    }

    public class RecoveryInProgressNotifier : IRecoveryInProgressNotifier
    {
        #region IRecoveryInProgressNotifier Members

        public event EventHandler<RecoveryInProgressEventArgs> RecoveryInProgressChanged;
        /// <summary>
        /// No previous value is kept or compared, so calling twice with true raises two events even
        /// though nothing changed in between.
        /// </summary>
        public void SetRecoveryInProgress(Side side, bool value)
        {
            //Notifier: Recovery In Progress Changed
            if (this.RecoveryInProgressChanged != null)
                this.RecoveryInProgressChanged(this, new RecoveryInProgressEventArgs(side, value));
        }

        #endregion IRecoveryInProgressNotifier Members
    }
}
