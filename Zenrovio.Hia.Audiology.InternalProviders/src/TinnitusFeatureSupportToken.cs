namespace Zenrovio.Hia.Audiology.InternalProviders
{
    /// <summary>
    /// Add this to the list of support tokens of a feature (see Unity.txt) to say it supports the Tinnitus 
    /// feature.
    /// </summary>
    public class TinnitusFeatureSupportToken : ISoundPointToken
    {

    }
}
