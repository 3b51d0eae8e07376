/*
 * Declares a status update record keyed by database, transaction and item IDs, carrying an
 * UpdateStatus.
 */
namespace Zenrovio.Inspire.OfficeSystem
{
  public interface IOfficeSystemElectronicUpdate : IOfficeSystemBaseItem
  {
    int StatusUpdateID { get; }

    string DatabaseID { get; }

    int TransactionID { get; }

    int TransactionItemID { get; }

    UpdateStatus Status { get; }
  }
}
