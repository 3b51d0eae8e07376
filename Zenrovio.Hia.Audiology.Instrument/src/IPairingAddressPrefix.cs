namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Provides the prefix of a wireless pairing address.
    /// </summary>
    public interface IPairingAddressPrefix
    {
        #region Properties

        /// <summary>
        /// Prefix of a wireless address
        /// </summary>
        string Prefix { get; }

        #endregion Properties
    }
}
