/*
 * Declares the members shared by orderable selections: product name, family, part number,
 * quantity, stock flag and warranty data. It also exposes the token and item of its electronic
 * order counterpart.
 */
using Zenrovio.Framework.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
  public interface IOfficeSystemSelection : IOfficeSystemItem
  {
    string ProductName { get; set; }

    int Quantity { get; set; }

    bool StockItem { get; set; }

    string PartNumber { get; set; }

    int ProductFamily { get; set; }

    IXmlTextSerializable Warranty { get; set; }

    IOfficeSystemToken ElectronicToken { get; }

    IOfficeSystemElectronicOrderItem ElectronicItem { get; }
  }
}
