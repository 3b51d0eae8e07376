using System.Windows.Controls;

namespace Inspire.Setup
{
    /// <summary>
    /// Final page after a successful install.
    /// </summary>
    public partial class FinishedSuccessPage : Page
    {
        public FinishedSuccessPage()
        {
            InitializeComponent();
        }
    }
}
