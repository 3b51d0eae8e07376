using System;
using System.Collections.Generic;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Holds the collective node discovery results
    /// </summary>
    public class NodeDiscoveryResults
    {
        /// <summary>
        /// Dictionary to make easier access to all the needed node discovery info
        /// </summary>
        private Dictionary<UInt32, NodeDiscoveryResults.NodeDiscoveryData> m_Nodes;

        /// <summary>
        /// Default Constructor
        /// </summary>
        internal NodeDiscoveryResults()
        {
            // Created empty here and never replaced; a lookup on an empty result returns null or
            // throws, depending on which accessor is used.
            m_Nodes = new Dictionary<uint, NodeDiscoveryResults.NodeDiscoveryData>();
        } // Default Constructor

        /// <summary>
        /// Gets the array of all the node addresses in this discovery result
        /// </summary>
        public UInt32[] NodeAddresses
        {
            get
            {
                // A copy of the keys, so changing the returned array leaves the stored results
                // alone.
                UInt32[] addresses = new UInt32[m_Nodes.Keys.Count];
                m_Nodes.Keys.CopyTo(addresses, 0);
                return (addresses);
            }
        }

        /// <summary>
        /// Adds node discovery data if it does not already exist
        /// </summary>
        /// <param name="Address">address for a particular node discovery</param>
        /// <param name="discData">information for a particular node discovery</param>
        public void AddNodeDiscoveryData(UInt32 Address, NodeDiscoveryResults.NodeDiscoveryData discData)
        {
            // A repeat address is ignored without an error, unlike the memory partition
            // collection, which throws; the first data stored for an address is kept.
            if (!m_Nodes.ContainsKey(Address))
            {
                m_Nodes.Add(Address, discData);
            } // if
        } // AddNodeDiscoveryData

        /// <summary>
        /// Gets a particular node discovery result using an address
        /// </summary>
        /// <param name="Address">Address of the node discovery result to retrieve</param>
        /// <returns>node discovery result</returns>
        public NodeDiscoveryData GetNodeDiscoveryData(UInt32 Address)
        {
            // Returns null for an unknown address instead of throwing, so callers must check the
            // result.
            NodeDiscoveryResults.NodeDiscoveryData retData = null;
            if (m_Nodes.ContainsKey(Address))
            {
                retData = m_Nodes[Address];
            } // if

            return (retData);
        } // GetNodeDiscoveryData

        /// <summary>
        /// Returns whether a specific node address is included in this node discovery info
        /// </summary>
        /// <param name="Address">the address to check for</param>
        /// <returns>whether the address is included in this node discovery info</returns>
        public bool ContainsAddress(UInt32 Address)
        {
            bool retVal = false;

            if (m_Nodes.ContainsKey(Address))
            {
                retVal = true;
            }
            return (retVal);
        } // ContainsAddress

        /// <summary>
        /// Returns the unsigned count of the included addresses
        /// </summary>
        /// <returns>the unsigned count of addresses</returns>
        public UInt32 NodeAddressCount()
        {
            return ((UInt32)(m_Nodes.Count));
        } // NodeAddressCount

        /// <summary>
        /// Returns the last channel ID received on to which the Sharc2 was listening
        /// </summary>
        /// <param name="Address">the addres of the node to get the last channel ID</param>
        /// <returns>the channel ID</returns>
        public ChannelID LastChannelID(UInt32 Address)
        {
            // Unlike GetNodeDiscoveryData, this and the per-address accessors below index directly
            // and throw KeyNotFoundException for an address that is not present.
            return (m_Nodes[Address].LastChannelID);
        } // LastChannelID

        /// <summary>
        /// Returns the number of responses from the node rceived on the vertical antenna
        /// </summary>
        /// <param name="Address">the addres of the node to get the number of responses from</param>
        /// <returns>Number of responses</returns>
        public byte NumRespOnVertAntenna(UInt32 Address)
        {
            return (m_Nodes[Address].NumRespOnVertAntenna);
        } // NumRespOnVertAntenna

        /// <summary>
        /// Returns the number of responses from the node rceived on the horizontal antenna
        /// </summary>
        /// <param name="Address">the addres of the node to get the number of responses from</param>
        public byte NumRespOnHorzAntenna(UInt32 Address)
        {
            return (m_Nodes[Address].NumRespOnHorzAntenna);
        } // NumRespOnHorzAntenna

        /// <summary>
        /// Returns whether the node was self-announced
        /// </summary>
        /// <param name="Address">the address of the node to find out whether it was self-announced</param>
        /// <returns>Whether the node was self-announced</returns>
        public bool SelfAnnounced(UInt32 Address)
        {
            return (m_Nodes[Address].SelfAnnounced);
        } // SelfAnnounced

        /// <summary>
        /// Returns the time in milli-seconds since last heard from the node
        /// </summary>
        /// <param name="Address">the address of the node to find out whether it time last heard from</param>
        /// <returns>Milli seconds since last heard from</returns>
        public UInt16 TimeSinceHeardFrom(UInt32 Address)
        {
            return (m_Nodes[Address].TimeSinceHeardFrom);
        } // TimeSinceHeardFrom

        /// <summary>
        /// Returns the battery level of the node
        /// </summary>
        /// <param name="Address">the address of the node to find out the battery level</param>
        public double BatteryLevel(UInt32 Address)
        {
            // Throws for an unknown address; a stored node that was never given a level reports
            // 0.0.
            return (m_Nodes[Address].BatteryLevel);
        } // BatteryLevel

        /// <summary>
        /// Returns the battery level percentage of the node
        /// </summary>
        /// <param name="Address">the address of the node to find out the battery level percentage</param>
        public byte BatteryPercent(UInt32 Address)
        {
            return (m_Nodes[Address].BatteryPercent);
        } // BatteryPercent

        /// <summary>
        /// Returns the avg signal level of the node
        /// </summary>
        /// <param name="Address">the address of the node to find out the average signal level</param>
        public byte AvgSignalLevel(UInt32 Address)
        {
            return (m_Nodes[Address].AvgSignalLevel);
        } // AvgSignalLevel

        /// <summary>
        /// Returns the avg noise level of the node
        /// </summary>
        /// <param name="Address">the address of the node to find out the average noise level</param>
        public byte AvgNoiseLevel(UInt32 Address)
        {
            return (m_Nodes[Address].AvgNoiseLevel);
        } // AvgNoiseLevel

        /// <summary>
        /// Returns the vendor data of the node
        /// </summary>
        /// <param name="Address">the address of the node to find out the vendor data</param>
        public byte[] VendorData(UInt32 Address)
        {
            // Returns the stored array itself, not a copy, and null when vendor data was never
            // set.
            return (m_Nodes[Address].VendorData);
        } // VendorData

        /// <summary>
        /// Holds the collective net address discovery data for a node
        /// </summary>
        public class NodeDiscoveryData
        {
            /// <summary>
            /// Last channel ID received on to which the Sharc2 was listening
            /// </summary>
            private ChannelID m_LastChannelID;

            /// <summary>
            /// Number of responses on vertical antenna received through the device's rectenna
            /// </summary>
            private byte m_NumRespOnVertAntenna;

            /// <summary>
            /// Number of responses on horizontal antenna received through the device's rectenna
            /// </summary>
            private byte m_NumRespOnHorzAntenna;

            /// <summary>
            /// Whether the node was self-announced or announced from a repeater
            /// </summary>
            private bool m_SelfAnnounced;

            /// <summary>
            /// Represents the minimum amount of time (ms) between the node being discovered (it heard either directly from the Sync or indirectly from a repeater that heard directly from the Sync) and the query for the node.
            /// </summary>
            private UInt16 m_TimeSinceHeardFrom;

            /// <summary>
            /// Battery level
            /// </summary>
            private double m_BatteryLevel;

            /// <summary>
            /// Battery level percentage
            /// </summary>
            private byte m_BatteryPercent;

            /// <summary>
            /// Average signal level
            /// </summary>
            private byte m_AvgSignalLevel;

            /// <summary>
            /// Average noise level
            /// </summary>
            private byte m_AvgNoiseLevel;

            /// <summary>
            /// Vendor data
            /// </summary>
            private byte[] m_VendorData;

            /// <summary>
            /// Default Constructor
            /// </summary>
            internal NodeDiscoveryData()
            {
                // Only the vendor data is set explicitly; every other field keeps its type default
                // (zero, false, or the default ChannelID) until it is assigned.
                m_VendorData = null;
            } // Default Constructor

            /// <summary>
            /// Gets and sets the LastChannelID property
            /// </summary>
            public ChannelID LastChannelID
            {
                get
                {
                    return m_LastChannelID;
                }
                set
                {
                    m_LastChannelID = value;
                }
            } // LastChannelID

            /// <summary>
            /// Gets and sets the NumRespOnVertAntenna property
            /// </summary>
            public byte NumRespOnVertAntenna
            {
                get
                {
                    return m_NumRespOnVertAntenna;
                }
                set
                {
                    m_NumRespOnVertAntenna = value;
                }
            } // NumRespOnVertAntenna

            /// <summary>
            /// Gets and sets the NumRespOnHorzAntenna property
            /// </summary>
            public byte NumRespOnHorzAntenna
            {
                get
                {
                    return m_NumRespOnHorzAntenna;
                }
                set
                {
                    m_NumRespOnHorzAntenna = value;
                }
            } // NumRespOnHorzAntenna

            /// <summary>
            /// Gets and sets the SelfAnnounced property
            /// </summary>
            public bool SelfAnnounced
            {
                get
                {
                    return m_SelfAnnounced;
                }
                set
                {
                    m_SelfAnnounced = value;
                }
            } // SelfAnnounced

            /// <summary>
            /// Gets and sets the TimeSinceHeardFrom property
            /// </summary>
            public UInt16 TimeSinceHeardFrom
            {
                get
                {
                    return m_TimeSinceHeardFrom;
                }
                set
                {
                    m_TimeSinceHeardFrom = value;
                }
            } // TimeSinceHeardFrom

            /// <summary>
            /// Gets and sets the BatteryLevel property
            /// </summary>
            public double BatteryLevel
            {
                get
                {
                    return m_BatteryLevel;
                }
                set
                {
                    m_BatteryLevel = value;
                }
            } // BatteryLevel

            /// <summary>
            /// Gets and sets the BatteryPercent property
            /// </summary>
            public byte BatteryPercent
            {
                get
                {
                    return m_BatteryPercent;
                }
                set
                {
                    m_BatteryPercent = value;
                }
            } // BatteryPercent

            /// <summary>
            /// Gets and sets the AvgSignalLevel property
            /// </summary>
            public byte AvgSignalLevel
            {
                get
                {
                    return m_AvgSignalLevel;
                }
                set
                {
                    m_AvgSignalLevel = value;
                }
            } // AvgSignalLevel

            /// <summary>
            /// Gets and sets the AvgNoiseLevel property
            /// </summary>
            public byte AvgNoiseLevel
            {
                get
                {
                    return m_AvgNoiseLevel;
                }
                set
                {
                    m_AvgNoiseLevel = value;
                }
            } // AvgNoiseLevel

            /// <summary>
            /// Gets and sets the VendorData property
            /// </summary>
            public byte[] VendorData
            {
                get
                {
                    return m_VendorData;
                }
                set
                {
                    m_VendorData = value;
                }
            } // VendorData
        } // NodeDiscoveryData

    } // NodeDiscoveryResults
} // Namespace
