/*
 * Helpers for the display option check boxes. DisplayOptionToBrushConverter maps each of five
 * DisplayOption values to a fixed colour brush and throws for any other value. DisplayOptionInfo
 * wraps one option with a label and with delegates that read and write its enabled and selected
 * state elsewhere. It stores no state, so the owner calls the Fire methods to make bindings
 * re-read those delegates.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media;
using System.ComponentModel;

namespace Zenrovio.Inspire.FittingViews.WPF.RealTime
{
    [ValueConversion(typeof(DisplayOption), typeof(System.Windows.Media.Brush))]
    public class DisplayOptionToBrushConverter : IValueConverter
    {
        /// <summary>
        /// The colours are rebuilt on each call. The value must be a boxed DisplayOption, or the
        /// cast throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // #272727
            Color darkest = Color.FromRgb(0x27, 0x27, 0x27);

            // #575757
            Color dark = Color.FromRgb(0x57, 0x57, 0x57);

            // #84BF44
            Color average = Color.FromRgb(0x84, 0xbf, 0x44);

            // #376db5
            Color soft = Color.FromRgb(0x37, 0x6d, 0xb5);


            DisplayOption displayOption = (DisplayOption)value;
            switch (displayOption)
            {
                case DisplayOption.AudiometricThresholds: return new SolidColorBrush(Colors.Black);
                case DisplayOption.SoftTarget:            return new SolidColorBrush(soft);
                case DisplayOption.AverageTarget:         return new SolidColorBrush(average);
                case DisplayOption.LoudTarget:            return new SolidColorBrush(dark);
                case DisplayOption.MaxOutput:             return new SolidColorBrush(darkest);
                // An unmatched value throws instead of falling back, so every new DisplayOption
                // member needs its own case here.
                default: throw new InvalidOperationException("Invalid DisplayOption passed into Converter.");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }



    public class DisplayOptionInfo : INotifyPropertyChanged
    {
        private readonly Func<DisplayOption, bool> _getState;
        private readonly Action<DisplayOption, bool> _setState;
        private readonly Func<bool> _enabledFunc;


        /// <summary>
        /// getState and setState are checked after assignment and throw if null. enabled is not
        /// checked; Enabled invokes it on every read.
        /// </summary>
        public DisplayOptionInfo(DisplayOption displayOption, string label, Func<bool> enabled, Func<DisplayOption, bool> getState, Action<DisplayOption, bool> setState)
        {
            this.DisplayOption = displayOption;            
            this.Label = label;
            _enabledFunc = enabled;

            _getState = getState;
            _setState = setState;

            if (_getState == null || _setState == null)
            {
                throw new InvalidOperationException("DisplayOptionInfo getState and setState must be non-null.");
            }
        }
        
        public DisplayOption DisplayOption { get; private set; }
        public string Label { get; private set; }
          
        // Raised when User Prefs may have changed for this option
        public void FireUserPrefsChanged()
        {
            // User preferences can affect both availability and selection, so both properties are
            // re-raised.
            this.OnPropertyChanged("Enabled");
            this.OnPropertyChanged("Selected");
        }

        public bool Enabled
        {
            get {
                     return _enabledFunc.Invoke();
                }
        }

        // Raised when the selection state for this option has changed somewhere outside of this object.
        public void FireSelectedChanged()
        {
            this.OnPropertyChanged("Selected");
        }

        public void FireEnabledChanged()
        {
            this.OnPropertyChanged("Enabled");
        }

        public bool Selected
        {
            get { return _getState.Invoke(this.DisplayOption); }
            // Setting Selected forwards the value to setState for this option and raises nothing
            // here. The owner signals the change later through FireSelectedChanged, as
            // DisplayMenuViewModel does on the provider's change event.
            set { _setState.Invoke(this.DisplayOption, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Private, so outside code raises changes only through the Fire methods.
        /// </summary>
        private void OnPropertyChanged(string property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
