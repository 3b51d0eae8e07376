namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Description texts of the ear an item is for.
  /// </summary>
  public struct OfficeSystemSideDescription
  {
    public const string Left = "Left";

    public const string Right = "Right";

    /// <summary>
    /// "Left" or "Right" for the fitting's side; empty when the side is unknown.
    /// </summary>
    public static string GetSelectionSideDescription(IOfficeSystemFitting fitting)
    {
      return GetSideDescription(fitting.Side);
    }

    /// <summary>
    /// "Left" or "Right" for the selection's side; empty when the side is unknown.
    /// </summary>
    public static string GetSelectionSideDescription(IOfficeSystemSidedSelection selection)
    {
      return GetSideDescription(selection.Side);
    }

    private static string GetSideDescription(OfficeSystemSide side)
    {
      switch (side)
      {
        case OfficeSystemSide.Left:
          return Left;
        case OfficeSystemSide.Right:
          return Right;
        default:
          return string.Empty;
      }
    }
  }
}
