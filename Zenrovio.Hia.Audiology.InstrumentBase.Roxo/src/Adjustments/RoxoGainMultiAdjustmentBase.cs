/*
 * Common base for the Roxo gain multi-adjustments. It stores the name, undo text and tooltip, and
 * moves every contained band by the requested step count weighted by a per-band mapping. Decrement
 * adds to band positions and increment subtracts from them, and subclasses that override the steps
 * keep that direction.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.Adjustments
{
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

    public abstract class RoxoGainMultiAdjustmentBase : MultiAdjustmentBase
    {
        /// <summary>
        /// One weight for each band index from 0 to 11; all are 1, so each band moves exactly the
        /// step count.
        /// </summary>
        private readonly int[] m_multiAdjustmentBandMapping = new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };

        /// <summary>
        /// The arguments are the adjustment name, the undo text and the tooltip, in that order.
        /// </summary>
        protected RoxoGainMultiAdjustmentBase(IMemory parentMemory, string adjustmentName, string undoText, string toolTip) : base(parentMemory)
        {
            this.m_name = adjustmentName;
            this.m_undoText = undoText;
            this.m_baseToolTipText = toolTip;
        }

        /// <summary>
        /// The instrument of the parent memory.
        /// </summary>
        protected AudiologyInstrumentBase ParentInstrumentCasted
        {
            get { return (AudiologyInstrumentBase)m_parentMemory.ParentInstrument; }
        }

        /// <summary>
        /// Every contained adjustment must be an HIABandAdjustment; returns true if any band's
        /// position actually changed.
        /// </summary>
        protected override bool OnDecrement(int decrementCount)
        {
            bool changedValue = true;
            bool changed = false;
            foreach (IPositionAdjustment adjustment in base.Adjustments)
            {
                int position = adjustment.Position;
                adjustment.Position += MultiAdjustmentBandMapping[(adjustment as HIABandAdjustment).BandIndex] * decrementCount;
                if (adjustment.Position != position)
                {
                    changed |= changedValue;
                }
            }
            return changed;
        }

        protected override bool OnIncrement(int incrementCount)
        {
            bool changedValue = true;
            bool changed = false;
            foreach (IPositionAdjustment adjustment in base.Adjustments)
            {
                int position = adjustment.Position;
                adjustment.Position -= MultiAdjustmentBandMapping[(adjustment as HIABandAdjustment).BandIndex] * incrementCount;
                if (adjustment.Position != position)
                {
                    changed |= changedValue;
                }
            }
            return changed;
        }

        /// <summary>
        /// Virtual so a subclass can weight bands differently.
        /// </summary>
        protected virtual int[] MultiAdjustmentBandMapping
        {
            get
            {
                return this.m_multiAdjustmentBandMapping;
            }
        }
    }
}
