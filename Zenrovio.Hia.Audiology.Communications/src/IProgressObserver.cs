namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Callback for percentage progress; percentComplete runs 0 to 100, e.g. 40 means 40%.
    /// </summary>
    public interface IProgressObserver
    {
        /// <summary>
        /// Used to update the caller on progress of an asynchronous communications task.
        /// </summary>
        /// <param name="percentComplete">What percentage of trasmittal has been completed. (i.e. 40 = 40%)</param>
        /// <param name="progressID">Generally some identifier of what is being transmitted or some other piece of data</param>
        void UpdateProgress(int percentComplete, int progressID);
    }
}
