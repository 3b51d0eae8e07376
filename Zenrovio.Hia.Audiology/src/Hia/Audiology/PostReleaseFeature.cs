/*
 * Post-release features; numbering starts at 1, so 0 names none.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum PostReleaseFeature
   {
      CPEDAvailable = 1 
   }
}
