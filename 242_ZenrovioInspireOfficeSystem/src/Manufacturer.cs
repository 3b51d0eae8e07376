namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Zero is Unknown; the other names match those in the per-manufacturer string tables.
  /// </summary>
  public enum Manufacturer
  {
    #region FIELDS
    Unknown,
    Zenrovio,
    TaldaVan,
    Brarilio,
    SyleDor,
    LanraVelGeneral,
    PrinovanGroup,
    KIND,
    Britevo,
    Mivenix,
    Melbeto,
    Pelvitix,
    Torlavia,
    ZenrovioCloud,
    Telriria,
    SyleVo,
    Torrefen,
    Dravenia,
    Elroto = 18,
    #endregion FIELDS
  }
}
