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
    // Named by the framework MVC (Zenrovio.Inspire.Framework.MVC).
    Audiosonics = 19,
    Siemens = 20,
    Zounds = 21,
    Etymotic = 22,
    Resoundlinx = 23,
    Widex = 24,
    Individual = 25,
    AllSet500C = 26,
    #endregion FIELDS
    // Names that Zenrovio.Inspire.Main uses.
    AnhuiHeAo = 26,
    Sonic = 27,
    ViennaSound = 28,
    // Names that Zenrovio.Inspire.Host.PatientBase uses (skins of their own).
    AudiofonBrazil = 29,
    Unitron = 30,
  }
}
