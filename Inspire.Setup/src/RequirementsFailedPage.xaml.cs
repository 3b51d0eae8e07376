using System.Windows.Controls;
using Inspire.Setup.ViewModel;

namespace Inspire.Setup
{
    /// <summary>
    /// Shown instead of the wizard when the install requirements are not met: lists each
    /// requirement with its met or missing text.
    /// </summary>
    public partial class RequirementsFailedPage : Page
    {
        public RequirementsFailedPage()
        {
            InitializeComponent();
            DataContext = new RequirementsList();
        }
    }
}
