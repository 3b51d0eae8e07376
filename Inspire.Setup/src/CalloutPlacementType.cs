/*
 * Lists the axes a callout may be placed along, or none.
 */
namespace Inspire.Setup
{
  public enum CalloutPlacementType
  {
    None,
    LeftRight,
    TopBottom
  }
}
