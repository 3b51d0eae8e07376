/*
 * Requires equality, hashing and ToString, and attaches a StringConverter as the type converter.
 */
using System.ComponentModel;

namespace Zenrovio.Inspire.OfficeSystem
{
  [TypeConverter(typeof(StringConverter))]
  public interface IOfficeSystemCommon
  {
    bool Equals(object obj);

    int GetHashCode();

    string ToString();
  }
}
