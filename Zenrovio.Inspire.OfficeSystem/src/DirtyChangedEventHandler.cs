namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Represents the method that will handle IOfficeSystemItem instance's is dirty changes.
  /// </summary>
  /// <param name="sender">Inspire.Client.OfficeSystem.OfficeSystemItem</param>
  public delegate void DirtyChangedEventHandler(object sender, DirtyChangedEventArgs e);

}
