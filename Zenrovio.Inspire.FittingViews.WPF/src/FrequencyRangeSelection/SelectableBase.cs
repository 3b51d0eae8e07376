using System.ComponentModel;

namespace Zenrovio.Inspire.FittingViews.WPF.FrequencyRangeSelection
{
    /// <summary>
    /// Provides common functionality for objects that are selectable or that represent
    /// selectable data within the UI.
    /// </summary>
    public class SelectableBase : ISelectable, INotifyPropertyChanged
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SelectableBase()
        {
            // Allowed by default; with this set to false, IsSelected can only ever store false.
            AllowsSelection = true;
        }

        private bool _IsSelected;
        private bool _IsSelectionPreviewed;

        #region ISelectable Members
        /// <summary>
        /// Gets or sets a value indicating whether this instance is selectable.
        /// </summary>
        /// <value><c>true</c> if this instance is selectable; otherwise, <c>false</c>.</value>
        public bool AllowsSelection { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                // The change check compares the incoming value, not the stored one. When selection
                // is not allowed, setting true from false stores false but still raises the event.
                bool different = !(_IsSelected == value);

                //Set the value
                _IsSelected = value && AllowsSelection;

                //Fire off the event if the property value has changed.
                if(different)
                    OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is currently being 'previewed' as being selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selection preview; otherwise, <c>false</c>.</value>
        public bool IsSelectionPreviewed
        {
            get { return _IsSelectionPreviewed; }
            set
            {
                // The event is raised only when the stored value actually changes; no
                // AllowsSelection gate applies to previewing.
                bool different = !(_IsSelectionPreviewed == value);

                //Set the value
                _IsSelectionPreviewed = value;

                //Fire off the event if the property value has changed.
                if(different)
                    OnPropertyChanged("IsSelectionPreviewed");
            }
        }

        #endregion

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Fires when the properties of the object change value
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Private/protected methods

        /// <summary>
        /// Fires the PropertyChanged event of the instance.  Won't do anything unless listeners have added
        /// handlers to the event.
        /// </summary>
        /// <param name="propertyName">Name of the property that is changing value.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Standard null check; the event is null when no handler is attached.
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
