using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.TreeListViewControl
{
    /// <summary>
    /// TreeListView control ,Inherited TreeView
    /// </summary>
    public class TreeListView : TreeView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TreeListView()
        {
            // TreeView.SelectedItem is read-only and cannot be bound, so each selection change is
            // copied into TreeListViewSelectedItem.
            this.SelectedItemChanged += this.OnSelectedItemChanged;
        }

        /// <summary>
        /// Get Container for Item Over ride
        /// </summary>
        /// <returns>TreeListViewItem</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Every container generated for an item is a TreeListViewItem.
            return new TreeListViewItem();
        }

        /// <summary>
        /// Override IsItem Its Own Container
        /// </summary>
        /// <param name="item">item value</param>
        /// <returns>true or false</returns>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that are already a TreeListViewItem are used as they are, not wrapped in a new
            // container.
            return item is TreeListViewItem;
        }

        /// <summary>
        /// Gets or Sets TreeListView Selected Item
        /// </summary>
        public object TreeListViewSelectedItem
        {
            get { return this.GetValue(TreeListViewSelectedItemProperty); }
            // The property has no change callback, so setting it does not change the tree's
            // selection; values only flow from SelectedItem to here.
            set { this.SetValue(TreeListViewSelectedItemProperty, value); }
        }

        /// <summary>
        /// TreeListViewSelectedItem dependency property
        /// </summary>
        public static readonly DependencyProperty TreeListViewSelectedItemProperty = DependencyProperty.Register("TreeListViewSelectedItem", typeof(object), typeof(TreeListView), null);

        /// <summary>
        /// Event called when TreeListView's Selected Item changed
        /// </summary>
        /// <param name="sender">object representing sender</param>
        /// <param name="e">RoutedPropertyChangedEventArgs</param>
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A null selection is not copied, so TreeListViewSelectedItem keeps the last non-null
            // item after the selection is cleared.
            if (this.SelectedItem != null)
            {
                this.SetValue(TreeListViewSelectedItemProperty, this.SelectedItem);
            }
        }
    }
}
