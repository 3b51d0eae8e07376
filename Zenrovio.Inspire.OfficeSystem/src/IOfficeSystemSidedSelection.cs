/*
 * Declares a selection assigned to a side, with a settable link to a sibling selection.
 */
namespace Zenrovio.Inspire.OfficeSystem
{
  public interface IOfficeSystemSidedSelection : IOfficeSystemSelection
  {
    OfficeSystemSide Side { get; set; }

    IOfficeSystemSidedSelection Sibling { get; set; }
  }
}
