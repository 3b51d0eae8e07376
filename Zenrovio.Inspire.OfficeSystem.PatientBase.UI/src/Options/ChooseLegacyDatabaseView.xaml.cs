/*
 * Code-behind for a user control. Its constructor only loads the layout defined in XAML, and the
 * class adds no behavior of its own.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI.TreeListViewControl;
using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Options
{
    /// <summary>
    /// Interaction logic for ChooseLegacyDatabaseView.xaml
    /// </summary>
    public partial class ChooseLegacyDatabaseView : UserControl
    {
        public ChooseLegacyDatabaseView()
        {
            InitializeComponent();
        }
    }
}
