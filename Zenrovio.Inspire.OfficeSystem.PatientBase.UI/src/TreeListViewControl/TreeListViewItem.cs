using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.TreeListViewControl
{
    /// <summary>
    /// Item container of the TreeListView; its own children are TreeListViewItems as well.
    /// </summary>
    public class TreeListViewItem : TreeViewItem
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }
    }
}
