namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Placeholder selection that carries a fitting which has no real selection behind it.
  /// </summary>
  public interface IOfficeSystemDummySelection : IOfficeSystemSelectionWithFitting
  {
  }
}
