using Zenrovio.Shared.OrderSchema;
using System.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Converts office system objects into order schema objects for sending and printing.
  /// </summary>
  public interface IOrderSchemaBuilder
  {
    /// <summary>
    /// Gives the whole order as XML text.
    /// </summary>
    string CreateOrderXmlString(IOfficeSystemOrder order);

    /// <summary>
    /// Create OrderHeaderAudiogram object from Inspire audiogram object.
    /// </summary>
    /// <param name="audiogram">audigoram object to create OrderHeaderAudiogram object</param>
    OrderHeaderAudiogram CreateOrderHeaderAudiogram(IOfficeSystemAudiogram audiogram);

    /// <summary>
    /// The header and items built here form the order made by CreateOrder.
    /// </summary>
    OrderHeader CreateOrderHeader(IOfficeSystemOrder order);

    /// <summary>
    /// Same as the overload with runOrderPrintLogic false unless the implementation says otherwise.
    /// </summary>
    OrderItem CreateOrderItem(IOfficeSystemSelection selection);

    /// <param name="runOrderPrintLogic">If true the order is being created for the printer</param>
    OrderItem CreateOrderItem(IOfficeSystemSelection selection, bool runOrderPrintLogic);

    /// <summary>
    /// Builds the full order object from the paper order.
    /// </summary>
    Order CreateOrder(IOfficeSystemOrder order);

    /// <summary>
    /// Retrieves the Data from public data
    /// </summary>
    XmlDocument GetPublicData(IOfficeSystemElectronicOrder order);

    /// <summary>
    /// Retrieves the data from public data
    /// </summary>
    XmlDocument GetPublicData(IOfficeSystemElectronicOrderItem orderItem);
  }
}
