namespace Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments
{
    using Zenrovio.Hia.Audiology;

    /// <summary>
    /// Interface to provide a mediator between the MemoryEnvironment widget and the rest of FittingLogic.
    /// </summary>
    public interface IMemoryEnvironmentControl
    {
        /// <summary>
        /// Returns true if the provided environment is selected at the MEMORY level (ignores any previewed representations).
        /// </summary>
        bool IsCurrenctlySelected(MemoryEnvironment environment);

        /// <summary>
        /// Returns true if the provided environment is selected at the MEMORY level (ignores any previewed representations).
        /// </summary>
        bool IsOtherSideIsCurrenctlySelected(MemoryEnvironment environment);

        /// <summary>
        /// Attempts to set memory environment.
        /// </summary>
        /// <param name="newMemoryEnvironment">The new memory environment.</param>
        /// <param name="sync">if set to <c>true</c> [sync].</param>
        /// <param name="telephoneSupport">if set to <c>true</c> [telephone support].</param>
        /// <param name="isMasterStreamer">if set to <c>true</c> [is master streamer].</param>
        void TrySetEnvironment(MemoryEnvironment newMemoryEnvironment, bool sync, bool telephoneSupport, bool isMasterStreamer);
        /// <summary>
        /// Same as TrySetEnvironment but for the opposite ear. It pairs with
        /// IsOtherSideIsCurrenctlySelected, which checks the result at the memory level.
        /// </summary>
        void TrySetOtherEnvironment(MemoryEnvironment newMemoryEnvironment, bool sync, bool telephoneSupport, bool isMasterStreamer);
    }
}
