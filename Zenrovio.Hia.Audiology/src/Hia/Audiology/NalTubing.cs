/*
 * Tubing types 0 to 7, with None last at 7, not 0.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum NalTubing
   {
      Libby4,
      Libby3,
      CFA2,
      CFA3,
      Thirteen,
      C5,
      C10,
      None
   }
}
