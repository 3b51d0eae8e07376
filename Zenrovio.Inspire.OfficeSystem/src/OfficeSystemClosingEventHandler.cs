namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Represents the method that will handle OfficeSystemRoot instance's closing event.
  /// </summary>
  /// <param name="sender">Inspire.Client.OfficeSystem.OfficeSystemRoot</param>
  public delegate void OfficeSystemClosingEventHandler(
    object sender, OfficeSystemClosingEventArgs args);

}
