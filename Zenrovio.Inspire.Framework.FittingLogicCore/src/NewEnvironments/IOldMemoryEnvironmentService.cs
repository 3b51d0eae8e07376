namespace Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments
{
    using System;
    using Instrument = Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology;


    /// <summary>
    /// Older single-call form that names the master side and memory index explicitly. The newer
    /// service marks its matching method Obsolete.
    /// </summary>
    public interface IOldMemoryEnvironmentService
    {
        /// <summary>
        /// Attempts to set environment for the specified master side and memory position.
        /// </summary>
        /// <param name="masterSide">The master side.</param>
        /// <param name="memoryIndex">Index of the memory.</param>
        /// <param name="newMemoryEnvironment">The new memory environment.</param>
        /// <param name="sync">if set to <c>true</c> [sync].</param>
        /// <param name="telephoneSupport">if set to <c>true</c> [telephone support].</param>
        /// <param name="isMasterStreamer">if set to <c>true</c> [is master streamer].</param>
        void TrySetEnvironment(Side masterSide, int memoryIndex, MemoryEnvironment newMemoryEnvironment, bool sync, bool telephoneSupport, bool isMasterStreamer);
    }
}
