using System;
using System.ComponentModel;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    /// <summary>
    /// Presents an <see cref="IBooleanAdjustmentViewModel"/> for the <see cref="Side.Binaural"/> by encapsulating context specific <see cref="IBooleanAdjustmentViewModel"/>
    /// to align their behavior for the <see cref="Side.Binaural"/> mode.
    /// </summary>
    public class BinauralBooleanAdjustmentViewModel : IBooleanAdjustmentViewModel, INotifyPropertyChanged, IDisposable
    {
        private readonly IBooleanAdjustmentViewModel _rightAdjustmentVM;
        private readonly IBooleanAdjustmentViewModel _leftAdjustmentVM;
        private readonly IAdjustmentMediator<bool> _mediator;

        private ICommand _setIsSelectedCommand;
        private string _binauralToolTip;

        public BinauralIsSelectedMode BinauralSelectionMode { get; set; }

        #region Constructor

        /// <summary>
        /// Both contexts must be non-null, since their events are subscribed here. Dispose removes
        /// the subscriptions.
        /// </summary>
        public BinauralBooleanAdjustmentViewModel(IAdjustmentMediator<bool> mediator, IBooleanAdjustmentViewModel rightContext, IBooleanAdjustmentViewModel leftContext)
        {
            _mediator = mediator;
            _rightAdjustmentVM = rightContext;
            _leftAdjustmentVM = leftContext;
            _rightAdjustmentVM.PropertyChanged += AdjustmentViewModel_PropertyChanged;
            _leftAdjustmentVM.PropertyChanged += AdjustmentViewModel_PropertyChanged;

            // Default value is AND
            BinauralSelectionMode = BinauralIsSelectedMode.AND;
        }



        /// <summary>
        /// Creates a new <see cref="BinauralBooleanAdjustmentViewModel"/>
        /// </summary>
        /// <param name="mediator"></param>
        /// <param name="rightContext"></param>
        /// <param name="leftContext"></param>
        /// <param name="selectionMode">Determines what mode should be used when returning the <see cref="IBooleanAdjustmentViewModel.IsSelected"/> value.</param>
        public BinauralBooleanAdjustmentViewModel(IAdjustmentMediator<bool> mediator, IBooleanAdjustmentViewModel rightContext, IBooleanAdjustmentViewModel leftContext, BinauralIsSelectedMode selectionMode)
            : this(mediator, rightContext, leftContext)
        {
            BinauralSelectionMode = selectionMode;
        }

        /// <summary>
        /// Handles the property changes for the context specific adjustment view models
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AdjustmentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these three names are forwarded, as they are the properties this view model
            // derives from both sides.
            switch (e.PropertyName)
            {
                case "IsEnabled":
                case "IsSelected":
                case "IsPreviewed":
                    OnPropertyChanged(e.PropertyName);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region IBooleanAdjustmentViewModel
        /// <summary>
        /// Indicates if either adjustment is active
        /// </summary>
        public bool IsAdjustmentActive
        {
            get { return _rightAdjustmentVM.IsAdjustmentActive || _leftAdjustmentVM.IsAdjustmentActive; }
        }

        /// <summary>
        /// Indicates the adjustment is enabled if either adjustment is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get { return _rightAdjustmentVM.IsEnabled || _leftAdjustmentVM.IsEnabled; }
        }

        /// <summary>
        /// Indicates if the adjustment is selected
        /// </summary>
        public bool IsSelected
        {
            get
            {
                // AND needs both sides selected; any other mode reports selected when either side
                // is.
                switch (BinauralSelectionMode)
                {
                    case BinauralIsSelectedMode.AND:
                        return _rightAdjustmentVM.IsSelected && _leftAdjustmentVM.IsSelected;
                    default:
                        return _rightAdjustmentVM.IsSelected || _leftAdjustmentVM.IsSelected;
                }
            }

            set
            {
                // Setting goes through the mediator with Side.Binaural rather than writing to each
                // side directly.
                _mediator.SetIsSelected(Side.Binaural, value);
            }
        }

        /// <summary>
        /// Gets an <see cref="DelegateCommand"/> for selecting a value
        /// </summary>
        public ICommand SetIsSelectedCommand
        {
            get
            {
                if (_setIsSelectedCommand == null)
                {
                    // Created once on first read and cached, so bindings always get the same
                    // command instance.
                    _setIsSelectedCommand = new DelegateCommand<bool>(parameter => { IsSelected = parameter; });
                }

                return _setIsSelectedCommand;
            }
        }

        /// <summary>
        /// Gets or sets whether the adjustment is being previewed
        /// </summary>
        public bool IsPreviewed
        {
            get { return _mediator.IsPreviewed(Side.Binaural); }
            set { _mediator.SetIsPreviewed(Side.Binaural, value); }
        }

        /// <summary>
        /// Gets the name of the right ear adjustment
        /// </summary>
        public string Name { get { return _rightAdjustmentVM.Name; } }

        public string ToolTip
        {
            get
            {
                // A null or empty binaural tooltip falls back to the right side's tooltip. Setting
                // BinauralToolTip raises no notification, so bound views only see it on their next
                // read.
                if (string.IsNullOrEmpty(BinauralToolTip))
                {
                    return (_rightAdjustmentVM ?? _leftAdjustmentVM).ToolTip;
                }
                else
                {
                    return BinauralToolTip;
                }
            }
        }

        public string BinauralToolTip
        {
            get
            {
                return _binauralToolTip;
            }
            set
            {
                _binauralToolTip = value;
            }
        }

        #endregion


        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Removes any event listeners added during the constructor
        /// of this View Model.
        /// </summary>
        public void Dispose()
        {
            _rightAdjustmentVM.PropertyChanged -= AdjustmentViewModel_PropertyChanged;
            _leftAdjustmentVM.PropertyChanged -= AdjustmentViewModel_PropertyChanged;
        }
    }
}
