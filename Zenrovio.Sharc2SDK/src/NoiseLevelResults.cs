/*
 * Collects one noise average per channel, keyed by ChannelID, whose equality uses the packed
 * 16-bit value. Only this assembly can create one; it is filled through AddNoiseLevelData and then
 * read by channel.
 */
using System;
using System.Collections.Generic;


namespace Zenrovio.Sharc2SDK
{
    public class NoiseLevelResults
    {
        #region Public Classes
        public class NoiseLevelData
        {
            private Byte m_NoiseAverage;

            internal NoiseLevelData(Byte NoiseAverage)
            {
                m_NoiseAverage = NoiseAverage;
            }

            public Byte NoiseAverage { get { return m_NoiseAverage; } }
        }
        #endregion

        #region Private Properties
        private Dictionary<ChannelID, NoiseLevelResults.NoiseLevelData>
            m_Channels;
        #endregion

        #region Constructor
        internal NoiseLevelResults()
        {
            m_Channels = new Dictionary<ChannelID,NoiseLevelData>();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Each call returns a fresh array copy in the dictionary's enumeration order, so changing
        /// the array leaves the results untouched.
        /// </summary>
        public ChannelID[] ChannelIDList { get { ChannelID[] chanlist = new ChannelID[m_Channels.Keys.Count]; m_Channels.Keys.CopyTo(chanlist, 0); return chanlist; } }
        #endregion

        #region Public Methods
        /// <summary>
        /// For a duplicate channel the first value is kept and later ones are silently dropped; a
        /// null ChannelID makes the dictionary throw an ArgumentNullException.
        /// </summary>
        public void AddNoiseLevelData(ChannelID ChannelID, NoiseLevelResults.NoiseLevelData noiseLevelData)
        {
            if (m_Channels.ContainsKey(ChannelID) == false)
            {
                m_Channels.Add(ChannelID, noiseLevelData);
            }
        }

        public Boolean ContainsAddress(ChannelID ChannelID)
        {
            Boolean retVal = false;
            if (m_Channels.ContainsKey(ChannelID) == true)
            {
                retVal = true;
            }
            return retVal;
        }

        public UInt32 ChannelCount()
        {
            return (UInt32)m_Channels.Count;
        }

        /// <summary>
        /// An unknown channel throws a KeyNotFoundException, so check ContainsAddress first.
        /// </summary>
        public Byte NoiseAverage(ChannelID ChannelID)
        {
            return m_Channels[ChannelID].NoiseAverage;
        }
        #endregion
    }
}
