namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramReport
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AudiogramReportView.xaml
    /// </summary>
    public partial class AudiogramReportView : UserControl
    {
        /// <summary>
        /// Default constructor to initialize the View.
        /// </summary>
        public AudiogramReportView()
        {
            // All behaviour lives in XAML; the data comes from whichever report view model is
            // assigned.
            this.InitializeComponent();
        }
    }
}
