/*
 * Merges a left and a right tri-state adjustment view model into one binaural view model that
 * tracks only enablement. Each assigned ear is subscribed, and only its IsEnabled changes are
 * relayed as this composite's computed IsEnabled. A change to CurrentSide announces IsEnabled too.
 * Unlike the boolean composite, it keeps no image side. CurrentSide and ActiveAdjustment go
 * through SetProperty, which announces only real changes.
 */
using System.ComponentModel;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public class BinauralNullableBooleanAdjustmentCompositeViewModel : INotifyPropertyChanged
    {
        #region Private Data Members

        /// <summary>
        /// Which ear or ears IsEnabled consults; starts at the enum's default value.
        /// </summary>
        private Side _currentSide;
        private INullableBooleanAdjustmentViewModel _leftAdjustment;
        private INullableBooleanAdjustmentViewModel _rightAdjustment;
        private INullableBooleanAdjustmentViewModel _activeAdjustment;
        private bool _isPreviewed;
        #endregion

        #region Public Properties

        public virtual Side CurrentSide
        {
            get { return _currentSide; }
            set
            {
                // SetProperty raises CurrentSide first and returns true only on a real change, so
                // IsEnabled follows it and is never raised alone here.
                if (SetProperty(ref _currentSide, value, "CurrentSide"))
                {
                    OnPropertyChanged("IsEnabled");
                }
            }
        }
        
        public virtual bool IsEnabled
        {
            get
            {
                // True if any ear covered by CurrentSide has an enabled adjustment. As in the
                // boolean composite, changing CurrentSide announces IsEnabled.
                foreach (Side side in new SideHelper(CurrentSide).SingleSideIterator)
                {
                    // GetAdjustment maps any side but Right to the left ear and may yield null,
                    // which counts as disabled.
                    INullableBooleanAdjustmentViewModel adjustment = GetAdjustment(side);
                    if (adjustment != null && adjustment.IsEnabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        
        public virtual INullableBooleanAdjustmentViewModel LeftAdjustment
        {
            get { return _leftAdjustment; }
            set
            {
                // The old adjustment is unsubscribed first so a replaced ear no longer raises
                // IsEnabled here.
                if (_leftAdjustment != value)
                {
                    if (_leftAdjustment != null)
                    {
                        _leftAdjustment.PropertyChanged -= BooleanAdjustmentViewModel_PropertyChanged;
                    }
                    _leftAdjustment = value;
                    if (_leftAdjustment != null)
                    {
                        _leftAdjustment.PropertyChanged += BooleanAdjustmentViewModel_PropertyChanged;
                    }
                    // IsEnabled is computed from the ears, so replacing one must announce it by
                    // hand.
                    OnPropertyChanged("IsEnabled");
                    OnPropertyChanged("LeftAdjustment");
                }
            }
        }
        
        public virtual INullableBooleanAdjustmentViewModel RightAdjustment
        {
            get { return _rightAdjustment; }
            set
            {
                if (_rightAdjustment != value)
                {
                    if (_rightAdjustment != null)
                    {
                        _rightAdjustment.PropertyChanged -= BooleanAdjustmentViewModel_PropertyChanged;
                    }
                    _rightAdjustment = value;
                    if (_rightAdjustment != null)
                    {
                        _rightAdjustment.PropertyChanged += BooleanAdjustmentViewModel_PropertyChanged;
                    }
                    OnPropertyChanged("IsEnabled");
                    OnPropertyChanged("RightAdjustment");
                }
            }
        }

        public virtual INullableBooleanAdjustmentViewModel ActiveAdjustment
        {
            get { return _activeAdjustment; }
            set
            {
                // The active adjustment is not subscribed, so changes inside it are not relayed by
                // this composite.
                SetProperty(ref _activeAdjustment, value, "ActiveAdjustment");
            }
        }

        public INullableBooleanAdjustmentViewModel GetAdjustment(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    return RightAdjustment;
                default:
                    return LeftAdjustment;
            }
        }

        /// <summary>
        /// Only IsEnabled is relayed; other changes on either ear, including IsSelected, raise
        /// nothing here.
        /// </summary>
        private void BooleanAdjustmentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                OnPropertyChanged("IsEnabled");
            }
        }
        

        private bool? IsSelectedSide(Side side)
        {
            // Any side other than Right reads the left ear.
            INullableBooleanAdjustmentViewModel adjustment = (side == Side.Right) ? RightAdjustment : LeftAdjustment;
            // Returns null both when the ear has no adjustment and when its tri-state value is
            // null.
            return adjustment?.IsSelected;
        }

        public bool IsPreviewed
        {
            get { return _isPreviewed; }
            // Announces on every set, even when the value is unchanged.
            set { _isPreviewed = value; OnPropertyChanged("IsPreviewed"); }
        }

        #endregion
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The return value lets callers chain dependent notices, as CurrentSide does with
        /// IsEnabled.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, string propertyName)
        {
            bool changed = false;

            // Uses object.Equals, so for reference types an equal but different instance counts as
            // unchanged and raises nothing.
            if (!Equals(storage, value))
            {
                storage = value;
                changed = true;
                OnPropertyChanged(propertyName);
            }

            return changed;
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call reads the event once and does nothing when no one is
            // subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
