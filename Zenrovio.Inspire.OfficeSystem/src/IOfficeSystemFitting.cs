using Zenrovio.Framework.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Fitting record tied to a sided selection and to the fitting on the other ear through Sibling.
  /// </summary>
  public interface IOfficeSystemFitting : IOfficeSystemItem
  {
    /// <summary>
    /// The hearing aid selection that this fitting belongs to.
    /// </summary>
    IOfficeSystemSelectionWithFitting ReferencedSelection { get; set; }

    OfficeSystemSide Side { get; set; }

    IOfficeSystemFitting Sibling { get; set; }    

    IXmlTextSerializable Fitting { get; set; }

    /// <summary>
    /// returns the product family of the accessory...see NFP_ProductData.family_id field
    /// </summary>
    string ProductName { get; set; }

    /// <summary>
    /// This value is unique to F2F and is used by the AFS tools to determine what product to modify
    /// when a door open event occurs.  The Diopter tool has been updated as well, but DFit does not have
    /// this ability and so continues on with the old assumption that the most recent product in the case is
    /// the one that needs to be modified
    /// </summary>
    int ProductFamily { get; set; }    

    /// <summary>
    /// Raw bytes used only when the root reports SupportsFastData.
    /// </summary>
    byte[] FastViewData { get; set; }
  }
}
