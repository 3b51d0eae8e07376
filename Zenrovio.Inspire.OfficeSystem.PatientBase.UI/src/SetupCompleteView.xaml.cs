using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// Interaction logic for SetupCompleteView.xaml
    /// </summary>
    public partial class SetupCompleteView : UserControl
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SetupCompleteView"/> class.
        /// </summary>
        public SetupCompleteView()
        {
            // InitializeComponent loads the XAML, so named elements stay null until it has run.
            InitializeComponent();
        }
        #endregion
    }
}
