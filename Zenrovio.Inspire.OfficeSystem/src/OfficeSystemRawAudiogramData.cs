/*
 * Plain holder for an audiogram's raw bytes, format number and change date. Until set, the fields
 * are DateTime.MinValue, 0 and null.
 */
using System;

namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Summary description for OfficeSystemRawAudiogramData.
  /// </summary>
  public class OfficeSystemRawAudiogramData
  {
    public DateTime LastModifiedDate;
    public int AudiogramFormat;
    public byte[] PublicAudiogramData;

    public OfficeSystemRawAudiogramData()
    {
    }
  }
}
