using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.InternalProviders
{
    /// <summary>
    /// Add this to the list of support tokens of a feature (see Unity.txt) to say it supports the Sound Point 
    /// feature.
    /// </summary>
    public class SoundPointFeatureSupportToken : ISoundPointToken
    {

    }
}
