// The non-modal dialog of MenuItem_Tools_ShowTranslations that lists every target audience and locale and switches the
// translation context to the one picked.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Zenrovio.Inspire.Main.Dialogs.ShowTranslations
{
    public class ShowTranslationsDialog : WPFDialog
    {
        public ShowTranslationsDialog()
        {
            var listBox = new ListBox();
            listBox.DisplayMemberPath = "DisplayText";
            listBox.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("TargetAudienceLocales"));
            listBox.SetBinding(Selector.SelectedItemProperty, new Binding("SelectedItem") { Mode = BindingMode.TwoWay });
            Content = listBox;
            DataContext = new ShowTranslationsViewModel();

            // Literal title, as the menu item's text.
            Title = "Show Translations";
            ResizeMode = ResizeMode.CanResize;
            SizeToContent = SizeToContent.Manual;
            Width = 300;
            Height = 400;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
    }
}
