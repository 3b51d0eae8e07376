namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Model
{
    /// <summary>
    /// IModel Input Data implementation for Tatra.Tinnitus
    /// </summary>
    public interface ITinnitusModelInputData
    {
        /// <summary>
        /// Gets the combined input response for the given index
        /// </summary>
        /// <param name="index">index given</param>
        /// <returns>the combined input response for the given index</returns>
        double CombinedInputResponse(int index);

        /// <summary>
        /// Runs the validation of the data needs to happen separately from constructor
        /// </summary>
        /// <param name="freqencySetProvider">Frequency Set Provider</param>
        void ValidateData(IFrequencySetProvider freqencySetProvider);

        /// <summary>
        /// Gets the count of the data in the collection
        /// </summary>
        /// <returns>the count of the data in the collection</returns>
        int Count();
    }
}
