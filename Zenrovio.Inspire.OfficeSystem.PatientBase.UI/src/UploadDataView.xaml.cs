/*
 * Code-behind for the upload view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    public partial class UploadDataView : UserControl
    {
        public UploadDataView()
        {
            InitializeComponent();
        }
    }
}
