using System.Windows.Controls;
using Controls = System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.ReportControl
{
    /// <summary>
    /// Interaction logic for UserControlsReportControlView.xaml
    /// </summary>
    public partial class UserControlsReportControlView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Constructor so other classes can construct this view.
        /// </summary>
        public UserControlsReportControlView()
        {
            // Loads the XAML layout; the header grid and gestures list are filled through bindings
            // to Model.
            InitializeComponent();
        }
        #endregion
    }
}
