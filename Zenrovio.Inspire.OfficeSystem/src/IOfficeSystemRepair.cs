/*
 * Declares a sided repair selection carrying XML-serializable repair data.
 */
using Zenrovio.Framework.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
  public interface IOfficeSystemRepair : IOfficeSystemSidedSelection
  {
    IXmlTextSerializable Repair { get; set; }
  }
}
