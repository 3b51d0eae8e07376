using System.Threading;
using System.Collections.Generic;
using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Represents the top level communications item that is used to talk to the programmer hardware.
    /// </summary>
    /// <remarks>
    /// An IProgrammer type represents a direct connection to the HIA programming hardware.  This does not mean
    /// that it is the device in use (for example, the NOAHlink DOCKING STATION) but rather the low level
    /// communications connection that is used to talk to the HIA programming hardware.  An IProgrammer type talks
    /// to a ProgrammerHandle type.
    /// </remarks>
    public interface IProgrammer
    {
        #region Public Properties

        /// <summary>
        /// Gets the type of the programmer (for example, LPT, USB, or RS232).
        /// </summary>
        ProgrammerType Type { get; }

        /// <summary>
        /// Gets the programmer protocol identifier for communicating with hearing aid firmware. 
        /// For example, this could be SSI, S2i2Si, ACP, etc.
        /// </summary>
        ProtocolIdentifier ProtocolId { get; }

        /// <summary>
        /// Gets the programmer hardware that was used to create this programmer instance.
        /// </summary>
        ProgrammerHandle Handle { get; }

        /// <summary>
        /// Gets the currently active protocol driver based on the programmer's currently active channel.
        /// </summary>
        ulong ActiveChannel { get; }

        #endregion

        /// <summary>
        /// Gets all channels (from 0-7) that the programmer claims are available to talk to.
        /// </summary>
        /// <returns>An array which represents all possible channels from 0 to 7.</returns>
        /// <remarks>
        /// You must still use the IsInstrumentConnected method to determine whether or not a connection really exists.
        /// </remarks>
        ulong[] GetActiveChannels();

        /// <summary>
        /// Gets the protocol driver for the currently active programmer channel.
        /// </summary>
        /// <returns>An IProtocolDriver instance for the currently active channel.</returns>
        IProtocolDriver GetActiveProtocolDriver();

        /// <summary>
        /// Selects the currently active programmer channel.
        /// This drives the operation in the sense that operations from this programmer instance will be performed on this channel.
        /// In some cases, when the supplied channel is invalid, the currently active channel may remain unchanged, and no error will occur.
        /// </summary>
        /// <param name="channel">The desired active programmer channel.</param>
        void SetActiveChannel(ulong channel);

        /// <summary>
        /// Returns a value indicating if the requested channel has an active protocol driver object created for it.
        /// </summary>
        /// <param name="channel">The channel number in question.</param>
        /// <returns>True if there is an active protocol driver object for the channel, else False</returns>
        bool IsInstrumentConnected(ulong channel);

        /// <summary>
        /// This gets called by the fitting system to see if the programmer is still connected and
        /// hasn't gone away.  It's completely up to the programmer implementation to do whatever
        /// tests it needs to do to determine if the programmer is active.
        /// </summary>
        /// <returns>True if the programmer is connected, else False</returns>
        /// <remarks>
        /// CAUTION: The code in the implementation for this method must execute quickly.  Do not call in to anything
        /// slow like IO, unless already called else where in the same method.
        /// </remarks>
        bool IsProgrammerConnected();

        /// <summary>
        /// Gets the Transmit and Receive bytes counts detected by the programmer within the last time period.
        /// </summary>
        /// <param name="txBytes">The total number of bytes transmitted with this programmer.</param>
        /// <param name="rxBytes">The total number of bytes received with this programmer.</param>
        /// <param name="resetCounts">A value indicating whether the byte counters are to be reset after they have been returned to the caller.</param>
        void GetCommunicationStatistics(out ulong txBytes, out ulong rxBytes, bool resetCounts);

        /// <summary>
        /// Gets the serial Number of this Programmer.
        /// </summary>
        /// <returns></returns>
        string GetSerialNumber();

        /// <summary>
        /// Gets the Firmware Version of this Programmer.
        /// </summary>
        /// <returns></returns>
        string GetFirmwareVersion();

        /// <summary>
        /// Gets the Hardware Version of this Programmer.
        /// </summary>
        /// <returns></returns>
        string GetHardwareVersion();

        /// <summary>
        /// Gets the ProgrammerComponent versions of the specific Programmer.
        /// </summary>
        /// <returns>
        /// String name + Version of the component.
        /// </returns>
        Dictionary<string, Version> GetProgrammerVersionInfo();
        
        /// <summary>
        /// Policy is that hardware programmers do not create instruments.  When each hardware programmer is done translating a GetInstrument() call into its custom operations,
        /// it may want to coordinate a power cycle of the instrument.  It presumably knows how to do that better than the programmer-agnostic PowerCycle() method of the instrument,
        /// so the programmer is free to call this method to request a a power cycle.  It is up to the concrete implementations of IProgrammer to determine whether or not and how to do it.
        /// </summary>
        /// <param name="channel"></param>>
        void PowerCycleInstrument(ulong channel);

        /// <summary>
        /// Allows the caller to set special communication speed flags on the programmer.
        /// </summary>
        /// <param name="commSpeed">Communication Speed enumeration.</param>
        void SetCommunicationSpeed(ProgrammerCommunicationsSpeed commSpeed);

        /// <summary>
        /// Gets the Wireless commands (ACP+) for a hardware programmer that supports it.
        /// </summary>
        /// <returns>Interface to the Wireless commands.</returns>
        IWirelessProgrammer GetWirelessCommands();
        
        /// <summary>
        /// Gets the Debug Wireless commands (ACP+) for a hardware programmer that supports it.
        /// </summary>
        /// <returns>Interface to the Debug Wireless commands.</returns>
        IWirelessProgrammerDebug GetWirelessDebugCommands();

        /// <summary>
        /// We need to update the policy items (such as communication speed) that are configured at 
        /// Open(), but also need to allow them to change between Open()'s.
        /// </summary>
        void Configure(ProgrammerHandle handle);

        /// <summary>
        /// Initializes the programmer for the supplied protocol.
        /// </summary>
        /// <param name="protocol">The protocol to use.</param>
        void InitializeProtocol(ProtocolIdentifier protocol);

        /// <summary>
        /// Open the communication driver.
        /// </summary>
        /// <remarks>
        /// Making this method return bool seems innocuous.  Since it's a core API method, we should always
        /// remain conscious of future callers.  Not all callers will want a bool, some will want exceptions, etc.
        /// For now, no implementation has a need for bool, so there is no reason to complicate the API.  Should someone ever
        /// need the bool, the API could be extended with an overload that includes an out param.
        /// </remarks>
        /// <param name="cancellationToken">The cancellation token.</param>
        void Open(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Close the programmer stream, and maybe the intsrument.
        /// </summary>
        void Close();

        /// <summary>
        /// Handle for the login session held by this programmer; callers read it but have no way to
        /// set it.
        /// </summary>
        uint LoginHandle { get; }

        /// <summary>
        /// Does the diagnostics check for DIAGNOSTICS_WIRELESS_MANAGER and
        /// DIAGNOSTICS_TELECOIL_WIRELESS_MANAGER and DIAGNOSTICS_NFMI_WIRELESS_MANAGER.
        /// </summary>
        /// <returns></returns>
        Int32[] PerformWirelessEnvironmentDiagnostics();

        /// <summary>
        /// Updates the device side bar with an icon to indicate what state the device is in.
        /// </summary>
        /// <remarks>The states are Device Found, Device Wrong Upgrade State and Ready to program.</remarks>
        /// <param name="side">Left or Right.</param>
        /// <param name="iconState">Device Found, Device Wrong Upgrade State etc.</param>
        void UpdateUserInterfaceState(String side, String iconState);
    }
}
