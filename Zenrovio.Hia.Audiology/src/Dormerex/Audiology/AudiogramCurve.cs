using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// Curve, but holding points for plotting
    /// that can have an Audiogram point type.
    /// This is being used on Audiograms.
    /// </summary>
  [Serializable]
  public class AudiogramCurve : SortedList<int, AudiogramPoint>, ICloneable
  {
      /// <summary>
      /// An invalid value which is often used to represent a frequency that has no measured point.
      /// </summary>
      public const double INVALIDVALUE = -1.0;

      /// <summary>
      /// instantiate new AudiogramCurve
      /// </summary>
      public AudiogramCurve()
      : base(11)
      {
      }

      /// <summary>
      /// instantiate new AudiogramCurve
      /// </summary>
      /// <param name="capacity"></param>
      public AudiogramCurve(int capacity)
      : base(capacity)
      {
      }

      /// <summary>
      /// instantiate new AudiogramCurve from list of frequency keys
      /// </summary>
      /// <param name="keys"></param>
      public AudiogramCurve(ICollection<int> keys)
      : base(keys.Count)
      {
          // Every key starts with the -32767.0 placeholder marked Normal. CountOfValid and the PTA
          // check skip that value.
          foreach(int frequency in keys)
              this.Add(frequency, new AudiogramPoint(-32767.0, AudiogramPointType.Normal));
      }

      /// <summary>
      /// instantiate new AudiogramCurve from a Curve
      /// </summary>
      /// <param name="curve"></param>
      public AudiogramCurve(Curve curve)
      : base(curve.Keys.Count)
      {
          foreach(int frequency in curve.Keys)
          {
              // -32767.0 and NaN are kept as values but marked NoResponse, so the PTA leaves them
              // out.
              if(curve[frequency] == -32767.0 ||
                  double.IsNaN(curve[frequency]))
                  this.Add(frequency, new AudiogramPoint(curve[frequency]) { AudiogramPointType = AudiogramPointType.NoResponse});
              else
                  this.Add(frequency, new AudiogramPoint(curve[frequency]) { AudiogramPointType = AudiogramPointType.Normal });
          }
      }

      /// <summary>
      /// Property to return the PTA representation of this AudiogramCurve
      /// </summary>
      public double PureToneAverage
      {
        get { return CalculatePureToneAverage(3); }
      }

      /// <summary>
      /// Counts the number of valid points in this curve
      /// </summary>
      public int CountOfValid
      {
        get
        {
          var i = 0;

          foreach (int frequency in this.Keys)
          {
            // Checks only the placeholder value, so a NoResponse point with any other value is
            // still counted.
            if (this[frequency].Value != -32767.0)
              i++;
          }

          return i;
        }
      }

      /// <summary>
      /// Calculates the Pure Tone Average of an AudiogramCurve
      /// </summary>
      /// <param name="numberOfPoints"></param>
      public double CalculatePureToneAverage(int numberOfPoints = 3)
      {
        int[] ptaFrequencies = null;
        // Any count other than 3 uses the four-frequency set, including 2 or 5.
        if (numberOfPoints == 3)
        {
          ptaFrequencies = new int[] { 500, 1000, 2000 };
        }
        else
        {
          ptaFrequencies = new int[] { 500, 1000, 2000, 4000 };
        }
        double pta;

        IEnumerable<KeyValuePair<int, AudiogramPoint>> queryableAudiogram = this.AsEnumerable()
            .Where(x => ptaFrequencies.Contains(x.Key))
            .Where(x => AudiogramPointIsValidForPta(x.Value));

        int countOfValidPoints = queryableAudiogram.Count();

        // Each frequency needs a valid point. Keys are unique, so one missing or NoResponse point
        // gives NaN. Example: 20, 30, 40 dB at 500/1000/2000 gives 30.
        if (countOfValidPoints == ptaFrequencies.Count())
          pta = queryableAudiogram.Select(x => x.Value.Value).Average();
        else
          pta = double.NaN;

        return pta;
      }

      /// <summary>
      /// Returns one average per set, in the same order. A set with a repeated frequency can never
      /// reach its count and always yields NaN.
      /// </summary>
      public List<double> CalculatePureToneAverageOfAllFrequencySets(List<int[]> arrayList)
      {
        List<double> ptaList = new List<double>();
        IEnumerable<KeyValuePair<int, AudiogramPoint>> queryableAudiogram = this.AsEnumerable();
        foreach (var freqSet in arrayList)
        {
          IEnumerable<KeyValuePair<int, AudiogramPoint>> filteredQueryableAudiogram = queryableAudiogram
                      .Where(x => freqSet.Contains(x.Key))
                      .Where(x => AudiogramPointIsValidForPta(x.Value));
          // Materialised once so the count and the average read the same filtered points.
          List<KeyValuePair<int, AudiogramPoint>> listOfFilteredQueryableAudiogram = filteredQueryableAudiogram.ToList();
          
          int countOfValidPoints = listOfFilteredQueryableAudiogram.Count;
          if (countOfValidPoints == freqSet.Count())
            ptaList.Add(listOfFilteredQueryableAudiogram.Select(x => x.Value.Value).Average());
          else
            ptaList.Add(double.NaN);
        }
        return ptaList;
      }

      private bool AudiogramPointIsValidForPta(AudiogramPoint audiogramPoint)
      {
        if (audiogramPoint.AudiogramPointType == AudiogramPointType.NoResponse)
          return false;
        // Excludes the -32767 placeholder along with any value below -10 dB.
        if (audiogramPoint.Value < -10.0)
          return false;

        return true;
      }

      /// <summary>
      /// returns string summary of AudiogramCurve
      /// </summary>
      /// <returns>string</returns>
      public override string ToString()
      {
          string stringToAdd;
          StringBuilder sb = new StringBuilder();
          foreach (int freq in Keys)
          {
              AudiogramPoint point = this[freq];
              
              // Estimated and NoResponse points both print as "NR". Example output: "20@500,
              // NR@1000".
              if (point.AudiogramPointType == AudiogramPointType.Normal)
                  stringToAdd = point.Value.ToString("0", CultureInfo.InvariantCulture);
              else
                  stringToAdd = "NR";
              string displayString = stringToAdd + "@" + freq.ToString("0", CultureInfo.InvariantCulture) + ", ";
              sb.Append(displayString);
          }

          // Trims the trailing ", ". An empty curve yields "".
          if (sb.Length >= 2)
              sb.Remove(sb.Length-2, 2);
          string pointsText = sb.ToString();

          return pointsText;
      }

      #region ICloneable Members

      /// <summary>
      /// Clone Audiogram Curve
      /// </summary>
      /// <returns></returns>
      public object Clone()
      {
          // New points are created, so changing a point in the clone leaves the original
          // untouched. The clone uses the default capacity.
          AudiogramCurve clone = new AudiogramCurve();
          foreach (int key in Keys)
          {
              clone.Add(key, new AudiogramPoint(this[key].Value, this[key].AudiogramPointType));
          }
          return clone;
      }

        #endregion
    }
}
