using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// The question that the log-in dialog asks when it is cancelled.
    /// </summary>
    public partial class NotSignedInWarningView : UserControl
    {
        public NotSignedInWarningView()
        {
            InitializeComponent();
        }
    }
}
