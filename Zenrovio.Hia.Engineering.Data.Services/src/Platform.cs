/*
 * Platform and PlatformRevision are named items carrying a version, an integer for one and a
 * string for the other, which ToString appends in parentheses to the base text. Platforms and
 * PlatformRevisions are plain lists that look up members by ID with a linear scan.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;

using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.Engineering.Data.Services
{
  public class Platform : Item
  {
    #region * member variables *
    int m_iVersion;
    #endregion

    #region * constructors *

    public Platform() { }

    public Platform(int ID, string Name, int version)
      : base(ID, Name)
    {
      m_iVersion = version;
    }
    #endregion

    #region * public properties *

    public int Version { get { return m_iVersion; } }

    #endregion

    #region * member functions *

    /// <summary>
    /// The invariant culture fixes the integer format, so version 3 always appends "(3)".
    /// </summary>
    override public string ToString()
    {
      StringBuilder sb = new StringBuilder(base.ToString());
      sb.AppendFormat(CultureInfo.InvariantCulture, "({0})", Version);
      return sb.ToString();
    }

    #endregion
  }

  public class PlatformRevision : Item
  {
    #region * member variables *
    string m_sVersion;
    #endregion

    #region * constructors *

    /// <summary>
    /// Version starts empty here, so ToString appends "()"; the other constructor stores whatever
    /// string it receives.
    /// </summary>
    public PlatformRevision() { m_sVersion = String.Empty; }

    public PlatformRevision(int ID, string Name, string Version)
      : base(ID, Name)
    {
      m_sVersion = Version;
    }

    #endregion

    #region * public properties *

    public string Version { get { return m_sVersion; } set { m_sVersion = value; } }

    #endregion

    #region * member functions *

    override public string ToString()
    {
      return base.ToString() + "(" + Version + ")";
    }


    #endregion

  }

  public class PlatformRevisions : List<PlatformRevision>
  {
    #region * member functions *

    /// <summary>
    /// Returns the first match, so later items sharing an ID are unreachable; a missing ID throws
    /// EngineeringException rather than returning null.
    /// </summary>
    public PlatformRevision GetByKey(int ID)
    {
      foreach (PlatformRevision s in this)
      {
        if (s.ID == ID) { return s; }
      }

      throw (new EngineeringException("ID not found"));
    }

    #endregion

  }

  public class Platforms : List<Platform>
  {
    #region * member functions *

    /// <summary>
    /// Same first-match scan and exception as PlatformRevisions.GetByKey.
    /// </summary>
    public Platform GetByKey(int ID)
    {
      foreach (Platform s in this)
      {
        if (s.ID == ID) { return s; }
      }

      throw (new EngineeringException("ID not found"));
    }

    #endregion

  }

}
