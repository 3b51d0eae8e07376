/*
 * Looks up fixed per-band values for Broadband16To10KHz by using the enum's integer value as an
 * index into 16-entry tables of hertz values and cached Broadband100 values, so any value outside
 * 0 to 15 throws IndexOutOfRangeException.
 */
using System.Linq;

namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
  public static class Broadband16To10KHzExtensions
  {
    private static readonly int[] Frequencies = new int[]
    {
        200, 600, 1300, 1900, 2500, 3100, 3800, 4400,
        5000, 5600, 6300, 6900, 7500, 8100, 8800, 9400
    };

    private static readonly int[] GeometricCenterFrequencies = new int[]
    {
        200, 600, 1300, 1900, 2500, 3100, 3800, 4400,
        5000, 5600, 6300, 6900, 7500, 8100, 8800, 9400
    };

    /// <summary>
    /// Static initializers run in textual order, so this must stay after
    /// GeometricCenterFrequencies: it calls GeometricCenterFrequency for every enum value while the
    /// class initializes and caches each Broadband100 result for ToBroadband100.
    /// </summary>
    private static readonly Broadband100[] Broadband16To10KHzBandCenters = Enumerator<Broadband16To10KHz>.Values
      .Select(broadband16 => ((Broadband16To10KHz)broadband16).GeometricCenterFrequency()
      .Broadband100()).ToArray();

    /// <summary>
    /// For example, the band with integer value 2 returns 1300.
    /// </summary>
    public static int Frequency(this Broadband16To10KHz value) 
    {
      return Frequencies[(int)value];
    }

    public static int GeometricCenterFrequency(this Broadband16To10KHz value) 
    {
      return GeometricCenterFrequencies[(int)value];
    }

    public static Broadband100 ToBroadband100(this Broadband16To10KHz value) 
    {
      return Broadband16To10KHzBandCenters[(int)value];
    }
  }
}
