/*
 * Code-behind for a user control that only loads its XAML-defined content when constructed and
 * adds no logic of its own.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.StartupWizard
{
    /// <summary>
    /// Interaction logic for SearchingForiPadPanel.xaml
    /// </summary>
    public partial class SearchingForiPadPanel : UserControl
    {
        public SearchingForiPadPanel()
        {
            InitializeComponent();
        }
    }
}
