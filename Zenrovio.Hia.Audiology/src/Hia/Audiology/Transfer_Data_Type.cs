/*
 * Transfer data kinds: RECD 0, MLE 1, REUG 2, by declaration order.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum Transfer_Data_Type
   {
      RECD,
      MLE,
      REUG,
   }
}
