/*
 * Declares a paper order item. It has a completeness flag with names of missing data, order items
 * with Count and MaxCount, a schema header and a last-printed date. AddOrderItem takes a
 * selection, and CreateElectronicOrder yields the linked electronic order reachable through
 * ElectronicOrder.
 */
using Zenrovio.Shared.OrderSchema;
using System;

namespace Zenrovio.Inspire.OfficeSystem
{
  public interface IOfficeSystemOrder : IOfficeSystemItem
  {
    bool IsDataComplete { get; }

    string[] MissingData { get; }

    DateTime LastPrinted { get; set; }

    /// <summary>
    /// Order items
    /// </summary>
    IOfficeSystemItems OrderItems { get; }

    int Count { get; }

    int MaxCount { get; }

    OrderHeader Header { get; }

    void AddOrderItem(IOfficeSystemSelection selection);

    IOfficeSystemToken ElectronicToken { get; }

    IOfficeSystemElectronicOrder ElectronicOrder { get; }

    IOfficeSystemElectronicOrder CreateElectronicOrder();
  }
}
