namespace Zenrovio.Hia.Audiology.InternalProviders
{
    /// <summary>
    /// Add this to the list of support tokens of a feature (see Unity.txt) to say it supports the Auto 
    /// Acclimatization feature.
    /// </summary>
    public class AutoAcclimatizationFeatureSupportToken
    {

    }
}
