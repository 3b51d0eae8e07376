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
      Tatra4 = 8,
      Tatra5 = 9,
      Faraday = 10,
      Hopper = 11,
      Roxo = 12,
   }
}
