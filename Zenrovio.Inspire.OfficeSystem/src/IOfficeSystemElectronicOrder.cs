/*
 * Declares the electronic counterpart of a paper order. It links back to the paper order and its
 * token, and holds its own electronic order items, a schema OrderHeader, an ElectronicOrderState
 * and a sent date. It also manages file attachments. SynchronizeItems takes a paper order, and
 * SendElectronically and StateChanged complete its transmission surface.
 */
using Zenrovio.Shared.OrderSchema;
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem
{
  public interface IOfficeSystemElectronicOrder : IOfficeSystemItem
  {
    event EventHandler StateChanged;

    string DatabaseID { get; }

    int TransactionID { get; }

    IOfficeSystemToken PaperToken { get; }

    IOfficeSystemOrder PaperOrder { get; }

    /// <summary>
    /// Electronic order items.
    /// </summary>
    IOfficeSystemItems OrderItems { get; }

    OrderHeader Header { get; }

    void SynchronizeItems(IOfficeSystemOrder order);

    ElectronicOrderState OrderState { get; }

    DateTime SentDate { get; }

    void AddFileAttachment(OfficeSystemFileAttachment file);

    void RemoveFileAttachment(OfficeSystemFileAttachment file);

    List<OfficeSystemFileAttachment> GetFileAttachments();

    void SendElectronically();
  }
}
