/*
 * Declares a sided selection that links to a fitting and holds a serial number.
 */
namespace Zenrovio.Inspire.OfficeSystem
{
  public interface IOfficeSystemSelectionWithFitting : IOfficeSystemSidedSelection
  {
    IOfficeSystemFitting Fitting { get; set; }
    string SerialNumber { get; set; }
  }
}
