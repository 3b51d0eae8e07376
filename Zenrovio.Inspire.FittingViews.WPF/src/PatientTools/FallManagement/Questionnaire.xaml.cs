/*
 * Code-behind for the questionnaire user control; the constructor only loads the XAML-defined
 * layout and bindings.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.PatientTools.FallManagement
{
    /// <summary>
    /// Interaction logic for Questionnaire.xaml
    /// </summary>
    public partial class Questionnaire : UserControl
    {
        public Questionnaire()
        {
            InitializeComponent();
        }
    }
}
