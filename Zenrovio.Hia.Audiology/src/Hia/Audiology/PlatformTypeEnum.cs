namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// The firmware platform IDs (FirmwareConfig.PlatformID) of the instrument platforms, as the
   /// firmware-upgrade code numbers them.
   /// </summary>
   public enum PlatformTypeEnum
   {
      Tatra1 = 5,
      Tatra2 = 6,
      Tatra3 = 7,
      // The Tatra4 and Tatra5 platform numbers are Zenrovio.Hia.Engineering.Firmware's, above the other platforms.
      Tatra4 = 13,
      Tatra5 = 14,
      Faraday = 10,
      Hopper = 11,
      Roxo = 12,
   }
}
