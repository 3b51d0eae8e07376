/*
 * Groups music channel adjustments under a single quick-fit control. Increment and Decrement step
 * the soft or loud fine-tuning adjustment of each member's parent channel, with the input level
 * fixed at construction. Each step runs inside an adjustment-change transaction on the parent
 * instrument. Min/max recalculation is suppressed while the channels change and is then run once
 * over all members.
 */
using System;
using InstrumentAudiogram = Zenrovio.Hia.Audiology.Instrument.IChannelAdjustment;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory
{
    public abstract class MusicQuickFitAdjustmentBase : MultiAdjustmentBase
    {
        private readonly InputLevel _inputLevel;
        private readonly IMemory _parentMemory;

        protected MusicQuickFitAdjustmentBase(IMemory parentMemory, InputLevel inputLevel) : base(parentMemory)
        {
            _inputLevel = inputLevel;
            _parentMemory = parentMemory;
        }

        /// <summary>
        /// Members are stored as IPositionAdjustment, but the step methods cast each one to
        /// IChannelAdjustment, so every added object must implement it.
        /// </summary>
        public void AddAdjustment(string name, IMusicChannelAdjustment adjustment)
        {
            Adjustments.Add(name, (IPositionAdjustment)adjustment);
        }
        #region IQuickFitAdjustment Members

        /// <summary>
        /// Only Soft and Loud are handled; any other input level throws InvalidOperationException,
        /// and the transaction is disposed anyway.
        /// </summary>
        public override void Increment()
        {
            using (_parentMemory.ParentInstrument.BeginAdjustmentChangeTransaction())
            {
                switch (_inputLevel)
                {
                    case InputLevel.Soft:
                        IncrementSoft();
                        break;
                    case InputLevel.Loud:
                        IncrementLoud();
                        break;
                    default:
                        throw new InvalidOperationException();

                }
            }
        }

        public override void Decrement()
        {
            using (_parentMemory.ParentInstrument.BeginAdjustmentChangeTransaction())
            {
                switch (_inputLevel)
                {
                    case InputLevel.Soft:
                        DecrementSoft();
                        break;
                    case InputLevel.Loud:
                        DecrementLoud();
                        break;
                    default:
                        throw new InvalidOperationException();

                }
            }
        }

        /// <summary>
        /// The finally block always lifts the suppression, even if a step throws. The recalculation
        /// after it only runs when every step succeeded.
        /// </summary>
        private void DecrementSoft()
        {
            SuppressCalculatingMinMaxDuringAdjustmentPositionChange(true);

            try
            {
                foreach (IPositionAdjustment adj in Adjustments)
                {
                    //Since the bands are a channel adjustment, we know this is a channel adjustment
                    var channelAdj = (InstrumentAudiogram)adj;

                    IFineTuningAdjustment fineTune = channelAdj.ParentChannel.SoftFineTuningAdjustment;
                    fineTune.Decrement();
                }
            }
            finally
            {
                SuppressCalculatingMinMaxDuringAdjustmentPositionChange(false);
            }
            RecalculateMinMaxForAllAdjustments();
        }

        /// <summary>
        /// Same pattern as DecrementSoft, using each channel's loud fine-tuning adjustment.
        /// </summary>
        private void DecrementLoud()
        {
            SuppressCalculatingMinMaxDuringAdjustmentPositionChange(true);

            try
            {
                foreach (IPositionAdjustment adj in Adjustments)
                {
                    var channelAdj = (InstrumentAudiogram)adj;

                    IFineTuningAdjustment fineTune = channelAdj.ParentChannel.LoudFineTuningAdjustment;
                    fineTune.Decrement();
                }
            }
            finally
            {
                SuppressCalculatingMinMaxDuringAdjustmentPositionChange(false);
            }
            RecalculateMinMaxForAllAdjustments();
        }

        /// <summary>
        /// Same pattern as DecrementSoft, incrementing each channel's soft fine-tuning adjustment.
        /// </summary>
        private void IncrementSoft()
        {
            SuppressCalculatingMinMaxDuringAdjustmentPositionChange(true);

            try
            {
                foreach (IPositionAdjustment adj in Adjustments)
                {
                    var channelAdj = (InstrumentAudiogram)adj;

                    IFineTuningAdjustment fineTune = channelAdj.ParentChannel.SoftFineTuningAdjustment;
                    fineTune.Increment();
                }
            }
            finally
            {
                SuppressCalculatingMinMaxDuringAdjustmentPositionChange(false);
            }
            RecalculateMinMaxForAllAdjustments();
        }

        /// <summary>
        /// Same pattern as DecrementSoft, incrementing each channel's loud fine-tuning adjustment.
        /// </summary>
        private void IncrementLoud()
        {
            SuppressCalculatingMinMaxDuringAdjustmentPositionChange(true);

            try
            {
                foreach (IPositionAdjustment adj in Adjustments)
                {
                    var channelAdj = (InstrumentAudiogram)adj;

                    IFineTuningAdjustment fineTune = channelAdj.ParentChannel.LoudFineTuningAdjustment;
                    fineTune.Increment();
                }
            }
            finally
            {
                SuppressCalculatingMinMaxDuringAdjustmentPositionChange(false);
            }
            RecalculateMinMaxForAllAdjustments();
        }

        /// <summary>
        /// The first and last members in enumeration order recalculate both min and max, while the
        /// members between them recalculate only max. With 4 members, indices 0 and 3 do both and
        /// indices 1 and 2 do max only. A single member counts as first and does both.
        /// </summary>
        private void RecalculateMinMaxForAllAdjustments()
        {
            int i = 0;
            foreach (IPositionAdjustment adjustment in Adjustments)
            {
                if (adjustment is IMinMaxRecalculable adj)
                {
                    if (i == 0 || i == Adjustments.Count - 1)
                    {
                        adj.RecalculateMinMax(RecalcFlags.CalcMax | RecalcFlags.CalcMin);
                    }
                    else
                    {
                        adj.RecalculateMinMax(RecalcFlags.CalcMax);
                    }
                }
                // The index also advances for members that are not IMinMaxRecalculable, so the
                // first/last test still follows their place in the whole collection.
                i++;
            }
        }
        #endregion
    }
}
