namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// This interface should be used on adjustments that need to synchronize themselves amongst a memory
    /// pair. Methods should also respond to the desynchronize method that is called when the memories are
    /// detached from each other.
    /// This interface was created for the noise reduction levels so NR would be synchronized between the
    /// left and right memories.
    /// </summary>
    public interface IMemorySyncronizeAdjustment
    {
        #region Method
        /// <summary>
        /// This method is called when a memory has been binaural synchronized to the other memory
        /// that it is paired with. 
        /// </summary>
        void ProcessMemoriesSynchronized();

        /// <summary>
        /// This method is called when a memory has been desynchronized from the
        /// binaural memory group that it it attached to. Any syncing behavior should be removed
        /// in this method.
        /// </summary>
        void DesynchronizeMemories();
        #endregion Method
    }
}
