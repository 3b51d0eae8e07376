using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Represents a series of values that correspond to a particular set of discrete
    /// positions (such as a volume control's clicks).
    /// </summary>
    /// <remarks>
    /// A Taper object is essentially a List of doubles, with an added property called
    /// InputArray.  
    /// </remarks>
    public class Taper : List<double>
    {

        #region Private Members

        /// <summary>
        /// AddRange copies the values into the list, so later edits to the list do not show in
        /// InputArray, which keeps the original sequence.
        /// </summary>
        private readonly IEnumerable<double> _inputArray; //The "taper specification" that this object adheres to

        /// <summary>
        /// Serves both as the "no bound hit" result of CheckBoundsAndReturn and as the "side not
        /// seen yet" marker for the distances in the search loops.
        /// </summary>
        private const int NO_VALUE = -32767;


        /// <summary>
        /// Created on first access with one entry per value at that time. Values added later do not
        /// resize it.
        /// </summary>
        private bool[] _taperStates = null;

        #endregion


        /// <summary>
        /// Event for External observers to indicate that the enabling state of the tapers has been changed.
        /// </summary>
        public event EventHandler EnabledStateChanged;


        /// <summary>
        /// Creates a new Taper object
        /// </summary>
        /// <param name="inputArray">
        /// The array of values to use as the corresponding positions of this taper.  For example,
        /// if you want position 0 to correspond to 0db, and position 1 to correspond to -2db, 
        /// you should pass in {0,-2} to this constructor.
        /// </param>
        public Taper(IEnumerable<double> inputArray)
        {
            if (inputArray == null)
            {
                throw new ArgumentNullException("inputArray");
            }

            _inputArray = inputArray;
            AddRange(inputArray);

        }

        /// <summary>
        /// Sets all of the positions to initially be enabled.
        /// </summary>
        private void InitEnableTaperStates()
        {
            int tapersize = this.Count;
            _taperStates = new bool[tapersize];

            for (int i = 0; i < tapersize; i++)
            {
                _taperStates[i] = true;
            }
        }

        /// <summary>
        /// This taper moves left to write such that index[n] is negative, example negbyknee.
        /// </summary>
        /// <param name="value">The target value</param>
        /// <returns>The index closest to the target value.</returns>
        private int FindPositionForNegativeTaper(double value)
        {
            // Used for tapers whose first value is below the second. Example: {-8, -6, -4} with
            // -5.5 stops at -4 with a distance of 0.5 below and 1.5 above, and returns position 1
            // (-6).
            double negAdj = NO_VALUE;// represents values that are more negative than the candidate

            double posAdj = NO_VALUE;// represents values that are more positive than the candidate

            int index = CheckBoundsAndReturn(value);

            // ASSUMPTION* The elements in the taper are looking for the closet value index that is less than or equal to the measured value
            if (index == NO_VALUE)
            {
                for (int k = 0; k < this.Count; k++)
                {
                    if (value == this[k])
                    {
                        return k;	// found it
                    }
                    if (value > this[k])
                    {
                        negAdj = value - this[k];
                    }
                    else
                    {
                        posAdj = value - this[k];
                    }

                    if (posAdj != NO_VALUE && negAdj != NO_VALUE)
                    {
                        // Ties go to the larger value when value > 0 and to the smaller one
                        // otherwise. For example, -5 between -6 and -4 returns position 1 (-6).
                        if ((Math.Abs(negAdj) == Math.Abs(posAdj)))
                        {
                            //Set the value to the smallest number in the taper, since 0 is a taper of -2 -4, instead of 0, 0, -2 -4..
                            if (value > 0)
                            {
                               return k;
                            }
                            else 
                            {
                                return k - 1; // since were going negative, return the row above, if we get below 0; 
                            }
                        }
                        else if (Math.Abs(negAdj) > Math.Abs(posAdj))
                        {
                            return k; // positive is smaller, take up.
                        }
                        else
                        {
                            return k - 1; // negative is smaller, take down.
                        }

                    }
                }
            }
                // We have exceeded the bounds of the taper.
            else
            {
                return index;
            }
            // trouble, out of spec'ed range
            throw new AudiologyException("Your value (" + value + ") was invalid for this taper");
        }

        /// <summary>
        /// Helper function to check simple end conditions
        /// <para>Abstracts the check bounds of a taper to consider the directional bounds of the taper.
        /// Such as a negative taper where 0 is the first value, or a positive taper that abruptely starts
        /// with a positive value such as (5, 4, 2, 0). Becareful as a return of 0 on a FindNearestPositionForValue
        /// could mean an Invalid Index since '0' could yield also mean it was pinned at the start of the taper.
        /// Example (9, 8, 7, 4, 0) If the taper was at 0 (9, 8, 7, 4, 0) and you decrease the taper such as with 
        /// TinnitusRehab Adjustment you get a -2, -2, -4 change which is the opposite of the expected behavior.
        /// The goal is to abstract the Taper's positional calculation but in this case the CheckBounds alerts the 
        /// caller that it is done with its abstracted calculation.  The suggestion would be to set the value back
        /// to the end, look or throw an Exception.</para>
        /// <param name="value">The value to check the bounds of.</param>
        /// <returns> The location of the given value in the taper, NO_VALUE if not exists.</returns> 
        /// </summary>
        private int CheckBoundsAndReturn(double value)
        {
            // Taper values can either be ascending or descending
            // If they are ascending, the first value in the array is the
            // lowest value and the final element is the highest value
            // If descending, the opposite is true.
            double startVal = this[0];
            // An empty taper throws ArgumentOutOfRangeException here.
            double endVal = this[this.Count - 1];

            // Returns 0 or Count - 1 when the value lies at or beyond either end, whatever the
            // direction of the taper, and returns NO_VALUE when it lies between the ends.
            if (startVal < 0 && endVal > 0)
            {
                // The first element is negative
                // and the final item is positive
                if (value <= startVal)
                {
                    return 0;
                }
                else if (value >= endVal)
                {
                    return this.Count - 1;
                }
            }
            else if (startVal > 0 && endVal < 0)
            {
                //The first chart is positive
                // and the final is negative
                if (value >= startVal)
                {
                    return 0;
                }
                else if (value <= endVal)
                {
                    return this.Count - 1;
                }
            }
            else if (startVal > 0 && endVal > 0)
            {
                if (startVal > endVal) //standard case, first value is larger than the second
                {
                    if (value >= startVal)
                    {
                        return 0;
                    }
                    else if (value <= endVal)
                    {
                        return this.Count - 1;
                    }
                }
                else //weird case, first value is smaller than the second
                {
                    if (value <= startVal)
                    {
                        return 0;
                    }
                    else if (value >= endVal)
                    {
                        return this.Count - 1;
                    }
                }
            }
            else if ((startVal < endVal))
            {
                if (value <= startVal)
                {
                    return 0;
                }
                else if (value >= endVal)
                {
                    return this.Count - 1;
                }
            }
            else
            {
                if (value >= startVal)
                {
                    return 0;
                }
                else if (value <= endVal)
                {
                    return this.Count - 1;
                }
            }
            return NO_VALUE;
        }

        /// <summary>
        /// Returns the index for a specific value, for a positive taper.
        /// </summary>
        /// <param name="value">The target value</param>
        /// <returns>The index closest to the target value.</returns>
        private int FindPositionForPositiveTaper(double value)
        {
            // Used for tapers whose first value is at or above the second. Example: {0, -2, -4}
            // with -3 ties between -2 and -4 and returns position 2 (-4).
            double negAdj = NO_VALUE;// represents values that are more negative than the candidate

            double posAdj = NO_VALUE;// represents values that are more positive than the candidate

            int index = CheckBoundsAndReturn(value);

            // ASSUMPTION* The elements in the taper are looking for the closet value index that is less than or equal to the measured value
            if (index == NO_VALUE)
            {
                for (int k = 0; k < this.Count; k++)
                {
                    if (this[k] == value)
                    {
                        return k;	// found it
                    }
                    if (value < this[k])
                    {
                        negAdj = value - this[k];
                    }
                    else
                    {
                        posAdj = value - this[k];
                    }
                    if (posAdj != NO_VALUE && negAdj != NO_VALUE)
                    {
                        // Same tie rule as the increasing case: the larger value wins when value >
                        // 0, and the smaller value otherwise.
                        if ((Math.Abs(negAdj) == Math.Abs(posAdj)))
                        {
                            //Set the value to the smallest number in the taper, since 0 is a taper of -2 -4, instead of 0, 0, -2 -4
                            if (value > 0)
                            {
                                return k - 1; // since were going negative, return the row above, if we get below 0; 
                            }
                            else
                            {
                                return k;
                            }
                        }
                        else if (Math.Abs(negAdj) > Math.Abs(posAdj))
                        {
                            return k; // positive is smaller, take up.
                        }
                        else
                        {
                            return k - 1; // negative is smaller, take down.
                        }
                    }
                }

            }
            // We have exceeded the bounds of the taper.
            else
            {
                return index;
            }
            // trouble, out of spec'ed range
            throw new AudiologyException("Your value was invalid for this taper");
        }

        /// <summary>
        /// Returns an array of booleans where true values indicate that the adjustment at that taper index is enabled.
        /// </summary>
        /// <remarks>
        /// Note that taper indexes are not the same as positional indexes.  Because tapers may describe different kinds
        /// of behavior, we abstract positional changes from the changes that actually cause a different result.  There may
        /// be more taper indexes than positional indexes (such as when disabled tapers are skipped).
        /// </remarks>
        public bool[] EnabledStates
        {
            get
            {
                if (_taperStates == null)
                {
                    InitEnableTaperStates();
                }

                // The live array is returned, so callers that edit it change the states without
                // raising EnabledStateChanged.
                return _taperStates;
            }
            set
            {
                //initializes the enabled states to all true
                if (_taperStates == null)
                {
                    InitEnableTaperStates();
                }
                // A length difference counts as a change. A longer array makes CopyTo throw
                // ArgumentException. A shorter array overwrites only its own length of entries.
                bool equal = (value.Length == _taperStates.Length);
                for (int i = 0; ((i < value.Length) && (equal)); i++)
                {
                    equal = (value[i] == _taperStates[i]);
                }

                if (!equal)
                {
                    value.CopyTo(_taperStates, 0);

                    if (EnabledStateChanged != null)
                        EnabledStateChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Returns the input array that specifies the original list of values for the taper.
        /// </summary>
        public IEnumerable<double> InputArray
        {
            get
            {
                return _inputArray;
            }
        }


        /// <summary>
        /// Finds the position that is closest to the given value that represents the steps on the taper.
        /// </summary>
        /// <param name="value"> The value on the taper to find a position for.</param>
        /// <returns> The position on the taper. </returns>
        public int FindNearestPositionForValue(double value)
        {
            // find the direction in which the taper goes
            double one = this[0];
            // A single-value taper is compared against 0.0 to pick the search direction.
            double two = Count > 1 ? this[Count - 1] : 0.0;

            // if the taper is increasing
            if (one < two)
            {
                // An increasing taper uses the negative-taper search. Equal end values fall
                // through to the positive-taper search.
                return FindPositionForNegativeTaper(value);
            }

            return FindPositionForPositiveTaper(value);
        }

        /// <summary>
        /// Finds the exact position for the given value.
        /// </summary>
        /// <param name="value"> Value to find the exact value on the taper.</param>
        /// <param name="defaultPosition"> The position to give a default value.</param>
        /// <returns> The position of the value or the default if not found.</returns>
        public int FindPositionForValue(double value, int defaultPosition = 0)
        {
            // Uses exact double equality and returns the first match. With no match it returns
            // defaultPosition, 0 unless given.
            var position = FindIndex(v => v == value);

            if (position == -1)
            {
                return defaultPosition;
            }

            return position;
        }
    }
}
