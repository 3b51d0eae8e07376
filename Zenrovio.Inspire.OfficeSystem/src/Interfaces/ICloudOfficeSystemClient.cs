/*
 * Declares cloud client access: check, get and set a remote-programming identifier, plus first and
 * last name and a nullable birth date.
 */
using System;

namespace Zenrovio.Inspire.OfficeSystem.Interfaces
{
  public interface ICloudOfficeSystemClient
  {
    bool HasRemoteProgrammingIdentifier();
    string GetRemoteProgrammingIdentifier();
    void SetRemoteProgrammingIdentifier(string identifier);
    string GetFirstName();
    string GetLastName();
    DateTime? GetBirthDate();
  }
}
