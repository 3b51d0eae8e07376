/*
 * Maps each manufacturer to its NOAH 4 resource executable name. Each name is
 * Zenrovio.Noah4Resource, a dot, the brand as the value spells it, and .exe. Being const, each
 * value is compiled into the assemblies that use it.
 */
namespace Zenrovio.Inspire.OfficeSystem
{
  public struct ManufacturerNoah4ResourceFilename
  {
    #region Fields

    public const string Brarilio = "Zenrovio.Noah4Resource.Brarilio.exe";

    /// <summary>
    /// Uses PrinovanGroup alone, unlike the installer name, which carries a LanraVel prefix.
    /// </summary>
    public const string PrinovanGroup = "Zenrovio.Noah4Resource.PrinovanGroup.exe";

    /// <summary>
    /// Key is LanraVel but the file uses LanraVelGeneral.
    /// </summary>
    public const string LanraVel = "Zenrovio.Noah4Resource.LanraVelGeneral.exe";

    /// <summary>
    /// The key is spelled Syledor, but the value, like the Manufacturer enum, uses SyleDor.
    /// </summary>
    public const string Syledor = "Zenrovio.Noah4Resource.SyleDor.exe";

    public const string TaldaVan = "Zenrovio.Noah4Resource.TaldaVan.exe";

    /// <summary>
    /// ZenrovioCloud holds this same string, so a lookup by file name returns both entries.
    /// </summary>
    public const string Zenrovio = "Zenrovio.Noah4Resource.Zenrovio.exe";

    public const string KIND = "Zenrovio.Noah4Resource.KIND.exe";

    public const string Britevo = "Zenrovio.Noah4Resource.Britevo.exe";

    public const string Mivenix = "Zenrovio.Noah4Resource.Mivenix.exe";

    public const string Melbeto = "Zenrovio.Noah4Resource.Melbeto.exe";

    public const string Pelvitix = "Zenrovio.Noah4Resource.Pelvitix.exe";

    public const string Torlavia = "Zenrovio.Noah4Resource.Torlavia.exe";

    public const string Telriria = "Zenrovio.Noah4Resource.Telriria.exe";

    public const string SyleVo = "Zenrovio.Noah4Resource.SyleVo.exe";

    public const string Torrefen = "Zenrovio.Noah4Resource.Torrefen.exe";

    public const string Dravenia = "Zenrovio.Noah4Resource.Dravenia.exe";

    /// <summary>
    /// Cloud points at the Zenrovio resource file.
    /// </summary>
    public const string ZenrovioCloud = "Zenrovio.Noah4Resource.Zenrovio.exe";

		#endregion
	}
}
