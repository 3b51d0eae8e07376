/*
 * Code-behind for the agreement view; it scrolls its ScrollViewer by the raw mouse wheel delta.
 */
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
  public partial class UserAgreementView : UserControl
  {
    public UserAgreementView()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Turning the wheel away from the user gives a positive delta, so a delta of 120 moves the
    /// view 120 units toward the top.
    /// </summary>
    private void ScrollViewer_PreviewMouseWheel( object sender, MouseWheelEventArgs e )
    {
      this.ScrollViewer.ScrollToVerticalOffset( this.ScrollViewer.VerticalOffset - e.Delta );
    }
  }
}
