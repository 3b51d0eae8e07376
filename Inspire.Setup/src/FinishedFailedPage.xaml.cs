using System.Windows.Controls;

namespace Inspire.Setup
{
    /// <summary>
    /// Final page after a failed or cancelled install.
    /// </summary>
    public partial class FinishedFailedPage : Page
    {
        public FinishedFailedPage()
        {
            InitializeComponent();
        }
    }
}
