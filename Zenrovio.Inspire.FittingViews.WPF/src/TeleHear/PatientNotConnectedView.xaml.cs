/*
 * Code-behind for the not-connected patient view; it only loads the XAML-defined layout in its
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.TeleHear
{
    /// <summary>
    /// Interaction logic for PatientNotConnectedView.xaml
    /// </summary>
    public partial class PatientNotConnectedView : UserControl
    {
        public PatientNotConnectedView()
        {
            InitializeComponent();
        }
    }
}
