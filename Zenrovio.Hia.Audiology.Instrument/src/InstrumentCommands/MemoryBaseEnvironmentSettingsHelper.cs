using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument.InstrumentCommands
{
    /// <summary>
    /// Adjusts a destination memory toward a listening environment using offset rows loaded by
    /// LoadEnvironmentData. That load must run before the other methods, because they read the
    /// cached data set without a null check.
    /// </summary>
    public class MemoryBaseEnvironmentSettingsHelper
    {
        private DataSet m_memoryEnvironmentDataSet;
        private int m_environmentCacheWasFilledWithProductFamilyID;
        private int m_environmentCacheWasFilledWithEnviromentID;
        private int m_environmentCacheWasFilledWithStyleID;

        public void LoadEnvironmentData(MemoryEnvironment nextMemoryEnvironment, IAudiologyInstrument audiologyInstrument)
        {
            // The cache is keyed on product family, environment and style together. A change in
            // any one of them reloads the offsets. Otherwise the same data set is reused.
            if (m_memoryEnvironmentDataSet == null ||
                m_environmentCacheWasFilledWithProductFamilyID != audiologyInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyID ||
                m_environmentCacheWasFilledWithEnviromentID != (int)nextMemoryEnvironment ||
                m_environmentCacheWasFilledWithStyleID != audiologyInstrument.Definition.AudiologyInstrumentConfig.StyleID
                )
            {
                var dataFactory = new AudiologyDataFactory();
                var memEnvDataInterface = (IAudiologyMemoryEnvironmentData)dataFactory.Create("IAudiologyMemoryEnvironmentData");

                // The keys are stored before the query runs. If GetMemoryEnvironmentOffsets
                // throws, the keys match but the data set still holds the rows from the previous
                // load.
                m_environmentCacheWasFilledWithProductFamilyID = audiologyInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyID;
                m_environmentCacheWasFilledWithEnviromentID = (int)nextMemoryEnvironment;
                m_environmentCacheWasFilledWithStyleID = audiologyInstrument.Definition.AudiologyInstrumentConfig.StyleID;

                m_memoryEnvironmentDataSet = memEnvDataInterface.GetMemoryEnvironmentOffsets(
                    m_environmentCacheWasFilledWithProductFamilyID, 
                    m_environmentCacheWasFilledWithEnviromentID,
                    m_environmentCacheWasFilledWithStyleID);
            }
        }
        public void NormalizeDestinationMemory(IMemory sourceMemory, IMemory destinationMemory, bool targetMatch)
        {
            IAdjustment dest;
            IAdjustment src;

            // Only the first table of the data set is read. Each row names one adjustment, a
            // channel index (-1 means memory-level), a change type and an offset.
            foreach (DataRow setting in m_memoryEnvironmentDataSet.Tables[0].Rows)
            {
                string name = setting["NAME"].ToString();
                int channelIndex = System.Convert.ToInt32(setting["CHANNELINDEX"], CultureInfo.InvariantCulture);
                bool includeInTargetMatch = setting["INCLUDEINTARGETMATCH"].ToString() == "Y";

                // We need to check if the setting should be included in matching.
                if (!targetMatch || includeInTargetMatch)
                {
                    // Only want to do this for On/Off settings
                    if (System.Convert.ToInt32(setting["ENVIRONMENTCHANGETYPE"], CultureInfo.InvariantCulture) == 2)
                    {
                        // A channel index of -1 means the adjustment sits on the memory itself
                        // rather than on a channel.
                        if (channelIndex == -1)
                        {
                            dest = destinationMemory.Adjustments[name];
                            src =  sourceMemory.Adjustments[name];
                        }
                        else
                        {
                            dest = destinationMemory.Channels[channelIndex].Adjustments[name];
                            src =  sourceMemory.Channels[channelIndex].Adjustments[name];
                        }

                        // A row whose source adjustment is missing is skipped. The destination
                        // keeps whatever position it already had.
                        if (src != null)
                            dest.Position = src.Position;
                    }
                }
            }
        }

        /// <summary>
        /// Runs in three passes over the same rows: snapshot the source positions, apply the
        /// offsets, then pull compression ratios back under the limit. Rows the data set lists for
        /// other adjustments are not touched.
        /// </summary>
        public void ApplyEnvironmentOffsets(bool targetMatch, IMemory sourceMemory, IMemory destinationMemory)
        {
            IAdjustment dest = null;
            IAdjustment src = null;
            List<IAdjustment> failedAdjustmentsList = new List<IAdjustment>();
            List<int> failedPositionsList = new List<int>();

            int count = 0;
            int[] srcPos;

            // Populate an array with the current positions of the memory
            srcPos = new int[m_memoryEnvironmentDataSet.Tables[0].Rows.Count];

            foreach (DataRow setting in m_memoryEnvironmentDataSet.Tables[0].Rows)
            {
                string name = setting["NAME"].ToString();
                int channelIndex = System.Convert.ToInt32(setting["CHANNELINDEX"], CultureInfo.InvariantCulture);
                bool includeInTargetMatch = setting["INCLUDEINTARGETMATCH"].ToString() == "Y";

                // In target-match mode, rows not flagged "Y" are skipped, but count still advances
                // to keep srcPos aligned with the rows.
                if (targetMatch && !includeInTargetMatch)
                {
                    count++;
                    continue;
                }

                if (channelIndex == -1)
                    src = sourceMemory.Adjustments[name];
                else
                    src = sourceMemory.Channels[channelIndex].Adjustments[name];

                if (src != null)
                    srcPos[count] = src.Position;

                count++;
            }

            // Before we do any anything, need to turn off DirectionalMode, since it decides how cascading goes.
            var directionalMode = destinationMemory.Adjustments["Directionality"];
            // This runs only outside target-match mode, so target matching keeps the current
            // directionality.
            if (directionalMode != null && !targetMatch)
                directionalMode.Position = 0;

            // Time to make the memory match the environment
            count = 0;
            foreach (DataRow setting in m_memoryEnvironmentDataSet.Tables[0].Rows)
            {
                string name = setting["NAME"].ToString();
                int channelIndex = System.Convert.ToInt32(setting["CHANNELINDEX"], CultureInfo.InvariantCulture);
                bool includeInTargetMatch = setting["INCLUDEINTARGETMATCH"].ToString() == "Y";

                if (targetMatch && !includeInTargetMatch)
                {
                    count++;
                    continue;
                }

                // We get a bit more crazy in EnvSetting, so we need to check some things directly here
                if (!targetMatch && name == "CrosBiCrosMode")
                {
                    // Outside target-match mode, this row is left to other code and not applied
                    // here.
                    count++;
                    continue;
                }

                switch (System.Convert.ToInt32(setting["ENVIRONMENTCHANGETYPE"], CultureInfo.InvariantCulture))
                {
                    case 1: // Integer
                        if (channelIndex == -1)
                            dest = destinationMemory.Adjustments[name];
                        else
                            dest = destinationMemory.Channels[channelIndex].Adjustments[name];

                        if (dest != null)
                        {
                            // For integer rows, POSITIONCHANGE is an absolute position, not an
                            // offset.
                            var targetPosition = System.Convert.ToInt32(setting["POSITIONCHANGE"], CultureInfo.InvariantCulture);
                            dest.Position = targetPosition;
                            if (name == "FeedbackCancellation")
                            {
                                // If the requested feedback-cancellation position is not accepted,
                                // it falls back to position 0.
                                if (dest.Position != targetPosition) // let just directly check that FC Off is available or not
                                    dest.Position = 0;
                            }
                        }
                        break;
                    case 2: // On/Off

                        if (channelIndex == -1)
                        {
                            dest = destinationMemory.Adjustments[name];
                            src = sourceMemory.Adjustments[name];
                        }
                        else
                        {
                            dest = destinationMemory.Channels[channelIndex].Adjustments[name];
                            src = sourceMemory.Channels[channelIndex].Adjustments[name];
                        }

                        if (dest != null && src != null)
                        {
                            // For On/Off rows, the offset is added to the source position from the
                            // snapshot, not to the destination's current value. For example, a
                            // source at 1 with an offset of -1 gives a target of 0.
                            int targetPosition = srcPos[count] + System.Convert.ToInt32(setting["POSITIONCHANGE"], CultureInfo.InvariantCulture);
                            dest.Position = targetPosition;
                            // A setter that does not accept the value leaves a different position.
                            // Such pairs are queued and retried after all other settings have been
                            // applied, since those settings may make the value reachable.
                            if (dest.Position != targetPosition)
                            {
                                failedAdjustmentsList.Add(dest);
                                failedPositionsList.Add(targetPosition);
                            }
                        }

                        break; // done with this case, go on to next
                    // Unknown change types still advance count so the srcPos indexes stay aligned.
                    default:
                        count++;
                        continue;
                }

                count++;
            }

            // At this point we've applied the offsets.  We need to check that our compresstion is valid if we are in compression mode since the offset could be such that the channel's ratio is below 1.
            foreach (DataRow setting in m_memoryEnvironmentDataSet.Tables[0].Rows)
            {
                string name = setting["NAME"].ToString();
                int channelIndex = System.Convert.ToInt32(setting["CHANNELINDEX"], CultureInfo.InvariantCulture);
                bool includeInTargetMatch = setting["INCLUDEINTARGETMATCH"].ToString() == "Y";

                switch (System.Convert.ToInt32(setting["ENVIRONMENTCHANGETYPE"], CultureInfo.InvariantCulture))
                {
                    case 3: // Compression Ratio

                        if (channelIndex == -1)
                        {
                            dest = destinationMemory.Adjustments[name];
                        }
                        else
                        {
                            dest = destinationMemory.Channels[channelIndex].Adjustments[name];
                        }

                        if (dest != null)
                        {
                            // Helper function needs the real ratio, not primed for table flexibility
                            var ratio = System.Convert.ToDouble(setting["POSITIONCHANGE"], CultureInfo.InvariantCulture) / 10.0;
                            if( ratio < 1.0 || ratio > 3.5 )
                                throw new AudiologyException("Requested compression ratio is < 1.0 or > 3.5, database entry must be 10 to 35, because the database field is an int which we divide by 10 in SetEnvironment");

                            // This loop is only to take care of environments that push compression ratio into the bad territory.  For example, if after
                            // doing everything above you find that the compression ratio is too high, then you'll need to go back down until the ratio is correct.
                            // You can't just set it since not all values are allowed, consider if we have 1.5, 1.7, and 2.0 but the database says we should be at 1.8.
                            // Can't just set it, you'd end up at 2.0, and who knows where it would go from there.
                            var done = false;
                            while (done == false)
                            {
                                // This reads Channels[channelIndex] even for memory-level rows, so
                                // a compression row must carry a real channel index.
                                if (dest.Position > 0 && destinationMemory.Channels[channelIndex].CompressionRatio > ratio)
                                {
                                    int originalPosition = dest.Position;
                                    dest.Position--;

                                    // If the position did not move, the loop stops instead of
                                    // spinning at a floor.
                                    if (originalPosition == dest.Position)            //check for wraparound
                                        done = true;
                                }
                                else
                                    done = true;
                            }
                        }
                        break; // done with this case, go on to next
                }
            }

            
            var newAdjFailList = new List<IAdjustment>();
            var newPosFailList = new List<int>();

            int cntr = 0;
            // Failed On/Off settings are retried for at most 10 rounds, each round keeping only
            // the ones still rejected. Any that still fail after that are left as they are, and no
            // error is raised.
            while (cntr < 10 && failedAdjustmentsList.Count > 0)
            {
                for (int i = 0; i < failedAdjustmentsList.Count; ++i)
                {
                    IAdjustment a = failedAdjustmentsList[i];
                    a.Position = failedPositionsList[i];
                    if (a.Position != failedPositionsList[i])
                    {
                        newAdjFailList.Add(a);
                        newPosFailList.Add(failedPositionsList[i]);
                    }
                }
                ++cntr;
                failedAdjustmentsList.Clear();
                failedAdjustmentsList.AddRange(newAdjFailList);
                newAdjFailList.Clear();
                failedPositionsList.Clear();
                failedPositionsList.AddRange(newPosFailList);
                newPosFailList.Clear();
            }

        }
    }
}
