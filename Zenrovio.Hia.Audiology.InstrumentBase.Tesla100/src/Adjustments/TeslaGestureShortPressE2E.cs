using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class TeslaGestureShortPressE2E : HIAGestureShortPressE2E
    {
        /// <summary>
        /// Rules are checked in order; the first that matches disables linking, and only a function
        /// passing all of them allows it.
        /// </summary>
        protected override bool CanBeEnabled
        {
            get
            {
                if(GestureAdjustment.PositionAsUserControlFunction.IsVolumeControl() && ParentInstrument.Has(AudiologyFeature.LimitedE2EUserControlsVolume)) { 
                    return false;
                }

                if (GestureAdjustment.PositionAsUserControlFunction.IsMuteToggle() && ParentInstrument.Has(AudiologyFeature.LimitedE2EUserControlsMute))
                {
                    return false;
                }

                if (GestureAdjustment.PositionAsUserControlFunction.IsTinnitusLevelControl() && ParentInstrument.Has(AudiologyFeature.LimitedE2EUserControlsTinnitusVolume)) { 
                    return false;
                }

                //if its a cros aid always disable shortpress+E2E
                if (ParentInstrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.HearingAidOnly)
                {
                    return false;
                }

                var shouldAllowE2EControl = !GestureAdjustment.PositionAsUserControlFunction.IsBinauralCompositeDirection()
                    && !(GestureAdjustment.PositionAsUserControlFunction.IsMemoryChange() 
                         && ParentInstrument.NeedsE2EMemoryEnabledDueToPhoneStreamingMemory())
                    && !GestureAdjustment.PositionAsUserControlFunction.IsTuningAssistant();

                //disable shortpress+E2E if selected function is binaural composite direction control,
                //if memory change is selected while phone streaming memory needs E2E memory,
                //or if tuning assistant is selected
                return shouldAllowE2EControl;
            }
        }

        private GestureShortPressE2EInformationProvider gestureShortPressE2EInformationProvider;

        /// <summary>
        /// The name comes from the provider, so one class serves each short-press gesture it
        /// describes.
        /// </summary>
        public TeslaGestureShortPressE2E(GestureShortPressE2EInformationProvider gestureShortPressE2EInformationProvider)
        {
            this.gestureShortPressE2EInformationProvider = gestureShortPressE2EInformationProvider;
            m_name = this.gestureShortPressE2EInformationProvider.Name;
        }

        protected override string GestureAdjustmentName
        {
            get { return gestureShortPressE2EInformationProvider.GestureAdjustmentName; }
        }

        /// <summary>
        /// The short-press gesture's parameters are refreshed before the performance string so its
        /// memory-off writer is in place before this adjustment's.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            UpdateEnabledState();

            // TeslaGestureShortPress Memory off feature ID must be written into memory before TeslaGestureShortPressE2E memory off id. Since teslaGestureShortPress
            // needs to run SetParametersBasedOnPosition to set parameters based on position. Parameters are written into memory before the description in
            // CostumizableAdjustmentList. So it needs to be written here.
            var gestureShortPress = GestureAdjustment as TeslaGestureShortPress;
            if (gestureShortPress != null)
                gestureShortPress.RefreshParameters();

            CalculateAndSetPerformanceString(Position);
        }

        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            //E2E when same side shortpress + compositedirection+ rotate is selected
            SetE2EWhenSameSideCompositeDirection();

            //When E2E Short Press is set when Memory Off and Streaming Memory is selected, GMRActiveE2E needs to be 
            //updated to write memory off feature ID, so E2E Short Press memory off id is also written
            var gmrActiveE2EAdjustment = ParentInstrument.Adjustments["GMRActiveE2E"] as TeslaGMRActiveE2E;
            if (gmrActiveE2EAdjustment != null)
                gmrActiveE2EAdjustment.SetPositionBasedOnOtherAdjustments();
        }

        /// <summary>
        /// For a same-side composite direction function, the extended-press linked adjustment is
        /// kept at this position; it is only set when it differs, avoiding needless change events.
        /// </summary>
        private void SetE2EWhenSameSideCompositeDirection()
        {
            var shortPressE2eAdjustment = ParentInstrument.Adjustments[gestureShortPressE2EInformationProvider.ExtendedPressE2EAdjustmentName];
            if (GestureAdjustment.PositionAsUserControlFunction.IsSameSideCompositeDirection()
                && shortPressE2eAdjustment != null && shortPressE2eAdjustment.Position != Position)
            {
                shortPressE2eAdjustment.Position = Position;
            }
        }
    }
}
