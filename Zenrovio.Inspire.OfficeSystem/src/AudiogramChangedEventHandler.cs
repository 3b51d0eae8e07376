namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Represents the method that will handle IOfficeSystemAudiogram instance's audiogram changes.
  /// </summary>
  /// <param name="sender">Inspire.Client.OfficeSystem.OfficeSystemAudiogram</param>
  public delegate void AudiogramChangedEventHandler(object sender, AudiogramChangedEventArgs args);

}
