namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml;
    using Zenrovio.Framework.Logging;
    using Zenrovio.Hia.Audiology.Communications;

    /// <summary>
    /// A task to get the wireless programming channel quality from the programmer.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskGetWirelessProgrammingChannelQuality : CommunicationAgent.Task
    {
        /// <summary>
        /// Zero until execution finishes, and also the result when every computed quality is
        /// negative or the average fails to convert.
        /// </summary>
        private byte _quality;

        // Object to lock upon for thread safe access to the _quality variable.
        private object _qualityLock = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="userCallback">User supplied callback delegate to invoke upon completion</param>
        /// <param name="stateObject">User supplied state object</param>
        /// <param name="commAgent">Communication Agent</param>
        public TaskGetWirelessProgrammingChannelQuality(
            AsyncCallback userCallback,
            Object stateObject,
            CommunicationAgent commAgent)
            : base(userCallback, stateObject, commAgent)
        {
        }

        /// <summary>
        /// Executes the task body on the comm thread.
        /// </summary>
        /// <param name="programmingService">
        /// The programming service.
        /// </param>
        /// <param name="rightInstrumentHandle">
        /// The right instrument handle.
        /// </param>
        /// <param name="leftInstrumentHandle">
        /// The left instrument handle.
        /// </param>
        protected override void ExecuteBodyOnCommThread(
            IProgrammingService programmingService, 
            IAudiologyInstrumentHandle rightInstrumentHandle, 
            IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            // We need to ask the programmer for the Programmer Channel Data and the Programmer/Discovery Channels, then apply an algorithm to the raw LQA to determine the quality.
            // The algorithm to apply to determine the final quality metric for a channel, pulled from the Fitting Application Manufacturing Variables document BT sheet.
            // A + B*LQA - C*LQA^2
            // Round result to the nearest integer.
            // If the algorithm shows the value as being negative, the channel quality should be set to 0.
            // Where:
            // A = 5.353
            // B = 6.373
            // C = 0.107
            XmlDocument tempProgrammerChannelData = programmingService.GetWirelessProgrammerChannelData();
            // Copied into a list so discovery channels can be removed without altering the array
            // the service returned.
            List<UInt16> programmingChannels = 
                new List<ushort>(programmingService.GetWirelessProgrammingChannels());
            UInt16[] wirelessDiscoveryChannels = programmingService.GetWirelessDiscoveryChannels();

            // Strip out the discovery channels from the channels the programmer uses to program because we can't consider discovery channels for LQA data because they may overwrite the noise values found in the other channels.
            foreach (UInt16 discoveryChannel in wirelessDiscoveryChannels)
            {
                // Remove deletes only the first match, so a channel listed twice in the
                // programming list keeps one copy after this loop.
                if (programmingChannels.Contains(discoveryChannel))
                {
                    programmingChannels.Remove(discoveryChannel);
                }
            }

            // This should have at least one channel to program on.
            if (programmingChannels.Count == 0)
            {
                // Throws instead of reporting quality zero, so an empty channel set after
                // stripping discovery channels fails the task.
                throw new AudiologyException("Expected at least one programming channel.");
            }

            // Grab each of the programming channels' LQA data.
            Dictionary<UInt16, byte> channelNumberToLqaMap = new Dictionary<UInt16, byte>();
            foreach (UInt16 programmingChannel in programmingChannels)
            {
                string channelString = 
                    string.Format(
                        CultureInfo.InvariantCulture, 
                        "/WirelessChannels/Channel[@ID='{0}']/Score", 
                        programmingChannel);
                // Every remaining channel must have a Score element; a single missing one fails
                // the whole task rather than being skipped.
                XmlNode channelScoreNode = tempProgrammerChannelData.SelectSingleNode(channelString);

                if (channelScoreNode == null)
                {
                    throw new AudiologyException(
                        string.Format(
                            CultureInfo.InvariantCulture, 
                            "Data for channel {0} not found.", 
                            programmingChannel));
                }

                // Convert.ToByte throws on text that is not an integer from 0 to 255, and that
                // exception escapes the task.
                channelNumberToLqaMap[programmingChannel] = Convert.ToByte(
                    channelScoreNode.InnerText, CultureInfo.InvariantCulture);
            }

            // Map each of the LQA values to their channel quality metric.
            List<byte> wirelessChannelQuality = new List<byte>();
            // A channel appearing twice in the list is scored twice here and can count as both of
            // the top two values.
            foreach (UInt16 programmingChannel in programmingChannels)
            {
                // Apply mathematical function to the raw LQA data IAW 2012_10_AUDIO_IRCD_0016 V01 to determine inferred channel quality. Round and then convert to a signed byte.
                byte rawLqaValue = channelNumberToLqaMap[programmingChannel];

                // Stays zero when the conversion below fails, so an out-of-range result is logged
                // and scored as quality zero.
                sbyte lqaProcessedChannelQuality = 0;
                try
                {
                    // Example: an LQA of 10 gives 5.353 + 63.73 - 10.7 = 58.383, rounded to 58.
                    // Results above 127 make ToSByte throw; LQA 30 gives 100.243 and stays in
                    // range, while LQA 40 gives 88.093 once the quadratic term dominates.
                    lqaProcessedChannelQuality = Convert.ToSByte(
                        Math.Round(5.353 + (6.373 * rawLqaValue) - (0.107 * rawLqaValue * rawLqaValue), 0, MidpointRounding.AwayFromZero));
                }
                catch (Exception ex)
                {
                    Zenrovio.Framework.Logging.BasicLogManager.GetLogger(GetType()).Info(("Failed to convert LQA data to a signed channel quality value"), ex);
                }

                // If the algorithm shows the value as being negative, the channel quality should be set to 0.
                byte wirelessChannelQualityByte;
                // A negative result, for example from a large LQA where the squared term wins, is
                // clamped to zero instead of wrapping when cast to byte.
                if (lqaProcessedChannelQuality < 0)
                {
                    wirelessChannelQualityByte = 0;
                }
                else
                {
                    wirelessChannelQualityByte = (byte)lqaProcessedChannelQuality;
                }

                wirelessChannelQuality.Add(wirelessChannelQualityByte);
            }

            // Sort the wireless channel quality so that we can determine which is better and average the two if need be.
            wirelessChannelQuality.Sort();

            // Use the quality of the only channel, or the rounded average of the two highest channel qualities.
            byte newQuality;

            // After sorting ascending the best values sit at the end; one channel is used as is.
            if (wirelessChannelQuality.Count == 1)
            {
                newQuality = wirelessChannelQuality[0];
            }
            else if (wirelessChannelQuality.Count > 1)
            {
                try
                {
                    // Averages the two highest values with midpoint rounding away from zero, e.g.
                    // 58 and 61 give 59.5, which rounds to 60. Since both inputs are at most 127
                    // the result fits a byte.
                    newQuality = Convert.ToByte(
                        Math.Round(
                            (Convert.ToDouble(wirelessChannelQuality[wirelessChannelQuality.Count - 1]) + Convert.ToDouble(wirelessChannelQuality[wirelessChannelQuality.Count - 2])) / 2, 0, MidpointRounding.AwayFromZero));
                }
                catch (Exception ex)
                {
                    Zenrovio.Framework.Logging.BasicLogManager.GetLogger(GetType()).Info(("Overflowed the maximum range of a byte as a result of rounding the average of byte.MaxValue"), ex);
                    newQuality = 0;
                }
            }
            else
            {
                // Unreachable in practice because an empty channel list already threw above.
                newQuality = 0;
            }

            // Published through the locked setter so callers on other threads read a whole value.
            this.Quality = newQuality;
        }

        /// <summary>
        /// Gets a value indicating whether it is a write task.
        /// </summary>
        /// <value>Always returns false.</value>
        public override bool IsWriteTask
        {
            // Return false because we are not "writing", simply going to get the data from the programmer
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether if any write operation fails, 
        ///     the entire set of tasks is aborted.
        /// </summary>
        public override bool AbortOnWriteFailure
        {
            // Leave this to FALSE to avoid Communication Agent method recalls and or orchestrations (due to communication loss), 
            // the original use case of this issue occurs because we were adding this task to the end of a programmer parameters task. 
            // as a result the programmer parameters task was failing due to a temporary communication loss with the wireless aid and or the programmer or the programmer dropping the wireless connection and or 
            // some similar situation. as a result the Communication Agent was invoking a RECALL which resulted in this task then being added (again) to the event queue and or invoking a separate alert 
            // whereby the Fitting Application would then post a completely new task which is NOT the desired use case.
            get { return false; }
        }

        /// <summary>
        /// Gets or Sets the Wireless Programming Channel Quality
        /// </summary>
        public byte Quality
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
    }
}
