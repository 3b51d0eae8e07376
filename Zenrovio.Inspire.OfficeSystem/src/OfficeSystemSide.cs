namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Left and Right must stay 0 and 1; Unknown is -1 so default zero means Left, not Unknown.
  /// </summary>
  public enum OfficeSystemSide
  {
    #region FIELDS
    Unknown = -1,

    /// <remarks>
    /// Ordinal value "0" must not change
    /// </remarks>
    Left = 0,

    /// <remarks>
    /// Ordinal value "1" must not change
    /// </remarks>
    Right = 1,
    #endregion FIELDS
  }
}
