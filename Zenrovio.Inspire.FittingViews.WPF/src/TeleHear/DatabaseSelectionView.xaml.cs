using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.TeleHear
{
    /// <summary>
    /// The cloud environment list and its OK and Cancel buttons; the DatabaseSelectionViewModel is
    /// its data context.
    /// </summary>
    public partial class DatabaseSelectionView : UserControl
    {
        public DatabaseSelectionView()
        {
            InitializeComponent();
        }
    }
}
