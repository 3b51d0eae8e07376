namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Unknown is zero, so an unset field reads as Unknown.
   /// </summary>
   public enum MicMode
   {
      Unknown,
      MicEnabled,
      TelecoilMicMuted,
      TinnitusMicMuted,
      ReceiveStreamSlaveMicOff,
   }
}
