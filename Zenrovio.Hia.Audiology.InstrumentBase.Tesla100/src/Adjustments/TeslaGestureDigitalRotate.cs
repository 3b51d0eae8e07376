/*
 * Maps the rotate gesture's user-control function to two switch writer parameters on the hearing
 * instrument, in both directions. SetParametersBasedOnPosition writes the values for the current
 * position into every user-control memory block. OnSyncPositionWithParameters reads the switch 1
 * writer back, recovers the position by looking the value up in the plain and E2E tapers, and
 * updates the linked E2E adjustment to match. The active taper pair depends on the E2E position,
 * so SetTaper must run before any taper lookup by Position. A change of instrument side reloads
 * side-specific tapers and rewrites the parameters.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    class TeslaGestureDigitalRotate : HIAGestureRotate
    {
        /// <summary>
        /// Side seen at the last FittingMDA change, so FittingMDA_Changed reacts only when the side
        /// differs from it.
        /// </summary>
        private Side _instrumentSide;

        /// <summary>
        /// Plain and E2E taper pairs, loaded by SetTapers; SetTaper picks one pair as the active
        /// tapers.
        /// </summary>
        private Taper _switch1Taper;
        private Taper _switch2Taper;
        private Taper _switch1E2ETaper;
        private Taper _switch2E2ETaper;

        public override Zenrovio.Hia.Audiology.Instrument.UserControlGesture GestureType
        {
            get { return UserControlGesture.DigitalRotate; }
        }

        /// <summary>
        /// With TeslaUserControlFittingSupport the same values go into three blocks; otherwise only
        /// UserControl20 is written.
        /// </summary>
        protected IEnumerable<MemoryTypeID> UserControlMemoryBlocks
        {
            get
            {
                //if TeslaUserControlFittingSupport hearing aids, writes into FittedVolumeWithoutAC memory
                if (ParentInstrument.Has(AudiologyFeature.TeslaUserControlFittingSupport))
                {
                    yield return MemoryTypeID.FittedVolumeWithoutAC;
                    yield return MemoryTypeID.UserControl0EC;
                    yield return MemoryTypeID.UserControl0F0;
                }
                else
                    yield return MemoryTypeID.UserControl20;
            }
        }

        /// <summary>
        /// Always the first block yielded by UserControlMemoryBlocks, so the value read back is one
        /// that SetParametersBasedOnPosition wrote.
        /// </summary>
        protected MemoryTypeID PositionMemoryBlock
        {
            get
            {
                return ParentInstrument.Has(AudiologyFeature.TeslaUserControlFittingSupport)
                    ? MemoryTypeID.FittedVolumeWithoutAC
                    : MemoryTypeID.UserControl20;
            }
        }

        protected override void OnSyncPositionWithParameters(Boolean trusted)
        {
            double lastDeviceSideValue = Value;

            // Only switch 1 is read; the switch 2 taper is used below as a fallback lookup for the
            // same value.
            double deviceSideValue = ParentHIAInstrument.GetParamValue(PositionMemoryBlock, ParamIdentifier.AnatomicalSwitch1DigitalWriter);

            int lastDeviceSidePosition = Position;

            // A result above 0 from switch 1 is taken, otherwise switch 2 is asked, so a switch 1
            // result of 0 is never kept when switch 2 finds the value.
            int fittingPosition =
                (_switch1Taper.FindPositionForValue(deviceSideValue, 0) > 0)
                 ? _switch1Taper.FindPositionForValue(deviceSideValue, 0)
                 : _switch2Taper.FindPositionForValue(deviceSideValue, 0);

            int fittingE2EPosition =
                (_switch1E2ETaper.FindPositionForValue(deviceSideValue, 0) > 0)
                 ? _switch1E2ETaper.FindPositionForValue(deviceSideValue, 0)
                 : _switch2E2ETaper.FindPositionForValue(deviceSideValue, 0);

            // The E2E pair wins only on a strictly higher position: plain 2 and E2E 3 give
            // e2ePosition 1 and newPosition 3, while plain 2 and E2E 2 give 0 and 2.
            int e2ePosition = (fittingE2EPosition > fittingPosition) ? 1 : 0;

            SetTaper(e2ePosition);

            int newPosition = Math.Max(fittingPosition, fittingE2EPosition);

            try
            {
                // Marks the position changes below as coming from a sync; the finally block clears
                // it even if a setter throws.
                InMiddleOfSynchOperation = true;

                if (E2EAdjustment != null)
                {
                    if (E2EAdjustment.Position != e2ePosition)
                        ((HIAInstrumentAdjustmentBase)E2EAdjustment).SetPositionInternallyWithoutParameterChanges(e2ePosition);
                }

                // With an unchanged position, an untrusted sync whose raw value differs still
                // raises a position change, so the values are handled again even though the
                // position stays the same.
                if (lastDeviceSidePosition == newPosition)
                {
                    if (!trusted && deviceSideValue != lastDeviceSideValue)
                    {
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(lastDeviceSidePosition, newPosition, newPosition));
                    }
                }
                else if (trusted)
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                else
                    SetPositionInternally(newPosition);
            }
            finally
            {
                InMiddleOfSynchOperation = false;
            }

            // Runs after the flag is cleared, for the position just recovered.
            CalculateAndSetPerformanceString(newPosition);
        }
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            SetParametersBasedOnPosition();
        }

        /// <summary>
        /// Picks the taper pair from the E2E adjustment's position, or the plain pair without one,
        /// and writes entry Position of each switch taper into every memory block.
        /// </summary>
        private void SetParametersBasedOnPosition()
        {
            SetTaper((E2EAdjustment != null) ? E2EAdjustment.Position : 0);

            UserControlMemoryBlocks.ForEach(memoryType =>
            {
                ParentHIAInstrument.SetParamValue(memoryType, ParamIdentifier.AnatomicalSwitch1DigitalWriter, Switch1ActiveTaper[Position]);
                ParentHIAInstrument.SetParamValue(memoryType, ParamIdentifier.AnatomicalSwitch2DigitalWriter, Switch2ActiveTaper[Position]);
            });

            CalculateAndSetPerformanceString(Position);
        }

        /// <summary>
        /// E2E is forced to 0 when the new function is disabled and to 1 otherwise, before its
        /// enabled state is recomputed.
        /// </summary>
        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (E2EAdjustment != null)
            {
                //E2E position does not match what it should be, when using volume with E2E memory or just E2E memory
                E2EAdjustment.Position = PositionAsUserControlFunction.IsDisabled() ? 0 : 1;
                E2EAdjustment.UpdateEnabledState();
            }

            // Volume, tinnitus and balance indicators are recalculated only when the new position
            // enters or leaves that function family, judged by casting the old position to
            // UserControlFunction.
            if (((UserControlFunction)e.OldPosition).IsVolumeControl() != PositionAsUserControlFunction.IsVolumeControl())
            {
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForVolumeIndicators(ParentInstrument, true, false);
            }

            if (((UserControlFunction)e.OldPosition).IsTinnitusLevelControl() != PositionAsUserControlFunction.IsTinnitusLevelControl())
            {
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForTinnitusIndicators(ParentInstrument, true);
            }

            if (((UserControlFunction)e.OldPosition).IsBalanceControl() != PositionAsUserControlFunction.IsBalanceControl())
            {
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForBalanceIndicators(ParentInstrument, true, false);
            }
        }

        /// <summary>
        /// Side is cached before subscribing so the first FittingMDA change compares against it;
        /// tapers are loaded here because SetTaper and the syncs need them.
        /// </summary>
        protected override void OnParentSet()
        {
            _instrumentSide = ParentInstrument.Side;

            ParentInstrument.FittingMDA.Changed += FittingMDA_Changed;

            SetTapers();

            InMiddleOfSynchOperation = false;
        }

        private void SetTapers()
        {
            // The side suffix is non-empty only for Custom products on the Left or Binaural side;
            // a Custom Left instrument asks for Name + "DigitalSwitch1LeftFeatureIDs", and every
            // other case asks for Name + "DigitalSwitch1FeatureIDs".
            var side = string.Empty;

            if (ParentHIAInstrument.Definition.AudiologyInstrumentConfig.ProductType == ProductType.Custom)
            {
                if (ParentHIAInstrument.Side == Side.Left || ParentHIAInstrument.Side == Side.Binaural)
                {
                    side = ParentHIAInstrument.Side.ToString();
                }
            }

            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name);
            _switch1Taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name + "DigitalSwitch1" + side + "FeatureIDs");
            _switch2Taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name + "DigitalSwitch2" + side + "FeatureIDs");
            _switch1E2ETaper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name + "DigitalSwitch1WithE2E" + side + "FeatureIDs");
            _switch2E2ETaper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name + "DigitalSwitch2WithE2E" + side + "FeatureIDs");

            SetEnabledStates();
        }

        /// <summary>
        /// The array has one entry per UserControlFunction value and is indexed by each value's
        /// integer; entries not set here stay false.
        /// </summary>
        protected override void SetEnabledStates()
        {
            var enabledStates = new bool[Enum.GetValues(typeof(UserControlFunction)).Length];

            enabledStates[(int)UserControlFunction.Disabled] = true;
            enabledStates[(int)UserControlFunction.Volume] = true;
            // Memory increase is offered only when the definition supports
            // TeslaUserControlTogglesMemory, and binaural volume only for CROS devices.
            enabledStates[(int)UserControlFunction.MemoryIncrease] = ParentHIAInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TeslaUserControlTogglesMemory);
            enabledStates[(int)UserControlFunction.BinauralVolume] = ParentHIAInstrument.CrosBiCrosDeviceType.IsPartOfCrosSystem();

            Taper.EnabledStates = enabledStates;
        }

        /// <summary>
        /// Stay null until the first SetTaper call, so lookups by Position must come after
        /// SetTaper.
        /// </summary>
        private Taper Switch1ActiveTaper { get; set; }
        private Taper Switch2ActiveTaper { get; set; }

        /// <summary>
        /// Sets tapers for switch1 and switch2, depending on E2E position. If E2E is ON choose tapers, which
        /// include E2E Memory feature ID, if E2E is OFF, choose default tapers
        /// </summary>
        /// <param name="rotateE2EPosition">if 0 default taper is used for each switch, if 1, taper that includes
        /// E2E Memory and Memory Off feature IDs are used</param>
        private void SetTaper(int rotateE2EPosition)
        {
            Switch1ActiveTaper = (rotateE2EPosition > 0) ? _switch1E2ETaper : _switch1Taper;
            Switch2ActiveTaper = (rotateE2EPosition > 0) ? _switch2E2ETaper : _switch2Taper;
        }

        private void FittingMDA_Changed(object sender, EventArgs e)
        {
            // Nothing happens when the side is unchanged.
            if (_instrumentSide != ParentInstrument.Side)
            {
                _instrumentSide = ParentInstrument.Side;
                // The position is recovered with the previous side's tapers before they are
                // replaced, then written back with the new side's tapers.
                OnSyncPositionWithParameters(true);

                SetTapers();
                SetParametersBasedOnPosition();
            }
        }

        /// <summary>
        /// This function is used to set parameter writers based only on position of adjustment. This function should be used
        /// when writer values should be set without changing adjustment position
        /// </summary>
        public void RefreshParameters()
        {
            //this check needs to be done in order not to call ChangeThingsThatAffectMyself when TeslaGestureDigitalRotate is being disposed.
            //This happens when Adjustments collection is recreated, but does not happen every time. Most often the TeslaRotateE2EAdjustment is
            //just set to null. The code is here to make sure nothing is called when TeslaGestureDigitalRotate is disposed
            if (E2EAdjustment != null)
            {
                //always calculate writers and performance string based on position
                ChangeThingsThatAffectMyself(new AdjustmentPositionChangeAttemptedEventArgs(Position, Position, Position));
            }
        }

        /// <summary>
        /// Unsubscribes only if the parent and its FittingMDA still exist, then lets the base class
        /// finish disposing.
        /// </summary>
        protected override void PerformDispose()
        {
            if (ParentInstrument != null && ParentInstrument.FittingMDA != null)
            {
                ParentInstrument.FittingMDA.Changed -= FittingMDA_Changed;
            }

            base.PerformDispose();
        }
    }
}
