using System;

namespace Zenrovio.Inspire.Controls.General.WPF
{
	/// <summary>
	/// Provides common header/body metadata to a sibling accordion ViewModel.
	/// </summary>
	public class AccordionSectionViewModel : ViewModelBase
    {
        private bool isHidden;
        private bool _isSelected;
        private bool _isExpanded;

        #region Constructors / Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AccordionSectionViewModel" /> class.
        /// </summary>
        /// <param name="allowUserCollapsing">If true, the user can open and close sections. If false, the user must open an item in order to open another; opening another section automatically closes the already-opened item.</param>
        public AccordionSectionViewModel(bool allowUserCollapsing, string automationID)
			: base(null)
		{
			AllowUserCollapsing = allowUserCollapsing;
            AutomationId = automationID;
			IsExpanded = false;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets a value indicating whether this instance is hidden.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is hidden; otherwise, <c>false</c>.
		/// </value>
		public bool IsHidden
        {
            get
            {
                return this.isHidden;
            }

            set
            {
                this.SetProperty(ref this.isHidden, value, () => this.IsHidden);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            // Order matters: the approval hook runs before any state changes, so a rejected or
            // throwing selection leaves the section untouched, and siblings are closed only after
            // this one is open.
            set
            {
                // If this item is selected, then unselected it (closing the accordion) if collapsing is allowed
                if (!value && AllowUserCollapsing)
                {
                    // This toggles rather than closes, so a false set while already collapsed
                    // reopens the section. With collapsing off, a false set changes nothing but
                    // still raises the notice below.
                    IsExpanded = !IsExpanded;
                    _isSelected = value;
                }

                if (value)
                {
                    // Select this item (opening the accordion)
                    var canHighlight = false;

                    // Any exception from the hook counts as a refusal, so the section stays
                    // unselected and the error is not rethrown.
                    try
                    {
                        // Allow subclasses to "approve" the highlighting before we select the item & close the others (ew)
                        canHighlight = OnSelected();
                    }
                    catch
                    {
                        // Catching all exceptions here due to the fact that parent may potentially pick the best way to handle the exception at the appropriate time
                        canHighlight = false;
                    }

                    // If allowed, Select & Open this item and deselect others, if applicable
                    if (canHighlight)
                    {
                        _isSelected = value;

                        // Define expanded value, and then Open this section
                        IsExpanded = value;

                        // If not allowed to multiply select, ask parent to close the other items
                        if (DeselectOtherSections != null)
                        {
                            DeselectOtherSections.Invoke(this);
                        }
                    }
                }

                // Raise the event after everything else is finished or the IDEs Intellisense window will throw errors
                RaisePropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is expanded.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is expanded; otherwise, <c>false</c>.
        /// </value>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }

            protected set
            {
                this.SetProperty(ref _isExpanded, value, () => this.IsExpanded);
            }
        }

        public string AutomationId
        {
            get;
            private set;
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets or sets delegate/method that item will call if it is allowed to deselect the other sections of this Accordion.
        /// </summary>
        /// <value>
        /// The item selection changed handler.
        /// </value>
        public Action<AccordionSectionViewModel> DeselectOtherSections
        {
            get;
            set;
        }

		public bool AllowUserCollapsing { get; set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Deselects this instance.
		/// </summary>
		public virtual void Deselect()
        {
            // The raw field is set so the IsSelected setter's approval and toggle logic are
            // skipped; the parent uses this to close siblings without re-entering selection.
            _isSelected = false;
            RaisePropertyChanged(() => IsSelected);
            IsExpanded = false;
        }

        /// <summary>
        /// Selects this instance.
        /// </summary>
        public void Select()
        {
            // Selects without calling OnSelected and without closing other sections.
            _isSelected = true;
            RaisePropertyChanged(() => IsSelected);
            IsExpanded = true;
        }

		/// <summary>
		/// Called when [selected].
		/// </summary>
		protected virtual bool OnSelected()
        {
            // The default approves every selection; subclasses return false to keep a section
            // closed.
            return true;
        }

        #endregion
    }
}
