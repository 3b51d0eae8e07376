/*
 * Drives wireless recovery display per side; DisplayRecovery takes a resume callback receiving
 * side and dialog result, plus a per-side predicate.
 */
using System;
using System.Windows.Forms;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    public interface IRecoveryViewModel
    {
        void SetRecoveryAttemptedSide();

        string WirelessRecoveryText { get; }

        void DisplayRecoverySucceeded(Side side);

        void DisplayRecovery(Side side, bool isInitial, Action<Side, DialogResult> resume,
            Func<Side, bool> setCdmAction, bool isCrosMode);

        void PerformRecovery();

        void CancelRecovery();
    }
}
