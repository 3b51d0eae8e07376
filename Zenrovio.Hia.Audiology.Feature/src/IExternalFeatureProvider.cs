namespace Zenrovio.Hia.Audiology.Feature
{
    /// <summary>
    /// A provider from outside the instrument (e.g. a view that supplies SoundPoint variables) that is added
    /// to an instrument's feature composition while it is needed.
    /// </summary>
    public interface IExternalFeatureProvider
    {
    }
}
