namespace Zenrovio.Hia.Audiology.Feature
{
    /// <summary>
    /// Gives access to the features of one instrument.
    /// </summary>
    public interface IFeatureGateway
    {
        /// <summary>
        /// Returns the feature of type <typeparamref name="F"/> when a discovery supports it and it is usable,
        /// else default(F).
        /// </summary>
        F GetFeature<F>() where F : IFeature;

        /// <summary>
        /// Whether any discovery supports the feature of type <typeparamref name="F"/>.
        /// </summary>
        bool IsFeatureSupported<F>() where F : IFeature;
    }
}
