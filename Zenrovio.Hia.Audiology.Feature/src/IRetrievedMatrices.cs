namespace Zenrovio.Hia.Audiology.Feature
{
    /// <summary>
    /// The matrices of a SoundPoint interpolator, saved so a later session can start from them instead of
    /// computing them again.
    /// </summary>
    public interface IRetrievedMatrices
    {
    }
}
