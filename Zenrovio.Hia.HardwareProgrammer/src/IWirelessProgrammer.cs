namespace Zenrovio.Hia.HardwareProgrammer
{
    using System.Collections.Generic;
    using System.Xml;
    using log4net;
    using Zenrovio.Hia;

    /// <summary>
    /// Interface to Wireless Programmer hardware.
    /// </summary>
    public interface IWirelessProgrammer
    {
        /// <summary>
        /// Discover aids.
        /// </summary>
        /// <param name="Flush">Flush discovery buffer</param>
        /// <returns>Dictionary of AidDiscoveryData</returns>
        Dictionary<string, AidDiscoveryData> DiscoverAids(bool Flush);

        /// <summary>
        /// Sets the programmer channel.
        /// </summary>
        /// <param name="Channel"> Channel to set.</param>
        /// <param name="Address">Instrument address</param>
        /// <param name="needsSecurity">If set to <c>true</c> [needs security].</param>
        /// <param name="isPublicAddress">If set to <c>true</c> [is public address].</param>
        void SetProgrammerChannel(ProgrammerChannel Channel, string Address, bool needsSecurity = true, bool isPublicAddress = true);

        /// <summary>
        /// Gets the assigned programmer channel.
        /// </summary>
        /// <param name="Address">Instrument address</param>
        /// <returns>Assigned programmer channel</returns>
        ProgrammerChannel GetAssignedChannel(string Address);

        /// <summary>
        /// Sets the frequency.
        /// </summary>
        /// <param name="FrequencyBandID">The frequency band ID.</param>
        void SetFrequency(byte FrequencyBandID);

        /// <summary>
        /// Sets the temporary frequency band ID
        /// </summary>
        /// <param name="FrequencyBandID">The temporary frequency band ID.</param>
        void SetTemporaryFrequencyBand(byte FrequencyBandID);

        /// <summary>
        /// Gets the temporary frequency
        /// </summary>
        /// <returns></returns>
        byte GetTemporaryFrequencyBand();

        /// <summary>
        /// Gets the frequency.
        /// </summary>
        /// <returns>Frequency</returns>
        byte GetFrequency();

        /// <summary>
        /// Ends the whole programming session, as opposed to StopOneConnection, which drops only
        /// the instrument at the given address.
        /// </summary>
        void StopSession();

        /// <summary>
        /// Stops the connection to one instrument.
        /// </summary>
        /// <param name="Address">Instrument address</param>
        void StopOneConnection(string Address);

        /// <summary>
        /// Gets the programmer channel levels.
        /// </summary>
        /// <param name="Channel">The channel.</param>
        /// <param name="SignalLevel">The signal level.</param>
        /// <param name="NoiseLevel">The noise level.</param>
        /// <param name="BatteryLevel">The battery level.</param>
        /// <param name="BatteryPercent">The battery percent.</param>
        void GetProgrammerChannelLevels(ProgrammerChannel Channel, out byte SignalLevel, out byte NoiseLevel, out double BatteryLevel, out byte BatteryPercent);

        /// <summary>
        /// Gets the programmer channel levels.
        /// </summary>
        /// <param name="Channel">The channel.</param>
        /// <param name="SignalLevel">The signal level.</param>
        /// <param name="NoiseLevel">The noise level.</param>
        /// <param name="BatteryLevel">The battery level.</param>
        /// <param name="BatteryPercent">The battery percent.</param>
        /// <param name="WirelessChannel">Wireless Channel from 2402 to 2480</param>
        void GetProgrammerChannelLevels(ProgrammerChannel Channel, out byte SignalLevel, out byte NoiseLevel,
            out double BatteryLevel, out byte BatteryPercent, out ushort WirelessChannel);

        /// <summary>
        /// Gets the programmer channel levels.
        /// </summary>
        /// <param name="Channel">The channel.</param>
        /// <param name="SignalLevel">The signal level.</param>
        /// <param name="NoiseLevel">The noise level.</param>
        /// <param name="BatteryLevel">The battery level.</param>
        /// <param name="BatteryPercent">The battery percent.</param>
        /// <param name="WirelessChannel">Wireless Channel from 2402 to 2480</param>
        /// <param name="Antenna">The antenna on the HA that the signal level is from</param>
        void GetProgrammerChannelLevels(ProgrammerChannel Channel, out byte SignalLevel, out byte NoiseLevel,
            out double BatteryLevel, out byte BatteryPercent, out ushort WirelessChannel, out byte Antenna);

        /// <summary>
        /// Gets the programmer channel levels.
        /// </summary>
        /// <param name="Channel">The channel.</param>
        /// <param name="SignalLevel">The signal level.</param>
        /// <param name="NoiseLevel">The noise level.</param>
        /// <param name="BatteryLevel">The battery level.</param>
        /// <param name="BatteryPercent">The battery percent.</param>
        /// <param name="WirelessChannel">Wireless Channel from 2402 to 2480</param>
        /// <param name="AlternateChannelID">The alternate channel ID</param>
        /// <param name="BestDiscChannelID">The best disc channel ID</param>
        /// <param name="LastTimeHeardFrom">Last time that the data was received (10x milliseconds)</param>
        /// <param name="Antenna">The antenna on the HA that the signal level is from</param>
        void GetProgrammerChannelLevels(ProgrammerChannel Channel, out byte SignalLevel, out byte NoiseLevel,
            out double BatteryLevel, out byte BatteryPercent, out ushort WirelessChannel, out ushort AlternateChannelID,
            out ushort BestDiscChannelID, out ushort LastTimeHeardFrom, out byte Antenna);

        /// <summary>
        /// Gets the programmer wireless stats.
        /// </summary>
        /// <returns></returns>
        XmlDocument GetProgrammerWirelessStats();

        /// <summary>
        /// Gets the programmer channel data.  Gets the data for all channels that are in use.
        /// </summary>
        /// <returns></returns>
        XmlDocument GetProgrammerChannelData();

        /// <summary>
        /// Gets the programmer channel data.
        /// </summary>
        /// <returns></returns>
        XmlDocument GetProgrammerChannelDataByChannel(ushort channel);

        /// <summary>
        /// Gets the available programming channel list.
        /// </summary>
        /// <returns>List of available programming channels</returns>
        ushort[] GetAvailableProgrammingChannels();

        /// <summary>
        /// Gets the available discovery channel list.
        /// </summary>
        /// <returns>List of available discovery channels</returns>
        ushort[] GetAvailableDiscoveryChannels();

        /// <summary>
        /// Resets the programmer wireless stats.
        /// </summary>
        void ResetProgrammerWirelessStats();

        /// <summary>
        /// Gets the wireless protocol address from channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        string GetWirelessProtocolAddressFromChannel(ulong channel);

        /// <summary>
        /// Gets the hearing aid response wait time.
        /// </summary>
        /// <returns></returns>
        uint GetHearingAidResponseWaitTime();

        /// <summary>
        /// Sets the hearing aid response wait time.
        /// </summary>
        /// <param name="HARespWaitTime">The HA resp wait time.</param>
        void SetHearingAidResponseWaitTime(uint HARespWaitTime);

        /// <summary>
        /// Sets the discovery mode.
        /// </summary>
        /// <param name="discoveryMode">The discovery mode.</param>
        void SetDiscoveryMode(DiscoveryMode discoveryMode);

        /// <summary>
        /// Gets the discovery mode.
        /// </summary>
        /// <returns></returns>
        DiscoveryMode GetDiscoveryMode();

        /// <summary>
        /// Enables the discovery age out.
        /// </summary>
        /// <param name="enableAgeOut">if set to <c>true</c> [enable age out].</param>
        void EnableDiscoveryAgeOut(bool enableAgeOut);

        /// <summary>
        /// Determines whether [is discovery age out enabled].
        /// </summary>
        /// <returns></returns>
        bool IsDiscoveryAgeOutEnabled();

        /// <summary>
        /// Are there other sharcs currently connected to programmer
        /// </summary>
        /// <returns></returns>
        bool AreOtherSharcsDetected();

        /// <summary>
        /// Starts the remote control address collection.
        /// </summary>
        void StartRemoteControlAddressCollection();

        /// <summary>
        /// Stops the and retrieve remote control addresses.
        /// </summary>
        /// <param name="IsWellKnownAddress">if set to <c>true</c> [is well known address].</param>
        /// <returns>List of remote control addresses</returns>
        uint StopAndRetrieveRemoteControlAddresses(out bool IsWellKnownAddress);
    }
}
