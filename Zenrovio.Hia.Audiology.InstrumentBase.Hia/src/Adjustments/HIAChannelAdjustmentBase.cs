/*
 * Base for adjustments that belong to a channel. SetParentChannel records the channel and hands
 * the instrument of the channel's memory to the base class. PerformanceValue is read through the
 * abstract GetPerformanceValue, so each subclass decides how the value is computed.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public abstract class HIAChannelAdjustmentBase : HIAAdjustmentBase, IChannelAdjustment
    {
        private double _performanceValue = Double.NaN;
        protected IChannel _parentChannel;

        #region IChannelAdjustment members
        public IChannel ParentChannel
        {
            get { return _parentChannel; }
        }

        protected abstract double GetPerformanceValue();

        public double PerformanceValue
        {
            // Each read calls GetPerformanceValue afresh; nothing is cached on the way out.
            get { return GetPerformanceValue(); }
            protected set
            {
                if (_performanceValue != value)
                {
                    _performanceValue = value;
                }
            }
        }

        public void SetParentChannel(IChannel parentChannel)
        {
            // The channel must already be attached to a memory that has a parent instrument, or
            // the chained access below throws.
            _parentChannel = parentChannel;
            PassInstrumentToBaseClass(parentChannel.ParentMemory.ParentInstrument);
        }

        /// <summary>
        /// Empty by default; subclasses override this to use the per-channel limits.
        /// </summary>
        public virtual void SetMaxGainValuesPerChannel(double[] defaultMaxGainValuesFromProductCatalog)
        {
        }

        private readonly double[] _defaultMaxGainValuesFromProductCatalog;
        public virtual double[] DefaultMaxGainValuesFromProductCatalog
        {
            get { return _defaultMaxGainValuesFromProductCatalog; }
        }

        #endregion

        /// <summary>
        /// Passing true makes any compiled use of this property an error, not just a warning.
        /// </summary>
        [Obsolete("This property is obsolete.  Use gain control constraints suppressor on the memory instead", true)]
        public bool SuppressWithinChannelGainLimiting { get; set; }
    }
}
