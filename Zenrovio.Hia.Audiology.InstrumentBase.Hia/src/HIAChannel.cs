/*
 * Channel of an HIA instrument memory. It keeps the channel's low and high edge frequencies, the
 * widened "augmented" edges derived from them, and the crossover bands that fall inside the
 * channel. Edges come either directly from SetFrequencies or from the memory's CrossoverFrequency
 * adjustments through UpdateFrequencies. Both paths recompute the augmented edges, which depend on
 * ChannelIndex and the parent memory's channel count. So SetParentMemory and SetChannelIndex must
 * be called first. GetContainedBands and RefreshDSPChannels select entries that lie within the
 * current edges.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public abstract class HIAChannel : ChannelBase
    {
        protected double m_maxFrequency;
        protected double m_minFrequency;
        protected HIAChannelFrequency[] m_validCrossoverFrequencies;
        private HIAChannelFrequency[] m_dspChannels;

        /// <summary>
        /// NaN marks the cached gains as not loaded, and ClearChannelGainCache restores it.
        /// </summary>
        protected double m_maxChannelGain = double.NaN;
        protected double m_maxDigitalGain = double.NaN;

        //Band Properties
        private const int CENTER_FREQUENCY_SPACING = 50;
        /// <summary>
        /// In CalculateAugmentedFrequencies an inner edge is widened by DSP_BAND_SIZE minus
        /// CENTER_FREQUENCY_SPACING, which is 450. Example: a channel spanning 1000 to 2000 gets
        /// 550 to 2450. The outermost edges of the first and last channels are kept unchanged.
        /// </summary>
        private const int DSP_BAND_SIZE = 500;
        private const int FREQUENCY_SPACING = 100;

        #region Public properties
        public abstract double MaxChannelGain { get; }
        public abstract double MaxDigitalGain { get; set; }

        public HIAChannelFrequency[] ChannelFrequencies
        {
            get { return m_validCrossoverFrequencies; }
            set { m_validCrossoverFrequencies = value; }
        }

        public HIAChannelFrequency[] DSPChannels
        {
            get { return m_dspChannels; }
            set { m_dspChannels = value; }
        }

        public override double ExpansionRatio
        {
            get
            {
                // The expansion ratio is read live from the firmware parameter for this memory and
                // channel, not from a stored field.
                var memory = Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
                return ((HIAInstrument) ParentMemory.ParentInstrument).GetParamValue(memory, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ChannelExpansionRatio, this.ChannelIndex);
            }
        }

        #endregion

        #region Internal methods

        public void SetParentMemory(IMemory parentMemory)
        {
            m_parentMemory = parentMemory;
        }

        /// <summary>
        /// The edges are set before the augmented edges are recalculated, because the calculation
        /// reads them.
        /// </summary>
        public void SetFrequencies(int low, int high)
        {
            m_highFrequency = high;
            m_lowFrequency = low;
            CalculateAugmentedFrequencies();
        }

        /// <summary>
        /// Picks the crossover entries that lie wholly inside this channel's edges. Example: if
        /// entries 2, 3 and 4 fit, then first is 2 and last is 5, giving three entries. If only one
        /// fits, last stays 0 and that single entry is used. If none fit, entry 0 is used. The
        /// selection also assumes that the matching entries are consecutive.
        /// </summary>
        public void RefreshDSPChannels()
        {
            int first = 0;
            int last = 0;

            bool startSet = false;

            for (int x = 0; x < m_validCrossoverFrequencies.Length; x++)
            {
                if (m_lowFrequency <= m_validCrossoverFrequencies[x].LowFrequency && m_highFrequency >= m_validCrossoverFrequencies[x].HighFrequency)
                {
                    if (!startSet)
                    {
                        first = x;
                        startSet = true;
                    }
                    else
                    {
                        last = x + 1;
                    }
                }
            }

            int returnIndex = 0;
            if (last > 0)
            {
                DSPChannels = new HIAChannelFrequency[Math.Abs(first - last)];

                for (int i = first; i < last; i++)
                {
                    DSPChannels[returnIndex] = m_validCrossoverFrequencies[i];
                    returnIndex++;
                }
            }
            else
            {
                DSPChannels = new HIAChannelFrequency[1];
                DSPChannels[0] = m_validCrossoverFrequencies[first];
            }
        }

        /// <summary>
        /// This method calculates the augmented frequencies for a band
        /// </summary>
        internal void CalculateAugmentedFrequencies()
        {
            //Calculate augmented low frequency
            if (ChannelIndex == 0)
                m_augmentedLowFrequency = m_lowFrequency;
            else
                m_augmentedLowFrequency = m_lowFrequency + CENTER_FREQUENCY_SPACING - DSP_BAND_SIZE;

            //Calculate augmented high frequency
            if (ChannelIndex == ParentMemory.Channels.Count - 1)
                m_augmentedHighFrequency = m_highFrequency;
            else
                m_augmentedHighFrequency = m_highFrequency - CENTER_FREQUENCY_SPACING + DSP_BAND_SIZE;
        }

        /// <summary>
        /// Set this before computing frequencies, since the first and last channels are treated
        /// differently.
        /// </summary>
        public void SetChannelIndex(int channelIndex)
        {
            m_channelIndex = channelIndex;
        }

        /// <summary>
        /// Channel i runs from CrossoverFrequency(i-1) to CrossoverFrequency(i). For example,
        /// channel 2 uses CrossoverFrequency1 and CrossoverFrequency2. Channel 0 starts at
        /// m_minFrequency, and the last channel ends at m_maxFrequency.
        /// </summary>
        internal void UpdateFrequencies()
        {
            var parentInstrument = ((HIAInstrument)ParentMemory.ParentInstrument); 
            
            double lowFreq = ChannelIndex == 0 ? m_minFrequency : ParentMemory.Adjustments["CrossoverFrequency" + (ChannelIndex - 1).ToString(CultureInfo.InvariantCulture)].Value;

            double highFreq = ChannelIndex == ParentMemory.Channels.Count - 1 ? m_maxFrequency : ParentMemory.Adjustments["CrossoverFrequency" + (ChannelIndex).ToString(CultureInfo.InvariantCulture)].Value;
            
            // Convert.ToInt16 rounds to the nearest integer, with ties going to even. It throws
            // OverflowException above 32767.
            m_lowFrequency  = Convert.ToInt16(lowFreq);
            m_highFrequency = Convert.ToInt16(highFreq);

            CalculateAugmentedFrequencies();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Causes channel gain cache to reload when next reqeusted
        /// </summary>
        public void ClearChannelGainCache()
        {
            m_maxChannelGain = double.NaN;
            m_maxDigitalGain = double.NaN;
        }

        /// <summary>
        /// Synchronizes the Gloud adjustment with the underlying parameters
        /// </summary>
        public void SyncGainPositionsWithParameters(bool trusted)
        {
            // If the "GLoud" entry is not an HIAGLoudAdjustment, the "as" cast gives null and
            // nothing is synced.
            var gLoud = this.Adjustments["GLoud"] as HIAGLoudAdjustment;
            if (gLoud != null) gLoud.OnSyncPositionWithParametersForBothGSoftAndGLoud(trusted);
        }

        public HIABandAdjustment[] GetContainedBands()
        {
            var bandAdjustmentSet = new List<HIABandAdjustment>();
            bool found = false;
            
            foreach (object o in this.ParentMemory.Adjustments.Values)
            {
                if (o is HIABandAdjustment)
                {
                    HIABandAdjustment hBand = o as HIABandAdjustment;
                    // Both bounds are inclusive. A band sitting exactly on a crossover frequency
                    // is returned by both neighbouring channels.
                    if (m_lowFrequency <= hBand.Frequency && m_highFrequency >= hBand.Frequency)
                    {
                        bandAdjustmentSet.Add(hBand);
                        found = true;
                    }
                }
            }

            // An empty result is treated as an error rather than returned as an empty array.
            if(found)
                return bandAdjustmentSet.ToArray();
            else
                throw new AudiologyException("There were no recognized band adjustments");
        }
        #endregion
    }
}
