using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// creates the proper TransformationBase implementation for a given product family group.
    /// </summary>
    public static class TransformationFactory
    {
        #region constructor

        /// <param name="pfg"> The Product Family Group IE: Tatra1/Tatra2, Roxo, etc.</param>
        /// <param name="frequencySetProvider">All the possible inpoits to be transformed</param>
        public static TransformationBase CreateTransformatonFunction(ProductFamilyGroup pfg, IFrequencySetProvider frequencySetProvider )
        {
            // Tatra1 and Tatra2 share one implementation. Any other group throws, so adding a
            // group needs a new case here.
            switch (pfg)
            {
                case ProductFamilyGroup.Tatra1:
                case ProductFamilyGroup.Tatra2:
                    return new TatraTransformations( frequencySetProvider);
                case ProductFamilyGroup.Roxo:
                    return new RoxoTransformations(frequencySetProvider);
                default:
                    throw new AudiologyException("Do not know how to create a tranformation class for product family group " + pfg);
            }
        }

        #endregion constructor
    }
}
