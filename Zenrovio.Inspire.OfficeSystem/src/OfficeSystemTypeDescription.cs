namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Description texts of the item kinds that describe themselves by their kind.
  /// </summary>
  public struct OfficeSystemTypeDescription
  {
    public const string DataLogger = "Data Logger";

    public const string Fitting = "Fitting";

    public const string Order = "Order";
  }
}
