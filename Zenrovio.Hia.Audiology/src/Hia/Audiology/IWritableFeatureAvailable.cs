/*
 * Extends availability queries with calls that switch a feature on or off.
 */
namespace Zenrovio.Hia.Audiology
{
   public interface IWritableFeatureAvailable : IFeatureAvailablePostRelease
   {
      void MakeFeatureAvailable(PostReleaseFeature feature);
      void MakeFeatureUnavailable(PostReleaseFeature feature);
   }
}
