namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Gives the program the office system root that is in use.
  /// </summary>
  public static class OfficeSystemManager
  {
    /// <summary>
    /// The root of the running office system; null until one is created.
    /// </summary>
    public static IOfficeSystemRoot CurrentRoot
    {
      get { return OfficeSystemRoot.Instance; }
    }
  }
}
