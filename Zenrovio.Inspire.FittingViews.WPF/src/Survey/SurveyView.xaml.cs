using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Survey
{
    /// <summary>
    /// Interaction logic for SurveyView.xaml
    /// </summary>
    public partial class SurveyView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SurveyView"/> class.
        /// </summary>
        public SurveyView()
        {
            // Loads the XAML-defined content. This view has no code-behind logic.
            InitializeComponent();
        }
    }
}
