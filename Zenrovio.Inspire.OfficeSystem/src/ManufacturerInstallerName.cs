namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Installer names; PrinovanGroup and LanraVel values do not equal their key names.
  /// </summary>
  public struct ManufacturerInstallerName
  {
    #region Fields

    public const string Brarilio = "Brarilio";

    /// <summary>
    /// Note the value carries the LanraVel prefix.
    /// </summary>
    public const string PrinovanGroup = "LanraVelPrinovanGroup";

    public const string LanraVel = "LanraVelGeneral";

    public const string Syledor = "SyleDor";

    public const string TaldaVan = "TaldaVan";

    public const string Zenrovio = "Zenrovio";

    public const string KIND = "KIND";

    public const string Britevo = "Britevo";

    public const string Mivenix = "Mivenix";

    public const string Melbeto = "Melbeto";

    public const string Pelvitix = "Pelvitix";
    
    public const string Torlavia = "Torlavia";

    public const string Telriria = "Telriria";

    public const string SyleVo = "SyleVo";

    public const string Torrefen = "Torrefen";

    public const string Dravenia = "Dravenia";

    /// <summary>
    /// Unlike other cloud tables, cloud has its own installer name.
    /// </summary>
    public const string ZenrovioCloud = "ZenrovioCloud";

		#endregion Fields
	}
}
