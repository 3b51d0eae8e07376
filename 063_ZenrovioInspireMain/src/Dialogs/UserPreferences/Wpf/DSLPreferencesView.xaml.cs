// Written from its caller (the target tab's preferences command): the code-behind of the DSL preferences view.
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
