using System;

namespace Zenrovio.Hia.Audiology.Feature
{
    /// <summary>
    /// A discovery that can hand out the feature it discovers.
    /// </summary>
    /// <typeparam name="TFeature">The feature this creator provides.</typeparam>
    public interface IFeatureCreator<TFeature>
    {
        /// <summary>
        /// The feature, built on first use of <see cref="Lazy{T}.Value"/>.
        /// </summary>
        Lazy<TFeature> Feature { get; }
    }
}
