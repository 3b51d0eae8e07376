/*
 * Keeps one stepped adjustment in step with two firmware parameters, active and inactive output
 * compensation, using a pair of standard tapers and a pair of E2E tapers chosen by the CROS/BiCROS
 * device type. Moving the position writes both taper values into the user-control memory blocks.
 * Syncing reads the active value back and takes the higher matching position of the two active
 * tapers. A move from outside also updates the companion "GMRActiveE2E" adjustment, and a sync may
 * set that adjustment's position without changing its parameters. OnParentSet must run before any
 * other method, since it loads the tapers they all index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAGMRActive : HIAInstrumentAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Standard and E2E tapers for each parameter; the active and inactive taper of a pair are
        /// indexed with the same position.
        /// </summary>
        private Taper m_ActiveTaper;
        private Taper m_InactiveTaper;
        private Taper m_ActiveE2ETaper;
        private Taper m_InactiveE2ETaper;

        /// <summary>
        /// With UserControlV2 both parameters are written to three user-interface groups, otherwise
        /// to AllPrograms only.
        /// </summary>
        protected IEnumerable<MemoryTypeID> UserControlMemoryBlocks
        {
            get
            {
                if (ParentInstrument.Has(AudiologyFeature.UserControlV2))
                {
                    yield return MemoryTypeID.UserInterfaceGroup2;
                    yield return MemoryTypeID.UserInterfaceGroupA;
                    yield return MemoryTypeID.UserInterfaceGroupB;
                }
                else
                {
                    yield return MemoryTypeID.AllPrograms;
                }
            }
        }

        /// <summary>
        /// Block read back during sync; in either mode it is the first block
        /// UserControlMemoryBlocks writes, so a sync reads what the last write stored.
        /// </summary>
        protected MemoryTypeID PositionMemoryBlock
        {
            get
            {
                return this.ParentInstrument.Has(AudiologyFeature.UserControlV2) 
                    ? MemoryTypeID.UserInterfaceGroup2 
                    : MemoryTypeID.AllPrograms;
            }
        }

        public HIAGMRActive():base()
        {
            m_name = "GMRActiveInactive";
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            SetParametersBasedOnPosition(e.NewPosition);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            var gmrActiveE2E = ParentInstrument.Adjustments["GMRActiveE2E"] as HIAGMRActiveE2E;
            if (gmrActiveE2E != null)
            {
                // Only the step from 0 to 1 chooses a value; moves between other non-zero
                // positions leave the E2E adjustment as it is, and any move to 0 clears it.
                if (e.OldPosition == 0 && e.NewPosition == 1)
                {
                    // Parsed as (A || B) ? 1 : 0, so E2E turns on if some memory-change gesture
                    // already has its E2E adjustment set, or if no gesture is a memory change at
                    // all; with no gestures, All returns true and the result is 1.
                    var valueToSet = ParentInstrument.UserControlManager.GestureAdjustments.Any(gesture => gesture.PositionAsUserControlFunction.IsMemoryChange() && gesture.IsE2EAdjustmentSet) ||
                                      ParentInstrument.UserControlManager.GestureAdjustments.All(gesture => !gesture.PositionAsUserControlFunction.IsMemoryChange()) ? 1 : 0;
                    gmrActiveE2E.SetPositionInternally(valueToSet);
                }
                else if (e.NewPosition == 0)
                {
                    gmrActiveE2E.SetPositionInternally(0);
                }
            }
        }

        private void SetParametersBasedOnPosition(int position)
        {
            var hiaInstrument = ParentInstrument as HIAInstrument;
            // The E2E choice is made on every write, so the same position writes different values
            // once the instrument's E2E state changes.
            var isE2E = E2ESynchronizer.MemoriesShouldBeSetForE2E(ParentInstrument);
            var activeValue = (isE2E ? m_ActiveE2ETaper : m_ActiveTaper)[position];
            var inactiveValue = (isE2E ? m_InactiveE2ETaper : m_InactiveTaper)[position];

            UserControlMemoryBlocks.ForEach(memoryType =>
            {
                hiaInstrument.SetParamValue(memoryType, ParamIdentifier.ActiveOutputCompensation, activeValue);
                hiaInstrument.SetParamValue(memoryType, ParamIdentifier.InactiveOutputCompensation, inactiveValue);
            });
        }

        private void SyncPositionWithParameters(bool trusted, bool setE2EAdjustment)
        {
            var hiaInstrument = ParentInstrument as HIAInstrument;
            
            // Reloaded on each sync so the E2E tapers follow the current CrosBiCrosDeviceType.
            LoadE2ETaper();
            var oldValue = this.Value;
            var paramValue = hiaInstrument.GetParamValue(PositionMemoryBlock, ParamIdentifier.ActiveOutputCompensation);
            int oldPosition = this.Position;
            var stdPos = m_ActiveTaper.FindPositionForValue(paramValue);
            var e2EPos = m_ActiveE2ETaper.FindPositionForValue(paramValue);
            // A stored value may come from either taper, so the higher matching position wins; for
            // example stdPos 0 and e2EPos 2 give position 2, and the E2E adjustment below is set
            // to 1.
            var correctPosition = Math.Max(stdPos, e2EPos);

            var gmrE2E = ParentInstrument.Adjustments["GMRActiveE2E"];
            
            if (setE2EAdjustment && gmrE2E != null)
            {
                ((HIAInstrumentAdjustmentBase) gmrE2E).SetPositionInternallyWithoutParameterChanges(e2EPos > stdPos ? 1 : 0);
            }

            // Position already right: an untrusted sync whose Value differs from the stored
            // parameter rewrites both parameters from the tapers without moving.
            if (oldPosition == correctPosition)
            {
                if (!trusted && oldValue != paramValue)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, correctPosition, correctPosition));
                }
            }
            else
            {
                // Trusted moves only the position; untrusted takes the normal internal path.
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(correctPosition);
                }
                else
                {
                    SetPositionInternally(correctPosition);
                }
            }
        }

        /// <summary>
        /// Internal changes write only this adjustment's parameters and never move GMRActiveE2E;
        /// only external changes do that.
        /// </summary>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            SyncPositionWithParameters(trusted, true);
        }

        protected override void OnParentSet()
        {
            var instrument = ParentInstrument as HIAInstrument;
            m_ActiveTaper = instrument.TaperLookup.GetAdjustmentTaper(Name + "_Active");
            m_InactiveTaper = instrument.TaperLookup.GetAdjustmentTaper(Name + "_Inactive");
            // The base-class taper is the standard active taper, whatever the E2E state.
            m_taper = m_ActiveTaper;
            LoadE2ETaper();
        }

        private void LoadE2ETaper()
        {
            var instrument = ParentInstrument as HIAInstrument;
            m_ActiveE2ETaper = instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.BiCros
                                   ? instrument.TaperLookup.GetAdjustmentTaper(Name + "_Active_E2E_CrosReceiver")
                                   : instrument.TaperLookup.GetAdjustmentTaper(Name + "_Active_E2E");
            m_InactiveE2ETaper = instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.BiCros
                                     ? instrument.TaperLookup.GetAdjustmentTaper(Name + "_Inactive_E2E_CrosReceiver")
                                     : instrument.TaperLookup.GetAdjustmentTaper(Name + "_Inactive_E2E");
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.IncreaseDecrease; }
        }

        /// <summary>
        /// Syncs without touching the E2E adjustment, then rewrites both parameters at the
        /// resulting position with the current E2E choice.
        /// </summary>
        public void RefreshParameters()
        {
            SyncPositionWithParameters(true, false);
            SetParametersBasedOnPosition(Position);
        }
        /// <summary>
        /// Supported for the enum's default value and for BiCros.
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes => new[] { default(CrosBiCrosDeviceType), CrosBiCrosDeviceType.BiCros };
    }
}
