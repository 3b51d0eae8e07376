/*
 * Decides which memory environment choices are visible for phone-support memories. Offset-type
 * environments get their own rules, based on the parent memories of both sides. Every other choice
 * defers to the base mediator.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    public class PhoneSupportFilteredMemoryOptionAdjustmentMediator : PhoneSupportMemoryOptionAdjustmentMediator
    {
        #region Constructor
        public PhoneSupportFilteredMemoryOptionAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, GenericPair<IMemory> parentMemories, IBinauralTransactionManager binauralTxManager, IServiceProvider serviceProvider) : 
            base(applyChangesBinaurally, mediatedAdjustments, parentMemories, binauralTxManager, serviceProvider)
        {
        }
        #endregion

        #region IDisplayOptionAdjustmentMediator
        public override bool IsChoiceVisible(Side side, int position)
        {
            MemoryEnvironmentAdjustment ma = OptionAdjustments.GetValue(side) as MemoryEnvironmentAdjustment;

            // These rules apply only when the side's adjustment is a MemoryEnvironmentAdjustment
            // and the position maps to an offset environment type.
            if (ma != null && ma.GetEnvironmentType(position).IsOffsetEnvironment())
            {
                // When the parent memories report Binaural as NonDefaultSide, visibility is
                // derived from memory state rather than from the adjustment's current position.
                if (_ParentMemories.NonDefaultSide == Side.Binaural)
                {
                    IMemory otherSide = _ParentMemories.GetValue(side.OtherSide());

                    IMemoryAdjustment e2EPhoneStreamingModePosition = _ParentMemories.GetValue(side).Adjustments["E2EPhoneStreamingMode"];
                    if (ma.GetEnvironmentType(position) == MemoryEnvironmentType.StreamerToHAMixed)
                    {
                        // StreamerToHAMixed is shown only if the other side's memory is of Offset
                        // type and this side's E2EPhoneStreamingMode position is 2 or 3. The
                        // indexer throws if that adjustment is absent.
                        return (otherSide.MemoryEnvironmentType == MemoryEnvironmentType.Offset) && ((e2EPhoneStreamingModePosition.Position == 2) || (e2EPhoneStreamingModePosition.Position == 3));
                    }
                    else
                    {
                        // Any other offset environment is shown only when this side's memory is of
                        // PhoneStreaming type.
                        return _ParentMemories.GetValue(side).MemoryEnvironmentType == MemoryEnvironmentType.PhoneStreaming;
                    }
                }
                else
                {
                    // Otherwise an offset choice is visible only while it is the adjustment's
                    // current position.
                    return ma.Position == position;
                }
            }

            return base.IsChoiceVisible(side, position);
        }
        #endregion
    }
}
