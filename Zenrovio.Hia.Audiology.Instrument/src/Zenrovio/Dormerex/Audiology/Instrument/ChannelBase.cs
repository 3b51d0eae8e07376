using System;


using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// All fitting channel base type.
    /// </summary>
    public abstract class ChannelBase : IChannel, IDisposable
    {
        private readonly ChannelAdjustments _adjustments;
        private readonly MultiAdjustments _multiAdjustments;

        private IFineTuningAdjustment _softFineTuningAdjustment;
        private IFineTuningAdjustment _loudFineTuningAdjustment;
        private IUpDownAdjustment _compressionRatioAdjustment;

        protected IMemory m_parentMemory;

        protected int m_lowFrequency;
        protected int m_highFrequency;

        protected int m_augmentedLowFrequency;
        protected int m_augmentedHighFrequency;

        protected int m_channelIndex;
        
        public event EventHandler CompressionRatioChanged;
        public event EventHandler ExpansionRatioChanged;

        #region IChannel Members

        /// <summary>
        /// Gets the channel model center freq.
        /// </summary>
        public abstract int ModelCenterFrequency { get; }

        /// <summary>
        /// Gets the Compression Ratio value.
        /// </summary>
        public abstract double CompressionRatio { get; }

        /// <summary>
        /// Gets the Expansion Ratio value.
        /// </summary>
        public abstract double ExpansionRatio { get; }

        /// <summary>
        /// Gets the compression threshold performance number.
        /// </summary>
        public abstract double CompressionThresholdPerformanceNumber { get; }

        /// <summary>
        /// Constructor.  Instantiates local variables.
        /// </summary>
        public ChannelBase()
        {
            _adjustments = new ChannelAdjustments();
            _multiAdjustments = new MultiAdjustments();
        }
        

        protected void RaiseCompressionRatioChangedEvent()
        {
            if (CompressionRatioChanged != null)
            {
                CompressionRatioChanged(this, EventArgs.Empty);
            }
        }

        protected void RaiseExpansionRatioChangedEvent()
        {
            if (ExpansionRatioChanged != null)
            {
                ExpansionRatioChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        /// <summary>
        /// Gets the parent memory for this channel.
        /// </summary>
        public IMemory ParentMemory
        {
            get
            {
                return m_parentMemory;
            }
        }

        /// <summary>
        /// Gets the HashTable of all adjustments in the channel.
        /// </summary>
        public ChannelAdjustments Adjustments
        {
            get
            {
                return _adjustments;
            }
        }

        /// <summary>
        /// The HashTable of all multi-adjustments for the channel.
        /// </summary>
        public MultiAdjustments MultiAdjustments
        {
            get
            {
                return _multiAdjustments;
            }
        }

        /// <summary>
        /// This property represents the G-Soft fine tuning adjustment position.
        /// </summary>
        public IFineTuningAdjustment SoftFineTuningAdjustment
        {
            get
            {
                // Built once and cached. When NALFittingTarget is not supported it stays null, and
                // the check is repeated on every access.
                if (_softFineTuningAdjustment == null)
                {
                    var instrument = m_parentMemory.ParentInstrument;

                    if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.NALFittingTarget))
                    {
                        // The music variant takes precedence over Metlin when both features are
                        // present.
                        if(instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicPrescriptiveTargetAllGainProcessesAdmin) )
                        {
                            _softFineTuningAdjustment = new FineTuningMusicAdjustmentSoft( this, Adjustments["GSoft"] );
                        }
                        else if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Metlin))
                        {
                            _softFineTuningAdjustment = new FineTuningAdjustmentDualCompRatioSoft( this, Adjustments["GSoft"] );
                        }
                        else
                        {
                            _softFineTuningAdjustment = new FineTuningAdjustmentSoft(this, Adjustments["GSoft"]);
                        }
                    }
                }
                return _softFineTuningAdjustment;
            }
        }

        /// <summary>
        /// Get LOUD FineTuning Adjustment.
        /// </summary>
        public IFineTuningAdjustment LoudFineTuningAdjustment
        {
            get
            {
                // Same caching and precedence as SoftFineTuningAdjustment, built over GLoud
                // instead of GSoft.
                if (_loudFineTuningAdjustment == null)
                {
                    IAudiologyInstrument instrument = m_parentMemory.ParentInstrument;

                    if ( instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.NALFittingTarget ) )
                    {
                        if ( instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicPrescriptiveTargetAllGainProcessesAdmin) )
                        {
                            _loudFineTuningAdjustment = new FineTuningMusicAdjustmentLoud( this, Adjustments["GLoud"] );
                        }
                        else if ( instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Metlin) )
                        {
                            _loudFineTuningAdjustment = new FineTuningAdjustmentDualCompRatioLoud( this, Adjustments["GLoud"] );
                        }
                        else
                        {
                            _loudFineTuningAdjustment = new FineTuningAdjustmentLoud( this, Adjustments["GLoud"] );
                        }
                    }
                }
                return _loudFineTuningAdjustment;
            }
        }

        /// <summary>
        /// Gets the Compression Ratio adjustment.
        /// </summary>
        public IUpDownAdjustment CompressionRatioAdjustment
        {
            get
            {
                // Under Metlin this is null; the dual compression ratio fine tuning adjustments
                // take its place.
                if (!m_parentMemory.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Metlin) &&
                    _compressionRatioAdjustment == null)
                {
                    // Built from both GLoud and GSoft, so both must be present in Adjustments
                    // before the first access.
                    _compressionRatioAdjustment = new CompressionRatioAdjustment(Adjustments["GLoud"], Adjustments["GSoft"], this);
                }
                return _compressionRatioAdjustment;
            }
        }

        /// <summary>
        /// Gets the Channel Index.
        /// </summary>
        public int ChannelIndex
        {
            get { return m_channelIndex; }
        }

        public int LowFrequency
        {
            get { return m_lowFrequency; }
        }

        public int HighFrequency
        {
            get { return m_highFrequency; }
        }

        public int AugmentedLowFrequency
        {
            get { return m_augmentedLowFrequency; }
        }

        public int AugmentedHighFrequency
        {
            get { return m_augmentedHighFrequency; }
        }

        /// <summary>
        /// Lake Superior, Superior, Victoria and Tahoe use different frequency ranges when writing compression threshold
        /// and experience level options (when writing to logic engine).  Resources for these architectures are different, so they
        /// must be accounted for when generating frequency list for display in UI controls.
        /// 
        /// This property should be overridden in derived classes.  Default when not overridden is None
        /// </summary>
        public virtual  FrequencyRangeGroupType FrequencyRangeGroupType
        {
            get { return Zenrovio.Hia.Audiology.Instrument.FrequencyRangeGroupType.None;  }
        }

        #region IDisposable Members

        public virtual void MatrixChangeRefresh()
        {
            // Iterates through ChannelAdjustments' own enumerator, which yields IChannelAdjustment
            // values rather than key/value pairs.
            foreach (var instADJ in Adjustments)
            {
                instADJ.MatrixChangeRefresh();
            }
        }

        /// <summary>
        /// The adjustment collections are readonly and set in the constructor, so the null checks
        /// never fail; cached fine tuning objects are not released here.
        /// </summary>
        public void Dispose()
        {
            if (Adjustments != null)
            {
                Adjustments.Dispose();
            }

            if (MultiAdjustments != null)
            {
                MultiAdjustments.Dispose();
            }
        }

        #endregion
    }
}
