/*
 * Shows the hearing instrument lock code dialog, centered on screen, with a fixed-size view bound
 * to a lock code view model. The constructor creates the view model once and tells it whether the
 * user preferences already hold a non-empty lock code. Show binds the view model, hooks its close
 * command and records that the dialog was displayed, but only when the dialog is not yet showing.
 * Hide reverses the subscription and the binding.
 */
using System.Windows;
using Zenrovio.Inspire.FittingViews.WPF.HearingAidLockCode;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Main.Dialogs;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    // Provide a lock code dialog for the hearing instrument.
    internal sealed class HearingAidLockCodeDirector : FittingDirector
    {
        public HearingAidLockCodeViewModel HearingAidLockCodeViewModel { get; private set; }

        private HearingAidLockCodeView HostPanel
        {
            get;
            set;
        }

        public HearingAidLockCodeDirector(WPFFittingDialog parentDialog)
            : base(parentDialog)
        {
            parentDialog.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TitleHearingInstrumentLockCode);
            parentDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Setup the UI views
            this.HostPanel = new HearingAidLockCodeView {Width = 500, Height = 200};
            var dataContextServiceProvider = new DataContextServiceProvider(this.State);
            GeneralTabUserPreferencesFacade userDefaults = new GeneralTabUserPreferencesFacade();
            // The second argument is true whenever the saved HearingAidLockCode preference differs
            // from the empty string.
            this.HearingAidLockCodeViewModel = new HearingAidLockCodeViewModel(dataContextServiceProvider, userDefaults.HearingAidLockCode != string.Empty);
            InitializeDirector();
        }

        public override void Show()
        {
            if (!this.IsShowing)
            {
                // Guarded by IsShowing, so a repeated Show neither adds a second close handler nor
                // records a second display.
                this.HearingAidLockCodeViewModel.CloseCommandExecuted += HearingAidLockCodeViewModel_CloseCommandExecuted;
                this.HearingAidLockCodeViewModel.IsActive = true;
                this.HostPanel.DataContext = this.HearingAidLockCodeViewModel;
                ((WPFDialog)Dialog).Content = HostPanel;
                DataTracking.TrackData.TrackHearingAidLockCodeDialogDisplayed();
            }
            base.Show();
        }

        public override void Hide()
        {
            // Undoes Show in reverse order: unhook the close handler, unbind the view, then
            // deactivate the view model.
            this.HearingAidLockCodeViewModel.CloseCommandExecuted -= this.HearingAidLockCodeViewModel_CloseCommandExecuted;
            this.HostPanel.DataContext = null;
            this.HearingAidLockCodeViewModel.IsActive = false;
            base.Hide();
        }

        void HearingAidLockCodeViewModel_CloseCommandExecuted(object sender, FittingViews.WPF.AdjustmentBinding.CloseCommandEventArgs e)
        {
            // With no dialog attached, the close command is ignored.
            if (this.Dialog != null)
            {
                this.Dialog.ForceClose();
            }
        }
    }
}
