/*
 * Maps each UserControlFunction value to a slot in the Taper's array, so callers index by function
 * instead of by integer.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
  public class UserControlTaper : Taper
  {
    /// <summary>
    /// Makes one slot per enum member, so a function whose integer value is at or above the member
    /// count falls past the end.
    /// </summary>
    public UserControlTaper() : base(new double[Enum.GetValues(typeof(UserControlFunction)).Length])
    {
    }
    public UserControlTaper(IEnumerable<double> inputArray) : base(inputArray)
    {
    }

    public double this[UserControlFunction fn]
    {
      get { return base[(int)fn]; }
      set { base[(int)fn] = value; }
    }
  }
}
