// The code-behind of the DSL preferences view that the target tab's preferences command opens.
namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    using System.Windows.Controls;

    public partial class DSLPreferencesView : UserControl
    {
        public DSLPreferencesView()
        {
            InitializeComponent();
        }
    }
}
