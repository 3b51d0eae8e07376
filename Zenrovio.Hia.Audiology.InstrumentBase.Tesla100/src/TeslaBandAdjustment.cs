/*
 * A GUI band adjustment whose own firmware hooks do nothing: the per-band setter is empty and the
 * band's firmware value reads as 0. Instead, its limits and changes are tied to the channel's
 * GSoft, GLoud and GAverage adjustments. Min or max is reported when the base check says so or
 * when the channel's GSoft is at that limit. When a change really moves the band, each of the
 * channel's constraint-enforcing adjustments re-applies its own constraint.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
    public class TeslaBandAdjustment : TatraDualCompRatioBandAdjustment, IAdjacentChannelConstraintEnforcingAdjustment
    {
        public TeslaBandAdjustment(int bandNumber) : base(bandNumber) { }

        protected override void SetAllFirmwareParametersPerGUIBand(HIABandAdjustment band, double newFirmwareValue) { }

        protected override double GetBandFirmwareValue(MemoryTypeID eCurrentMemory, HIAInstrument hiaInstrument)
        {
            return 0;
        }

        /// <summary>
        /// GAverage takes part only when the parent memory is not a music MECO memory; this result
        /// also decides whether GAverage joins the constraint pass below.
        /// </summary>
        protected override bool ChangeGAverage(IChannel channel) { return !((TeslaMemory)(object)ParentMemory).IsMusicMECOMemory(); }

        #region Min/Max logic (interacting with multiple adjustments)

        protected override bool IsAdjustmentAtMax()
        {
            if (base.IsAdjustmentAtMax())
            {
                return true;
            }
            else
            {
                // GSoft reaching its top also counts as this band being at max, so GSoft's limit
                // caps the band too; the cast fails if the channel's "GSoft" entry is not an
                // HIAGSoftAdjustment.
                var gSoft = (HIAGSoftAdjustment)GetChannelWhichContainsMe().Adjustments["GSoft"];
                return gSoft.IsMax;
            }
        }

        protected override bool IsAdjustmentAtMin()
        {
            if (base.IsAdjustmentAtMin())
            {
                return true;
            }
            else
            {
                // The lower limit mirrors the upper one: GSoft at its minimum makes this band
                // report minimum.
                var gSoft = (HIAGSoftAdjustment)GetChannelWhichContainsMe().Adjustments["GSoft"];
                return gSoft.IsMin;
            }
        }

        #endregion

        #region Adjacent adjustment constraint changes

        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            base.ChangeThingsThatAffectOtherAdjustments(e);

            // An attempt that leaves the position unchanged skips the channel-wide constraint
            // pass.
            if (e.OldPosition != e.NewPosition)
            {
                ApplyAdjacentChannelConstraint(e.NewPosition);
            }
        }

        /// <summary>
        /// The constrainingPosition argument is not read here; each collected adjustment is
        /// re-applied at its own current Position.
        /// </summary>
        public void ApplyAdjacentChannelConstraint(int constrainingPosition)
        {
            var channelThisBandIsIn = (HIAChannel)GetChannelWhichContainsMe();
            // Get all adjustments that are a part of an adjacency constraint
            var relevantAdjustments = (from name in new[] { "GSoft", "GLoud", ChangeGAverage(channelThisBandIsIn) ? "GAverage" : null }
                                       where name != null
                                       select channelThisBandIsIn.Adjustments[name])
                .OfType<IAdjacentChannelConstraintEnforcingAdjustment>();
            // OfType drops named entries that do not implement the constraint interface, so they
            // are skipped rather than failing a cast.
            foreach (var chAdj in relevantAdjustments)
            {
                chAdj.ApplyAdjacentChannelConstraint(chAdj.Position);
            }
        }

        #endregion
    }
}
