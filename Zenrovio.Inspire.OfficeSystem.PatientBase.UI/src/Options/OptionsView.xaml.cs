/*
 * Code-behind for the options container control; its constructor only loads the XAML layout.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Options
{
  using System.Windows.Controls;

  public partial class OptionsContainerView : UserControl
  {
    public bool ShowAddEditUserControl = false;

    public OptionsContainerView()
    {
      InitializeComponent();
    }
  }
}
