/*
 * Declares an item whose logged payload is an XML-text-serializable object.
 */
using Zenrovio.Framework.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
  public interface IOfficeSystemDataLogger : IOfficeSystemItem
  {
    IXmlTextSerializable Data { get; set; }
  }
}
