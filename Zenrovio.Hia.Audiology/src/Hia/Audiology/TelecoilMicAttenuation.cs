/*
 * Attenuation steps 0, -3, -6 and -9 dB numbered 0 to 3, then MicOff at 4.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum TelecoilMicAttenuation
   {
      TelecoilMicAttenuation0dB,
      TelecoilMicAttenuationMinus3dB,
      TelecoilMicAttenuationMinus6dB,
      TelecoilMicAttenuationMinus9dB,
      TelecoilMicAttenuationMicOff,
   }
}
