namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Constant icon file names, one per brand.
  /// </summary>
  public struct ManufacturerIconFilename
  {
    #region Fields

    /// <summary>
    /// Keys here use Syledor and LanraVel, so they differ in spelling from the Manufacturer enum
    /// names.
    /// </summary>
    public const string Brarilio = "Inspire_Brarilio.ico";

    public const string PrinovanGroup = "Inspire_PrinovanGroup.ico";

    public const string LanraVel = "Inspire_LanraVel.ico";

    public const string Syledor = "Inspire_Syledor.ico";

    public const string TaldaVan = "Inspire_TaldaVan.ico";

    public const string Zenrovio = "Inspire_Zenrovio.ico";
    public const string KIND = "Inspire_KIND.ico";

    public const string Britevo = "Inspire_Britevo.ico";

    public const string Mivenix = "Inspire_Mivenix.ico";

    public const string Melbeto = "Inspire_Melbeto.ico";

    public const string Pelvitix = "Inspire_Pelvitix.ico";

    public const string Torlavia = "Inspire_Torlavia.ico";
    public const string Telriria = "Inspire_Telriria.ico";

    public const string SyleVo = "Inspire_SyleVo.ico";

    public const string Torrefen = "Inspire_Torrefen.ico";

    public const string Dravenia = "Inspire_Dravenia.ico";

    /// <summary>
    /// Cloud reuses the Zenrovio icon file.
    /// </summary>
    public const string ZenrovioCloud = "Inspire_Zenrovio.ico";

		#endregion Fields
	}
}
