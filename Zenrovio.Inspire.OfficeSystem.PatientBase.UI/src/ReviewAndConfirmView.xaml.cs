using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// Interaction logic for ReviewAndConfirmView.xaml
    /// </summary>
    public partial class ReviewAndConfirmView : UserControl
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ReviewAndConfirmView"/> class.
        /// </summary>
        public ReviewAndConfirmView()
        {
            // InitializeComponent loads the XAML, so named elements stay null until it has run.
            InitializeComponent();
        }
        #endregion
    }
}
