using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Opal;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// GMR active over E2E adjustment. It has no device parameter of its own and is derived from
    /// other adjustments. Only non-CROS and BiCROS device types are supported.
    /// </summary>
    public class TeslaGMRActiveE2E : HIAGMRActiveE2E, ICrosBiCrosAdjustment
    {
        private Taper _e2eTaper;
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes => new[] {CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BiCros};

        /// <summary>
        /// Sets the position of the adjustment internal state based on the position of other adjustments.
        /// If the instrument is in Memory change mode, GMRActiveInactive is on and one or more gesture adjustments with E2E set are set to Memory Change,
        /// this Adjustment becomes 'true', otherwise it becomes 'false'.
        /// </summary>
        public override void SetPositionBasedOnOtherAdjustments()
        {
            IUserControlManager ucMgr = ParentInstrument.UserControlManager;

            // When memory change is not enabled, the position is left untouched and only the
            // enabled state is refreshed.
            if (ucMgr.IsMemoryChangeEnabled)
            {
                IInstrumentAdjustment gmrActiveInactive = ParentInstrument.Adjustments["GMRActiveInactive"];

                bool gmrActiveInactiveActive = (gmrActiveInactive != null) &&
                                               (((IPositionAdjustment) gmrActiveInactive).Position == ((int) Zenrovio.Hia.Audiology.Instrument.OnOff.On));

                bool isAnyGestureSetToMemoryChange = ucMgr.GestureAdjustments.Any(
                    gesture =>
                        gesture.PositionAsUserControlFunction.IsMemoryChange() &&
                        gesture.IsE2EAdjustmentSet);
                // For example, GMRActiveInactive is On and one E2E gesture is set to memory
                // change, so the position becomes 1. If either condition is missing, it becomes 0.
                Position = (gmrActiveInactiveActive && isAnyGestureSetToMemoryChange) ? 1 : 0;
            }
            UpdateEnabledState();
        }

        protected override void OnParentSet()
        {
            HIAInstrument parent = ParentInstrument as HIAInstrument;
            m_taper = parent.TaperLookup.GetAdjustmentTaper(Name);
            // CROS-system instruments load a taper with the "_CROS" suffix. Others reuse the base
            // taper name.
            string taperName = Name + (ParentInstrument.CrosBiCrosDeviceType.IsPartOfCrosSystem()
                                           ? "_CROS"
                                           : string.Empty);
            _e2eTaper = parent.TaperLookup.GetAdjustmentTaper(taperName);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // There is no parameter to sync this with.
            UpdateEnabledState();
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Make sure this isn't available as a choice if the instrument is either cross or bi-cros. See Jira Issue-FW-3254
            UpdateEnabledState();
            // PASS in GMRActiveInactive 
            IInstrumentAdjustment gmrActiveInactive = ParentInstrument.Adjustments["GMRActiveInactive"];
            // GMRActiveInactive is absent on some instruments. When present, it rewrites its
            // parameters to reflect this change.
            if (gmrActiveInactive != null)
            {
                (gmrActiveInactive as HIAGMRActive).RefreshParameters();
            }
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        /// <summary>
        /// Updates the Enabled state of this Adjustment.
        /// </summary>
        public override void UpdateEnabledState()
        {
            IInstrumentAdjustment gmrActiveInactive = ParentInstrument.Adjustments["GMRActiveInactive"];
            // Enabled only when GMRActiveInactive exists and is On, the instrument is outside any
            // CROS/BiCROS system, and memory change is not enabled.
            bool enabled = (gmrActiveInactive != null) &&
                           (((IPositionAdjustment) gmrActiveInactive).Position == ((int) Zenrovio.Hia.Audiology.Instrument.OnOff.On)) &&
                           ParentInstrument.CrosBiCrosDeviceType.IsNotPartOfCrosBiCrosSystem() &&
                           !ParentInstrument.UserControlManager.IsMemoryChangeEnabled;
            base.SetEnabled(enabled);
        }
    }
}
