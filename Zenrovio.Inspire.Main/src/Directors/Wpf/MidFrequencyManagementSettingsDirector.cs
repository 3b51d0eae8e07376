/*
 * Hosts the mid-frequency management settings control in a fitting dialog and wraps each visit in
 * an undo transaction. The constructor titles the dialog, sets its automation id and builds one
 * view model whose close callback force-closes the dialog. Show installs the control with that
 * view model as data context and activates it, but only when the dialog is not already showing.
 * Hide commits the transaction if the view model reports changes and rolls it back otherwise, then
 * deactivates it. Dispose nulls the view model, so Show and Hide belong before it.
 */
using Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Dialogs;
using System.Windows;
using System.Windows.Automation;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    public class MidFrequencyManagementSettingsDirector : FittingDirector
    {
        private FeedbackCancellerMidFrequencyManagementViewModel _viewModel;

        public MidFrequencyManagementSettingsDirector(WPFFittingDialog parentDialog)
            : base(parentDialog)
        {
            parentDialog.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MidFrequencyManagementSettingsTitle);

            parentDialog.SetValue(AutomationProperties.AutomationIdProperty, "MidFrequencyManagementSettingsDialog");

            _viewModel = new FeedbackCancellerMidFrequencyManagementViewModel(new DataContextServiceProvider(State), obj => parentDialog.ForceClose());
        }

        public override void Dispose()
        {
            _viewModel.Dispose();
            _viewModel = null;
            base.Dispose();
        }

        public override void Show()
        {
            // Without this guard, a repeated Show would open a second undo transaction and replace
            // the control. base.Show still runs either way.
            if (!IsShowing)
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.MidFrequencyManagementSettingsTitle), State.SupportedSide);

                ((Dialogs.WPFFittingDialog)Dialog).Content = new FeedbackCancellerMidFrequencyManagementSettingsControl()
                {
                    DataContext = _viewModel
                };

                _viewModel.IsActive = true;

                InitializeDirector();
            }

            base.Show();
        }

        public override void Hide()
        {
            // IsActive is true only between Show and the next Hide, so a second Hide neither ends
            // nor rolls back a transaction that is not open.
            if (_viewModel.IsActive)
            {
                if (_viewModel.IsDirty)
                {
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(State.SupportedSide,
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.MidFrequencyManagementSettingsTitle));
                }
                else
                {
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionRollBack();
                }

                _viewModel.IsActive = false;
            }

            base.Hide();
        }
    }
}
