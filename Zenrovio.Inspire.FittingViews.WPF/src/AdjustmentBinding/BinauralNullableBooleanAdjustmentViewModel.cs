/*
 * Presents a right and a left three-state boolean view model as one binaural view model. Reads are
 * derived from both sides: enabled or active if either side is, and selected only when both agree.
 * Writes go to the mediator with Side.Binaural so it can apply them to both sides. IsEnabled,
 * IsSelected and IsPreviewed notifications from either side are re-raised here, and Dispose
 * unsubscribes from both.
 */
using System;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    public class BinauralNullableBooleanAdjustmentViewModel : INullableBooleanAdjustmentViewModel
    {
        private readonly INullableBooleanAdjustmentViewModel _rightAdjustmentVM;
        private readonly INullableBooleanAdjustmentViewModel _leftAdjustmentVM;
        private readonly IAdjustmentMediator<bool?> _mediator;

        /// <summary>
        /// Both contexts must be non-null, since they are subscribed to immediately.
        /// </summary>
        public BinauralNullableBooleanAdjustmentViewModel(IAdjustmentMediator<bool?> mediator, INullableBooleanAdjustmentViewModel rightContext, INullableBooleanAdjustmentViewModel leftContext)
        {
            _mediator = mediator;
            _rightAdjustmentVM = rightContext;
            _leftAdjustmentVM = leftContext;
            _rightAdjustmentVM.PropertyChanged += AdjustmentViewModel_PropertyChanged;
            _leftAdjustmentVM.PropertyChanged += AdjustmentViewModel_PropertyChanged;
        }

        void AdjustmentViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Other property names, such as ToolTip, are not relayed.
                case "IsEnabled":
                case "IsSelected":
                case "IsPreviewed":
                    OnPropertyChanged(e.PropertyName);
                    break;
            }
        }

        #region INullableBooleanAdjustmentViewModel Members

        public bool IsAdjustmentActive
        {
            get { return _rightAdjustmentVM.IsAdjustmentActive || _leftAdjustmentVM.IsAdjustmentActive; }
        }

        public bool IsEnabled
        {
            get { return _rightAdjustmentVM.IsEnabled || _leftAdjustmentVM.IsEnabled; }
        }

        public bool? IsSelected
        {
            get
            {
                bool? right = _rightAdjustmentVM.IsSelected;
                bool? left = _leftAdjustmentVM.IsSelected;
                // E.g. true and true gives true; true and false gives null, the indeterminate
                // state; null and null gives null.
                return right == left
                    ? _rightAdjustmentVM.IsSelected
                    : new Nullable<bool>();
            }
            set
            {
                // Nothing is stored here; the new value appears once the side view models report
                // their own IsSelected changes.
                _mediator.SetIsSelected(Side.Binaural, value);
            }
        }

        private ICommand _setIsSelectedCommand;
        public ICommand SetIsSelectedCommand
        {
            get
            {
                if (_setIsSelectedCommand == null)
                {
                    // Created once on first use; the command parameter becomes the new IsSelected,
                    // so a null parameter requests the indeterminate state.
                    _setIsSelectedCommand = new DelegateCommand<bool?>(parameter => IsSelected = parameter);
                }

                return _setIsSelectedCommand;
            }
        }

        public bool IsPreviewed
        {
            get
            {
                // Preview state comes from the mediator's binaural query, not from the two sides.
                return _mediator.IsPreviewed(Side.Binaural);
            }
            set
            {
                _mediator.SetIsPreviewed(Side.Binaural, value);
            }
        }

        public string Name
        {
            // The name is always taken from the right side.
            get { return _rightAdjustmentVM.Name; }
        }

        public string ToolTip
        {
            // A non-empty BinauralToolTip wins; otherwise the side view model's tooltip is used.
            get { return string.IsNullOrEmpty(BinauralToolTip) ? (_rightAdjustmentVM ?? _leftAdjustmentVM).ToolTip : BinauralToolTip; }
        }

        private string _binauralToolTip;
        /// <summary>
        /// Setting this raises no PropertyChanged, so a bound ToolTip is not refreshed by the
        /// change.
        /// </summary>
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

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #region IDisposable Members

        public void Dispose()
        {
            _rightAdjustmentVM.PropertyChanged -= AdjustmentViewModel_PropertyChanged;
            _leftAdjustmentVM.PropertyChanged -= AdjustmentViewModel_PropertyChanged;
        }

        #endregion
    }
}
