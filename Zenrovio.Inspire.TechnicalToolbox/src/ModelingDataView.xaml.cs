/*
 * WPF code-behind that only loads its XAML; the panel supplies its view model as DataContext.
 */
#nullable disable

using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public partial class ModelingDataView : UserControl
    {
        public ModelingDataView()
        {
            InitializeComponent();
        }
    }
}
