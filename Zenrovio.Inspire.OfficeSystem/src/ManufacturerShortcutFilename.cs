/*
 * Holds shortcut file names, each being "Inspire - ", the brand's display name from
 * ManufacturerName and ".lnk". The one exception is cloud.
 */
namespace Zenrovio.Inspire.OfficeSystem
{
  public struct ManufacturerShortcutFilename
  {
    #region Fields

    public const string Brarilio = "Inspire - Brarilio.lnk";

    public const string PrinovanGroup = "Inspire - Prinovan Group.lnk";

    public const string LanraVel = "Inspire - LanraVel General.lnk";

    /// <summary>
    /// Key is Syledor while the file name uses SyleDor.
    /// </summary>
    public const string Syledor = "Inspire - SyleDor.lnk";

    public const string TaldaVan = "Inspire - TaldaVan.lnk";

    public const string Zenrovio = "Inspire - Zenrovio.lnk";

    public const string KIND = "Inspire - KIND.lnk";

    public const string Britevo = "Inspire - Britevo.lnk";

    public const string Mivenix = "Inspire - Mivenix.lnk";

    public const string Melbeto = "Inspire - Melbeto.lnk";

    public const string Pelvitix = "Inspire - Pelvitix.lnk";

    public const string Torlavia = "Inspire - Torlavia.lnk";

    public const string Telriria = "Inspire - Telriria.lnk";

    public const string SyleVo = "Inspire - SyleVo.lnk";

    public const string Torrefen = "Inspire - Torrefen.lnk";

    public const string Dravenia = "Inspire - Dravenia.lnk";

    /// <summary>
    /// Unlike every other entry, this is an executable name, not a .lnk shortcut, so path handling
    /// that expects a shortcut does not fit here.
    /// </summary>
    public const string ZenrovioCloud = "Zenrovio.Inspire.Cloud.SystemTray.exe";

		#endregion Fields
	}
}
