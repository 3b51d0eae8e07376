namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Version text per module; names follow the DataFormatCodePrivate and ModuleIDEnum entries.
  /// </summary>
  public struct ManufacturerVersionDisplayText
  {
    #region Fields

    public const string ZenrovioFitting = "Zenrovio Fitting";

    public const string ZenrovioOrder = "Zenrovio Order";

    public const string TaldaVanFitting = "TaldaVan Fitting";

    public const string TaldaVanOrder = "TaldaVan Order";

    public const string BrarilioFitting = "Brarilio Fitting";

    public const string BrarilioOrder = "Brarilio Order";

    public const string SyleDorFitting = "SyleDor Fitting";

    public const string SyleDorOrder = "SyleDor Order";

    public const string LanraVelGeneralFitting = "LanraVel General Fitting";

    public const string LanraVelGeneralOrder = "LanraVel General Order";

    public const string PrinovanGroupFitting = "Prinovan Group Fitting";

    public const string PrinovanGroupOrder = "Prinovan Group Order";

    public const string KINDFitting = "KIND Fitting";

    public const string KINDOrder = "KIND Order";

    public const string BritevoFitting = "Britevo Fitting";

    public const string BritevoOrder = "Britevo Order";

    /// <summary>
    /// WelveVan has text here but no entry in DataFormatCodePrivate, ModuleIDEnum or Manufacturer.
    /// </summary>
    public const string WelveVanFitting = "WelveVan Fitting";

    public const string WelveVanOrder = "WelveVan Order";

    public const string MivenixFitting = "Mivenix Fitting";

    public const string MivenixOrder = "Mivenix Order";

    /// <summary>
    /// From Melbeto on, brands have fitting text only, matching the fitting-only entries in the
    /// enums.
    /// </summary>
    public const string MelbetoFitting = "Melbeto Fitting";

    public const string PelvitixFitting = "Pelvitix Fitting";

    public const string TorlaviaFitting = "Torlavia Fitting";

    public const string TelririaFitting = "Telriria Fitting";

    public const string SyleVoFitting = "SyleVo Fitting";

    public const string TorrefenFitting = "Torrefen Fitting";

    public const string DraveniaFitting = "Dravenia Fitting";

    /// <summary>
    /// Text for the cloud module, whose enum entry is ZenrovioCloudOther.
    /// </summary>
    public const string ZenrovioCloudOther = "Zenrovio Remote Programming Other";

		#endregion Fields
	}
}
