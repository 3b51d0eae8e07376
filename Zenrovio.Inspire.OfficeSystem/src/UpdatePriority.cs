/*
 * Ranks update priority: Low is 0, Normal 1 and High 2.
 */
namespace Zenrovio.Inspire.OfficeSystem
{
  public enum UpdatePriority
  {
    #region FIELDS
    Low = 0,

    Normal = 1,

    High = 2,
    #endregion FIELDS
  }
}
