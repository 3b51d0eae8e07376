namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// Transformations for the Roxo product family group. The corrections are those of the Tatra
    /// transformations, computed on the frequency set of the Roxo product's provider.
    /// </summary>
    public partial class RoxoTransformations : TatraTransformations
    {
        public RoxoTransformations(IFrequencySetProvider frequencySetProvider) : base(frequencySetProvider)
        {
        }
    }
}
