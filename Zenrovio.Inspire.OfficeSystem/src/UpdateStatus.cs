namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Mixed is 0, so a default value reads as Mixed rather than Undefined, which is 1.
  /// </summary>
  public enum UpdateStatus
  {
    #region FIELDS

    Mixed = 0,

    Undefined = 1,

    Transmitted = 2,

    OrderReceived = 3,

    Accepted = 4,

    Declined = 5,

    ManufacturerRequest = 6,

    Modified = 7,

    Cancelled = 8,

    ProductionStatus = 9,

    BackOrder = 10,

    BackOrderFulfilled = 11,

    ReceivedProduct = 12,

    Shipped = 13,

    PartialShipped = 14,

    MemoUpdate = 15,
    /// <summary>
    /// The later values are implicit-style additions; keep numbers fixed since they may be stored.
    /// </summary>
    OrderPlacedViaPrinter = 16,
    RequestCancel = 17,
    TransmissionIssue = 18,
    ModificationRequest = 19,
    /// <summary>The order item was submitted and no status update has been read for it yet.</summary>
    Submitted = 20,
    #endregion FIELDS
  }
}
