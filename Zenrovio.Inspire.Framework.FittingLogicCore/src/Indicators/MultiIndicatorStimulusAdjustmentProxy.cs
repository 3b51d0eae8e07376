/*
 * Sends each position write to several adjustments, while the position and the informative memory
 * view are read from the first adjustment only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Indicators
{
    public class MultiIndicatorStimulusAdjustmentProxy : IndicatorStimulusAdjustmentProxy
    {
        private readonly IEnumerable<IAdjustment> _adjustments;

        /// <summary>
        /// The first adjustment is the one the base proxy wraps. First() throws on an empty
        /// sequence, so at least one adjustment is required.
        /// </summary>
        public MultiIndicatorStimulusAdjustmentProxy(IEnumerable<IAdjustment> adjustments)
            : base(adjustments.First())
        {
            _adjustments = adjustments;
        }

        public override int Position
        {
            get
            {
                return base.Position;
            }

            set
            {
                // Each adjustment is cast to IPositionAdjustment and throws if it does not
                // implement it. The sequence is enumerated again on every write.
                foreach (IAdjustment adjustment in _adjustments)
                {
                    ((IPositionAdjustment)adjustment).Position = value;
                }
            }
        }

        /// <summary>
        /// The Informative Memory adjustment
        /// </summary>
        public InformativeMemoryIndicatorFrequencyBase InformativeMemoryAdjustment
        {
            get
            {
                // Null when the wrapped adjustment is not an
                // InformativeMemoryIndicatorFrequencyBase.
                return _RealAdjustment as InformativeMemoryIndicatorFrequencyBase;
            }
        }
    }
}
