namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Provides the functionality to abstract WF Foundation from the objects that manage detecting events related to reconnect.
    /// </summary>
    public interface IReconnectDetector
    {
        /// <summary>
        /// Decides if the call to Identify is a reconnect.
        /// </summary>
        /// <returns>true if it's a reconnect, otherwise false.</returns>
        bool CheckForReconnect();

        /// <summary>
        /// Gets whether this connected aid is in a live fitting already.
        /// </summary>
        bool IsInLiveFitting { get; }
    }
}
