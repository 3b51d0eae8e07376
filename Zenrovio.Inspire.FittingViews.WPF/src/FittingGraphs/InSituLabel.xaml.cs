using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// UserControl to display an "In Situ" label on a FittingGraphs UserControl.
    /// </summary>
    public partial class InSituLabel : UserControl
    {
        /// <summary>
        /// The markup defines no content, so anything shown is supplied by the style or template
        /// the host graph applies.
        /// </summary>
        public InSituLabel()
        {
            InitializeComponent();
        }
    }
}
