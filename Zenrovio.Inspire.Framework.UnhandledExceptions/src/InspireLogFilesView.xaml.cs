using System.Windows.Controls;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    /// <summary>
    /// The log-files export view (save to the desktop, save and clear, send by email, cancel); all
    /// behaviour lives in InspireLogFilesViewModel, which is its data context.
    /// </summary>
    public partial class InspireLogFilesView : UserControl
    {
        public InspireLogFilesView()
        {
            InitializeComponent();
        }
    }
}
