/*
 * Declares the contracts for a wizard run as a set of states. A manager supplies the instruments,
 * side and data context, keeps the memory and copy bookkeeping, and switches between states. Each
 * state returns its own view when it is activated.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.StartupWizard
{
    public interface ISubjectiveSpaceWizardManager
    {
        GenericPair<FittingInstrument> GetInstruments();
        Side GetValidSide();
        SubjectiveSpaceDataContext GetSubjectiveSpaceDataContext();
        /// <summary>
        /// The target state is chosen by its type, and the constraint limits it to wizard states.
        /// </summary>
        void TransitionToState<T>() where T : ISubjectiveSpaceWizardState;
        void CloseSoundPointWizardDialog();
        Process LaunchSplashScreen();

        bool IsTinnitusSoundPoint { get; set; }
        string ConnectedRemoteName { get; set; }
        int SelectedMemoryIndex { get; set; }
        string SelectedMemoryLabel { get; set; }
        bool JustCancelledForMemory { get; set; }
        int JustSavedMemoryIndex { get; set; }
        void SetJustSavedMemoryIndex(int idx);
        void AddSavedMemoryIndex(int idx);
        bool CopyToAllHasOccurred { get; set; }
        int IdxCopyToAllSourceMemory { get; set; }
        System.Collections.Generic.List<int> GetSavedMemoryIndices();
    }

    public interface ISubjectiveSpaceWizardState
    {
        /// <summary>
        /// Receives the state being left and returns the element to display for this state.
        /// </summary>
        System.Windows.FrameworkElement Activate(ISubjectiveSpaceWizardState previousState);
        void Deactivate();
        /// <summary>
        /// A state can stop the dialog from closing by setting cancelClose.
        /// </summary>
        void OnDialogCloseAttempted(out bool cancelClose);
        /// <summary>
        /// Passes the Ctrl and Shift modifiers as separate flags.
        /// </summary>
        void OnKeypress(Key k, bool bCtrl, bool bShift);
    }
}
