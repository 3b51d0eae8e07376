/*
 * Answers whether a given post-release feature is available to the caller.
 */
namespace Zenrovio.Hia.Audiology
{
   public interface IFeatureAvailablePostRelease
   {
      bool IsFeatureAvailable(PostReleaseFeature feature);
   }
}
