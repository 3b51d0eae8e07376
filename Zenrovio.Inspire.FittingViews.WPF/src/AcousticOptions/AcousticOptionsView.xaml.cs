/*
 * Code-behind for a WPF user control; its constructor only loads the XAML-defined layout through
 * InitializeComponent and adds no other logic.
 */
using Zenrovio.Inspire.Controls.General.WPF;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticOptions
{
    /// <summary>
    /// Interaction logic for AcousticOptionsView.xaml
    /// </summary>
    public partial class AcousticOptionsView : UserControl
    {
        public AcousticOptionsView()
        {
            InitializeComponent();
        }


    }
}
