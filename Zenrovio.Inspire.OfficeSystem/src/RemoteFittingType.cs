/*
 * Distinguishes a remote fitting Request from an Update, with Unknown as zero.
 */
namespace Zenrovio.Inspire.OfficeSystem
{
  public enum RemoteFittingType
  {
    #region FIELDS
    Unknown,
    Request,
    Update
    #endregion FIELDS
  }
}
