using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor.Accordion
{
    /// <summary>
    /// This Panel is resposible for displaying the numarical values of the audiogram in a textbox tree view style.
    /// There are two modes.  Report and Editor.  
    /// No reports support an editable version of this control and therefore when it is embedded into the report, IsReport = true.
    /// Within the editor IsReport=false and users can edit the values by typing in the values.
    /// </summary>
    public partial class NumericViewPanel : UserControl
    {
        /// <summary>
        /// Defaults to false, so the panel is editable unless a report embeds it and sets this to
        /// true.
        /// </summary>
        public static readonly DependencyProperty IsReportProperty =
    DependencyProperty.Register("IsReport", typeof(bool),
    typeof(NumericViewPanel),
    new PropertyMetadata(false));

        public bool IsReport
        {
            get { return (bool) GetValue(IsReportProperty); }
            set { SetValue(IsReportProperty, value); }
        }

        public NumericViewPanel()
        {
            InitializeComponent();
        }
    }

}
