using System;
using System.Linq;
using System.Collections.ObjectModel;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Provides common heirarchical/nested properities needed by any accordion control.
    /// </summary>
    public class AccordionViewModel : ViewModelBase, IDisposable
    {
        #region Private Data Members

        private bool isInFitting;
        private ObservableCollection<AccordionSectionViewModel> _items;

        #endregion

        #region Constructors / Destructors

        /// <summary>
		/// Initializes a new instance of the <see cref="AccordionViewModel"/> class.
		/// </summary>
        public AccordionViewModel()
            : base(null)
        {
            Items = new ObservableCollection<AccordionSectionViewModel>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether user is currently in Fitting.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is in fitting; otherwise, <c>false</c>.
        /// </value>
        public bool IsInFitting
        {
            get
            {
                return this.isInFitting;
            }

            set
            {
                this.SetProperty(ref this.isInFitting, value, () => this.IsInFitting);
            }
        }

        /// <summary>
		/// Gets or sets the items.
		/// </summary>
		/// <value>
		/// The items.
		/// </value>
        public ObservableCollection<AccordionSectionViewModel> Items
        {
            get
            {
                return _items;
            }

            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        /// <summary>
		/// Adds the item.
		/// </summary>
		/// <param name="vm">The ViewModel.</param>
        public void AddItem(AccordionSectionViewModel vm)
        {
            // Each added section gets this accordion's handler, so selecting it can close its
            // siblings. The handler is assigned rather than added, so a section added to a second
            // accordion reports only to the last one.
            vm.DeselectOtherSections = HandleItemSelectionChanged;

            Items.Add(vm);
            // Items.Add already notifies through the collection; this extra notice also refreshes
            // bindings to the Items property itself.
            RaisePropertyChanged(() => Items);
        }

        #endregion

        #region Protected Methods

        /// <summary>
		/// Clears the items.
		/// </summary>
		protected void ClearItems()
        {
            // A new collection replaces the old one instead of clearing it, so bindings are told
            // through the Items setter. Sections in the old collection keep their handler pointing
            // at this accordion.
            Items = new ObservableCollection<AccordionSectionViewModel>();
        }

        /// <summary>
		/// Handles the item selection changed.
		/// </summary>
		/// <param name="newlySelectedViewModel">The newly selected view model.</param>
        private void HandleItemSelectionChanged(AccordionSectionViewModel newlySelectedViewModel)
        {
            // When multiple selection is allowed, nothing is closed and any number of sections may
            // stay open.
            if (!this.AllowMultipleSelections)
            {
                // Deselect the previously selected items (except the newly selected one, of course)
                foreach (var item in Items.Where(vm => vm != newlySelectedViewModel))
                {
                    item.Deselect();
                }
            }
        }

        #endregion

        #region Public Properities

        /// <summary>
        /// Gets or sets a value indicating whether multiple sections can be activated at the same time.
        /// </summary>
        public bool AllowMultipleSelections
        {
            get;
            set;
        }

        #endregion

        #region Public Methods

        /// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
        public virtual void Dispose()
        {
            // Dispose only swaps in an empty list; it detaches no handlers and disposes no
            // sections.
            ClearItems();
        }

        #endregion
    }
}
