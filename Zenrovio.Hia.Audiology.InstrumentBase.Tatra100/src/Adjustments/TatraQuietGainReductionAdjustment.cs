using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
    /// <summary>
    /// Class that implements the QuietGainReduction adjustment for the
    /// TatraRIC products.
    /// </summary>
    public abstract class TatraQuietGainReductionAdjustment : HIAQuietGainReductionAdjustment
    {
        /// <summary>
        /// Channel 3 is the single channel whose expansion ratio is read back and compared against
        /// each position's ratio when syncing the position.
        /// </summary>
        private const int EXPANSION_RATIO_CHANNEL_USED_FOR_POSITION_SYNCING = 3; // chosen because this channel has been modified just for QGR
        /// <summary>
        /// Indexed by position and then by channel 0..15. It is rebuilt from the catalog thresholds
        /// on every threshold query, so it never goes stale.
        /// </summary>
        private double[][] m_expansionThresholdByPosition;

        /// <summary>
        /// Get the offsets per position of LTASS for a product.
        /// </summary>
        /// <returns>array doubles for offsets of LTASS.</returns>
        protected abstract double[] GetLTASSOffsetsByPosition();

        /// <summary>
        /// Gets the parameter values for expansion ratio for all channels at a given position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <returns>array of double for channel parameter values sorted by channelid.</returns>
        protected abstract double[] GetParameterValuesForExpansionRatioForAllChannelsAtPosition(int position);

        /// <summary>
        /// Gets the NR mode parameter used to synchronize the position.  If the nr mode is off, the adjustment syncs to the first position.
        /// </summary>
        protected virtual ParamIdentifier _nrMode
        {
            get { return (ParamIdentifier)HalParameterNames.NRMode; }
        }

        /// <summary>
        /// OnParentSet implementation
        /// </summary>
        protected override void OnParentSet()
        {
            // Build the name of the adjustment and of its taper
            m_name = "QuietGainReduction";
            string taperName = m_name;
            // The taper name is the adjustment name plus a product-type suffix. For example, a
            // custom product gives "QuietGainReductionCUSTOM".
            taperName += ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.ProductType == ProductType.Custom ? "CUSTOM" : "RIC";

            //Build the new style name of the ZSeries defeatured for SolleNia
            if (CommonAdjustmentFunctions.IsProAkustikDefeaturedZSeriesDevice(m_parentInstrument.Definition))
            {
                taperName += "_SolleNia";
            }

            // Get the taper
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(taperName);
            // Tool tips are chosen by taper length, so the taper must be loaded first.
            LoadQuietGainAdaptationToolTips();
        } // OnParentSet()

        /// <summary>
        /// Gets the expansion ratio parameter.
        /// </summary>
        /// <returns>parameter identifier</returns>
        protected virtual ParamIdentifier ExpansionRatioParameter
        {
            get
            {
                return (ParamIdentifier)DspParameterName.BBEXPratio;
            }
        }

        /// <summary>
        /// Gets the expansion threshold parameter.
        /// </summary>
        /// <returns>acoustic parameter identifier</returns>
        protected virtual ParamIdentifierAcoustic ExpansionThresholdParameter
        {
            get { return ParamIdentifierAcoustic.ExpansionThreshold; }
        }

        /// <summary>
        /// Loads the quiet gain adaptation tool tips.
        /// </summary>
        protected void LoadQuietGainAdaptationToolTips()
        {
            List<string> tooltipList = new List<string>();

            // Only tapers of 2 to 5 positions get tool tips. Any other count leaves the tool tip
            // array empty.
            switch (Taper.Count)
            {
                case 2:
                    tooltipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.IDS_TT_QUIET_GAIN_REDUCTION_3));
                    tooltipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.IDS_TT_QUIET_GAIN_REDUCTION_5));
                    break;

                case 3:
                    tooltipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.IDS_TT_QUIET_GAIN_REDUCTION_3));
                    tooltipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.IDS_TT_QUIET_GAIN_REDUCTION_4));
                    tooltipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.IDS_TT_QUIET_GAIN_REDUCTION_1));
                    break;

                case 4:
                    tooltipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.IDS_TT_QUIET_GAIN_REDUCTION_3));
                    tooltipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.IDS_TT_QUIET_GAIN_REDUCTION_4));
                    tooltipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.IDS_TT_QUIET_GAIN_REDUCTION_2));
                    tooltipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.IDS_TT_QUIET_GAIN_REDUCTION_1));
                    break;

                case 5:
                    tooltipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.IDS_TT_QUIET_GAIN_REDUCTION_3));
                    tooltipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.IDS_TT_QUIET_GAIN_REDUCTION_4));
                    tooltipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.IDS_TT_QUIET_GAIN_REDUCTION_2));
                    tooltipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.IDS_TT_QUIET_GAIN_REDUCTION_0));
                    tooltipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.IDS_TT_QUIET_GAIN_REDUCTION_1));
                    break;
            }

            m_ToolTipList = tooltipList.ToArray();
        } // LoadQuietGainAdaptationToolTips()

        /// <summary>
        /// Return the number of positions for this product
        /// </summary>
        /// <returns>the number of positions for this product</returns>
        protected int NumberOfPositionsForThisProduct()
        {
            return Taper.Count;
        }

        /// <summary>
        /// SetCompressionThresholdValuesPerChannel
        /// </summary>
        /// <param name="defaultCompressionThresholdsValuesFromProductCatalog">
        /// defaultCompressionThresholdsValuesForAllBands
        /// </param>
        public override void SetCompressionThresholdValuesPerChannel(double[] defaultCompressionThresholdsValuesFromProductCatalog)
        {
            DefaultCompressionThresholdsValuesFromProductCatalog =
                        defaultCompressionThresholdsValuesFromProductCatalog;
        } // SetCompressionThresholdValuesPerChannel()

        /// <summary>
        /// Requires SetCompressionThresholdValuesPerChannel to have been called already. Without
        /// it, the catalog thresholds are null and the lookup throws.
        /// </summary>
        private void SetExpansionThresholdsByPosition()
        {
            m_expansionThresholdByPosition = new double[NumberOfPositionsForThisProduct()][];
            for(int i = 0;i<NumberOfPositionsForThisProduct();i++)
            {
                m_expansionThresholdByPosition[i] = GetExpansionThresholdForAllChannelsAtPosition(i);
            }
        }

        private double[] GetExpansionThresholdForAllChannelsAtPosition(int position)
        {
            // There are 16 slots, one for each channel id from CHANNEL_0 to CHANNEL_15, whether or
            // not the memory uses all of them.
            double[] expansions = new double[(int)ChannelIds.CHANNEL_15 + 1];
            for (int i = (int)ChannelIds.CHANNEL_0; i <= (int)ChannelIds.CHANNEL_15; i++)
            {
                expansions[i] = LookUpTaperValueForExpansionThresholdPerChannel(i, position);
            }
            return expansions;
        }

        /// <summary>
        /// Threshold = catalog compression threshold for the channel + the LTASS offset for the
        /// position. For example, a threshold of 50 with an offset of -10 gives 40.
        /// </summary>
        private double LookUpTaperValueForExpansionThresholdPerChannel(int channelIndex, int newPosition)
        {
            double[] offsets = GetLTASSOffsetsByPosition();
            return DefaultCompressionThresholdsValuesFromProductCatalog[channelIndex] + offsets[newPosition];
        } // LookUpTaperValueForExpansionThresholdPerChannel()

        /// <summary>
        /// On set the position internally
        /// </summary>
        /// <param name="e">adjustment args</param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// On set the position externally
        /// </summary>
        /// <param name="e">the event args</param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Only an external move updates music adaptation. Internal moves change this
            // adjustment alone.
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Does the expansion modifications on itself.
        /// </summary>
        /// <param name="e">The event arguments for changing the position.</param>
        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument instrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID fwMemoryType = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            if (ParentMemory.TargetMemoryEnvironment != ParentMemory.MemoryEnvironment)
            {
                ProcessNewParentMemoryEnvironment(ParentMemory.TargetMemoryEnvironment);
            }

            // The ratio array is indexed by the logical channel, but the threshold array below is
            // indexed by the DSP channel index.
            double[] expansionRatiosAtThisPosition = GetParameterValuesForExpansionRatioForAllChannelsAtPosition(e.NewPosition);

            // set seperate expansion 
            // get the expansion thresholds that this adjustment would like to set at this position
            // Set the expansion thresholds
            double[] expansionThresholdsAtThisPosition =
                GetParameterValuesForExpansionThresholdForAllChannelsAtPosition(e.NewPosition);

            foreach (HIAChannel channel in ParentMemory.Channels)
            {
                for (int i = 0; i < channel.DSPChannels.Length; i++)
                {
                    instrument.SetParamValue(
                        fwMemoryType,
                        ExpansionRatioParameter,
                        channel.DSPChannels[i].ChannelIndex,
                        expansionRatiosAtThisPosition[channel.ChannelIndex],
                        false);

                    // With auto acclimatization, expansion thresholds are not written here. Only
                    // the ratio follows the position.
                    if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
                    {
                        instrument.SetParamValue(
                            fwMemoryType,
                            ExpansionThresholdParameter,
                            channel.DSPChannels[i].ChannelIndex,
                            expansionThresholdsAtThisPosition[channel.DSPChannels[i].ChannelIndex]);
                    } // end if
                } // end for
            } // end foreach

            CalculateAndSetPerformanceString(e.NewPosition);

            CommonAdjustmentFunctions.SetCommonEnvironmentFlags(instrument, ParentMemory.MemoryIndex);
        } // ChangeThingsThatAffectMyself()

        /// <summary>
        /// On change thing that affect other adjustments.
        /// </summary>
        /// <param name="e">The parameters to decided how the adjustment(s) are positioned.</param>
        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAMusicAdaptationAdjustment musicAdaptation = ParentMemory.Adjustments["MusicAdaptation"] as HIAMusicAdaptationAdjustment;
            if (musicAdaptation != null)
            {
                // Update the expansion adaptation of the music adaptation for every channel.
                foreach (IChannel channel in ParentMemory.Channels)
                {
                    musicAdaptation.UpdateExpansionAdaptation(channel);
                }
            }
        } // ChangeThingsThatAffectOtherAdjustments()

        /// <summary>
        /// Gets the parameter values for expansion threshold for all channels at a position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <returns>array of double for channel parameter values sorted by channelid.</returns>
        protected double[] GetParameterValuesForExpansionThresholdForAllChannelsAtPosition(int position)
        {
            SetExpansionThresholdsByPosition();
            return m_expansionThresholdByPosition[position];
        } // GetParameterValuesForExpansionThresholdForAllChannelsAtPosition()

        /// <summary>
        /// Sync this adjustment to the hal parameters
        /// </summary>
        /// <param name="trusted">if set to <c>true</c> read hal parameters from hal firmware.
        /// if set to <c>false</c> read hal parameters from in-memory instrument.
        /// </param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID fwMemoryType = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            // Unlike the set path, this runs whether or not the environment differs.
            ProcessNewParentMemoryEnvironment(ParentMemory.TargetMemoryEnvironment);

            double currentActualExpansionRatio =
                instrument.GetParamValue(fwMemoryType, ExpansionRatioParameter, EXPANSION_RATIO_CHANNEL_USED_FOR_POSITION_SYNCING);
            // The threshold is read from channel 0, while the ratio is read from the sync channel.
            // The candidate table below uses the same pairing.
            double currentActualExpansionThreshold =
                instrument.GetParamValue(fwMemoryType, ExpansionThresholdParameter, 0);

            double actualTaperLevel = currentActualExpansionRatio;

            int oldPosition = Position;

            int positionToSyncTo = 0;
            // When the firmware reports noise reduction off, the trusted read forces position 0
            // without any matching. The mode parameter is checked only if it exists in this
            // memory.
            if (trusted &&
                instrument.GetParamDefinition(fwMemoryType, _nrMode, 0) != null &&
                instrument.GetParamValue(fwMemoryType, _nrMode, 0) == (int)NRMode.NROFF)
            {
                positionToSyncTo = 0;
            }
            else
            {
                double[] expansionRatiosForAllPositionsForTheLaChannel =
                    GetParameterValuesForExpansionRatioForAllPositionsAtAChannel(EXPANSION_RATIO_CHANNEL_USED_FOR_POSITION_SYNCING);

                double[] expansionThresholdsForAllPositionsForTheLaChannel =
                    GetParameterValuesForExpansionThresholdForAllPositionsAtAChannel(0);

                NearestMatchDictionary nearestMatchDictionary = new NearestMatchDictionary();

                for (int i = 0; i < expansionRatiosForAllPositionsForTheLaChannel.Count(); i++)
                {
                    nearestMatchDictionary.Add(new DictionaryKey(expansionRatiosForAllPositionsForTheLaChannel[i], expansionThresholdsForAllPositionsForTheLaChannel[i]), i);
                }

                // Picks the position whose (ratio, threshold) pair has the smallest Euclidean
                // distance to the values read from the device. On ties, the first position added
                // wins.
                positionToSyncTo = nearestMatchDictionary.GetClosestValue(currentActualExpansionRatio, currentActualExpansionThreshold);
            }

            double[] parameterValuesForExpansionRatioForAllPositionsForThisChannel =
                        GetParameterValuesForExpansionRatioForAllPositionsAtAChannel(EXPANSION_RATIO_CHANNEL_USED_FOR_POSITION_SYNCING);

            double possiblePositionLevel =
                parameterValuesForExpansionRatioForAllPositionsForThisChannel[positionToSyncTo];

            if (oldPosition == positionToSyncTo)
            {
                // If the position is unchanged but the stored ratio differs from the taper value,
                // the parameters are rewritten so the in-memory instrument matches the position
                // again.
                if (!trusted && actualTaperLevel != possiblePositionLevel)
                {
                    base.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, positionToSyncTo, positionToSyncTo));
                }
            }
            else
            {
                if (trusted)
                {
                    // A trusted read already reflects the device, so only the position and the
                    // performance text change. No parameters are written back.
                    SetPositionInternallyWithoutParameterChanges(positionToSyncTo);
                    CalculateAndSetPerformanceString(positionToSyncTo);
                }
                else
                {
                    SetPositionInternally(positionToSyncTo);
                }
            }
        } // OnSyncPositionWithParameters()

        /// <summary>
        /// Process the new memory environment 
        /// <remarks>on the tatra it is not implimented</remarks>
        /// </summary>
        /// <param name="environment">The environment to which the parent memory is being changed to.</param>
        protected virtual void ProcessNewParentMemoryEnvironment(MemoryEnvironment environment)
        {
            //Not implemented on Tatra
        }

        /// <summary>
        /// Gets the parameter values for expansion ratio for all positions at a channel.
        /// </summary>
        /// <param name="channelIndex">Index of the channel.</param>
        /// <returns>array of doubles for the values of the parameter.</returns>
        protected double[] GetParameterValuesForExpansionRatioForAllPositionsAtAChannel(int channelIndex)
        {
            double[] expansions = new double[NumberOfPositionsForThisProduct()];
            for (int i = 0; i < NumberOfPositionsForThisProduct(); i++)
            {
                expansions[i] = GetParameterValuesForExpansionRatioForAllChannelsAtPosition(i)[channelIndex];
            }
            return expansions;
        }

        /// <summary>
        /// Gets the parameter values for expansion threshold for all positions at a channel.
        /// </summary>
        /// <param name="channelIndex">Index of the channel.</param>
        /// <returns>array of doubles for the values of the parameter.</returns>
        protected double[] GetParameterValuesForExpansionThresholdForAllPositionsAtAChannel(int channelIndex)
        {
            SetExpansionThresholdsByPosition();
            double[] expansions = new double[NumberOfPositionsForThisProduct()];
            for (int i = 0; i < NumberOfPositionsForThisProduct(); i++)
            {
                expansions[i] = m_expansionThresholdByPosition[i][channelIndex];
            }
            return expansions;
        }

        /// <summary>
        /// Sets to best fit setting.
        /// </summary>
        public void SetToBestFitSetting()
        {
            // The best fit is position 2 when there are more than two positions, and position 1
            // otherwise.
            int bestFitPosition = NumberOfPositionsForThisProduct() > 2 ? 2 : 1;
            Position = bestFitPosition;
        }

        /// <summary>
        /// Keys use reference equality, so duplicate (ratio, threshold) pairs do not collide. Each
        /// position gets its own entry.
        /// </summary>
        class NearestMatchDictionary : Dictionary<DictionaryKey, int>
        {
            public NearestMatchDictionary()
                :
                base()
            { }

            public NearestMatchDictionary(IDictionary<DictionaryKey, int> dictionary)
                :
                base(dictionary)
            { }

            public int GetClosestValue(DictionaryKey key)
            {
                double currentClosestCloseness = double.MaxValue;
                int currentClosestValue = -1;

                foreach (DictionaryKey keyToComparare in this.Keys)
                {
                    double closeness = keyToComparare.GetCloseness(key);
                    if (closeness < currentClosestCloseness)
                    {
                        currentClosestCloseness = closeness;
                        currentClosestValue = this[keyToComparare];
                    } // end if
                } // end foreach

                // -1 is left only when the dictionary is empty, and in that case an exception is
                // thrown.
                if (currentClosestValue == -1)
                {
                    throw new ArgumentException("There are no values to match");
                }

                return currentClosestValue;
            }

            public int GetClosestValue(double expansionRatio, double expansionThreshold)
            {
                return this.GetClosestValue(new DictionaryKey(expansionRatio, expansionThreshold));
            }
        }

        class DictionaryKey
        {
            public DictionaryKey(double expansionRatio, double expansionThreshold)
            {
                this.ExpansionRatio = expansionRatio;
                this.ExpansionThreshold = expansionThreshold;
            }

            public DictionaryKey()
            {
                this.ExpansionRatio = 0;
                this.ExpansionThreshold = 0;
            }

            public double ExpansionRatio { get; set; }
            public double ExpansionThreshold { get; set; }

            internal double GetCloseness(DictionaryKey key)
            {
                return Math.Sqrt(Math.Pow(key.ExpansionRatio - this.ExpansionRatio, 2) + Math.Pow(key.ExpansionThreshold - this.ExpansionThreshold, 2));
            }

            internal double GetCloseness(double expansionRatio, double expansionThreshold)
            {
                return GetCloseness(new DictionaryKey(expansionRatio, expansionThreshold));
            }

            public override int GetHashCode()
            {
                double ratio = Math.Round(this.ExpansionRatio, 5, MidpointRounding.AwayFromZero);
                double threshold = Math.Round(this.ExpansionThreshold, 5, MidpointRounding.AwayFromZero);

                // The hash is built from values rounded to 5 decimals and formatted in the
                // invariant culture, so results do not depend on the locale.
                return string.Format(CultureInfo.InvariantCulture, "{0}{1}", ratio, threshold).GetHashCode();
            }
        }
    }
}
