/*
 * Implements the local IWirelessProgrammer and IWirelessProgrammerDebug interfaces on top of the
 * remote ISessionChannel contract, using explicit interface implementations only. Most members
 * read the session channel from the owning RemoteProgrammer at the moment of the call, make one
 * remote call, and pass any exception through ExceptionMapper.MapException tagged as a
 * ProgrammingServer error. The debug members first check the flag given to the constructor and
 * throw before any remote call when it is false. The two temporary frequency band members make no
 * remote call and always throw a mapped OperationNotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Rpc;

namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
    /// <summary>
    /// Client-side wireless programmer that forwards every call to the session service of the
    /// current remote programmer. Any failure is rethrown through ExceptionMapper as a
    /// ProgrammingServer error, so callers never see raw transport exceptions.
    /// </summary>
    class RemoteWirelessProgrammer : IWirelessProgrammer, IWirelessProgrammerDebug
    {
        /// <summary>
        /// Stores the owning programmer rather than its channel, so later calls follow whatever
        /// channel that programmer holds at the time. The wirelessDebug value is fixed for the life
        /// of this object and gates only the IWirelessProgrammerDebug members.
        /// </summary>
        public RemoteWirelessProgrammer(RemoteProgrammer programmer, bool wirelessDebug)
        {
            Programmer = programmer;
            WirelessDebug = wirelessDebug;
        }

        /// <summary>
        /// Checked by CheckWirelessDebug; the IWirelessProgrammer members never read it, so they
        /// work whatever its value.
        /// </summary>
        private bool WirelessDebug
        {
            get;
            set;
        }

        /// <summary>
        /// Source of the session channel for every forwarded call; it is set once in the
        /// constructor and never reassigned here.
        /// </summary>
        private RemoteProgrammer Programmer
        {
            get;
            set;
        }

        /// <summary>
        /// Not cached, so each call resolves the channel again through Programmer.Channel.
        /// </summary>
        private ISessionChannel Channel
        {
            get
            {
                // If Programmer.Channel is null, the forwarded call fails with a
                // NullReferenceException inside the try block, and that exception is then mapped
                // like any remote failure.
                return Programmer.Channel;
            }
        }

        /// <summary>
        /// Guard shared by every IWirelessProgrammerDebug member; each one calls it before entering
        /// its try block.
        /// </summary>
        private void CheckWirelessDebug()
        {
            if (!WirelessDebug)
            {
                // Because callers invoke this outside their try blocks, this exception reaches
                // them unmapped and no request is sent to the server.
                throw new ProgrammerInitializationException("The programmer is not wireless.");
            }
        }

        #region IWirelessProgrammer Members
        bool IWirelessProgrammer.AreOtherSharcsDetected()
        {
            try
            {
                return Channel.AreOtherSharcsDetected();
            }
            catch (Exception e)
            {
                // Catching Exception wraps every failure, including argument errors raised
                // locally, as a ProgrammingServer-type error.
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        /// <summary>
        /// The dictionary comes straight from the service call; Flush is forwarded unchanged and
        /// this layer does not inspect or copy the result.
        /// </summary>
        Dictionary<string, AidDiscoveryData> IWirelessProgrammer.DiscoverAids(bool Flush)
        {
            try
            {
                return Channel.DiscoverAids(Flush);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        /// <summary>
        /// A void operation, so success is only the absence of an exception; a remote fault
        /// surfaces as the mapped exception.
        /// </summary>
        void IWirelessProgrammer.EnableDiscoveryAgeOut(bool enableAgeOut)
        {
            try
            {
                Channel.EnableDiscoveryAgeOut(enableAgeOut);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        /// <summary>
        /// Address is passed as given, with no local check for null or format, so any rejection
        /// comes from the remote side and arrives mapped.
        /// </summary>
        ProgrammerChannel IWirelessProgrammer.GetAssignedChannel(string Address)
        {
            try
            {
                return Channel.GetAssignedChannel(Address);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        ushort[] IWirelessProgrammer.GetAvailableDiscoveryChannels()
        {
            try
            {
                return Channel.GetAvailableDiscoveryChannels();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        ushort[] IWirelessProgrammer.GetAvailableProgrammingChannels()
        {
            try
            {
                return Channel.GetAvailableProgrammingChannels();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        DiscoveryMode IWirelessProgrammer.GetDiscoveryMode()
        {
            try
            {
                return Channel.GetDiscoveryMode();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        byte IWirelessProgrammer.GetFrequency()
        {
            try
            {
                return Channel.GetFrequency();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        uint IWirelessProgrammer.GetHearingAidResponseWaitTime()
        {
            try
            {
                return Channel.GetHearingAidResponseWaitTime();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        XmlDocument IWirelessProgrammer.GetProgrammerChannelData()
        {
            try
            {
                return Channel.GetProgrammerChannelData();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        XmlDocument IWirelessProgrammer.GetProgrammerChannelDataByChannel(ushort channel)
        {
            try
            {
                return Channel.GetProgrammerChannelDataByChannel(channel);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        /// <summary>
        /// The full form, which maps one to one onto the ten-value service operation; the shorter
        /// overloads below call the same operation and drop the values they do not expose.
        /// </summary>
        void IWirelessProgrammer.GetProgrammerChannelLevels(
            ProgrammerChannel channel,
            out byte SignalLevel,
            out byte NoiseLevel,
            out double BatteryLevel,
            out byte BatteryPercent,
            out ushort WirelessChannel,
            out ushort AlternateChannelID,
            out ushort BestDiscChannelID,
            out ushort LastTimeHeardFrom,
            out byte Antenna)
        {
            try
            {
                // The out arguments are assigned by the remote call itself, so when it throws the
                // method exits through the mapped exception and never returns with unassigned
                // outputs.
                Channel.GetProgrammerChannelLevels(channel,
                    out SignalLevel,
                    out NoiseLevel,
                    out BatteryLevel,
                    out BatteryPercent,
                    out WirelessChannel,
                    out AlternateChannelID,
                    out BestDiscChannelID,
                    out LastTimeHeardFrom,
                    out Antenna);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        /// <summary>
        /// Seven-value form: it asks the service for all ten values and discards the alternate
        /// channel, best discovery channel and last-heard values held in locals.
        /// </summary>
        void IWirelessProgrammer.GetProgrammerChannelLevels(ProgrammerChannel channel, out byte SignalLevel, out byte NoiseLevel, out double BatteryLevel, out byte BatteryPercent, out ushort WirelessChannel, out byte Antenna)
        {
            try
            {
                // These locals exist only to fill the service signature; their values are thrown
                // away when the method returns.
                ushort altChannel;
                ushort bestDistChannel;
                ushort lastTimeHeardFrom;
                Channel.GetProgrammerChannelLevels(channel, out SignalLevel, out NoiseLevel, out BatteryLevel, out BatteryPercent, out WirelessChannel, out altChannel, out bestDistChannel, out lastTimeHeardFrom, out Antenna);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        /// <summary>
        /// Six-value form; the antenna value is also collected into a local and discarded, along
        /// with the three channel and timing values.
        /// </summary>
        void IWirelessProgrammer.GetProgrammerChannelLevels(ProgrammerChannel channel, out byte SignalLevel, out byte NoiseLevel, out double BatteryLevel, out byte BatteryPercent, out ushort WirelessChannel)
        {
            try
            {
                byte antenna;
                ushort altChannel;
                ushort bestDistChannel;
                ushort lastTimeHeardFrom;
                Channel.GetProgrammerChannelLevels(channel, out SignalLevel, out NoiseLevel, out BatteryLevel, out BatteryPercent, out WirelessChannel, out altChannel, out bestDistChannel, out lastTimeHeardFrom, out antenna);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        /// <summary>
        /// Five-value form, the shortest; only signal, noise and the two battery values reach the
        /// caller, and the other five results are dropped.
        /// </summary>
        void IWirelessProgrammer.GetProgrammerChannelLevels(ProgrammerChannel channel, out byte SignalLevel, out byte NoiseLevel, out double BatteryLevel, out byte BatteryPercent)
        {
            try
            {
                ushort wirelessChannel;
                byte antenna;
                ushort altChannel;
                ushort bestDistChannel;
                ushort lastTimeHeardFrom;
                Channel.GetProgrammerChannelLevels(channel, out SignalLevel, out NoiseLevel, out BatteryLevel, out BatteryPercent, out wirelessChannel, out altChannel, out bestDistChannel, out lastTimeHeardFrom, out antenna);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        XmlDocument IWirelessProgrammer.GetProgrammerWirelessStats()
        {
            try
            {
                return Channel.GetProgrammerWirelessStats();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        string IWirelessProgrammer.GetWirelessProtocolAddressFromChannel(ulong channel)
        {
            try
            {
                return Channel.GetWirelessProtocolAddressFromChannel(channel);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        bool IWirelessProgrammer.IsDiscoveryAgeOutEnabled()
        {
            try
            {
                return Channel.IsDiscoveryAgeOutEnabled();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        void IWirelessProgrammer.ResetProgrammerWirelessStats()
        {
            try
            {
                Channel.ResetProgrammerWirelessStats();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        void IWirelessProgrammer.SetDiscoveryMode(DiscoveryMode discoveryMode)
        {
            try
            {
                Channel.SetDiscoveryMode(discoveryMode);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        void IWirelessProgrammer.SetFrequency(byte FrequencyBandID)
        {
            try
            {
                Channel.SetFrequency(FrequencyBandID);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        // The remote session protocol carries no temporary frequency band operation, so both calls
        // fail as an operation the programming server does not support.
        void IWirelessProgrammer.SetTemporaryFrequencyBand(byte FrequencyBandID)
        {
            // Throws without a try block, so the OperationNotSupportedException is passed to the
            // mapper directly; the caller gets the same ProgrammingServer-tagged kind of exception
            // as for a failed remote call.
            throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, new OperationNotSupportedException("SetTemporaryFrequencyBand"));
        }

        /// <summary>
        /// Like SetTemporaryFrequencyBand, this never returns a value; every call ends in the
        /// mapped exception.
        /// </summary>
        byte IWirelessProgrammer.GetTemporaryFrequencyBand()
        {
            throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, new OperationNotSupportedException("GetTemporaryFrequencyBand"));
        }

        void IWirelessProgrammer.SetHearingAidResponseWaitTime(uint HARespWaitTime)
        {
            try
            {
                Channel.SetHearingAidResponseWaitTime(HARespWaitTime);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        void IWirelessProgrammer.SetProgrammerChannel(ProgrammerChannel channel, string Address, bool needsSecurity, bool isPublicAddress)
        {
            try
            {
                Channel.SetProgrammerChannel(channel, Address);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        void IWirelessProgrammer.StartRemoteControlAddressCollection()
        {
            try
            {
                Channel.StartRemoteControlAddressCollection();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        /// <summary>
        /// IsWellKnownAddress is filled by the service call; the returned count is passed back
        /// unchanged.
        /// </summary>
        uint IWirelessProgrammer.StopAndRetrieveRemoteControlAddresses(out bool IsWellKnownAddress)
        {
            try
            {
                return Channel.StopAndRetrieveRemoteControlAddresses(out IsWellKnownAddress);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        void IWirelessProgrammer.StopOneConnection(string Address)
        {
            try
            {
                Channel.StopOneConnection(Address);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        /// <summary>
        /// Forwards only the stop request; this class keeps no session state of its own to reset
        /// afterwards.
        /// </summary>
        void IWirelessProgrammer.StopSession()
        {
            try
            {
                Channel.StopSession();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }
        #endregion

        #region IWirelessProgrammerDebug Members
        /// <summary>
        /// Each read of this property makes a remote call, after the debug flag check, so repeated
        /// reads are not cached.
        /// </summary>
        bool IWirelessProgrammerDebug.IsLoggingEnabled
        {
            get
            {
                // Runs before the try block, so a programmer built without the debug flag gets
                // ProgrammerInitializationException here rather than a mapped exception.
                CheckWirelessDebug();
                try
                {
                    return Channel.IsLoggingEnabled();
                }
                catch (Exception e)
                {
                    throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
                }
            }
        }

        /// <summary>
        /// Same pattern as IsLoggingEnabled: the debug check first, then one remote call per read,
        /// with the level returned unchanged.
        /// </summary>
        ushort IWirelessProgrammerDebug.FirmwareLoggingLevel
        {
            get
            {
                CheckWirelessDebug();
                try
                {
                    return Channel.FirmwareLoggingLevel();
                }
                catch (Exception e)
                {
                    throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
                }
            }
        }

        /// <summary>
        /// The single-argument overload goes to the service operation published as EnableLogging1
        /// and leaves the firmware logging level to the server.
        /// </summary>
        void IWirelessProgrammerDebug.EnableLogging(bool EnableLogging)
        {
            CheckWirelessDebug();
            try
            {
                Channel.EnableLogging(EnableLogging);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        /// <summary>
        /// Goes to the separate service operation published as EnableLogging2, which also receives
        /// the firmware level; both overloads share the same debug check.
        /// </summary>
        void IWirelessProgrammerDebug.EnableLogging(bool EnableLogging, ushort FirmwareLoggingLevel)
        {
            CheckWirelessDebug();
            try
            {
                Channel.EnableLogging(EnableLogging, FirmwareLoggingLevel);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        /// <summary>
        /// The XmlDocument is produced on the service side and returned as received.
        /// </summary>
        XmlDocument IWirelessProgrammerDebug.GetUSBWirelesssProgrammerConfiguration()
        {
            CheckWirelessDebug();
            try
            {
                return Channel.GetUSBWirelesssProgrammerConfiguration();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        /// <summary>
        /// The mask byte is forwarded without any local validation of its bits; any meaning or
        /// rejection is handled remotely.
        /// </summary>
        void IWirelessProgrammerDebug.SetProtocolErrorControlMask(byte errorControlMask)
        {
            CheckWirelessDebug();
            try
            {
                Channel.SetProtocolErrorControlMask(errorControlMask);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }
        #endregion
    }
}
