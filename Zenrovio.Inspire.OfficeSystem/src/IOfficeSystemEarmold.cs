/*
 * Declares a sided earmold selection carrying XML-serializable earmold data and an
 * electronic-impressions flag.
 */
using Zenrovio.Framework.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
  public interface IOfficeSystemEarmold : IOfficeSystemSidedSelection
  {
    IXmlTextSerializable Earmold { get; set; }

    bool HasElectronicImpressions { get; set; }
  }
}
