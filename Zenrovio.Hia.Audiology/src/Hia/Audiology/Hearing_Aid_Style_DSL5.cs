/*
 * Instrument styles for DSL5 numbered implicitly from 0, so order fixes values.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum Hearing_Aid_Style_DSL5
   {
      BTE,
      ITC,
      ITE,
      BODY,
      CIC_DEEP,
      CIC_SHALLOW
   }
}
