/*
 * Code-behind for a WPF user control that loads its XAML layout on construction and exposes that
 * layout's graph element through the read-only Graph property.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Graphing.GraphControl;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    /// <summary>
    /// Interaction logic for ARETechToolboxView.xaml
    /// </summary>
    public partial class ARETechToolboxView : UserControl
    {
        public ARETechToolboxView()
        {
            InitializeComponent();
        }

        public Zenrovio.Graphing.GraphControl.GraphControl Graph
        {
            get { return this.graph; }
        }
    }
}
