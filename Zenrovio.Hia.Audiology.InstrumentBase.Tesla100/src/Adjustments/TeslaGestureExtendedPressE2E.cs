/*
 * Provides the E2E companion of an extended-press gesture, with its names taken from an
 * information provider. CanBeEnabled decides, from the gesture's current function and the
 * instrument's features, whether it may be enabled. A position change updates the enabled state,
 * has the gesture recompute its parameter values and refreshes the performance string. It then
 * mirrors the position to the short-press E2E adjustment and asks GMRActiveE2E to reposition.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class TeslaGestureExtendedPressE2E : HIAGestureExtendedPressE2E
    {
        private GestureExtendedPressE2EInformationProvider _gestureExtendedPressE2EInformationProvider;

        /// <summary>
        /// The provider is dereferenced here, so it must not be null.
        /// </summary>
        public TeslaGestureExtendedPressE2E(GestureExtendedPressE2EInformationProvider gestureExtendedPressE2EInformationProvider)
        {
            this._gestureExtendedPressE2EInformationProvider = gestureExtendedPressE2EInformationProvider;
            m_name = gestureExtendedPressE2EInformationProvider.Name;
        }

        protected override bool CanBeEnabled
        {
            // Returns false when the function is a volume, mute or tinnitus level control and the
            // instrument has the matching feature. Otherwise it returns true only for a
            // HearingAidOnly device with a function that is not a binaural composite direction, or
            // for RogueMediaPosition on a non-NFMI receiver. The function must also be neither
            // power-off nor manual alert, and a memory-change function passes only when
            // phone-streaming memory does not need E2E enabled. Every remaining case returns
            // false.
            get
            {
                if (this.GestureAdjustment.PositionAsUserControlFunction.IsVolumeControl() && this.ParentInstrument.Has(AudiologyFeature.VolumeControl))
                {
                    return false;
                }
                if (this.GestureAdjustment.PositionAsUserControlFunction.IsMuteToggle() && this.ParentInstrument.Has(AudiologyFeature.MuteTransmitter))
                {
                    return false;
                }
                if (this.GestureAdjustment.PositionAsUserControlFunction.IsTinnitusLevelControl() &&
                    this.ParentInstrument.Has(AudiologyFeature.TinnitusLevelControl))
                {
                    return false;
                }
                // Crossover does not support these functions
                if ((this.ParentInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly &&
                     !this.GestureAdjustment.PositionAsUserControlFunction.IsBinauralCompositeDirection()) ||
                    (this.GestureAdjustment.PositionAsUserControlFunction == UserControlFunction.RogueMediaPosition && !this.ParentInstrument.IsNFMIReceiver()))
                {
                    if (!this.GestureAdjustment.PositionAsUserControlFunction.IsPowerOff()
                        && !this.GestureAdjustment.PositionAsUserControlFunction.IsManualAlert())
                    {
                        return !this.GestureAdjustment.PositionAsUserControlFunction.IsMemoryChange() ||
                               !this.ParentInstrument.NeedsE2EMemoryEnabledDueToPhoneStreamingMemory();
                    }
                }

                return false;
            }
        }

        protected override string GestureAdjustmentName
        {
            get { return _gestureExtendedPressE2EInformationProvider.GestureAdjustmentName; }
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The enabled state is updated first; in TeslaGestureRockerExtendedPress the tapers
            // behind the recomputed values depend on IsE2EAdjustmentSet.
            UpdateEnabledState();

            (GestureAdjustment as TeslaGestureExtendedPress).RecalculateParameterValues();
            CalculateAndSetPerformanceString(Position);
        }
        /// <summary>
        /// Handle to enable/disable sameside if BCD changes
        /// </summary>
        /// <param name="e"></param>
        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            SetE2EWhenSameSideCompositeDirection();
            // GMRActiveE2E is optional; the as cast yields null when it is missing or of another
            // type, and it is then skipped.
            var gmrActiveE2E = this.ParentInstrument.Adjustments["GMRActiveE2E"] as TeslaGMRActiveE2E;
            if(gmrActiveE2E != null)
            {
                gmrActiveE2E.SetPositionBasedOnOtherAdjustments();
            }
            
        }

        private void SetE2EWhenSameSideCompositeDirection()
        {
            var gestureAdjustmentName = this.ParentInstrument.Adjustments[_gestureExtendedPressE2EInformationProvider.ShortPressE2EAdjustmentName];
            // Copies this position to the short-press E2E adjustment only for a same-side
            // composite direction and only when the positions differ, so nothing is written when
            // they already agree.
            if (GestureAdjustment.PositionAsUserControlFunction.IsSameSideCompositeDirection() && gestureAdjustmentName != null && gestureAdjustmentName.Position != Position)
            {
                gestureAdjustmentName.Position = Position;
            }
        }
    }
}
