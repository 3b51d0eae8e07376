/*
 * Declares a sided hearing-aid selection that can link a fitting, with XML-serializable selection
 * and option-manager data.
 */
using Zenrovio.Framework.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
  public interface IOfficeSystemHearingAid : IOfficeSystemSidedSelection, IOfficeSystemSelectionWithFitting
  {
    IXmlTextSerializable Selection { get; set; }

    IXmlTextSerializable OptionManager { get; set; }
  }
}
