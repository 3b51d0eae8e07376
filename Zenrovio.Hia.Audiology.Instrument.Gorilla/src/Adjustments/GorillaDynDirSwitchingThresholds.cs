/*
 * Keeps this switching-threshold adjustment's position and one instrument parameter,
 * DIRCTLDYN_MAIN_ATTACK_POWER_43 in IC_ADD_BLOCK1_BANK0, in step in both directions. A sync reads
 * that parameter when the instrument defines it, and otherwise the adjustment's own Value, then
 * picks a taper position for it. Setting a position writes the taper value at that position into
 * the same parameter and recomputes the performance string. Only external sets also run the
 * cross-adjustment step.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Instrument.Gorilla.Adjustments
{
    public class GorillaDynDirSwitchingThresholds : TatraDynDirSwitchingThresholds
    {
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            var parentHiaInstrument = (HIAInstrument)ParentInstrument;
            var paramValue = Value;
            // Defaults to Value, so if the parameter has no definition the rewrite branch below
            // never runs.
            var secondaryParamValue = paramValue;
            if (parentHiaInstrument.GetParamDefinition(MemoryTypeID.IC_ADD_BLOCK1_BANK0,
                    ParamIdentifier.DIRCTLDYN_MAIN_ATTACK_POWER_43, 0) != null)
            {
                secondaryParamValue =
                    parentHiaInstrument.GetParamValue(MemoryTypeID.IC_ADD_BLOCK1_BANK0,
                        ParamIdentifier.DIRCTLDYN_MAIN_ATTACK_POWER_43);
            }

            var oldPosition = Position;
            // When the parameter is defined, the position comes from the parameter's value, not
            // from Value.
            var newPosition = this.Taper.FindNearestPositionForValue(secondaryParamValue);

            if (oldPosition == newPosition)
            {
                // The position is unchanged but the parameter differs from Value, so an untrusted
                // sync rewrites the parameter with this position's taper value.
                if (!trusted && paramValue != secondaryParamValue)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
            else
            {
                if (trusted)
                {
                    // Trusted data moves the position without writing any parameters, so the
                    // performance string is refreshed here instead.
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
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
            ChangeThingsThatAffectOtherAdjustments();
        }

        void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            var parentHiaInstrument = (HIAInstrument)ParentInstrument;
            // Writes the same parameter that the sync reads, so both directions use one source.
            var value = Taper[e.NewPosition];
            parentHiaInstrument.SetParamValue(MemoryTypeID.IC_ADD_BLOCK1_BANK0,
                ParamIdentifier.DIRCTLDYN_MAIN_ATTACK_POWER_43, value);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        static void ChangeThingsThatAffectOtherAdjustments()
        {
        }
    }
}
