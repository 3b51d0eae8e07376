/*
 * Models a two-sided (right/left) checkbox for binding. Derived classes supply the real state
 * through the LeftState and RightState overrides. The nullable Is*Visible properties report null
 * for an unsupported side, and the binaural value combines both sides into a tri-state result.
 * Writes to unsupported sides, and null writes, are ignored.
 */
using System.ComponentModel;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public class BinauralCheckBoxViewModel : INotifyPropertyChanged
    {
        public string Identifier { get; set; }
        public string Name { get; set; }
        public bool IsRightSupported { get; set; }
        public bool IsLeftSupported { get; set; }

        public bool IsBinauralSupported
        {
            get { return IsRightSupported && IsLeftSupported; }
        }

        public bool IsEitherSideSupported
        {
            get { return IsRightSupported || IsLeftSupported; }
        }

        /// <summary>
        /// Null means the right side has no state to show; the setter only forwards non-null values
        /// to a supported side.
        /// </summary>
        public bool? IsRightVisible
        {
            get { return IsRightSupported ? (bool?)RightState : null; }
            set
            {
                if (IsRightSupported && value.HasValue)
                    RightState = value.Value;
            }
        }

        public bool? IsLeftVisible
        {
            get { return IsLeftSupported ? (bool?)LeftState : null; }
            set
            {
                if (IsLeftSupported && value.HasValue)
                    LeftState = value.Value;
            }
        }

        public bool? IsBinauralVisible
        {
            get
            {
                // With both sides supported, matching sides give their shared value, e.g. true and
                // true gives true, while true and false gives null for an indeterminate checkbox.
                // With neither side supported the result is false, not null.
                if (IsBinauralSupported)
                    return (IsRightVisible == IsLeftVisible) ? (IsRightVisible) : (null);
                else if (IsRightSupported)
                    return IsRightVisible;
                else if (IsLeftSupported)
                    return IsLeftVisible;
                else
                    return false;
            }
            set
            {
                // A null from a tri-state checkbox is ignored, so clicking into the indeterminate
                // state changes nothing.
                if (value.HasValue)
                    SetBinauralState(value.Value);
            }
        }

        /// <summary>
        /// The base keeps plain auto-properties; derived classes override these to read and write
        /// their own model.
        /// </summary>
        protected virtual bool LeftState { get; set; }
        protected virtual bool RightState { get; set; }

        /// <summary>
        /// Right is set before left, and each setter skips an unsupported side, so on a one-sided
        /// view only that side changes.
        /// </summary>
        protected virtual void SetBinauralState(bool value)
        {
            IsRightVisible = value;
            IsLeftVisible = value;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
