/*
 * Enumerates the kinds of change an action can undergo, zero meaning Unknown.
 */
namespace Zenrovio.Inspire.OfficeSystem
{
  public enum ActionChangedType
  {
    Unknown = 0,
    Added = 1,
    Removed = 2,
    Updated = 3,
  }
}
