/*
 * Declares the application controller's contract. It covers event notice of dialog cancellation,
 * navigation to fitting and receiver-change views, access to the active and top-most views, named
 * wait dialogs, and E2E and binaural conflict checks whose results are exposed as settable flags.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Framework.MVC.Controllers
{
    public interface IAppController
    {
        event EventHandler DialogCancel;

        void ForceTerminateFittingWithoutSave();

        bool NavigateToFitting(FittingViewType type);

        IView TopMostView { get; }

        void NavigateToReceiverChange();

        /// <summary>
        /// Gets the current view that is visible to the user.
        /// </summary>
        IView ActiveView { get; }

        void ShowWaitingToCheckE2EConflicts();

        void ShowRFProfileWaitDialog();

        void ShowInitiatingProgrammingSessionWaitDialog();

        void ShowGettingRemoteProgrammersWaitDialog();

        void HideWaitDialog(string waitDialogName);

        bool HasE2EConflicts { get; set; }

        bool HasBinauralConflicts { get; set; }

        /// <summary>
        /// Takes the instruments in left-then-right order.
        /// </summary>
        void CheckForE2EConflicts(IAudiologyInstrument leftAI, IAudiologyInstrument rightAI);

        void CheckForBinauralConflicts(IAudiologyInstrument leftAI, IAudiologyInstrument rightAI);
    }
}
