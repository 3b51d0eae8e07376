/*
 * Pairs a left and a right option adjustment view model and returns either one by Side. Only
 * CurrentSide raises change notifications. The three adjustment properties are plain
 * auto-properties, so bindings only see the values present when they read them.
 */
using System.ComponentModel;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public class BinauralOptionAdjustmentCompositeViewModel : INotifyPropertyChanged
    {
        #region Private Data Members

        private Side _currentSide;
        #endregion

        #region Public Properties

        /// <summary>
        /// The setter raises "CurrentSide" only when the value actually changes.
        /// </summary>
        public Side CurrentSide
        {
            get { return _currentSide; }
            set
            {
                if (_currentSide != value)
                {
                    _currentSide = value;
                    OnPropertyChanged("CurrentSide");
                }
            }
        }

        public IOptionAdjustmentViewModel LeftAdjustment { get; set; }

        public IOptionAdjustmentViewModel RightAdjustment { get; set; }

        /// <summary>
        /// ActiveAdjustment is set separately; nothing in this class derives it from CurrentSide or
        /// from the other two properties.
        /// </summary>
        public IOptionAdjustmentViewModel ActiveAdjustment { get; set; }

        /// <summary>
        /// Side.Left returns LeftAdjustment and Side.Right returns RightAdjustment. Any other Side
        /// value falls through the switch and returns null.
        /// </summary>
        public IOptionAdjustmentViewModel AdjustmentForSide(Side side)
        {
            switch (side)
            {
                case Side.Left:
                    return LeftAdjustment;
                case Side.Right:
                    return RightAdjustment;
            }
            return null;
        }
        #endregion


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The method is protected so that subclasses can raise notifications for properties they
        /// add.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

    }
}
