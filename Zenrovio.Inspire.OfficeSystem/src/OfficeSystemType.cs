/*
 * Enumerates the item kinds reported through SpecificType. Values are implicit from zero, so
 * inserting a member shifts the numbers of all later ones.
 */
namespace Zenrovio.Inspire.OfficeSystem
{
  public enum OfficeSystemType
  {
    #region FIELDS
    Unknown,
    Audiogram,
    HearingAid,
    Earmold,
    Fitting,
    StockItem,
    Warranty,
    Repair,
    Order,
    Client,
    User,
    Root,
    Token,
    DataLogger,
    ElectronicOrder,
    ElectronicOrderItem,
    ElectronicUpdate,
    DummySelection,
    #endregion FIELDS
    // Names that Zenrovio.Inspire.Main uses.
    AllShapeOrder,
    LowPower,
    PaperOrder,
    RealEar,
    RealEarLight,
    WirelessPaperOrder,
  }
}
