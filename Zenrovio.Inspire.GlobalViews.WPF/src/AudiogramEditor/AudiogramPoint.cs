/*
 * Wraps one audiogram tone point as a mutable, change-notifying object for data binding. The
 * constructor reads frequency and first intensity from a TonePoint and derives the masked and
 * no-response flags from it. GetTonePoint rebuilds a TonePoint from the current values, and Clone
 * relies on that round trip. Equality and hashing both use the same four properties.
 */
using Zenrovio.AudiogramModule.Data;
using System.Collections.Generic;
using System.ComponentModel;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    public class AudiogramPoint : INotifyPropertyChanged
    {
        #region member variables
        private bool _isMasked;
        private bool _isNoResponse;
        private int _frequency;
        private double _level;
        #endregion

        public AudiogramPoint()
        {
        }

        public AudiogramPoint(TonePoint point)
        {
            _frequency = point.Freq1;
            Level = point.Intensity1;
            _isMasked = IsMaskedPoint(point);
            _isNoResponse = IsNoResponsePoint(point);
        }
        
        public bool IsMasked
        {
            get => _isMasked;
            set
            {
                _isMasked = value;
                OnPropertyChanged("IsMasked");
            }
        }

        public bool IsNoResponse
        {
            get => _isNoResponse;
            set
            {
                _isNoResponse = value;
                OnPropertyChanged("IsNoResponse");
            }
        }

        public int Frequency
        {
            get => _frequency;
            set
            {
                _frequency = value;
                OnPropertyChanged("Frequency");
            }
        }
        public double Level
        {
            get => _level; 
            set
            {
                _level = value;
                OnPropertyChanged("Level");
            }
        }

        /// <summary>
        /// Frequency and Level are cast to short, so a fractional Level is truncated toward zero:
        /// 12.7 becomes 12. Intensity2 is written only for masked points and Status only for
        /// no-response points; otherwise they keep whatever the TonePoint constructor gives them.
        /// </summary>
        public TonePoint GetTonePoint()
        {
            var point = new TonePoint((short)Frequency, (short)Level);
            
            if (IsMasked)
                point.Intensity2 = 0;

            if (IsNoResponse)
                point.Status = PointStatus.NoResponse;

            return point;
        }

        public AudiogramPoint Clone()
        {
            // The copy goes through a TonePoint and back, so it carries the truncated short Level
            // rather than any fraction the original had.
            return new AudiogramPoint(GetTonePoint());
        }

        /// <summary>
        /// Calculates a safe hashcode based on the iteme properties.  This implements the recommended
        /// C# hashcode calculation.
        /// </summary>
        public override int GetHashCode()
        {
            // Starts at 17 and folds in each value as hash * 31 + value hash, wrapping silently on
            // overflow. All four values are settable, so the hash changes when the point is
            // edited. A point should therefore not be changed while it sits in a hash-based
            // collection.
            int hashCode = 17;

            List<object> hashValues = new List<object>()
            {
                Frequency,
                IsMasked,
                IsNoResponse,
                Level
            };
            
            foreach (var value in hashValues)
            {
                hashCode = (hashCode * 31) + value.GetHashCode();
            }

            return hashCode;
        }

        /// <summary>
        /// Compares one AudiogramPoint object against another.  Returns true if all the public properties of the objects are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            AudiogramPoint item = obj as AudiogramPoint;
            if (item == null)
                return false;

            // Compares the same four properties that GetHashCode uses, so equal points get equal
            // hashes. Level is compared with exact double equality.
            return item.Frequency == Frequency
                && item.IsMasked == IsMasked
                && item.IsNoResponse == IsNoResponse
                && item.Level == Level;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Raises the Level notification without changing the value, so bindings re-read Level.
        /// </summary>
        public void RaiseLevelChanged()
        {
            OnPropertyChanged("Level");
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        private static bool IsMaskedPoint(TonePoint point)
        {
            // A point counts as masked exactly when its second intensity is zero. GetTonePoint
            // writes zero there to keep the flag through a round trip.
            return point.Intensity2 == 0;
        }

        private static bool IsNoResponsePoint(TonePoint point)
        {
            return point.Status == PointStatus.NoResponse;
        }
    }
       
}
