using System.Windows.Controls;

namespace Inspire.Setup
{
    /// <summary>
    /// Button row with the Cancel button, which raises AppCommand.cancel.
    /// </summary>
    public partial class CancelButtonPage : Page
    {
        public CancelButtonPage()
        {
            InitializeComponent();
        }
    }
}
