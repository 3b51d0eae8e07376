namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Numeric values are not in lifecycle order: Queued is 2 and Open is 3, yet Closed is 1. Compare
  /// states by name, never by ordering of values.
  /// </summary>
  public enum ElectronicOrderState
  {
    #region FIELDS

    /// <summary>Undefined - Closed states</summary>
    Undefined = -1,

    /// <summary>Draft state, transmission queued, and prior to transmission</summary>
    Draft = 0,

    /// <summary>Manufacturer processing - Order transmitted and accepted</summary>
    Closed = 1,

    /// <summary>Transmission queued - manufacturer's production system offline</summary>
    Queued = 2,

    /// <summary>Order transmitted, awaiting manufacturer response</summary>
    Open = 3,

    /// <summary>Order transaction cancelled by manufacturer</summary>
    Cancelled = 4,

    /// <summary>Order state is unknown</summary>
    Unknown = 5,
    #endregion
	}
}
