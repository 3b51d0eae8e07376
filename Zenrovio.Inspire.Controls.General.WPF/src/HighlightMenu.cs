using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    // I have a container here just in case something needs to be added in the future so there is less
    // code that needs changing down the road
    [StyleTypedProperty(
      Property = "ItemContainerStyle",
      StyleTargetType = typeof(HighlightMenuItem))]
    public class HighlightMenu : Menu
    {
        protected override bool IsItemItsOwnContainerOverride(
                                                              object item)
        {
            // Separators stay as they are, so they are not wrapped in menu items.
            return ((item is HighlightMenuItem) ||
                    (item is Separator));
        }

        /// <summary>
        /// Every other item is wrapped in a HighlightMenuItem, which matches the StyleTypedProperty
        /// target declared above.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride() { return new HighlightMenuItem(); }
    }
}
