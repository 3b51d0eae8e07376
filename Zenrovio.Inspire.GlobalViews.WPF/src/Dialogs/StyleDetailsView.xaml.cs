namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
	using System.Windows.Controls;

	/// <summary>
    /// Interaction logic for StyleDetailsView.xaml
    /// </summary>
    public partial class StyleDetailsView : UserControl
    {
        /// <summary>
        /// Loads the XAML layout; it has no code of its own.
        /// </summary>
        public StyleDetailsView()
        {
            InitializeComponent();
        }
    }
}
