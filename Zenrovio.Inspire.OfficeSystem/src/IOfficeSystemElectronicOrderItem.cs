/*
 * Declares one electronic order line tied to a paper selection and token. It carries its schema
 * OrderItem, a side, a settable sibling and its current electronic update. SynchronizeItem takes
 * the paper selection, and UpdateAdded is its event.
 */
using Zenrovio.Shared.OrderSchema;
using System;

namespace Zenrovio.Inspire.OfficeSystem
{
  public interface IOfficeSystemElectronicOrderItem : IOfficeSystemItem
  {
    event EventHandler UpdateAdded;

    string DatabaseID { get; }

    int TransactionID { get; }

    int TransactionItemID { get; }

    IOfficeSystemToken PaperToken { get; }

    IOfficeSystemSelection PaperSelection { get; }

    OrderItem OrderItem { get; }

    IOfficeSystemElectronicOrderItem Sibling { get; set; }

    OfficeSystemSide Side { get; set; }

    IOfficeSystemElectronicUpdate CurrentUpdate { get; }

    void SynchronizeItem(IOfficeSystemSelection selection);
  }
}
