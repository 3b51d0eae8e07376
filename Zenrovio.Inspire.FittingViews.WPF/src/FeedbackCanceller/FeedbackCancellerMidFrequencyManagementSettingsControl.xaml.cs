/*
 * Code-behind for the mid-frequency management settings control; it only loads its XAML.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller
{
   public partial class FeedbackCancellerMidFrequencyManagementSettingsControl
   {
      public FeedbackCancellerMidFrequencyManagementSettingsControl()
      {
         InitializeComponent();
      }
   }
}
