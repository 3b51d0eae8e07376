using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    /// <summary>
    /// A task to get the channel quality of the discovery channel.
    /// </summary>
#if !NON_INJECTED
    [Obfuscation(Exclude = true)]
#endif
    public class TaskGetWirelessDiscoveryChannelQuality : CommunicationAgent.Task
    {
        private byte _quality;
        private XmlDocument _channelData;
        private object _qualityLock = new object();
        /// <summary>
        /// Constructor.
        /// </summary>
        public TaskGetWirelessDiscoveryChannelQuality(AsyncCallback userCallback, object stateObject,
                                                      CommunicationAgent commAgent)
            : base(userCallback, stateObject, commAgent)
        {
        }
        /// <summary>
        /// Executes the body on the comm thread.
        /// </summary>
        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle,
                                                        IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            _channelData = programmingService.GetWirelessProgrammerChannelData();
            var cs = programmingService.GetWirelessDiscoveryChannels();
            if (cs.Length == 0)
            {
                throw new AudiologyException("Expected at least one discovery channel.");
            }

            var qualityScoreDictionary = new Dictionary<ushort, byte>();
            foreach (var c in cs)
            {
                var driverChannelData = programmingService.GetWirelessProgrammerChannelDataByChannel(c);
                var path = string.Format(
                 CultureInfo.InvariantCulture, "/WirelessChannels/Channel[@ID='{0}']/Score", c);
                var score = driverChannelData.SelectSingleNode(path);
                if (score == null)
                {
                    throw new AudiologyException(string.Format(CultureInfo.InvariantCulture,
                                                               "Data for channel {0} not found.", c));
                }

                try
                {
                    qualityScoreDictionary[c] = Convert.ToByte(score.InnerText, CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    BasicLogManager.GetLogger(this.GetType()).Info(
                       "Failed to convert score data to a byte", ex);
                    qualityScoreDictionary[c] = 0;
                }
            }
            
            var adjustedScores = new List<byte>();
            foreach (var wirelessChannel in cs)
            {
                var qualityScore = qualityScoreDictionary[wirelessChannel];

                sbyte signedWirelessChannel = 0;
                try
                {
                    signedWirelessChannel = Convert.ToSByte(Math.Round(5.353 + 6.373 * qualityScore -
                                                         0.107 * qualityScore * qualityScore, 0,
                                                          MidpointRounding.AwayFromZero));
                }
                catch (Exception ex)
                {
                    BasicLogManager.GetLogger(this.GetType()).Info(
                       "Failed to calculate signed channel quality", ex);
                    signedWirelessChannel = 0;
                }
                byte adjustedScore;
                if (signedWirelessChannel < 0) 
                {
                    adjustedScore = 0;
                }
                else 
                {
                    adjustedScore = (byte)signedWirelessChannel;
                }

                adjustedScores.Add(adjustedScore);
            }

            adjustedScores.Sort();

            byte quality;
            if (adjustedScores.Count == 1)
            {
                quality = adjustedScores[0];
            }
            else if (adjustedScores.Count > 1)
            {
                try
                {
                    quality = Convert.ToByte(Math.Round(
                    (Convert.ToDouble(adjustedScores[(adjustedScores.Count - 1)]) +
                     Convert.ToDouble(adjustedScores[(adjustedScores.Count - 2)])) / 2, 0,
                                              MidpointRounding.AwayFromZero));
                }
                catch(Exception ex)
                {
                    // for byte.MaxValue
                    BasicLogManager.GetLogger(this.GetType()).Info(
                        "Rounding byte.MaxValue as a double overflowed the maximum capacity of a byte.", ex);
                    quality = 0;
                }
            }
            else
            {
                quality = 0;
            }

            Quality = quality;
        }

        public override bool IsWriteTask => false;

        public override bool AbortOnWriteFailure => false;

        public Byte Quality
        {
            get
            {
                lock (_qualityLock)
                {
                    return _quality;
                }
            }
            private set
            {
                lock (_qualityLock)
                {
                    _quality = value;
                }
            }
        }

        public XmlDocument ChannelData => _channelData;
    }
}
