/*
 * Five instrument styles numbered 0 to 4, BTE first as default.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum Nal2Style
   {
      BTE,
      CIC,
      ITC,
      ITE,
      RITC
   }
}
