namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud
{
    using Zenrovio.Inspire.Cloud.Remoting;

    /// <summary>
    /// A cloud save is staged: PreProcessSave runs first, then CommitSave, and then exactly one of
    /// OnSaveFailed or OnSaveSucceeded. Results carry messages only on failure; warnings go through
    /// info messages with a Success result.
    /// </summary>
    public interface ICloudSaveActionSummarySaveProcess
    {
        /// <summary>
        /// Pre process the save.
        /// </summary>
        /// <returns>Returns the <see cref="CloudServiceCallResult"/>.
        /// Should only return messages when CloudServiceCallResult.Result is Failed.
        /// If there are warning messages to relay, you should return Success but use the SPI's info messages to relay the warnings.
        /// </returns>
        CloudServiceCallResult PreProcessSave();

        /// <summary>
        /// Commits the save.
        /// </summary>
        /// <returns>Returns the <see cref="CloudServiceCallResult"/>.
        /// Should only return messages when CloudServiceCallResult.Result is Failed.
        /// If there are warning messages to relay, you should return Success but use the SPI's info messages to relay the warnings.
        /// </returns>
        CloudServiceCallResult CommitSave();

        /// <summary>
        /// Called when [save failed].
        /// </summary>
        void OnSaveFailed();

        /// <summary>
        /// Called when [save succeeded].
        /// </summary>
        void OnSaveSucceeded();
    }
}
