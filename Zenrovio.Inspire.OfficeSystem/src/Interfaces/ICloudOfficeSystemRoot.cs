/*
 * Extends the office-system root with identifier checks and patient selection, a patient browser
 * and selection state. SelectPatientUsingIdentifier reports a lock through its out flag.
 */
namespace Zenrovio.Inspire.OfficeSystem.Interfaces
{
  public interface ICloudOfficeSystemRoot : IOfficeSystemRoot
  {
    bool IsIdentifierInUse(string identifier);
    bool SelectPatientUsingIdentifier(string identifier, out bool isPatientLocked);
    bool ShowPatientBrowser();
    bool IsPatientSelected { get; }
    string LaunchModuleIdentifier { get; }
    string CloudOfficeSystemName { get; }
    ICloudOfficeSystemClient CloudClient { get; }
  }
}
