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
   }
}
