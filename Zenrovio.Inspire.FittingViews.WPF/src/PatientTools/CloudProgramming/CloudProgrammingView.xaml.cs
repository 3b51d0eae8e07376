/*
 * Code-behind for the cloud programming user control; it only loads the XAML-defined content.
 */
using System.Windows.Controls;
namespace Zenrovio.Inspire.FittingViews.WPF.PatientTools.CloudProgramming
{
    public partial class CloudProgrammingView : UserControl
    {
        public CloudProgrammingView()
        {
            InitializeComponent();
        }
    }
}
