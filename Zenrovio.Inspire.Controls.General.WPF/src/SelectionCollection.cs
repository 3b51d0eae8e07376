using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// The selection a SelectionCollection moved to.
    /// </summary>
    public class SelectionChangeEventArgs<T> : EventArgs
    {
        public SelectionChangeEventArgs(T selection)
        {
            Selection = selection;
        }

        public T Selection { get; private set; }
    }

    /// <summary>
    /// An observable list of choices with one selected item (e.g. the matrices a side offers). Setting
    /// another selected item raises SelectedItemChanged with it; clearing the list clears the selection.
    /// </summary>
    public class SelectionCollection<T> : ObservableCollection<T>
    {
        private T _selectedItem;

        public event EventHandler<SelectionChangeEventArgs<T>> SelectedItemChanged;

        public T SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(_selectedItem, value))
                {
                    return;
                }
                _selectedItem = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedItem)));
                SelectedItemChanged?.Invoke(this, new SelectionChangeEventArgs<T>(value));
            }
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            _selectedItem = default(T);
        }
    }
}
