/*
 * Shell is a named item with no data of its own; Shells finds one by ID with a linear scan,
 * returning the first match and throwing EngineeringException when none matches.
 */
using System.Collections.Generic;

using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.Engineering.Data.Services
{
  public class Shell : Item
  {
    #region * constructors *

    public Shell() { }

    public Shell(int ID, string Name)
      : base(ID, Name) { }

    #endregion
  }

  public class Shells : List<Shell>
  {
    #region * member functions *
    
    public Shell GetByKey(int ID)
    {
      foreach (Shell s in this)
      {
        if (s.ID == ID) { return s; }
      }

      throw (new EngineeringException("ID not found"));
    }

    #endregion

  }

}
