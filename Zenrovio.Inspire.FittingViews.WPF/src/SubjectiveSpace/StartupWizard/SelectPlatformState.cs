/*
 * Wizard state for choosing a platform. Activate clears the manager's ConnectedRemoteName, then
 * builds a fresh panel and view model around the wizard manager and returns the panel. Deactivate
 * only drops both references; closing is never blocked and key presses are ignored.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;


namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.StartupWizard
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(ISubjectiveSpaceWizardState))]
    public class SelectPlatformState : ISubjectiveSpaceWizardState
    {
        ISubjectiveSpaceWizardManager _stateMgr;

        private SelectPlatformPanel SelectPlatformPanel { get; set; }
        private SelectPlatformPanelViewModel SelectPlatformPanelViewModel { get; set; }

        [ImportingConstructor]
        public SelectPlatformState(ISubjectiveSpaceWizardManager context)
        {
            _stateMgr = context;
        }

        public FrameworkElement Activate(ISubjectiveSpaceWizardState previousState)
        {
            // Reset on every activation, so returning to this step leaves no remote name behind
            // from an earlier connection.
            _stateMgr.ConnectedRemoteName = "";
            // create view model:
            SelectPlatformPanelViewModel = new SelectPlatformPanelViewModel(_stateMgr);
            
            // create view:
            SelectPlatformPanel = new SelectPlatformPanel() { DataContext = SelectPlatformPanelViewModel };

            return SelectPlatformPanel;
        }

        public void Deactivate()
        {
            SelectPlatformPanelViewModel = null;
            SelectPlatformPanel = null;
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
