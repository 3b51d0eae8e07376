/*
 * Declares the user item, whose preferences are an XmlDocument, with an Update method.
 */
using System.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
  public interface IOfficeSystemUser : IOfficeSystemBaseItem, IOfficeSystemCommon
  {
    XmlDocument PreferencesXml { get; set; }

    void Update();
  }
}
