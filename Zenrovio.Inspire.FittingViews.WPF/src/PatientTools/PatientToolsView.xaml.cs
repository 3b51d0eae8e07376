/*
 * Code-behind for the Patient Tools user control; the constructor only loads the markup content
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.PatientTools
{
    /// <summary>
    /// Interaction logic for PatientToolsView.xaml
    /// </summary>
    public partial class PatientToolsView : UserControl
    {
        #region Constructors

        public PatientToolsView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
