/*
 * Code-behind for the connected-patient view; it only loads the XAML-defined layout in its
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.TeleHear
{
    /// <summary>
    /// Interaction logic for PatientConnectedView.xaml
    /// </summary>
    public partial class PatientConnectedView : UserControl
    {
        public PatientConnectedView()
        {
            InitializeComponent();
        }
    }
}
