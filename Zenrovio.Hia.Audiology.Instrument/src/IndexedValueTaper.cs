namespace Zenrovio.Hia.Audiology.Instrument
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// This is a tapered set of break points.
    /// </summary>
    public class IndexedValueTaper : List<double[]>
    {
        #region Fields
        /// <summary>
        /// Common sentinel value
        /// </summary>
        private const int NO_VALUE = -32767;

        /// <summary>
        /// Input Array of doubles
        /// </summary>
        private readonly List<double[]> _inputArrays;

        /// <summary>
        /// This is the enabled/disabled state of this taper. (Control Points)
        /// </summary>
        private bool[] _taperStates;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="IndexedValueTaper"/> class.
        /// </summary>
        /// <param name="inputArray">This is the taper to use.</param>
        public IndexedValueTaper(IEnumerable<double[]> inputArray)
        {
            if (inputArray == null)
            {
                throw new ArgumentNullException("inputArray");
            }

            // The list is copied into _inputArrays and also added to this list, so later adds or
            // removes on this list do not change what FindNearestPositionForValue matches against.
            _inputArrays = inputArray.ToList();
            AddRange(inputArray);
        }

        /// <summary>
        /// This event is raised when a the EnabledState is changed.
        /// </summary>
        public event EventHandler EnabledStateChanged;

        #region Properties

        /// <summary>
        /// This is the enabled/disabled state of this taper.
        /// </summary>
        public bool[] EnabledStates
        {
            get
            {
                // States are created on first access, one per entry and all enabled. Count is read
                // at that moment, so entries added later get no state.
                if (_taperStates == null)
                {
                    InitEnableTaperStates();
                }

                return _taperStates;
            }

            set
            {
                if (_taperStates == null)
                {
                    InitEnableTaperStates();
                }

                // A value of a different length counts as a change. If the contents are equal the
                // setter returns early, so EnabledStateChanged is raised only on a real change.
                bool same = value.Length == _taperStates.Length;
                for (int i = 0;
                    (i < value.Length) && same;
                    i++)
                {
                    same = value[i] == _taperStates[i];
                }

                if (same)
                {
                    // They are the same return.
                    return;
                }

                // The values are copied into the existing array rather than replacing it, so an
                // array got earlier from the getter shows the new states.
                value.CopyTo(_taperStates, 0);

                if (EnabledStateChanged != null)
                {
                    EnabledStateChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the Input Array of doubles.
        /// </summary>
        public IEnumerable<double[]> InputArray
        {
            get { return _inputArrays; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Given a tapered array this function finds the next closes array available.
        /// </summary>
        /// <param name="valuesToMatch">Values to select the closest array index for.</param>
        /// <param name="tolerance">Additional percentage of the total Levenshtein distance for an array to have.</param>
        /// <returns>The index of the array that is closes to the "valuesToMatch" with an additional leeway of the tolerance.</returns>
        public int FindNearestPositionForValue(double[] valuesToMatch, double tolerance)
        {
            // The returned index refers to the snapshot taken in the constructor, not to the
            // current list contents.
            return LevenshteinDistance.FindIndexOfClosestMatchingArray(valuesToMatch, _inputArrays, tolerance);
        } // End FindNearestPositionForValue()


        /// <summary>
        /// This method initializes all of the taper points to Enabled.
        /// </summary>
        private void InitEnableTaperStates()
        {
            int count = Count;
            _taperStates = new bool[count];
            for (int i = 0; i < count; i++)
            {
                _taperStates[i] = true;
            }
        }

        #endregion Methods
    }
}
