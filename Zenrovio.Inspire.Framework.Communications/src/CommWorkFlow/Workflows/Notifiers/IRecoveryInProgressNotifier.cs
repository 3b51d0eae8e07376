/*
 * Declares RecoveryInProgressChanged and a setter-style method taking a side and a boolean
 * in-progress value.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IRecoveryInProgressNotifier
    {
        event EventHandler<RecoveryInProgressEventArgs> RecoveryInProgressChanged;

        void SetRecoveryInProgress(Side side, bool value);
    }
}
