/*
 * Code-behind for the fall management user control; it only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.PatientTools.FallManagement
{
    public partial class FallManagementView : UserControl
    {
        public FallManagementView()
        {
            InitializeComponent();
        }
    }
}
