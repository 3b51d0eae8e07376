using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// This UserControl displays the stimulus volume controls.
    /// </summary>
    public partial class StimulusControlPanel : UserControl
    {
        public StimulusControlPanel()
        {
            InitializeComponent();
        }
    }
}
