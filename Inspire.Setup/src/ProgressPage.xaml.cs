using System.Windows.Controls;
using Inspire.Setup.ViewModel;

namespace Inspire.Setup
{
    /// <summary>
    /// Overall progress bar of the install; all values come from the progress view model.
    /// </summary>
    public partial class ProgressPage : Page
    {
        public ProgressPage(ProgressPageViewModel progressPageViewModel)
        {
            InitializeComponent();
            DataContext = progressPageViewModel;
        }
    }
}
