/*
 * Styles ordered CIC 0 to BTE 3, unlike Nal2Style, which starts with BTE.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum NalStyle
   {
      CIC,
      ITC,
      ITE,
      BTE,
   }
}
