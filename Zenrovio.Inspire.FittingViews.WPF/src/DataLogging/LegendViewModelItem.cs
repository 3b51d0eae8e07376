using System.Windows.Media;
using Zenrovio.Hia.Audiology;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// Handles a legend view model heading.
    /// </summary>
    public class LegendViewModelItem : PropertyChangedViewModel
    {
        private string _leftName;
        /// <summary>
        /// Gets or sets the left name.
        /// </summary>
        public string LeftName
        {
            get
            {
                return _leftName;
            }
            set
            {
                // NamesAreEqual and ShowLeftName depend on both names, so each name setter raises
                // both.
                if (_leftName != value)
                {
                    SetProperty(ref _leftName, value, () => LeftName);
                    RaisePropertyChanged(() => NamesAreEqual);
                    RaisePropertyChanged(() => ShowLeftName);
                }
            }
        }

        private string _rightName;
        /// <summary>
        /// Gets or sets the right name.
        /// </summary>
        public string RightName
        {
            get
            {
                return _rightName;
            }
            set
            {
                if (_rightName != value)
                {
                    SetProperty(ref _rightName, value, () => RightName);
                    RaisePropertyChanged(() => NamesAreEqual);
                    RaisePropertyChanged(() => ShowLeftName);
                }
            }
        }

        private string _leftValue;
        /// <summary>
        /// Gets or sets the left value.
        /// </summary>
        public string LeftValue
        {
            get
            {
                return _leftValue;
            }
            set
            {
                // The derived value flags are raised together with the value, because
                // ValuesAreEqual and ShowLeftValue have no storage of their own.
                if (_leftValue != value)
                {
                    SetProperty(ref _leftValue, value, () => LeftValue);
                    RaisePropertyChanged(() => ValuesAreEqual);
                    RaisePropertyChanged(() => ShowLeftValue);
                }
            }
        }

        private string _rightValue;
        /// <summary>
        /// Gets or sets the right value.
        /// </summary>
        public string RightValue
        {
            get
            {
                return _rightValue;
            }
            set
            {
                if (_rightValue != value)
                {
                    SetProperty(ref _rightValue, value, () => RightValue);
                    RaisePropertyChanged(() => ValuesAreEqual);
                    RaisePropertyChanged(() => ShowLeftValue);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [names are equal].
        /// </summary>
        public bool NamesAreEqual
        {
            // Uses ordinal string equality, and two nulls count as equal.
            get { return LeftName == RightName; }
        }

        /// <summary>
        /// Gets a value indicating whether [values are equal].
        /// </summary>
        /// <value><c>true</c> if [values are equal]; otherwise, <c>false</c>.</value>
        public bool ValuesAreEqual
        {
            get { return LeftValue == RightValue; }
        }

        private Brush _brushToUse;

        /// <summary>
        /// Gets or sets the brush to use.
        /// </summary>
        /// <value>The brush to use.</value>
        public Brush BrushToUse
        {
            get { return _brushToUse; }
            set
            {
                SetProperty(ref _brushToUse, value, () => BrushToUse);
            }
        }

        private Side _side;

        /// <summary>
        /// Gets or sets the side.
        /// </summary>
        /// <value>The side.</value>
        public Side Side
        {
            get { return _side; }
            set
            {
                // Changing Side does not raise ShowLeftValue or ShowLeftName, so views bound to
                // those are not told when only the side changes.
                SetProperty(ref _side, value, () => Side);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [show left value].
        /// </summary>
        /// <value><c>true</c> if [show left value]; otherwise, <c>false</c>.</value>
        public bool ShowLeftValue
        {
            get
            {
                // The left value is shown alone for a left-only item, and shown for a both-sides
                // item only when it differs from the right value; equal values are shown once.
                return (Side == Side.Left || (Side == Side.Both && !ValuesAreEqual));
            }
        }

        /// <summary>
        /// Gets a value indicating whether [show left name].
        /// </summary>
        /// <value><c>true</c> if [show left name]; otherwise, <c>false</c>.</value>
        public bool ShowLeftName
        {
            get
            {
                // Follows the same rule as ShowLeftValue, but compares the names.
                return (Side == Side.Left || (Side == Side.Both && !NamesAreEqual));
            }
        }
    }
}
