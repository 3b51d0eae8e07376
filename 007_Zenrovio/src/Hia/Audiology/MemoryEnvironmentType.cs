namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Groups MemoryEnvironment values into kinds; order defines the stored numbers.
   /// </summary>
   public enum MemoryEnvironmentType
   {
      Simple,
      Telephone,
      TelephoneOffsets,
      Music,
      Disabled,
      ReceiveStreamingOffsets,
      DirectToConsumer,
      Auto = 7,
      Coil = 8,
      Loop = 9,
      Stream = 10,
      StreamingEnv = 11,
      Telecoil = 12,
      // Members of another version of the program that the best fit (148) names.
      TopBottom = 13
   }
}
