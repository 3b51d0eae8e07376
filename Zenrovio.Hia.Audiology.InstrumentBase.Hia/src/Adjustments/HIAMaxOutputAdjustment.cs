using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using ParamIdentifierAcoustic = Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Maximum output (output limiting threshold, OCL) of a channel, as an offset in dB below the
    /// channel's baseline: the product catalog's OCL for the channel. Position 0 is the baseline
    /// (the maximum) and every further position is one step lower. The OCL threshold of every DSP
    /// channel of the channel is baseline plus offset.
    /// </summary>
    public class HIAMaxOutputAdjustment : HIAChannelAdjustmentBase
    {
        /// <summary>
        /// Number of positions and their spacing in dB.
        /// </summary>
        protected const int BaseTaperLength = 16;
        protected const double StepInDb = 2.0;

        protected double[] m_defaultOCLValuesFromProductCatalog;
        protected double[] m_fogOCLValuesFromProductCatalog;
        private double[] m_baselineValues;

        public HIAMaxOutputAdjustment()
        {
            m_name = "MaxOutput";
            m_undoText = m_name;
            m_ToolTipTextBase = m_name;
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Continuous; }
        }

        protected HIAChannel Channel
        {
            get { return (HIAChannel)ParentChannel; }
        }

        /// <summary>
        /// The product catalog's OCL per channel.
        /// </summary>
        public double[] DefaultOCLValuesFromProductCatalog
        {
            get { return m_defaultOCLValuesFromProductCatalog; }
        }

        /// <summary>
        /// The product catalog's full-on-gain OCL per channel.
        /// </summary>
        public double[] FOGOCLValuesFromProductCatalog
        {
            get { return m_fogOCLValuesFromProductCatalog; }
        }

        protected override void OnParentSet()
        {
            CreateTaper(Channel, BaseTaperLength);
        }

        /// <summary>
        /// Offsets 0, -2, -4, ... dB.
        /// </summary>
        protected virtual void CreateTaper(HIAChannel channel, int baseTaperLength)
        {
            var values = new double[baseTaperLength];
            for (int i = 0; i < baseTaperLength; i++)
            {
                values[i] = -StepInDb * i;
            }
            m_taper = new Taper(values);
        }

        /// <summary>
        /// Takes the catalog values and puts the thresholds where the current offset says.
        /// </summary>
        public void SetMaxOutputValuesPerChannel(double[] defaultOCLValuesFromProductCatalog, double[] defaultFOGOCLValuesFromProductCatalog)
        {
            SetBaselineValues(defaultOCLValuesFromProductCatalog, defaultFOGOCLValuesFromProductCatalog);
        }

        protected virtual void SetBaselineValues(double[] defaultOCLValuesFromProductCatalog, double[] defaultFOGOCLValuesFromProductCatalog)
        {
            m_defaultOCLValuesFromProductCatalog = defaultOCLValuesFromProductCatalog;
            m_fogOCLValuesFromProductCatalog = defaultFOGOCLValuesFromProductCatalog;
            m_baselineValues = defaultOCLValuesFromProductCatalog;
        }

        /// <summary>
        /// The OCL of position 0 for a DSP channel: the catalog value, or, without catalog
        /// values, the threshold the channel holds now.
        /// </summary>
        protected virtual double GetBaselineValue(int channelIndex)
        {
            if (m_baselineValues != null && channelIndex >= 0 && channelIndex < m_baselineValues.Length)
            {
                return m_baselineValues[channelIndex];
            }
            HIAInstrument instrument = (HIAInstrument)Channel.ParentMemory.ParentInstrument;
            return instrument.GetParamValue(CommonAdjustmentFunctions.GetFirmwareMemory(Channel.ParentMemory.MemoryIndex), ParamIdentifierAcoustic.OCLThreshold, channelIndex) - Value;
        }

        protected override double GetPerformanceValue()
        {
            return Value;
        }

        /// <summary>
        /// Takes the offset of the same channel in another memory.
        /// </summary>
        public void CopyOCLOffSetsFromExternalMemory(HIAMaxOutputAdjustment sourceMaxOutputAdjustment)
        {
            if (sourceMaxOutputAdjustment != null)
            {
                Position = sourceMaxOutputAdjustment.Position;
            }
        }

        /// <summary>
        /// Each DSP channel votes for the offset nearest its threshold minus its baseline.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)Channel.ParentMemory.ParentInstrument;
            MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(Channel.ParentMemory.MemoryIndex);
            int[] votes = new int[Taper.Count];
            foreach (HIAChannelFrequency dsp in Channel.DSPChannels)
            {
                double threshold = instrument.GetParamValue(memory, ParamIdentifierAcoustic.OCLThreshold, dsp.ChannelIndex);
                votes[Taper.FindNearestPositionForValue(threshold - GetBaselineValue(dsp.ChannelIndex))]++;
            }
            int newPosition = CommonAdjustmentFunctions.VoteOnPosition(votes);
            if (newPosition != Position)
            {
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                }
                else
                {
                    SetPositionInternally(newPosition);
                }
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument instrument = (HIAInstrument)Channel.ParentMemory.ParentInstrument;
            MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(Channel.ParentMemory.MemoryIndex);
            foreach (HIAChannelFrequency dsp in Channel.DSPChannels)
            {
                instrument.SetParamValue(memory, ParamIdentifierAcoustic.OCLThreshold, dsp.ChannelIndex, GetBaselineValue(dsp.ChannelIndex) + Taper[e.NewPosition], true);
            }
        }

        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ((HIAModelAdapter)Channel.ParentMemory.ParentInstrument.Model.ModelAdapter).ManuallyFireModelChangedEvent(Channel.ParentMemory.MemoryIndex);
        }
    }
}
