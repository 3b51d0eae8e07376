namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// The sources that can turn on a feature released after the program (PostReleaseFeature), and
    /// the parameters such a feature loads into an instrument.
    /// </summary>
    public class FeatureAvailableService
    {
        /// <summary>
        /// The one source of this installation: the dates in DateDrivenFeatures.xml.
        /// </summary>
        public IFeatureAvailablePostRelease[] GetFeaturesAvailable()
        {
            return new IFeatureAvailablePostRelease[] { new FeatureAvailablePostDate() };
        }

        /// <summary>
        /// A post-release feature has no parameters listed, so none are loaded.
        /// </summary>
        public HIAParameterStateExtended[] GetParameters(PostReleaseFeature feature)
        {
            return new HIAParameterStateExtended[0];
        }
    }
}
