using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    /// <summary>
    /// Provides a base class for the all tabs in the user preferences view. Allows applying changes
    /// and restoring to defaults.
    /// </summary>
    public class TabViewModelBase : PropertyChangedViewModel
    {
        #region variables

        /// <summary>
        /// the reference to the parent view model
        /// </summary>
        protected UserPreferencesViewModel _parent;
        /// <summary>
        /// indicates if this tab/page has the focus
        /// </summary>
        private bool _isSelected;
        /// <summary>
        /// inidictes if there's something in this tab/page that is modified
        /// </summary>
        private bool _isDirty;

        /// <summary>
        /// True if we are in the middle of restoring to defaults. Some tabs may need to know this.
        /// </summary>
        protected bool _restoringToDefaults = false;
       
        #endregion // variables

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TabViewModelBase"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public TabViewModelBase(UserPreferencesViewModel parent)
        {
            _parent = parent;
        }
        #endregion // constructor

        #region virtual methods for preference tabs/pages to implement

        public virtual bool ApplyChanges()
        {
            return true;
        }

        public virtual void RestoreToDefaults()
        {
        }

        public virtual void OnClosed()
        {
        }

        #endregion //virtual methods

        #region virtual properties for preference tabs/pages to implement

        public virtual UserPreferenceTab UserPreferenceType { get { return UserPreferenceTab.General; } }

        public virtual string DisplayName { get { return "Unknown"; } }

        #endregion //virtual properties for preference tabs/pages to implement
  

        #region concrete properties

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Change is raised even when the value is the same.
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty != value)
                {
                    _isDirty = value;
                    RaisePropertyChanged(() => IsDirty);
                    // The parent is only told about real transitions, which is why subclasses can
                    // OR in SetProperty results freely.
                    _parent.OnDirtyChanged();
                }
            }
        }

        public bool InspireIsInFullMode { get { return AppController.Instance.InspireIsInFullMode; } }

        #endregion concrete properties
    }
}
