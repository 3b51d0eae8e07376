/*
 * Inherits the SSI layout constants and overrides two of them: a 94-byte maximum buffer length and
 * a 106-byte SSI memory length.
 */
namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4
{
  public class Tatra4StandaloneWssiConstants : FirmwareCommunications.Tatra.Tatra4SsiConstants
  {
    #region Public Properties

    public override int MaxBufferLengthinBytes
    {
      get { return 94; }
    }

    public override int SSIMemoryLength
    {
      get { return 106; }
    }

    #endregion Public Properties

  }
}
