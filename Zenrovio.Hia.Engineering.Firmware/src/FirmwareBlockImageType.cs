namespace Zenrovio.Hia.Engineering.Firmware
{
   /// <summary>
   /// Numbering starts at 1, so 0 is not a valid image type.
   /// </summary>
   public enum FirmwareBlockImageType : int
   {
      Code     = 1,
      Bootloader  ,
      Params,
      // Image type named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia).
      ApolloBootloader = 4,
   }
}
