namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// The communications library in use
    /// </summary>
    public enum CommunicationsLibrary
    {
        /// <summary>
        /// The only library value defined.
        /// </summary>
        Hia = 0,
    }
}
