/*
 * Telecoil types start at 1, so 0 names no type.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum TelecoilType
   {
      AutoCoil = 1,
      ProgrammableCoil,
      AutomaticTelephoneResponse,
   }
}
