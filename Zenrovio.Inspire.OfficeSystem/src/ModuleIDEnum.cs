namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Module ids by brand; fitting and order ids are usually consecutive, such as 589836 and 589837.
  /// </summary>
  public enum ModuleIDEnum
  {
    #region FIELDS

    #region This contains all USA specific monikers

    /// <summary>
    /// Unknown Manufacturer, DataFormatCodePrivate, or ModuleID
    /// </summary>
    Unknown = -2147483648,

    /// <summary>
    /// Zenrovio Fitting.
    /// </summary>
    ZenrovioFitting = 589836,

    /// <summary>
    /// Zenrovio Order.
    /// </summary>
    ZenrovioOrder = 589837,

    /// <summary>
    /// Brarilio Fitting.
    /// </summary>
    BrarilioFitting = 589934,

    /// <summary>
    /// Brarilio Order.
    /// </summary>
    BrarilioOrder = 589935,

    /// <summary>
    /// KIND Fitting.
    /// </summary>
    KINDFitting = 589986,

    /// <summary>
    /// KIND Order.
    /// </summary>
    KINDOrder = 589987,

    /// <summary>
    /// Britevo Fitting.
    /// </summary>
    BritevoFitting = 589988,

    /// <summary>
    /// Britevo Order.
    /// </summary>
    BritevoOrder = 589989,

    /// <summary>
    /// Mivenix Fitting.
    /// </summary>
    MivenixFitting = 589992,

    /// <summary>
    /// Mivenix Order.
    /// </summary>
    MivenixOrder = 589993,

    /// <summary>
    /// Melbeto Fitting.
    /// </summary>
    MelbetoFitting = 589994,

    #endregion

    #region The values below are not USA specific

    /// <summary>
    /// TaldaVan Fitting.
    /// </summary>
    TaldaVanFitting = 2752555,

    /// <summary>
    /// TaldaVan Order.
    /// </summary>
    TaldaVanOrder = 2752556,

    /// <summary>
    /// SyleDor Fitting.
    /// </summary>
    SyleDorFitting = 2949184,

    /// <summary>
    /// SyleDor Order.
    /// </summary>
    SyleDorOrder = 2949185,

    /// <summary>
    /// LanraVel General Fitting.
    /// </summary>
    LanraVelGeneralFitting = 10747905,

    /// <summary>
    /// LanraVel General Order.
    /// </summary>
    LanraVelGeneralOrder = 10747906,

    /// <summary>
    /// Prinovan Group Fitting.
    /// </summary>
    PrinovanGroupFitting = 10747908,

    /// <summary>
    /// Prinovan Group Order.
    /// </summary>
    PrinovanGroupOrder = 10747909,

    /// <summary>
    /// Fitting-only ids follow the Melbeto ids numerically yet sit in the non-USA region here.
    /// </summary>
    PelvitixFitting = 589995,

    TorlaviaFitting = 589997,
    TelririaFitting = 589998,
    SyleVoFitting = 589999,
    TorrefenFitting = 590000,
    /// <summary>
    /// 590001 and 590002 are skipped.
    /// </summary>
    DraveniaFitting = 590003,

    /// <summary>
    /// 589996 lies between PelvitixFitting and TorlaviaFitting, so list order differs from value
    /// order.
    /// </summary>
    ZenrovioCloudOther = 589996,
    #endregion

    #endregion FIELDS
  }
}
