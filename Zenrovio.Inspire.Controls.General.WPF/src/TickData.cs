using System;
using System.ComponentModel;
using System.Windows;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// This class is meant to hold the information that is used for each TickBar on the tickbar.
    /// </summary>
    public class TickData : INotifyPropertyChanged
    {
        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied nowhere before the call, so a subscriber removed between the check
        /// and the call is not guarded against.
        /// </summary>
        public void OnPropertyChanged(string property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #endregion

        #region Members

        // The parentControl needed for drawing the ticks and retrieving information.
        public BinauralPositionControl ParentControl { get; set; }

        // The hearing level or tick value that this TickData object is to represent.
        private double _tickValue;
        public double TickValue
        {
            get
            {
                return _tickValue;
            }
            set
            {
                _tickValue = value;
                this.OnPropertyChanged("TickValue");
            }
        }

        /// <summary>
        /// This shows the custom label when a label func is set, and otherwise the tick value in
        /// the current culture. ParentControl must be set before this is read.
        /// </summary>
        public string TickBarLabel
        {
            get
            {
                if (ParentControl.PositionToLabelConverterFunc != null)
                {
                    return this.PositionLabel;
                }
                else
                {
                    return this.TickValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
            }
        }

        // This is where this tick is along the line, in terms of pixels (as opposed to scaled unit format).
        private double _tickPositionPix;
        public double TickPositionPix
        {
            get
            {
                return _tickPositionPix;
            }
            set
            {
                _tickPositionPix = value;
                this.OnPropertyChanged("TickPositionPix");
            }
        }

        // human readable information.
        public string ToolTipBase
        {
            get
            {
                return this.ParentControl.ToolTipBase;
            }
        }


        public string ToolTipPositionPrefix
        {
            get
            {
                return this.ParentControl.ToolTipPositionPrefix;
            }
        }

        // The position in string form with each leading value starting at zero (not one).
        private string _zeroBasedPositionString;
        public string ZeroBasedPositionString
        {
            get
            {
                return _zeroBasedPositionString;
            }
            set
            {
                _zeroBasedPositionString = value;
                this.OnPropertyChanged("ZeroBasedPositionString");
            }
        }

        // The position in string form with leading values starting at one.
        private string _oneBasedPositionString;
        public string OneBasedPositionString
        {
            get
            {
                return _oneBasedPositionString;
            }
            set
            {
                _oneBasedPositionString = value;
                this.OnPropertyChanged("OneBasedPositionString");
            }
        }

        /// <summary>
        /// Gets the position label.
        /// </summary>
        /// <value>The position label.</value>
        public string PositionLabel
        {
            get
            {
                if (ParentControl.PositionToLabelConverterFunc != null)
                {
                    // The label depends on the supported side as well as the tick value.
                    return ParentControl.PositionToLabelConverterFunc(this.ParentControl.SideSupported, this.TickValue);
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// A template for the tooltip to be passed down from the position control to the tickbar.
        /// </summary>
        public DataTemplate TooltipTemplate
        {
            get
            {
                return this.ParentControl.TooltipTemplate;
            }
        }

        /// <summary>
        /// Gets the position toolTip text.  Has to take this in the form of a string, because you can't
        /// pass an event to a DataTemplate from within the WPF Framework.
        /// </summary>
        /// <value>The position toolTip.</value>
        public string PositionToolTip
        {
            get
            {
                if (ParentControl.PositionToTooltipTextConverterFunc != null)
                {
                    return ParentControl.PositionToTooltipTextConverterFunc(this.TickValue);
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Gets the position tooltip text built from the one-based position string.
        /// </summary>
        /// <value>The position tooltip text.</value>
        public string PositionTooltipTextOneBased
        {
            get
            {
                return this.ConstructPositionTooltipText(true);
            }
        }

        /// <summary>
        /// Gets the position tooltip text built from the zero-based position string.
        /// </summary>
        /// <value>The position tooltip text.</value>
        public string PositionTooltipTextZeroBased
        {
            get
            {
                return this.ConstructPositionTooltipText(false);
            }
        }

        /// <summary>
        /// Gets the custom position tooltip.
        /// </summary>
        /// <value>The position tooltip text from converter func.</value>
        public string PositionTooltipTextUsingLabels
        {
            get
            {
                return this.ConstructPositionTooltipTextWithLabels();
            }
        }

        /// <summary>
        /// There is no shared binaural marker while a transmitter side is set. Otherwise it needs
        /// both values exactly equal to this tick.
        /// </summary>
        public bool ShowBinaural
        {
            get
            {
                if (ParentControl.CrosTransmitterSide != Side.None)
                {
                    return false;
                }
                else
                {
                    return ((this.ParentControl.RightValue == this.TickValue) && (this.ParentControl.LeftValue == this.TickValue));
                }
            }
        }

        /// <summary>
        /// Right is suppressed when the transmitter is on the left, and it is also hidden whenever
        /// the binaural marker already covers this tick.
        /// </summary>
        public bool ShowRight
        {
            get
            {
                if (ParentControl.CrosTransmitterSide == Side.Left)
                {
                    return false;
                }
                else
                {
                    return !this.ShowBinaural && (this.ParentControl.RightValue == this.TickValue);
                }
            }
        }

        /// <summary>
        /// This mirrors ShowRight, suppressed when the transmitter is on the right.
        /// </summary>
        public bool ShowLeft
        {
            get
            {
                if (ParentControl.CrosTransmitterSide == Side.Right)
                {
                    return false;
                }
                else
                {
                    return !this.ShowBinaural && (this.ParentControl.LeftValue == this.TickValue);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// A prefix containing "{0}" is used as a format string. Otherwise the position is appended
        /// after a space, so "Pos" with "3" gives "Pos 3". A null prefix throws.
        /// </summary>
        private string ConstructPositionTooltipText(bool OneBased)
        {
            string positionString = OneBased ? this.OneBasedPositionString : this.ZeroBasedPositionString;

            string test = this.ToolTipPositionPrefix;

            // If the prefix holds a placeholder for the position.
            if (test.IndexOf("{0}") != -1)
            {

                return string.Format(System.Globalization.CultureInfo.CurrentCulture, test, positionString);
            }

            return test + " " + positionString;
        }

        /// <summary>
        /// This follows the same prefix rule, using the custom label in place of the position
        /// string.
        /// </summary>
        private string ConstructPositionTooltipTextWithLabels()
        {
            string test = this.ToolTipPositionPrefix;

            // If the prefix holds a placeholder for the label.
            if (test.IndexOf("{0}") != -1)
            {

                return string.Format(System.Globalization.CultureInfo.CurrentCulture, test, this.PositionLabel);
            }

            return test + " " + this.PositionLabel;
        }


        #endregion
    }
}
