/*
 * Code-behind for the review-and-confirm view; it only loads the layout defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
  public partial class ProHearReviewAndConfirmView : System.Windows.Controls.UserControl
  {
    public ProHearReviewAndConfirmView()
    {
      this.InitializeComponent();
    }
  }
}
