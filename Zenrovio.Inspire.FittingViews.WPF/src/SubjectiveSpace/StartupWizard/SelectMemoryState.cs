/*
 * Wizard state for choosing a memory. Activate moves the shared data context into its
 * select-memory mode, builds the panel and view model, tells the view model which memories hold
 * saved data, marks the memory just saved by the active state, and then builds the copy-arrow
 * geometries. Deactivate disposes the view model and clears the manager's just-saved index and
 * just-cancelled flag, so those marks apply only to the first activation after leaving the active
 * state.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.StartupWizard
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(ISubjectiveSpaceWizardState))]
    public class SelectMemoryState : ISubjectiveSpaceWizardState
    {
        private SubjectiveSpaceDataContext _ssdc = null;
        private ISubjectiveSpaceWizardManager _stateMgr;

        private SelectMemoryPanel SelectMemoryPanel { get; set; }
        public SelectMemoryPanelViewModel SelectMemoryPanelViewModel{ get; private set; }

        [ImportingConstructor]
        public SelectMemoryState(ISubjectiveSpaceWizardManager context)
        {
            _stateMgr = context;
        }

        /// <summary>
        /// Property import, filled by MEF after construction; Activate passes it to the view model,
        /// so it must be set before Activate runs.
        /// </summary>
        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }

        public FrameworkElement Activate(ISubjectiveSpaceWizardState previousState)
        {
            _ssdc = _stateMgr.GetSubjectiveSpaceDataContext();
            _ssdc.TransitionToSelectMemoryState();

            // establish view model
            SelectMemoryPanelViewModel = new SelectMemoryPanelViewModel(_stateMgr, _ssdc, CurrentMemoryIndexProvider);

            // establish a view 
            SelectMemoryPanel = new SelectMemoryPanel() { DataContext = SelectMemoryPanelViewModel };

            SelectMemoryPanelViewModel.SetSavedMemoryIndices(_stateMgr.GetSavedMemoryIndices());
            int idxJustSaved = _stateMgr.JustSavedMemoryIndex;
            // -1 means nothing was just saved. If index 2 was saved, the MemoryInfo with Index 2
            // gets WasJustSaved; if no entry matches, WasAnyMemoryJustSaved is still set to true.
            if (idxJustSaved != -1)
            {
                var justSavedInfo = SelectMemoryPanelViewModel.MemoryInfos.FirstOrDefault(mi => mi.Index == idxJustSaved);
                if (justSavedInfo != null)
                {
                    justSavedInfo.WasJustSaved = true;
                }
                SelectMemoryPanelViewModel.WasAnyMemoryJustSaved = true;
            }
            else
            {
                SelectMemoryPanelViewModel.WasAnyMemoryJustSaved = false;
            }

            SelectMemoryPanelViewModel.CreateCopyArrowGeometries();

            return SelectMemoryPanel;
        }

        public void Deactivate()
        {
            SelectMemoryPanelViewModel.Dispose();
            _ssdc = null;
            this.SelectMemoryPanelViewModel = null;
            this.SelectMemoryPanel = null;
            _stateMgr.JustCancelledForMemory = false;
            _stateMgr.JustSavedMemoryIndex = -1;
        }

        public void OnDialogCloseAttempted(out bool cancelClose)
        {
            cancelClose = false;
        }

        public void OnKeypress(Key k, bool bCtrl, bool bShift)
        {
        }
    }
}
