/*
 * Stores a curve as integer keys (frequencies), kept in ascending order, mapped to levels, with
 * Constants.NO_DATA marking a missing level. Missing points are filled in two ways: linearly
 * between valid neighbours through one shared two-point routine, or through SpectralConverter for
 * the log10 variants. Arithmetic methods combine curves point by point, and a missing value on
 * either side makes the result missing. Those methods change this instance and return it, while
 * scaling, conversion to a new frequency set and cloning build new curves. Enumerating a Curve
 * yields its keys, not key-value pairs, and many loops assign values during that enumeration.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zenrovio.Framework;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Zenrovio.Hia.Audiology
{
    [Serializable]
    public partial class Curve : SortedList<int, double>, IEnumerable<int>, ICloneable
    {
        /// <summary>
        /// The default constructor only reserves room for 83 points. The key-only constructors that
        /// follow set every level to Constants.NO_DATA. Any constructor that calls Add throws on a
        /// duplicate key.
        /// </summary>
        public Curve() : base(83) { }
        public Curve(ICollection<int> keys) : base(keys.Count) { foreach (var x in keys) Add(x, Constants.NO_DATA); }
        public Curve(int[] keys) : base(keys.Length) { for (int i = 0; i < keys.Length; i++) Add(keys[i], Constants.NO_DATA); }
        /// <summary>
        /// Keys and values are paired by position, so values needs at least as many entries as
        /// keys.
        /// </summary>
        public Curve(int[] keys, double[] values) : base(keys.Length) { for (int i = 0; i < keys.Length; i++) Add(keys[i], values[i]); }
        public Curve(int capacity) : base(capacity) { }
        /// <summary>
        /// Copies the key-value pairs of dict. Inputs and ConstantInput are not part of that copy.
        /// </summary>
        public Curve(IDictionary<int, double> dict) : base(dict) { }
        #region Interpolation
        /// <summary>
        /// Sets the 0 key aside before conversion and adds it back afterwards, so the converter
        /// never sees frequency 0 and its stored level comes back unchanged. Without a 0 key, the
        /// curve is converted in place.
        /// </summary>
        public void InterpolateMissingUsingLog10()
        {
            if (ContainsKey(0))
            {
                var precalc = CloneCurve();
                double zeroHzLevel = precalc[0];
                precalc.Remove(0);
                SpectralConverter.ConvertFrequencySet(precalc, ExtensionMethod.NONE,ExtensionMethod.NONE);
                precalc.Add(0, zeroHzLevel);
                // Pairs this curve's keys with precalc's values by position. This is only correct
                // while the conversion leaves precalc with the same key set as this curve.
                TransferValuesIn(Keys.ToArray(), precalc.Values.ToArray());
            }
            else
                SpectralConverter.ConvertFrequencySet(this, ExtensionMethod.NONE, ExtensionMethod.NONE);
        }
        /// <summary>
        /// Forwards to InterpolateMissingUsingLog10.
        /// </summary>
        public void InteroplateMissingUseingLog10()
        {
            InterpolateMissingUsingLog10();
        }
        /// <summary>
        /// Linear fill over entries equal to interpolateOutValue. Missing points before the first
        /// valid one take its level. Missing points after the last valid one take the last valid
        /// level. Gaps between valid points are interpolated linearly in frequency, not in log
        /// frequency. Example: keys 250/500/1000/2000 with levels M/10/M/30 give 10/10/16.67/30,
        /// because 1000 is a third of the way from 500 to 2000. A curve where every point is
        /// missing is left untouched. Matching is by exact equality.
        /// </summary>
        private void InterpolateMissing(double interpolateOutValue)
        {
            int i = 0;
            int first = 0;
            int ck = Count;
            // Finds the first valid index. If it reaches ck, there is nothing to anchor on.
            for (; i < ck && GetByIndex(i) == interpolateOutValue; i++) ;
            if (i < ck)
            {
                for (int j = 0; j < i; j++) SetByIndex(j, GetByIndex(i));
                // Each pass takes the last valid index as first and scans to the next valid one.
                // It then fills the points strictly between them.
                while (i < ck)
                {
                    first = i;
                    i++;
                    for (; i < ck && GetByIndex(i) == interpolateOutValue; i++) ;
                    if (i < ck)
                        for (int j = first + 1; j < i; j++)
                            SetByIndex(j, InteroperateLevelByFreq(GetByIndex(first), GetByIndex(i), GetKey(first), GetKey(i), GetKey(j)));
                }
                // After the loop, i equals ck, so this fills any trailing missing points with the
                // last valid level.
                for (int j = first + 1; j < i; j++) SetByIndex(j, GetByIndex(first));
            }
        }
        /// <summary>
        /// Fills points equal to Constants.NO_DATA by linear interpolation.
        /// </summary>
        public void InteroplateMissing()
        {
            InterpolateMissing(Constants.NO_DATA);
        }
        /// <summary>
        /// Lets the caller choose which stored value counts as missing.
        /// </summary>
        public void InteroplateMissing(double interpolatedValue)
        {
            InterpolateMissing(interpolatedValue);
        }
        /// <summary>
        /// Fills a single missing point from its nearest valid neighbours. The frequency must be an
        /// existing key or the indexer throws. If the point is the first or last key, the missing
        /// side is taken from the point itself, so the fill comes from the one existing side.
        /// </summary>
        public void InterpolateAt(int frequency)
        {
            if (Count <= 0) return;
            if (this[frequency] == Constants.NO_DATA)
            {
                // Searches downward for the nearest valid key. The search stops at index 0 even
                // when that key is also missing.
                int end = IndexOfKey(frequency);
                int lowFreq = GetKey(Math.Max(end - 1, 0));
                for (; this[lowFreq] == Constants.NO_DATA && end > 0; end--, lowFreq = GetKey(end)) ;
                // Resets to the target index, then searches upward for the nearest valid key in
                // the same way.
                end = IndexOfKey(frequency);
                int highFreq = GetKey(Math.Min(end + 1, Count - 1));
                for (; this[highFreq] == Constants.NO_DATA && end < Count - 1; end++, highFreq = GetKey(end)) ;
                int outFrequency = frequency;
                double lowFreqLevel = this[lowFreq];
                double highFreqLevel = this[highFreq];
                // If only one side was found valid, the shared routine copies that side's level.
                // If neither side is valid, the point stays NO_DATA.
                this[frequency] = InteroperateLevelByFreq(lowFreqLevel, highFreqLevel, lowFreq, highFreq, outFrequency);
            }
        }
        /// <summary>
        /// Returns the stored level when frequency is an exact key. Otherwise it returns a linear
        /// blend of the two bracketing keys. Frequencies outside the key range take the nearest end
        /// level, because the two-point routine clamps. Example: keys 500/1000/2000 with levels
        /// 10/20/40 give 30 at 1500. The curve needs at least one point, since GetByIndex(0) is
        /// read.
        /// </summary>
        public double InterpolateToFrequency(int frequency)
        {
            int below = 0;
            int above = 0;
            double outputLevel = Constants.NO_DATA;
            bool theSame = GetSourroundingIndices(frequency, out below, out above);
            if (theSame)
            {
                outputLevel = GetByIndex(below);
            }
            else
            {
                double lowFreqLevel = GetByIndex(below);
                double highFreqLevel = GetByIndex(above);
                double lowFreq = GetKey(below);
                double highFreq = GetKey(above);
                outputLevel = InteroperateLevelByFreq(lowFreqLevel, highFreqLevel, lowFreq, highFreq, frequency);
            }
            return outputLevel;
        }
        /// <summary>
        /// Returns an index only on an exact key match. Otherwise it returns Constants.NO_DATA, so
        /// callers must test for that value before using the result.
        /// </summary>
        public int IndexFromFrequency(double FreqIndex)
        {
            int index = Constants.NO_DATA;
            int below = 0, above = 0;
            if (GetSourroundingIndices(FreqIndex, out below, out above))
                index = below;
            return index;
        }
        /// <summary>
        /// Builds a new curve holding only the points whose level is not NO_DATA. This curve is
        /// left unchanged.
        /// </summary>
        public Curve ValidDataPointCurve()
        {
            Curve validCurve = new Curve();
            foreach (var key in this)
                if (this[key] != Constants.NO_DATA) validCurve.Add(key, this[key]); 
            return validCurve;
        }
        public int CountOfValid
        {
            get
            {
                return Values.Count(x => x != Constants.NO_DATA);
            }
        }
        /// <summary>
        /// Linear interpolation between (lowFreq, lowFreqLevel) and (highFreq, highFreqLevel). A
        /// target at or beyond either end takes that end's level, which also avoids dividing by
        /// zero when the two frequencies are equal. When one level is missing, the other is
        /// returned. When both are missing, the result is NO_DATA. Example: levels 10 and 30 at 500
        /// and 2000, with a target of 1000, give ratio 500/1500 and result 16.67.
        /// </summary>
        private static double InteroperateLevelByFreq(double lowFreqLevel, double highFreqLevel, double lowFreq, double highFreq, double freqDesired)
        {
            double outLevel = Constants.NO_DATA;
            bool valid = (lowFreqLevel != Constants.NO_DATA) && (highFreqLevel != Constants.NO_DATA);
            if (valid)
            {
                if (freqDesired <= lowFreq) outLevel = lowFreqLevel;
                else if (freqDesired >= highFreq) outLevel = highFreqLevel;
                else
                {
                    double freqDetailTotal = highFreq - lowFreq;
                    double freqLocInInput = freqDesired - lowFreq;
                    double freqRatio = freqLocInInput / freqDetailTotal;
                    double levelDetailTotal = highFreqLevel - lowFreqLevel;
                    outLevel = (levelDetailTotal * freqRatio) + lowFreqLevel;
                }
            }
            else if (lowFreqLevel != Constants.NO_DATA) outLevel = lowFreqLevel;
            else if (highFreqLevel != Constants.NO_DATA) outLevel = highFreqLevel;
            return outLevel;
        }
        /// <summary>
        /// Binary search for the keys around freq. It returns true with below equal to above on an
        /// exact hit. Otherwise below and above end as adjacent indices, which are 0 and 1 or
        /// Count-2 and Count-1 when freq lies outside the range. With a single key, both start at
        /// 0, so any frequency is reported as a hit. An empty curve leaves above at -1.
        /// </summary>
        private bool GetSourroundingIndices(double freq, out int below, out int above)
        {
            above = Count - 1;
            below = 0;
            // The direct lookup is tried only for whole-number frequencies, because keys are
            // integers.
            if (((freq % 1) == 0) && Keys.Contains((int)freq))
            {
                above = below = Keys.IndexOf((int)freq);
                return true;
            }
            while ((above - below) > 1)
            {
                int spot = below + (above - below) / 2;
                if (GetKey(spot) > freq)
                    above = spot;
                else if (GetKey(spot) < freq)
                    below = spot;
                else
                {
                    below = spot;
                    above = spot;
                    break;
                }
            }
            return (below == above);
        }
        #endregion
        #region Current Frequency
        public double ConstantInput { get { return m_constantInputLevel; } set { m_constantInputLevel = value; } }
        /// <summary>
        /// The getter lazily creates a curve on Constants.DEFAULT_FREQUENCIES. The setter ignores
        /// null, so a null assignment keeps the current curve.
        /// </summary>
        public Curve Inputs
        {
            get
            {
                if (m_inputLevels == null)
                    m_inputLevels = new Curve(Constants.DEFAULT_FREQUENCIES);
                return m_inputLevels;
            }
            set
            {
                if (value != null)
                {
                    if (m_inputLevels == null)
                        m_inputLevels = new Curve(Constants.DEFAULT_FREQUENCIES);
                    m_inputLevels = value;
                }
            }
        }
        public int Current { get { return this.Keys[m_position]; } }
        #endregion

        /// <summary>
        /// Copies the pairs into a new Curve and throws NullReferenceException on null input.
        /// </summary>
        public static Curve ConvertFromSortedList(SortedList<int, double> valueDataList)
        {
            if (valueDataList != null)
            {
                Curve scratch = new Curve(valueDataList);
                return scratch;
            }
            else throw new System.NullReferenceException("SortedList ValueDataList can not be null for copy into audiology curve");
        }

        /// <summary>
        /// Adds values[index] to the entry for each frequency, in the order freqs yields them.
        /// Every frequency must already be a key, because += reads the entry before writing it.
        /// values must be at least as long as freqs.
        /// </summary>
        public static void ApplyCurveCorrections(IDictionary<int, double> curve, double[] values, IEnumerable<int> freqs)
        {
            int index = 0;
            foreach (int freq in freqs)
            {
                curve[freq] += values[index];
                index++;
            }
        }

        #region Helper Methods
        public SortedList<int, double> ToSortedList()
        {
            // The copy is a plain SortedList, so enumerating it yields pairs rather than keys.
            return new SortedList<int, double>(this);
        }
        /// <summary>
        /// Returns null for a null or empty source or an empty destination array. Without
        /// destination frequencies, the source itself is converted in place and returned. Otherwise
        /// a new curve on the destination keys receives the converted levels, and the source is not
        /// modified.
        /// </summary>
        public static Curve SpectralConvert(Curve source, int[] destinationFrequencies = null, ExtensionMethod extensionMethod = ExtensionMethod.NONE)
        {
            if (source == null || source.Count == 0 || (destinationFrequencies != null && destinationFrequencies.Length == 0))
            {
                return null;
            }

            if (destinationFrequencies == null)
            {
                SpectralConverter.ConvertFrequencySet(source, extensionMethod, extensionMethod);
                return source;
            }
            else
            {
                
                // Starts with every destination level set to NO_DATA, and TransferValuesIn then
                // overwrites those levels with results.
                Curve outputCurve = new Curve(destinationFrequencies);

                double[] results = SpectralConverter.ConvertFrequencySet(source.Keys.ToArray(), source.Values.ToArray(), destinationFrequencies, extensionMethod, extensionMethod);
                outputCurve.TransferValuesIn(destinationFrequencies, results);
                return outputCurve;
                
            }
        }
        #endregion
        #region enumerators
        /// <summary>
        /// Yields the keys by index, reading Count and Keys again on every step. Because of this,
        /// loops over a Curve can assign values for existing keys while iterating. Adding or
        /// removing keys inside such a loop would shift later indices.
        /// </summary>
        public IEnumerator<int> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return Keys[i];
        }
        #endregion
        #region ICloneable Members
        /// <summary>
        /// The clone holds only the key-value pairs, through the dictionary constructor. Inputs and
        /// ConstantInput are not copied.
        /// </summary>
        public object Clone()
        {
            Curve clone = new Curve(this);
            return clone;
        }
        /// <summary>
        /// Returns a clone of the curve as a Curve (Conveience method)
        /// </summary>
        public Curve CloneCurve()
        {
            return (Curve)this.Clone();
        }
        #endregion

        public override string ToString()
        {
            return InternalToString(true);
        }

        public string ToString(int decimalDigits)
        {
            return InternalToString(true, decimalDigits);
        }

        public string CondensedToString()
        {
            return InternalToString(false);
        }

        /// <summary>
        /// Writes one "Key: [k] Value: v" line per point using invariant culture. A decimalDigits
        /// of -1 uses default number formatting, and any other value formats with "F" and that many
        /// digits. When outputNoDataValues is false, points equal to NO_DATA are skipped.
        /// </summary>
        private string InternalToString(bool outputNoDataValues, int decimalDigits = -1)
        {
            StringBuilder sb = new StringBuilder();
            foreach (int key in this.Keys)
            {
                if (outputNoDataValues || this[key] != Constants.NO_DATA)
                {
                    string line = string.Empty;
                    if (decimalDigits == -1)
                    {
                        line = string.Format(CultureInfo.InvariantCulture, "Key: [{0}] Value: {1}{2}", key, this[key], Environment.NewLine);
                    }
                    else
                    {
                        string format = string.Format(System.Globalization.CultureInfo.InvariantCulture, "F{0}", decimalDigits);
                        string value = this[key].ToString(format, CultureInfo.InvariantCulture);

                        line = string.Format(CultureInfo.InvariantCulture, "Key: [{0}] Value: {1}{2}", key, value, Environment.NewLine);
                    }
                    sb.Append(line);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns "null" for no curve, "NO_DATA" when no point is valid, and otherwise the
        /// condensed listing of valid points.
        /// </summary>
        public static string DumpFormattedCurve(Curve curve)
        {
            if (curve == null)
            {
                return "null";
            }

            return (curve.CountOfValid > 0) ? curve.CondensedToString() : "NO_DATA";
        }

        /// <summary>
        /// A null first curve is allowed only when the second is also null, and any other
        /// combination with a null first curve throws. A null second curve with a non-null first
        /// one is printed as "null". When both dumps match, the second curve is reported as "same
        /// as" the first instead of being printed again.
        /// </summary>
        public static string DumpFormattedCurve(string curve1Name, Curve curve1, string curve2Name, Curve curve2)
        {
            if (curve1 == null)
            {
                if (curve2 != null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                        "If first curve is null second must also be null{0}{1}", Environment.NewLine, curve2.ToString()));
                }
                return string.Format(CultureInfo.InvariantCulture,"{1}{0}null {0}{2}{0}null", Environment.NewLine, curve1Name, curve2Name);
            }
            string curve1Dump = DumpFormattedCurve(curve1);
            string curve2Dump = DumpFormattedCurve(curve2);

            if (curve1Dump.Equals(curve2Dump))
            {
                return string.Format(CultureInfo.InvariantCulture,"{1}{0}{2}{0}{3} same as {1}", Environment.NewLine, curve1Name, curve1Dump, curve2Name);
            }
            return string.Format(CultureInfo.InvariantCulture,"{1}{0}{2}{0}{3}{0}{4}", Environment.NewLine, curve1Name, curve1Dump, curve2Name, curve2Dump);
        }        


        public double GetMaxValue()
        {
            // if no keys, dont make you find any value
            if (!Values.Any())
            {
                return double.MinValue;
            }
            // if any values exist , be sure they arent no_data values
            var data = Values.Where(x => x != Constants.NO_DATA).ToList();
            // if none left, then the curve is a nodata curve
            if (!data.Any())
            {
                return Constants.NO_DATA;
            }
            // A curve with Some Values, return the max
            return data.Max();
        }

        /// <summary>
        /// Clamps highFrequency to the last key, then maps both bounds to key indices inside the
        /// range. It returns 0 when either bound has no key on its side. Every stored level between
        /// those indices is compared. If lowFrequency is above highFrequency, the loop does not run
        /// and double.MinValue is returned. Example: keys 250/500/1000/2000 with a range of 300 to
        /// 1500 scan indices 1 and 2. The curve must not be empty, because GetKey(Count - 1) is
        /// read first.
        /// </summary>
        public double GetMaxValue(int lowFrequency, int highFrequency)
        {
            double maxValue = double.MinValue;

            if (highFrequency > GetKey(Count - 1))
            {
                highFrequency = GetKey(Count - 1);
            }

            int lowKeyIndex = GetKeyByIndexGreaterThanOrEqualTo(lowFrequency);

            int highKeyIndex = GetKeyByIndexLessThanOrEqualTo(highFrequency);

            if (lowKeyIndex < 0)
            {
                return 0;
            }
            if (highKeyIndex < 0)
            {
                return 0;
            }
            for (int i = highKeyIndex; i >= lowKeyIndex; i--)
            {
                if (maxValue < Values[i])
                {
                    maxValue = Values[i];
                }
            }
            return maxValue;
        }

        public double GetMinValue()
        { 
            // if no keys, dont make you find any value
            if (!Values.Any())
            {
                return double.MaxValue;
            }
            // if any values exist , be sure they arent no_data values
            var data = Values.Where(x=> x != Constants.NO_DATA).ToList();
            // if none left, then the curve is a nodata curve, same as above
            if (!data.Any())
            {
                return double.MaxValue;
            }
            // A curve with Some Values, return the min
            return data.Min();
        }

        /// <summary>
        /// Uses the same range handling as the max version, but points equal to NO_DATA are
        /// skipped. A range containing only missing points returns double.MaxValue.
        /// </summary>
        public double GetMinValue(int lowFrequency, int highFrequency)
        {
            double minValue = double.MaxValue;

            if (highFrequency > GetKey(Count - 1))
            {
                highFrequency = GetKey(Count - 1);
            }

            int lowKeyIndex = GetKeyByIndexGreaterThanOrEqualTo(lowFrequency);

            int highKeyIndex = GetKeyByIndexLessThanOrEqualTo(highFrequency);

            if (lowKeyIndex < 0)
            {
                return 0;
            }
            if (highKeyIndex < 0)
            {
                return 0;
            }
            for (int i = highKeyIndex; i >= lowKeyIndex; i--)
            {
                if (Values[i] != Constants.NO_DATA)
                {
                    if (minValue > Values[i])
                    {
                        minValue = Values[i];
                    }
                }
            }
            return minValue;
        }

        /// <summary>
        /// Requires the same count and the same keys in the same order. Each pair of levels is
        /// compared after rounding both to two decimals, with midpoints rounded away from zero.
        /// Example: 1.231 and 1.234 both become 1.23 and match, while 1.234 and 1.236 become 1.23
        /// and 1.24 and do not.
        /// </summary>
        public bool IsEqual(Curve source)
        {
            if (source == null || source.Count != Count)
            {
                return false;
            }

            if (source.Keys.Where((t, x) => t != Keys[x]).Any())
            {
                return false;
            }
            foreach (var freq in source)
            {
                if(Math.Round(source[freq],2,MidpointRounding.AwayFromZero) != Math.Round(this[freq],2,MidpointRounding.AwayFromZero))
                {
                    return false; 
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the same key checks as IsEqual, then allows each level difference up to precision.
        /// Example: with precision 0.5, 10 matches 10.4 but not 10.6. The exact-equality test lets
        /// identical values pass without subtracting them.
        /// </summary>
        public bool IsEqualByPrecision(Curve source, double precision)
        {
            if (source == null || source.Count != Count)
            {
                return false;
            }

            if (source.Keys.Where((t, x) => t != Keys[x]).Any())
            {
                return false;
            }
            foreach (var freq in source)
            {
                if (source[freq] != this[freq] && Math.Abs(source[freq] - this[freq]) > precision)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns an index, not a key. That index is the exact match if one exists, otherwise the
        /// first key above the argument, or -1 if none exists. The curve must be non-empty, because
        /// the last key is read.
        /// </summary>
        public int GetKeyByIndexGreaterThanOrEqualTo(int key)
        {
            int keyIndex = IndexOfKey(key);

            if (keyIndex != -1)
            {
                return keyIndex;
            }

            int[] keys = GetKeysInFrequencyRange(key, GetKey(Count - 1));

            if (keys.Length > 0)
            {
                return IndexOfKey(keys[0]);
            }

            return -1;
        }

        /// <summary>
        /// Mirror of the method above. It returns the exact match's index or the last key below the
        /// argument, and -1 when every key is larger.
        /// </summary>
        public int GetKeyByIndexLessThanOrEqualTo(int key)
        {
            int keyIndex = IndexOfKey(key);

            if (keyIndex != -1)
            {
                return keyIndex;
            }

            int[] keys = GetKeysInFrequencyRange(GetKey(0), key);

            if (keys.Length > 0)
            {
                return IndexOfKey(keys[keys.Length - 1]);
            }

            return -1;
        }

        public int GetKey(int index)
        {
            return Keys[index];
        }

        #region Add Curves
        /// <summary>
        /// Only points that are valid here are changed. Each becomes the sum when curveToAdd has a
        /// valid level at the same frequency, and NO_DATA otherwise. Points already missing stay
        /// missing. The result is written into this curve and returned for chaining.
        /// </summary>
        public Curve AddCurve(Curve curveToAdd)
        {
            for (int i = 0; i < Count; i++)
            {
                double value = Values[i];

                if (value != Constants.NO_DATA)
                {
                    int freq = Keys[i];
                    double addision;
                    if (curveToAdd.TryGetValue(freq, out addision) && addision != Constants.NO_DATA)
                    {
                        this[freq] = value + addision;
                    }
                    else
                    {
                        this[freq] = Constants.NO_DATA;
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Adding the NO_DATA value itself turns every point into NO_DATA.
        /// </summary>
        public Curve AddCurve(double value)
        {
            double localValue;
            foreach (int freq in this)
            {
                localValue = this[freq];

                if (localValue != Constants.NO_DATA && value != Constants.NO_DATA)
                {
                    this[freq] = localValue + value;
                }
                else
                {
                    this[freq] = Constants.NO_DATA;
                }
            }
            return this;
        }

        /// <summary>
        /// Integer version with the same rules, including the comparison of value against NO_DATA.
        /// </summary>
        public Curve AddCurve(int value)
        {
            double localValue;
            foreach (int freq in this)
            {
                localValue = this[freq];

                if (localValue != Constants.NO_DATA && value != Constants.NO_DATA)
                {
                    this[freq] = localValue + value;
                }
                else
                {
                    this[freq] = Constants.NO_DATA;
                }
            }

            return this;
        }
        #endregion


        /// <summary>
        /// Works like AddCurve(Curve), but subtracts. A point with no valid counterpart in
        /// curveToSubtract becomes NO_DATA.
        /// </summary>
        public Curve SubtractCurve(Curve curveToSubtract)
        {
            double localValue, subValue;
            foreach (int freq in this)
            {
                localValue = this[freq];

                if (localValue != Constants.NO_DATA)
                {
                    if (curveToSubtract.TryGetValue(freq, out subValue) && subValue != Constants.NO_DATA)
                    {
                        this[freq] = localValue - subValue;
                    }
                    else
                    {
                        this[freq] = Constants.NO_DATA;
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Subtracting the NO_DATA value itself turns every point into NO_DATA.
        /// </summary>
        public Curve SubtractCurve(double value)
        {
            double localValue;
            foreach (int freq in this)
            {
                localValue = this[freq];

                if (localValue != Constants.NO_DATA && value != Constants.NO_DATA)
                {
                    this[freq] = localValue - value;
                }
                else
                {
                    this[freq] = Constants.NO_DATA;
                }
            }

            return this;
        }

        public Curve SubtractCurve(int value)
        {
            double localValue;
            foreach (int freq in this)
            {
                localValue = this[freq];

                if (localValue != Constants.NO_DATA && value != Constants.NO_DATA)
                {
                    this[freq] = localValue - value;
                }
                else
                {
                    this[freq] = Constants.NO_DATA;
                }
            }

            return this;
        }

        /// <summary>
        /// Compares magnitudes: each point becomes the absolute difference of the absolute values.
        /// Example: -10 and 5 give |10 - 5| = 5, not 15. Missing levels follow the
        /// SubtractCurve(Curve) rules.
        /// </summary>
        public Curve AbsoluteDifferenceCurve(Curve curveToSubtract)
        {
            double localValue, subValue;
            foreach (int freq in this)
            {
                localValue = this[freq];

                if (localValue != Constants.NO_DATA)
                {
                    if (curveToSubtract.TryGetValue(freq, out subValue) && subValue != Constants.NO_DATA)
                    {
                        this[freq] = Math.Abs(Math.Abs(localValue) - Math.Abs(subValue));
                    }
                    else
                    {
                        this[freq] = Constants.NO_DATA;
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Assigns through the indexer, so keys not yet in the curve are added rather than
        /// rejected.
        /// </summary>
        public void TransferValuesIn(int[] keys, double[] val)
        {
            if (keys.Length != val.Length)
            {
                throw new Exception("Keys must have the same length as the values you want to copy in");
            }

            for (int i = 0; i < keys.Length; i++)
            {
                this[keys[i]] = val[i];
            }
        }

        /// <summary>
        /// The caller supplies both arrays, and each must hold at least Count entries. They are
        /// filled in ascending key order.
        /// </summary>
        public void TransferValuesOut(int[] keys, double[] Val)
        {
            Values.CopyTo(Val, 0);
            Keys.CopyTo(keys, 0);
        }

        public double GetByIndex(int index)
        {
            return Values[index];
        }

        /// <summary>
        /// An index at or beyond Count is ignored without error. A negative index still fails when
        /// Keys is read.
        /// </summary>
        public void SetByIndex(int index, double value)
        {
            if (index < Count)
            {
                this[Keys[index]] = value;
            }
        }

        public void SetAllTo(double value)
        {
            foreach (int key in this)
            {
                this[key] = value;
            }
        }

        public int[] TransferKeysOut()
        {
            int[] keys = new int[Count];
            Keys.CopyTo(keys, 0);
            return keys;
        }

        /// <summary>
        /// Only keys already in this curve are considered. A missing or absent level in curve
        /// leaves the current level unchanged.
        /// </summary>
        public void CopyValuesFrom(Curve curve)
        {
            double value;
            foreach (int freq in this)
            {
                if (curve.TryGetValue(freq, out value) && value != Constants.NO_DATA)
                {
                    this[freq] = value;
                }
            }
        }

        /// <summary>
        /// Copies every source level, markers included, onto keys this curve already has, and
        /// ignores source keys that are not here. It then fills gaps according to
        /// interpolationType, and any other value leaves them as they are.
        /// </summary>
        public void Copy(Curve source, InterpolationType interpolationType)
        {
            foreach (int freq in source.Keys)
            {
                if (ContainsKey(freq))
                {
                    this[freq] = source[freq];
                }
            }
            switch (interpolationType)
            {
                case InterpolationType.UseLinearInterpolation:
                    InterpolateMissing(Constants.NO_DATA);
                    break;
                case InterpolationType.UseLog10Interpolation:
                    InterpolateMissingUsingLog10();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// After this runs, the key set equals the source's. Every source point is written, adding
        /// new keys where needed. Keys missing from the source are then removed.
        /// </summary>
        public void Replace(Curve source, InterpolationType interpolationType)
        {
            foreach (int freq in source.Keys)
            {
                this[freq] = source[freq];
            }

            // The walk runs from the end so that RemoveAt does not shift indices that have not
            // been visited yet.
            for (int freq = Keys.Count - 1; freq >= 0; freq--)
            {
                if (!source.ContainsKey(Keys[freq]))
                {
                    RemoveAt(freq);
                }
            }
            switch (interpolationType)
            {
                case InterpolationType.UseLinearInterpolation:
                    InterpolateMissing(Constants.NO_DATA);
                    break;
                case InterpolationType.UseLog10Interpolation:
                    InterpolateMissingUsingLog10();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps curve positions through ordering to entries of values. Positions marked NO_DATA in
        /// the table are set to NO_DATA. Positions that point into values take that entry divided
        /// by ten. Entries equal to -999 leave the point unchanged. Curve positions past the
        /// table's length are not touched.
        /// </summary>
        public void TransferInDSLIOArray(short[] values)
        {
            int[] ordering = { Constants.NO_DATA, Constants.NO_DATA, Constants.NO_DATA, Constants.NO_DATA, 0, Constants.NO_DATA,
                              Constants.NO_DATA, 1, Constants.NO_DATA, 2,Constants.NO_DATA, 3,Constants.NO_DATA, 4,Constants.NO_DATA,
                              5,Constants.NO_DATA, 6,Constants.NO_DATA, 7,Constants.NO_DATA, 8,Constants.NO_DATA, Constants.NO_DATA};
            for (int i = 0; i < this.Count; i++)
            {
                if(i >= ordering.Length) break;
                int n = ordering[i];
                if (n != Constants.NO_DATA)
                {
                    double valueInTenths = (double)values[n];
                    if (valueInTenths != -999.0)
                    {
                        SetByIndex(i, (valueInTenths / 10));
                    }
                }
                else
                {
                    SetByIndex(i, Constants.NO_DATA);
                }
            }
        }

        /// <summary>
        /// Each key here takes source's level at that frequency, interpolated between source keys
        /// or clamped to its end levels.
        /// </summary>
        public void CopyNalCurve(Curve source)
        {
            foreach (int freq in this)
            {
                this[freq] = source.InterpolateToFrequency(freq);
            }
        }

        public void CopyNalThirdOctaveByIndex(Curve source)
        {
            //This method copies NAL curves into this, just grabbing the closest 
            //  and not interpolating between, used mostly by inspire to make sure unused values
            //  stay into Tesla curves
            foreach (int freq in this)
            {
                // Non-matching frequencies give NO_DATA, which becomes the stored level.
                int index = source.IndexFromFrequency(freq);
                this[freq] = index == Constants.NO_DATA ? Constants.NO_DATA : source.GetByIndex(index);
            }
        }

        /// <summary>
        /// Temporarily adds the source's frequencies to this curve and copies all source levels in.
        /// The log10 fill then runs over the combined key set. Finally only the keys that were
        /// added are removed again. The original keys keep levels filled from the source grid, and
        /// source levels are copied onto keys both curves share.
        /// </summary>
        public void CopyThirdOctaveToAudiometric(Curve source)
        {
            List<int> toRemove = new List<int>();
            foreach (var i in source)
            {
                if (!this.ContainsKey(i))
                {
                    this.Add(i, source[i]);
                    toRemove.Add(i);
                }
                else
                {
                    this[i] = source[i];
                }
            }
            InterpolateMissingUsingLog10();
            foreach (var j in toRemove)
            {
                this.Remove(j);
            }
        }

        /// <summary>
        /// Values are matched by exact floating-point equality.
        /// </summary>
        public void Replace(double findValue, double replaceValue)
        {
            foreach (int freq in this)
            {
                if (this[freq] == findValue)
                {
                    this[freq] = replaceValue;
                }
            }
        }

        /// <summary>
        /// Caps each point at the limit's level where the limit has a valid value. Other points
        /// keep their level.
        /// </summary>
        public void LimitBy(Curve limit)
        {
            foreach (int freq in this)
            {
                double limitValue;
                if (limit.TryGetValue(freq, out limitValue) && limitValue != Constants.NO_DATA)
                {
                    this[freq] = Math.Min(this[freq], limitValue);
                }
            }
        }

        /// <summary>
        /// Returns a new curve on the same keys, and this curve is unchanged. Every stored level is
        /// multiplied by scale, including NO_DATA markers.
        /// </summary>
        public Curve GetScaledCurve(double scale)
        {
            Curve localCurve = new Curve(Keys);

            foreach (int freq in this)
            {
                localCurve[freq] = this[freq] * scale;
            }

            return localCurve;
        }

        /// <summary>
        /// Inclusive on both bounds. The scan stops at the first key above highFrequency because
        /// keys are sorted. Example: keys 250/500/1000/2000 with a range of 500 to 1000 return 500
        /// and 1000.
        /// </summary>
        public int[] GetKeysInFrequencyRange(int lowFrequency, int highFrequency)
        {
            List<int> inRange = new List<int>();

            for (int i = 0; i < Keys.Count; i++)
            {
                if (Keys[i] > highFrequency)
                {
                    break;
                }

                if (lowFrequency <= Keys[i] && highFrequency >= Keys[i])
                {
                    inRange.Add(Keys[i]);
                }
            }
            return inRange.ToArray();
        }

        /// <summary>
        /// Only levels this curve holds at the requested frequencies serve as anchors for the log10
        /// fill. The result follows ascending frequency order, not the order of the input array. A
        /// repeated frequency makes the constructor throw.
        /// </summary>
        public double[] GetValuesForFrequencySetInterpolated(int[] frequencies)
        {
            Curve interpolatedCurve = new Curve(frequencies);

            foreach (int freqency in frequencies)
            {
                double level;
                if (this.TryGetValue(freqency, out level))
                {
                    interpolatedCurve[freqency] = level;
                }
                else
                {
                    interpolatedCurve[freqency] = Constants.NO_DATA;
                }
            }

            interpolatedCurve.InterpolateMissingUsingLog10();

            return interpolatedCurve.Values.ToArray();
        }

        /// <summary>
        /// Requested frequencies that are not keys here come back as NO_DATA from the constructor.
        /// Results are in ascending frequency order.
        /// </summary>
        public double[] GetValuesInFrequencySet(int[] frequencies)
        {
            Curve frequencySetCurve = new Curve(frequencies);

            foreach (int freqency in frequencies)
            {
                double level;
                if (this.TryGetValue(freqency, out level))
                {
                    frequencySetCurve[freqency] = level;
                }
            }

            return frequencySetCurve.Values.ToArray();
        }

        /// <summary>
        /// Returns levels for keys in the inclusive range, in key order, markers included.
        /// </summary>
        public double[] GetValuesInFrequencyRange(int lowFrequency, int highFrequency)
        {
            List<double> range = new List<double>();

            for (int i = 0; i < Keys.Count; i++)
            {
                if (Keys[i] > highFrequency)
                {
                    break;
                }

                if (lowFrequency <= Keys[i] && highFrequency >= Keys[i])
                {
                    range.Add(this[Keys[i]]);
                }
            }
            return range.ToArray();
        }

        /// <summary>
        /// The distance to the key at or above the input is stored in below, and the distance to
        /// the key at or below it is stored in above. Ties go to the lower key. Example: keys
        /// 500/1000 with input 750 give 250 and 250, so the result is 500. Input 800 gives 200 and
        /// 300, so the result is 1000. The result is -1 only when neither neighbour exists, and the
        /// curve must be non-empty.
        /// </summary>
        public int GetClosestFrequency(int inputFrequency)
        {
            int closestFrequency = -1;
            int below = int.MaxValue;
            int above = int.MaxValue;

            int rationIndex = GetKeyByIndexGreaterThanOrEqualTo(inputFrequency);
            int internalIndex = GetKeyByIndexLessThanOrEqualTo(inputFrequency);

            if (rationIndex != -1)
            {
                below = GetKey(rationIndex) - inputFrequency;
            }
            if (internalIndex != -1)
            {
                above = inputFrequency - GetKey(internalIndex);
            }
            if (below >= above)
            {
                if (internalIndex != -1)
                {
                    closestFrequency = GetKey(internalIndex);
                }
            }
            else if (below < above)
            {
                if (rationIndex != -1)
                {
                    closestFrequency = GetKey(rationIndex);
                }
            }
            return closestFrequency;
        }
        #region Fields
        /// <summary>
        /// Created lazily by Inputs, not copied by Clone.
        /// </summary>
        private Curve m_inputLevels;
        private const int m_position = -1;
        public const double INVALIDVALUE = -1;
        /// <summary>
        /// Starts as NO_DATA and is only read or written through ConstantInput.
        /// </summary>
        private double m_constantInputLevel = Constants.NO_DATA;
        #endregion

    }
}
