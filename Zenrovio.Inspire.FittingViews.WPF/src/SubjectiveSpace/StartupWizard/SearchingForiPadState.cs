/*
 * Wizard state shown while searching for an iPad. Activate fetches the shared
 * SubjectiveSpaceDataContext from the wizard manager, builds the panel and its view model, and
 * returns the panel for display, and Deactivate disposes the view model and drops all references.
 * It never blocks closing the dialog and ignores key presses.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.StartupWizard
{
    /// <summary>
    /// NonShared makes MEF create a separate instance for each import rather than sharing one part.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(ISubjectiveSpaceWizardState))]
    public class SearchingForiPadState : ISubjectiveSpaceWizardState
    {
        private SubjectiveSpaceDataContext _ssdc = null;
        private ISubjectiveSpaceWizardManager _stateMgr;


        private SearchingForiPadPanel SearchingForiPadPanel { get; set; }
        private SearchingForiPadPanelViewModel SearchingForiPadPanelViewModel { get; set; }

        [ImportingConstructor]
        public SearchingForiPadState(ISubjectiveSpaceWizardManager context)
        {
            _stateMgr = context;
        }

        public FrameworkElement Activate(ISubjectiveSpaceWizardState previousState)
        {

            _ssdc = _stateMgr.GetSubjectiveSpaceDataContext();
            
            // generate view   
            SearchingForiPadPanel = new SearchingForiPadPanel();

            // generate view model instance
            SearchingForiPadPanelViewModel = new SearchingForiPadPanelViewModel(_stateMgr, _ssdc, SearchingForiPadPanel.Dispatcher);

            // establish them datacontext
            SearchingForiPadPanel.DataContext = SearchingForiPadPanelViewModel;

            return SearchingForiPadPanel;
        }

        public void Deactivate()
        {
            _ssdc = null;

            this.SearchingForiPadPanel = null;

            // Relies on Activate having run; otherwise the view model is null here.
            this.SearchingForiPadPanelViewModel.Dispose();
            this.SearchingForiPadPanelViewModel = null;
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
