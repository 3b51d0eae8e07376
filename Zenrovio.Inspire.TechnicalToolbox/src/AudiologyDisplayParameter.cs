/*
 * Holds one displayed parameter's name, performance text, position, taper count, enabled flag,
 * taper values and per-entry enabled states for data binding. Every setter that stores a value
 * goes through ParameterValueChanged, which sets the Changed flag and then raises PropertyChanged.
 * The flag stays set until ResetChangeFlag is called. CompareTo orders parameters by how many
 * bracketed segments the name has, and only then by the name text.
 */
using System;
using System.ComponentModel;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public class AudiologyDisplayParameter : INotifyPropertyChanged, IComparable
    {
        private string _name = string.Empty;
        private string _performanceString = string.Empty;
        private int _position = 0;
        private int _taperCount = 0;
        private bool _enabled = false;
        private bool _changed = false;
        /// <summary>
        /// Both array fields hold whatever reference is passed in, so editing elements through that
        /// array changes this object without setting Changed or raising PropertyChanged.
        /// </summary>
        private double[] _taper = null;
        private bool[] _enabledStates = null;

        public event PropertyChangedEventHandler PropertyChanged;

        public AudiologyDisplayParameter() { }

        /// <summary>
        /// The constructor writes the fields directly, so a new instance starts with Changed false
        /// and raises no events.
        /// </summary>
        public AudiologyDisplayParameter(string name, string performanceString, int position, int taperCount, bool enabled, double[] taper, bool[] enabledstates)
        {
            _name = name;
            _performanceString = performanceString;
            _position = position;
            _taperCount = taperCount;
            _enabled = enabled;
            _taper = taper;
            _enabledStates = enabledstates;
        }

        public double[] Taper
        {
            get { return _taper; }
            // Unlike the scalar setters, there is no equality check here or in EnabledStates, so
            // every assignment, even of the same array, sets Changed and raises the event.
            set
            {
                _taper = value;
                ParameterValueChanged("Taper");
            }
        }

        public bool[] EnabledStates
        {
            get { return _enabledStates; }
            set
            {
                _enabledStates = value;
                ParameterValueChanged("EnabledStates");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // The comparison ignores case, so a name that differs only in letter case keeps
                // the old text and raises nothing; PerformanceString behaves the same way.
                if (!_name.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    _name = value;
                    ParameterValueChanged("Name");
                }
            }
        }

        public string PerformanceString
        {
            get { return _performanceString; }
            set
            {
                if (!_performanceString.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    _performanceString = value;
                    ParameterValueChanged("PerformanceString");
                }
            }
        }

        public int Position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    _position = value;
                    ParameterValueChanged("Position");
                }
            }
        }

        public int TaperCount
        {
            get { return _taperCount; }
            set
            {
                if (_taperCount != value)
                {
                    _taperCount = value;
                    ParameterValueChanged("TaperCount");
                }
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    ParameterValueChanged("Enabled");
                }
            }
        }

        /// <summary>
        /// Reading Changed does not clear it; only ResetChangeFlag does.
        /// </summary>
        public bool Changed
        {
            get
            {
                return _changed;
            }
        }

        public void ResetChangeFlag()
        {
            _changed = false;
        }

        protected virtual void ParameterValueChanged(string propertyName)
        {
            // The flag is set before the event fires, so a handler that reads Changed already sees
            // true.
            this._changed = true;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            AudiologyDisplayParameter incomingParam = obj as AudiologyDisplayParameter;

            // Split('[').Length is one more than the count of '[': "Gain" gives 1, "Gain[2]" gives
            // 2 and "Gain[2][0]" gives 3. Less nested names therefore sort first, and only names
            // of equal depth are compared as text with culture-sensitive string comparison. obj
            // must be a non-null AudiologyDisplayParameter.
            int thisNameLength = Name.Split('[').Length;
            int incomingParamNameLength = incomingParam.Name.Split('[').Length;

            if (thisNameLength == incomingParamNameLength)
                return Name.CompareTo(incomingParam.Name);
            else if (thisNameLength < incomingParamNameLength)
                return -1;
            return 1;
        }

        #endregion
    }
}
