/*
 * Holds manufacturer display names as string constants. Because they are const, C# compiles each
 * value into every assembly that uses it, so changing one requires rebuilding those callers. Most
 * values equal the member name.
 */
namespace Zenrovio.Inspire.OfficeSystem
{
  public struct ManufacturerName
  {
    #region Fields

    public const string Zenrovio = "Zenrovio";

    public const string TaldaVan = "TaldaVan";

    public const string Brarilio = "Brarilio";

    public const string SyleDor = "SyleDor";

    /// <summary>
    /// Contains a space, so it does not equal Manufacturer.LanraVelGeneral.ToString().
    /// </summary>
    public const string LanraVelGeneral = "LanraVel General";

    /// <summary>
    /// Contains a space, so it does not equal Manufacturer.PrinovanGroup.ToString().
    /// </summary>
    public const string PrinovanGroup = "Prinovan Group";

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
    /// Cloud shows the same name as Zenrovio, so lookups by name cannot tell them apart.
    /// </summary>
    public const string ZenrovioCloud = "Zenrovio";

		#endregion Fields
	}
}
