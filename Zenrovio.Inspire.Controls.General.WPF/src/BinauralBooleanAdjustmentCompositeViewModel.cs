/*
 * Merges a left and a right boolean adjustment view model into one binaural view model for
 * binding. Assigning either ear subscribes this composite to that adjustment's PropertyChanged. A
 * selection change then recomputes ShowImageSide, and an enable change re-announces the computed
 * IsEnabled. CurrentSide, ShowImageWhenSingleSide, NeverShowImage and both ear setters all call
 * RefreshShowImageSide before raising their own notice, so listeners see a settled image side.
 * ActiveAdjustment and IsPreviewed are stored and announced without touching any other state.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public class BinauralBooleanAdjustmentCompositeViewModel : INotifyPropertyChanged
    {
        #region Private Data Members

        /// <summary>
        /// Which ear or ears the composite covers; starts at the enum's default value until a
        /// caller sets it.
        /// </summary>
        private Side _currentSide;
        /// <summary>
        /// Both flags are read only by RefreshShowImageSide, so they change nothing until a refresh
        /// runs, which their setters trigger.
        /// </summary>
        private bool _showImageWhenSingleSide = false;
        private bool _neverShowImage = false;
        /// <summary>
        /// Whatever instance is stored in an ear field carries this composite's handler on its
        /// PropertyChanged; the setters keep that pairing.
        /// </summary>
        private IBooleanAdjustmentViewModel _leftAdjustment;
        private IBooleanAdjustmentViewModel _rightAdjustment;
        private IBooleanAdjustmentViewModel _activeAdjustment;
        /// <summary>
        /// Written only through the private ShowImageSide setter from RefreshShowImageSide, so it
        /// always reflects the last refresh.
        /// </summary>
        private Side _showImageSide = Side.None;
        private bool _isPreviewed;
        #endregion

        #region Public Properties

        public virtual Side CurrentSide
        {
            get { return _currentSide; }
            set
            {
                if (_currentSide != value)
                {
                    _currentSide = value;
                    // The image side depends on CurrentSide, so it is recomputed before listeners
                    // hear of the change.
                    RefreshShowImageSide();
                    OnPropertyChanged("IsEnabled");
                    OnPropertyChanged("CurrentSide");
                }
            }
        }
        
        public virtual Side ShowImageSide
        {
            get { return _showImageSide; }
            // Announces only a real change, so repeated refreshes that reach the same side stay
            // silent.
            private set
            {
                if (_showImageSide != value)
                {
                    _showImageSide = value;
                    OnPropertyChanged("ShowImageSide");
                }
            }
        }

        public virtual bool ShowImageWhenSingleSide
        {
            get { return _showImageWhenSingleSide; }
            set
            {
                if (_showImageWhenSingleSide != value)
                {
                    _showImageWhenSingleSide = value;
                    RefreshShowImageSide();
                    OnPropertyChanged("ShowImageWhenSingleSide");
                }
            }
        }

        public virtual bool NeverShowImage
        {
            get { return _neverShowImage; }
            set
            {
                if (_neverShowImage != value)
                {
                    _neverShowImage = value;
                    RefreshShowImageSide();
                    OnPropertyChanged("NeverShowImage");
                }
            }
        }

        public virtual bool IsEnabled
        {
            get
            {
                // True if any ear covered by CurrentSide has an enabled adjustment; a missing
                // adjustment counts as disabled.
                foreach (Side side in new SideHelper(CurrentSide).SingleSideIterator)
                {
                    // GetAdjustment returns the left adjustment for any side but Right, and may
                    // return null.
                    IBooleanAdjustmentViewModel adjustment = GetAdjustment(side);
                    if (adjustment != null && adjustment.IsEnabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        
        public virtual IBooleanAdjustmentViewModel LeftAdjustment
        {
            get { return _leftAdjustment; }
            set
            {
                if (_leftAdjustment != value)
                {
                    // The old adjustment is unsubscribed before replacement so its later changes
                    // no longer reach this composite.
                    if (_leftAdjustment != null)
                    {
                        _leftAdjustment.PropertyChanged -= BooleanAdjustmentViewModel_PropertyChanged;
                    }
                    _leftAdjustment = value;
                    if (_leftAdjustment != null)
                    {
                        _leftAdjustment.PropertyChanged += BooleanAdjustmentViewModel_PropertyChanged;
                    }
                    // The new ear changes what IsSelectedSide reads, so the image side may now
                    // differ.
                    RefreshShowImageSide();
                    // IsEnabled is computed, so it is announced by hand whenever an adjustment it
                    // reads is replaced.
                    OnPropertyChanged("IsEnabled");
                    OnPropertyChanged("LeftAdjustment");
                }
            }
        }
        
        public virtual IBooleanAdjustmentViewModel RightAdjustment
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
                    // Same order as the left setter: image side first, then IsEnabled, then the
                    // property itself.
                    RefreshShowImageSide();
                    OnPropertyChanged("IsEnabled");
                    OnPropertyChanged("RightAdjustment");
                }
            }
        }

        /// <summary>
        /// Not linked to either ear: it is not subscribed, and no other member here reads it.
        /// </summary>
        public virtual IBooleanAdjustmentViewModel ActiveAdjustment
        {
            get { return _activeAdjustment; }
            set
            {
                if (_activeAdjustment != value)
                {
                    _activeAdjustment = value;                   
                    OnPropertyChanged("ActiveAdjustment");
                }
            }
        }

        /// <summary>
        /// Serves IsEnabled and outside callers; it returns null when the mapped ear has no
        /// adjustment.
        /// </summary>
        public IBooleanAdjustmentViewModel GetAdjustment(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    return RightAdjustment;
                // Every side other than Right, including Binaural and None, maps to the left
                // adjustment.
                default:
                    return LeftAdjustment;
            }
        }

        /// <summary>
        /// Shared by both ears and ignores sender, so a change in either ear triggers the same full
        /// recompute.
        /// </summary>
        private void BooleanAdjustmentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Selection changes in either ear can change the shown image; enable changes only
            // affect the computed IsEnabled.
            if (e.PropertyName == "IsSelected")
            {
                RefreshShowImageSide();
            }
            if (e.PropertyName == "IsEnabled")
            {
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Picks the ear whose image is shown. Binaural: both selected gives Binaural, one gives
        /// that ear, none gives None. Single side: only if ShowImageWhenSingleSide is set and that
        /// ear is selected. NeverShowImage forces None.
        /// </summary>
        private void RefreshShowImageSide()
        {
            // Starts at None, so any path that matches no branch, for example a binaural view with
            // neither ear selected, ends as None.
            Side side = Side.None;
            if (!NeverShowImage)
            {
                // Example: CurrentSide Binaural with only the right ear selected skips the left
                // test and lands on Right.
                if (CurrentSide == Side.Binaural)
                {
                    if (IsSelectedSide(Side.Left))
                    {
                        if (IsSelectedSide(Side.Right))
                        {
                            side = Side.Binaural;
                        }
                        else
                        {
                            side = Side.Left;
                        }
                    }
                    else if (IsSelectedSide(Side.Right))
                    {
                        side = Side.Right;
                    }
                }
                else if (ShowImageWhenSingleSide)
                {
                    // Both the SideHelper check and the selection must hold; failing either leaves
                    // None.
                    if (new SideHelper(CurrentSide).IsSingleSide && IsSelectedSide(CurrentSide))
                    {
                        side = CurrentSide;
                    }
                }

            }
            // Going through the setter means the notice fires only when the computed side differs
            // from the stored one.
            ShowImageSide = side;
        }

        private bool IsSelectedSide(Side side)
        {
            // Same mapping as GetAdjustment: any side other than Right reads the left ear, and a
            // missing ear counts as not selected.
            IBooleanAdjustmentViewModel adjustment = (side == Side.Right) ? RightAdjustment : LeftAdjustment;
            return (adjustment != null && adjustment.IsSelected);
        }

        public bool IsPreviewed
        {
            get { return _isPreviewed; }
            // Raises a notice on every set, even when the value is unchanged.
            set { _isPreviewed = value; OnPropertyChanged("IsPreviewed"); }
        }

        #endregion
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual so subclasses can intercept or add notices; with no subscribers it does nothing.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Yields left then right, skipping null ones; empty when neither is set.
        /// </summary>
        public IEnumerable<IBooleanAdjustmentViewModel> Adjustments
        {
            get
            {
                // The iterator runs lazily, so the ears are read when enumeration happens, not
                // when the property is fetched.
                if (LeftAdjustment != null)
                {
                    yield return LeftAdjustment;
                }
                if (RightAdjustment != null)
                {
                    yield return RightAdjustment;
                }
            }
        }
    }

}
