/*
 * Holds the current side, the supported side and a sequence of binaural boolean adjustment
 * composites for binding. Each setter raises PropertyChanged with the property's name, but only
 * when the new value differs from the stored one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public class BinauralBooleanAdjustmentContainerViewModel : INotifyPropertyChanged
    {
        #region Private Data Members

        /// <summary>
        /// Side is an enum from the audiology library, so both fields start at its default value.
        /// </summary>
        private Side _CurrentSide, _SupportedSide;
        private IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> _BooleanAdjustments;
        #endregion

        #region Public Properties

        /// <summary>
        /// The setter compares the new value with the stored one first, so assigning the same side
        /// again raises no notification.
        /// </summary>
        public Side CurrentSide
        {
            get { return _CurrentSide; }
            set
            {
                if (_CurrentSide != value)
                {
                    _CurrentSide = value;
                    OnPropertyChanged("CurrentSide");
                }
            }
        }

        public Side SupportedSide
        {
            get { return _SupportedSide; }
            set
            {
                if (_SupportedSide != value)
                {
                    _SupportedSide = value;
                    OnPropertyChanged("SupportedSide");
                }
            }
        }

        /// <summary>
        /// The comparison is by reference. Assigning a new sequence notifies, but adding to or
        /// changing the existing sequence does not.
        /// </summary>
        public IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> BooleanAdjustments
        {
            get { return _BooleanAdjustments; }
            set
            {
                if (_BooleanAdjustments != value)
                {
                    _BooleanAdjustments = value;
                    OnPropertyChanged("BooleanAdjustments");
                }
            }
        }
        #endregion
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is raised only when at least one handler is subscribed. The name string must
        /// match the property name exactly, or bound views will not refresh.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

    }
}
