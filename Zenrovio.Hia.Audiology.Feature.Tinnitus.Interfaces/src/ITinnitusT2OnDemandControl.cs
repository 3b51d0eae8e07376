namespace Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces
{
    /// <summary>
    /// Interface to control access to specific tinnitus T2 On Demand End Point functionality
    /// </summary>
    public interface ITinnitusT2OnDemandControl
    {
        /// <summary>
        /// Returns if the on demand functionality is enabled or disabled
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Enables the on demand functionality on the device
        /// </summary>
        void SetEnabled();

        /// <summary>
        /// Disables the on demand functionality on the device
        /// </summary>
        void SetDisabled();
    }
}
