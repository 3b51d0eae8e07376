using System.Windows.Controls;

namespace Inspire.Setup
{
    /// <summary>
    /// Blank page for a frame that shows nothing at this step.
    /// </summary>
    public partial class EmptyPage : Page
    {
        public EmptyPage()
        {
            InitializeComponent();
        }
    }
}
