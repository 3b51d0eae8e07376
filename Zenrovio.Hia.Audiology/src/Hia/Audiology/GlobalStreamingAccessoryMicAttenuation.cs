/*
 * Members carry explicit values 0, 50 and 100, which casts to int return.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum GlobalStreamingAccessoryMicAttenuation
   {
      MicOn = 0,
      MicReduced = 50,
      MicOff = 100
   }
}
