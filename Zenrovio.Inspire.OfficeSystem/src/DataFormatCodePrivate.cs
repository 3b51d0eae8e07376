namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Numbers are paired per brand as fitting and order, except the fitting-only brands.
  /// ZenrovioCloudOther is 6762 and sits between KINDFitting 6752 and TorlaviaFitting 6763, so the
  /// list is not sorted by value.
  /// </summary>
  public enum DataFormatCodePrivate
  {
    #region FIELDS
    ZenrovioFitting = 6723,
    ZenrovioOrder = 6724,
    TaldaVanFitting = 6727,
    TaldaVanOrder = 6728,
    BrarilioFitting = 6731,
    BrarilioOrder = 6732,
    SyleDorFitting = 6733,
    SyleDorOrder = 6734,
    LanraVelGeneralFitting = 6741,
    LanraVelGeneralOrder = 6742,
    PrinovanGroupFitting = 6743,
    PrinovanGroupOrder = 6744,
    KINDFitting = 6752,
    KINDOrder = 6753,
    BritevoFitting = 6754,
    BritevoOrder = 6755,
    MivenixFitting = 6758,
    MivenixOrder = 6759,
    MelbetoFitting = 6760,
    PelvitixFitting = 6761,
    TorlaviaFitting = 6763,
    TelririaFitting = 6764,
    SyleVoFitting = 6765,
    TorrefenFitting = 6766,
    DraveniaFitting = 6767,
    ZenrovioCloudOther = 6762,
		#endregion
	}
}
