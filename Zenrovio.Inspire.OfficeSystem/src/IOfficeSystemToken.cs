/*
 * Declares a cloneable item identifier with a GUID, empty and new flags, and creation and session
 * dates. Through ISerializationCacheable it also carries a cache context.
 */
using System;
using System.ComponentModel;

namespace Zenrovio.Inspire.OfficeSystem
{
  [TypeConverter(typeof(StringConverter))]
  public interface IOfficeSystemToken : ICloneable, ISerializationCacheable
  {
    Guid TokenID { get; }

    bool IsEmpty { get; }

    bool IsNew { get; }       

    DateTime CreateDate { get; }        

    DateTime SessionDate { get; }  
  }
}
