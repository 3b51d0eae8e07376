/*
 * Records whether the user accepted the agreement. OK sets Signed to true and closes the dialog,
 * Cancel closes it and leaves Signed false, and the caller reads Signed afterwards.
 */
using System.Windows;
using System.Windows.Input;

using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
  public class UserAgreementViewModel : PatientBaseViewModelBase
  {
    public ICommand OkCommand { get; private set; }

    public ICommand CancelCommand { get; private set; }

    public UserAgreementViewModel()
    {
      this.OkCommand = new DelegateCommand( this.ExecuteOk );
      this.CancelCommand = new DelegateCommand( this.ExecuteCancel );
      this.Signed = false;
    }

    public void ExecuteOk( object parameter )
    {
      this.Signed = true;
      this.Dialog.Close();
    }

    public void ExecuteCancel( object parameter )
    {
      this.Dialog.Close();
    }

    public bool Signed { get; private set; }
  }
}
