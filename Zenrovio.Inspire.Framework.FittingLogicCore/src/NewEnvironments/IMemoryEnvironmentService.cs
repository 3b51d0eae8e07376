namespace Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments
{
    using System;
    using Instrument = Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology;

    /// <summary>
    /// Interface to allow retrieval of items in the Memory Environment.
    /// </summary>
    public interface IMemoryEnvironmentService
    {
        /// <summary>
        /// Returns a list of the memory environment items the fitting software should use when attempting to render this list. 
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns>A list of memory environment items.</returns>
        InstrumentMemoryList GetEnvironmentItems(Side side);

        /// <summary>
        /// Returns the opposite side for a given memory, if it's appropriate. If they're not the same thing (eg. left and right), this method
        /// allows a SubService to determine if they're actually the same.
        /// </summary>
        /// <param name="index">The index.</param>
        Side GetLinkedMemorySides(int index);

        /// <summary>
        /// Occurs when linked memories change.
        /// </summary>
        event EventHandler LinkedMemoriesChanged;

        /// <summary>
        /// Occurs when the environment changes.
        /// </summary>
        event Instrument.MemoryEnvironmentChangeEventHandler EnvironmentChanged;

        /// <summary>
        /// Attempts to set environment for the specified master side and memory position.
        /// </summary>
        /// <param name="masterSide">The master side.</param>
        /// <param name="memoryIndex">Index of the memory.</param>
        /// <param name="newMemoryEnvironment">The new memory environment.</param>
        /// <param name="sync">if set to <c>true</c> [sync].</param>
        /// <param name="telephoneSupport">if set to <c>true</c> [telephone support].</param>
        /// <param name="isMasterStreamer">if set to <c>true</c> [is master streamer].</param>
        [Obsolete]
        void TrySetEnvironment(Side masterSide, int memoryIndex, MemoryEnvironment newMemoryEnvironment, bool sync, bool telephoneSupport, bool isMasterStreamer);
    }
}
