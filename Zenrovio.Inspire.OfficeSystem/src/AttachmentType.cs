/*
 * Lists attachment kinds; Unknown through ThreeShape take 0 to 2 implicitly, and
 * AudiometerSnapshot is fixed at 3.
 */
namespace Zenrovio.Inspire.OfficeSystem
{
  public enum AttachmentType
  {
    Unknown,
    File,
    ThreeShape,
    AudiometerSnapshot = 3
  }
}
