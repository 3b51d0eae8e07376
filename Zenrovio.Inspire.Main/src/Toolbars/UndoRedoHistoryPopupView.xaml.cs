/*
 * Popup that lists undo or redo history items, where selection always grows from the top as a
 * prefix. Hovering an item selects it and every earlier item. Down selects the next unselected
 * item, Up deselects the last selected one, Return runs the deepest selected item, and Escape
 * closes. Selection is written directly to each UndoRedoItem's IsSelected flag. The popup
 * animation is switched between Slide on focus, Fade once opened, and None just before an action
 * runs, so closing for an action does not animate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.ComponentModel;

namespace Zenrovio.Inspire.Main.Toolbars
{
    /// <summary>
    /// Interaction logic for UndoRedoHistoryPopupView.xaml
    /// </summary>
    public partial class UndoRedoHistoryPopupView : Popup, INotifyPropertyChanged  
    {
        /// <summary>
        /// Loaded can fire again each time the popup content loads; this flag keeps the key handler
        /// from being attached more than once.
        /// </summary>
        bool _initialized;

        public UndoRedoHistoryPopupView()
        {
            InitializeComponent();
            UndoRedoListBox.Loaded += new RoutedEventHandler(UndoRedoListBox_Loaded);
            UndoRedoListBox.SelectionChanged += new SelectionChangedEventHandler(UndoRedoListBox_SelectionChanged);
        }

        /// <summary>
        /// The marker polygon is shown only while the ListBox reports at least one selected item;
        /// Hidden keeps its layout space.
        /// </summary>
        private void UndoRedoListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox lb = sender as ListBox;
            if (lb != null && lb.SelectedItems != null && lb.SelectedItems.Count > 0)
            {
                _selectedPolygon.Visibility = Visibility.Visible;
            }
            else
            {
                _selectedPolygon.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Both logical and keyboard focus are set so that PreviewKeyDown reaches the list as soon
        /// as it appears.
        /// </summary>
        public void PerformFocus()
        {
            UndoRedoListBox.Focus();
            Keyboard.Focus(UndoRedoListBox);
            base.PopupAnimation = PopupAnimation.Slide;
        }

        void UndoRedoListBox_Loaded(object sender, RoutedEventArgs e)
        {
            PerformFocus();

            if (!_initialized)
            {
                UndoRedoListBox.PreviewKeyDown += new KeyEventHandler(UndoRedoListBox_PreviewKeyDown);

                _initialized = true;
            }
        }

        /// <summary>
        /// Every item must be an UndoRedoItem, because the casts throw otherwise. Down: with items
        /// 0 to 3 and items 0 and 1 selected, the first unselected item, 2, becomes selected. Up
        /// scans from the end: with items 0 to 2 selected, item 2 is cleared.
        /// </summary>
        private void UndoRedoListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down)
            {
                foreach (UndoRedoItem item in UndoRedoListBox.Items)
                {
                    if (!item.IsSelected)
                    {
                        item.IsSelected = true;
                        break;
                    }
                }
            }

            if (e.Key == Key.Up)
            {
                for (int i = UndoRedoListBox.Items.Count - 1; i >= 0; i--)
                {
                    UndoRedoItem item = (UndoRedoItem)UndoRedoListBox.Items[i];
                    if (item.IsSelected)
                    {
                        item.IsSelected = false;
                        break;
                    }
                }
            }

            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                // Runs the highest-index selected item, so with items 0 to 2 selected, index 2
                // goes to the view model, which closes itself and performs three steps.
                for (int i = UndoRedoListBox.Items.Count - 1; i >= 0; i--)
                {
                    UndoRedoItem item = (UndoRedoItem)UndoRedoListBox.Items[i];
                    if (item.IsSelected)
                    {
                        base.PopupAnimation = PopupAnimation.None;
                        item.ExecuteUndoRedo();
                        break;
                    }
                }
            }

            // Escape closes the popup directly and leaves item selection unchanged.
            if (e.Key == Key.Escape)
            {
                IsOpen = false;
            }
        }

        /// <summary>
        /// Hovering the item with Index 2 in a list of four selects 0, 1 and 2 and clears 3. This
        /// keeps the selection a prefix.
        /// </summary>
        private void ListBoxItem_MouseEnter(object sender, MouseEventArgs e)
        {
            ListBoxItem lbi = sender as ListBoxItem;
            UndoRedoItem item = lbi.DataContext as UndoRedoItem;

            foreach (UndoRedoItem itemToSelect in UndoRedoListBox.Items)
            {
                if (itemToSelect.Index <= item.Index)
                {
                    itemToSelect.IsSelected = true;
                }
                else
                {
                    itemToSelect.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// The animation is turned off before closing, so the popup disappears at once. The hover
        /// has already selected the prefix that this click executes.
        /// </summary>
        private void ListBoxItem_MouseDown(object sender, MouseEventArgs e)
        {
            ListBoxItem lbi = sender as ListBoxItem;
            UndoRedoItem item = lbi.DataContext as UndoRedoItem;

            base.PopupAnimation = PopupAnimation.None;

            IsOpen = false;
            item.ExecuteUndoRedo();
        }


        private void Popup_Opened(object sender, EventArgs e)
        {
            // Original xaml was set to slide
            // Once it has opened this should be set to fade for
            // subsequent opening.
            base.PopupAnimation = PopupAnimation.Fade;
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
