/*
 * Lists stored sessions newest first for picking one, hiding deleted items and filtering orders
 * and fittings. OK closes the dialog and keeps the selection, while Cancel clears it first, so a
 * caller can tell the choice from SelectedSession after closing. Alt+F10 shows debug information
 * for the selected item and its sibling. Alt+Delete, once confirmed, deletes both, reinitializes
 * the office system root and reloads the list.
 */
namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    using System;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using System.Collections.Generic;
    using Zenrovio.Shared.Controls.WPF;
    using Zenrovio.Inspire.OfficeSystem;
    using System.Windows.Input;
    using Zenrovio.Inspire.GlobalViews.WPF.Toast;
    using Zenrovio.Inspire.GlobalViews.WPF.Toast.ViewModels;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Inspire.Framework.CustomMessageCore;
    using Zenrovio.Inspire.Framework.MVC;
    using System.Linq;

    public class RetrieveSessionsViewModel : ShowSessionsViewModel
    {
        private IWPFDialog _wpfDialog;
        private bool _localeSupportsOnlineOrdering;

        public RetrieveSessionsViewModel(IWPFDialog dialog)
        {
            this._wpfDialog = dialog;
            this.OkCommand = new DelegateCommand(this.ExecuteOK, this.CanExecuteOK);
            this.CancelCommand = new DelegateCommand(this.ExecuteCancel);

            // Read only once, so later list reloads in this dialog keep using the value found
            // here.
            this._localeSupportsOnlineOrdering = UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.OnlineOrdering); 
            this.UpdateSessionList();
        }

        private void UpdateSessionList()
        {
            var sessionDataHelper = new SessionDataHelper();
            // Fetches the items that pass FilterItem and sorts them by creation date, latest
            // first.
            this.UpdateSessions(sessionDataHelper.GetSessionItems(this.FilterItem).OrderByDescending((sessionData) => sessionData.CreateDate));
        }

        private void ExecuteOK(object parameter)
        {
            if (this._wpfDialog != null)
            {
                this._wpfDialog.PerformClose();
            }
        }

        private void ExecuteCancel(object parameter)
        {
            this.SelectedSession = null;

            if (this._wpfDialog != null)
            {
                this._wpfDialog.PerformClose();
            }
        }

        /// <summary>
        /// Decides each item's visibility: deleted items are hidden, orders appear only where the
        /// locale supports online ordering, fittings follow the product family check below, and
        /// every other item is shown.
        /// </summary>
        private bool FilterItem(IOfficeSystemItem item)
        {
            if (item.IsDeleted)
            {
                return false;
            }

            if (item is IOfficeSystemOrder)
            {
                return this._localeSupportsOnlineOrdering;
            }

            if (item is IOfficeSystemFitting)
            {
                if (((IOfficeSystemFitting)item).ProductFamily > 0 && !Enum.GetValues(typeof(ProductFamily)).Cast<int>().Any(s => s == ((IOfficeSystemFitting)item).ProductFamily))
                {
                    return true;
                }

                return false;
            }
            return true;
        }   

		internal void ProcessKeystroke(KeyEventArgs e)
		{
			// While Alt is held, WPF reports the pressed key in SystemKey rather than Key, which
			// is why both branches test SystemKey.
			if ((e.KeyboardDevice.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
			{
				if (e.SystemKey == Key.F10)
				{
					if (this.SelectedSession != null)
					{
						OfficeSystemManager.CurrentRoot.ShowDebugInfo((IOfficeSystemItem)this.SelectedSession.OfficeSystemObject);
						ActionViewModel sibling = this.SelectedSession.Sibling;
						if (sibling != null)
						{
							OfficeSystemManager.CurrentRoot.ShowDebugInfo((IOfficeSystemItem)sibling.OfficeSystemObject);
						}
					}
				}
				else if (e.SystemKey == Key.Delete)
				{
					if (this.SelectedSession != null)
					{// More than we would want to do generally, but this is a secret Alt-Delete feature to help quickly clean up the database.
						if (SimpleCustomWpfMessageBox.Show("Are you sure you want to delete the selected item?", "Confirm Deletion", System.Windows.Forms.MessageBoxButtons.YesNo, CustomMessageBoxIcon.None) == CustomMessageBoxResult.No)
						{
							return;
						}

						// The selected session and its sibling, when the sibling has an office
						// system object, are deleted together.
						List<IOfficeSystemItem> itemsToDelete = new List<IOfficeSystemItem>();
						itemsToDelete.Add(this.SelectedSession.OfficeSystemObject as IOfficeSystemItem);
						ActionViewModel sibling = this.SelectedSession.Sibling;
						if (sibling != null && sibling.OfficeSystemObject != null)
						{
							itemsToDelete.Add(sibling.OfficeSystemObject as IOfficeSystemItem);
						}

						foreach (IOfficeSystemItem item in itemsToDelete)
						{
							// Each item gets its own transaction. If deleting the sibling fails,
							// the selected item's deletion stays committed, the sibling's
							// transaction is rolled back, and the exception leaves this method
							// before the list is reloaded.
							OfficeSystemLibrary.Instance.BeginTransaction();
							try
							{
								item.Delete();
								item.Save();
								OfficeSystemLibrary.Instance.CommitTransaction();
							}
							catch (Exception)
							{
								OfficeSystemLibrary.Instance.RollbackTransaction();
								throw;
							}
						}

						// Reloading the root and the list drops the deleted items from view. The
						// selection is cleared because it refers to an item that no longer exists.
						OfficeSystemManager.CurrentRoot.ReInitialize(null);
						this.UpdateSessionList();
						this.SelectedSession = null;
					}
				}
			}
		}
    }
}
