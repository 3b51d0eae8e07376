// The Sharc2 programmer driver's channel map, the same class as Zenrovio.Hia.HardwareProgrammer.USBWirelessProgrammer's ChannelMap.cs of the USB wireless programmer driver.
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.HardwareProgrammer.Sharc2Programmer
{
    /// <summary>
    /// Maps instruments and the channels that they are assigned to
    /// </summary>
    public class Sharc2ChannelMap
    {
        Dictionary<ProgrammerChannel, Sharc2WirelessInstrumentHandle> m_ChannelMap;

        /// <summary>
        /// Constructor
        /// </summary>
        public Sharc2ChannelMap()
        {
            // Initial capacity of 20 matches the channel range 0..19 that GetAvailableChannel
            // scans. It is only a starting size, and the dictionary can still grow past it.
            m_ChannelMap = new Dictionary<ProgrammerChannel, Sharc2WirelessInstrumentHandle>(20);
        }
        /// <summary>
        /// Clears the map of all channels and instruments
        /// </summary>
        public void ClearMap()
        {
            m_ChannelMap.Clear();
        }
        /// <summary>
        /// Clears the channels and instruments in the specified channel range
        /// </summary>
        public void ClearMapChannels(ProgrammerChannel startChannel, ProgrammerChannel endChannel)
        {
            // The range includes endChannel. When startChannel is greater than endChannel nothing
            // is removed. Channels in the range that are not assigned are skipped silently, unlike
            // UnAssignChannel, which throws.
            for (ProgrammerChannel iChannel = startChannel; iChannel <= endChannel; iChannel++)
            {
                if (m_ChannelMap.ContainsKey(iChannel))
                {
                    m_ChannelMap.Remove(iChannel);
                }
            }
        }
        /// <summary>
        /// Returns a list of active channels
        /// </summary>
        public ulong[] GetActiveChannels()
        {
            uint channel = 0;
            // Array length equals the map count, so the index below never runs past the end. The
            // order follows dictionary enumeration and is not sorted by channel.
            ulong[] activeChannels = new ulong[m_ChannelMap.Count];
            foreach (KeyValuePair<ProgrammerChannel,Sharc2WirelessInstrumentHandle> nextChannelProgrammer in m_ChannelMap)
            {
                activeChannels[channel] = (ulong)nextChannelProgrammer.Key;
                channel++;
            }
            return activeChannels;
        }

        /// <summary>
        /// Returns the next available channel
        /// </summary>
        public ProgrammerChannel GetAvailableChannel()
        {
            ProgrammerChannel channel = 0;
            // Returns the lowest free channel in 0..19. Channels assigned outside that range
            // neither block nor count here.
            for (; channel < ProgrammerChannel.Maximum; channel++)
            {
                if (!m_ChannelMap.ContainsKey(channel))
                {
                    break;
                }
            }
            // Did we find an available channel?
            if (channel == ProgrammerChannel.Maximum)
            {
                ProgrammerException pe = new ProgrammerException("Unable to locate an available channel in the channel map");
                throw pe;
            }
            return channel;
        }
        /// <summary>
        /// Determines if the specified channel in the programmer is avaialble
        /// </summary>
        public bool ChannelAvailable(ProgrammerChannel progChannel)
        {
            bool retVal = true;
            if (m_ChannelMap.ContainsKey(progChannel))
            {
                retVal = false;
            }
            return retVal;
        }
        /// <summary>
        /// Assigns a programmer channel to a specified wireless instrument
        /// </summary>
        public void AssignChannel(ProgrammerChannel progChannel, Sharc2WirelessInstrumentHandle wiHandle)
        {
            // Only the channel key is checked, so the same instrument handle can still be assigned
            // to more than one channel.
            if (!m_ChannelMap.ContainsKey(progChannel))
            {
                m_ChannelMap.Add(progChannel, wiHandle);
            }
            else
            {
                ProgrammerException pe = new ProgrammerException("Channel already assigned in the channel map");
                throw pe;
            }
        }
        /// <summary>
        /// Unassigns a programmer channel
        /// </summary>
        public void UnAssignChannel(ProgrammerChannel progChannel)
        {
            if (m_ChannelMap.ContainsKey(progChannel))
            {
                m_ChannelMap.Remove(progChannel);
            }
            else
            {
                ProgrammerException pe = new ProgrammerException("Channel not assigned in the channel map");
                throw pe;
            }
        }
        /// <summary>
        /// Returns the wireless instrument handle based on the specified channel
        /// </summary>
        public Sharc2WirelessInstrumentHandle GetChannel(ProgrammerChannel progChannel)
        {
            Sharc2WirelessInstrumentHandle instrumentHandle = null;
            // A missing channel throws instead of returning a null handle.
            if (!m_ChannelMap.TryGetValue(progChannel, out instrumentHandle))
            {
                ProgrammerException pe = new ProgrammerException("Channel not assigned in the channel map");
                throw pe;
            }
            return instrumentHandle;
        }
        /// <summary>
        /// Returns the programmer channel based on the Wireless instrument passed
        /// </summary>
        public ProgrammerChannel GetChannel(Sharc2WirelessInstrumentHandle wiHandle)
        {
            // 20 is one past the searched range 0..19 and serves as the "not found" marker, so a
            // stored channel whose value is 20 cannot be told apart from a miss.
            ProgrammerChannel retChannel = ProgrammerChannel.Maximum;
            foreach (KeyValuePair<ProgrammerChannel, Sharc2WirelessInstrumentHandle> channel in m_ChannelMap)
            {
                // Equals is called on wiHandle, so the argument must not be null. If one handle
                // sits on several channels, the first one enumerated is returned.
                if (wiHandle.Equals(channel.Value))
                {
                    retChannel = channel.Key;
                    break;
                }
            }
            // did we find a valid channel?
            if (retChannel == ProgrammerChannel.Maximum)
            {
                ProgrammerException pe = new ProgrammerException("Unable to locate the wireless instrument in the channel map");
                throw pe;
            }
            return retChannel;
        }
        /// <summary>
        /// Returns the programmer channel based on the Wireless instrument address passed
        /// </summary>
        public ProgrammerChannel GetChannel(uint Address)
        {
            ProgrammerChannel retChannel = ProgrammerChannel.Maximum;
            foreach (KeyValuePair<ProgrammerChannel, Sharc2WirelessInstrumentHandle> channel in m_ChannelMap)
            {
                // Every stored handle must be non-null because Address is read from each. When
                // several instruments share an address, the match depends on dictionary
                // enumeration order, which is not defined.
                if (channel.Value.Address == Address)
                {
                    retChannel = channel.Key;
                    break;
                }
            }
            // did we find a valid channel?
            if (retChannel == ProgrammerChannel.Maximum)
            {
                ProgrammerException pe = new ProgrammerException("Unable to locate the wireless instrument in the channel map");
                throw pe;
            }
            return retChannel;
        }
        /// <summary>
        /// Returns the wireless instrument handle with the specified address
        /// </summary>
        public Sharc2WirelessInstrumentHandle GetWirelessInstrument(uint Address)
        {
            Sharc2WirelessInstrumentHandle instrumentHandle = null;
            foreach (KeyValuePair<ProgrammerChannel, Sharc2WirelessInstrumentHandle> channel in m_ChannelMap)
            {
                // Same rules as GetChannel(uint): the first handle enumerated with this address
                // wins, and stored handles must be non-null.
                if (channel.Value.Address == Address)
                {
                    instrumentHandle = channel.Value;
                    break;
                }
            }
            // did we find a valid channel?
            if (instrumentHandle == null)
            {
                ProgrammerException pe = new ProgrammerException("Aid not found with protocol and address provided");
                throw pe;
            }
            return instrumentHandle;
        }

        /// <summary>
        /// Returns a string with one line per assigned channel in the ChannelMap
        /// </summary>
        public override string ToString()
        {
            // Starting from null means an empty map returns null, not an empty string.
            // Concatenating onto null yields just the right-hand text, so the first line is built
            // correctly.
            string lineData = null;
            foreach (KeyValuePair<ProgrammerChannel, Sharc2WirelessInstrumentHandle> nextChannelProgrammer in m_ChannelMap)
            {
                // No separator is placed between the channel and the handle text.
                lineData += "Programmer Channel -> " + nextChannelProgrammer.Key.ToString() + nextChannelProgrammer.Value.ToString() + "\n";
            }
            return lineData;
        }
    }
}
