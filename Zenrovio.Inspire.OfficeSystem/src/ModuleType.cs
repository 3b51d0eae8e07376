/*
 * Classifies a module as Fitting or Order, with Unknown as zero.
 */
namespace Zenrovio.Inspire.OfficeSystem
{
  public enum ModuleType
  {
    #region FIELDS
    Unknown,
    Fitting,
    Order,
    #endregion FIELDS
  }
}
