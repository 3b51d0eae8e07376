namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Threading mode of the communication agent
    /// </summary>
    public enum CommunicationAgentThreadedState
    {
        /// <summary>
        /// Values are explicit, so reordering members does not change them.
        /// </summary>
        SingleThreaded = 0,
        MultiThreaded = 1,
    }
}
