using System.Windows.Controls;
using System.Windows;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// UserControl for the Directional indicator.
    /// </summary>
    public partial class DirectionalIndicator : Button
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DirectionalIndicator()
        {
            // The markup sets no content or handlers, so appearance and click behaviour come from
            // the host's style and bindings.
            InitializeComponent();
        }
    }
}
