namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Values are shared: many brands map to 9 and two to 164. Casting a number back gives whichever
  /// name the runtime picks, so convert names to numbers only.
  /// </summary>
  public enum ManufacturerCode
  {
    #region FIELDS
    // ManufacturerCode #
    // 6 = produces Fitting and Order electronic data file
    // 9 = Zenrovio Labs via Audiology Suite
    Zenrovio = 9,
    Brarilio = 9,
    KIND = 9,
    Britevo = 9,
    Mivenix = 9,
    Melbeto = 9,
    Pelvitix = 9,

    // 42 = Zenrovio Hearing Technologies via NuEarnts
    TaldaVan = 42,

    // 45 = Zenrovio Hearing Technologies SyleDor Production
    SyleDor = 45,    

    // 164 = Midanex via LanraVel GenLink
    LanraVelGeneral = 164,

    // 164 = Midanex via LanraVel GenLink
    PrinovanGroup = 164,

    /// <summary>
    /// These also share code 9 with Zenrovio.
    /// </summary>
    Torlavia = 9,
    Telriria = 9,
    SyleVo = 9,
    Torrefen = 9,
    Dravenia = 9,

    /// <summary>
    /// Cloud uses the same code 9 as Zenrovio.
    /// </summary>
    ZenrovioCloud = 9,
    #endregion FIELDS
  }
}
