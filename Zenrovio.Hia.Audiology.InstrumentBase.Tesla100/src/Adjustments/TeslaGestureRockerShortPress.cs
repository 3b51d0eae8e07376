/*
 * Syncs and writes the up and down button parameters of a rocker short-press gesture, taking its
 * name, parameter identifiers and memory blocks from the provider given to the constructor.
 * OnParentSet loads the four tapers, and both syncing and ChangeThingsThatAffectMyself index into
 * them. A sync reads the up-button value from the position memory block, works out the position
 * and the E2E state from the normal and E2E up tapers, and then moves the position either with or
 * without writing parameters. ChangeThingsThatAffectMyself writes the active taper values into the
 * user control memory blocks, and also into the extended press release parameters when that
 * gesture is disabled.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// Short press on a rocker button, built from a provider that supplies the name, parameters and
    /// memory blocks; up and down each have a normal taper and an E2E taper.
    /// </summary>
    public class TeslaGestureRockerShortPress : TeslaGestureShortPress
    {
        /// <summary>
        /// These stay null until OnParentSet runs. Sync and ChangeThingsThatAffectMyself index them
        /// by position, so they must be loaded before either one is called.
        /// </summary>
        private Taper _shortPressUpTaper;
        private Taper _shortPressDownTaper;
        private Taper _shortPressUpTaperE2E;
        private Taper _shortPressDownTaperE2E;
        private GestureRockerShortPressInformationProvider _gestureInformationProvider;
        /// <summary>
        /// The release pair is written only when the linked extended press adjustment is disabled.
        /// </summary>
        protected ParamIdentifier UpButtonParam;
        protected ParamIdentifier DownButtonParam;
        protected ParamIdentifier UpButtonReleaseParam;
        protected ParamIdentifier DownButtonReleaseParam;

        public TeslaGestureRockerShortPress(GestureRockerShortPressInformationProvider gestureInformationProvider)
            : base()
        {
            // The provider is kept because the properties below read it on every access instead of
            // caching its values.
            _gestureInformationProvider = gestureInformationProvider;
            m_name = gestureInformationProvider.GestureName;
            UpButtonParam = _gestureInformationProvider.UpButtonParam;
            DownButtonParam = _gestureInformationProvider.DownButtonParam;
            UpButtonReleaseParam = _gestureInformationProvider.UpButtonReleaseParam;
            DownButtonReleaseParam = _gestureInformationProvider.DownButtonReleaseParam;
        }

        protected override string E2EAdjustmentName
        {
            get
            {
                return _gestureInformationProvider.E2EAdjustmentName;
            }
        }

        public override UserControlGesture GestureType
        {
            get
            {
                return _gestureInformationProvider.GestureType;
            }
        }

        public override bool IsNFMITransmitterGesture
        {
            get
            {
                return _gestureInformationProvider.GestureType.IsNFMITransmitterGesture();
            }
        }

        protected override IEnumerable<MemoryTypeID> UserControlMemoryBlocks 
        {
            get
            {
                return _gestureInformationProvider.UserControlMemoryBlocks;
            }
        }

        protected override MemoryTypeID PositionMemoryBlock
        {
            get
            {
                return _gestureInformationProvider.PositionMemoryBlock;
            }
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // Value still holds the value from before this sync, and it is compared with newValue
            // below to spot a changed parameter.
            double oldValue = Value;
            // The position is decided by the up-button parameter alone; the down-button value is
            // never read here.
            double newValue = ParentHIAInstrument.GetParamValue(PositionMemoryBlock, UpButtonParam);
            int oldPosition = Position;

            // The same up-button value is looked up in both tapers and the higher position wins.
            // E2E is marked on only when its taper gives a strictly higher position; for example
            // normal 2 and E2E 4 give position 4 with E2E on.
            int newPosition = _shortPressUpTaper.FindPositionForValue(newValue, 0);
            int newE2EPosition = _shortPressUpTaperE2E.FindPositionForValue(newValue, 0);
            int setPosition = System.Math.Max(newPosition, newE2EPosition);
            // When both tapers give the same position, E2E is off. For example, normal 3 and E2E 3
            // give position 3 with E2E 0.
            int e2ePosition = newE2EPosition > newPosition ? 1 : 0;

            try
            {
                // The flag is cleared in finally so a failed sync cannot leave it set.
                InMiddleOfSynchOperation = true;

                // E2E is synced first because ChangeThingsThatAffectMyself chooses its tapers from
                // the E2E position.
                if (this.E2EAdjustment != null && this.E2EAdjustment.Position != e2ePosition)
                {
                    ((HIAGestureE2EAdjustment)this.E2EAdjustment).SetPositionInternallyWithoutParameterChanges(e2ePosition);
                }

                if (oldPosition == setPosition)
                {
                    // An unchanged position with a changed untrusted value re-applies the current
                    // position to rewrite parameters.
                    if (!trusted && oldValue != newValue)
                    {
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, setPosition, setPosition));
                    }
                }
                else if (trusted)
                {
                    // A trusted sync moves the position without writing parameters back, unlike
                    // the untrusted branch below.
                    SetPositionInternallyWithoutParameterChanges(setPosition);
                }
                else
                {
                    SetPositionInternally(setPosition);
                }
            }
            finally
            {
                InMiddleOfSynchOperation = false;
            }

            // Runs whether or not the position changed, and only after the sync flag has been
            // cleared.
            CalculateAndSetPerformanceString(setPosition);
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The E2E taper pair is used only when an E2E adjustment exists and its position is
            // above zero. The sync above sets that position to 1 when the E2E taper gives the
            // higher position.
            bool useE2E = this.E2EAdjustment != null && this.E2EAdjustment.Position > 0;
            Taper activeUpTaper = useE2E ? _shortPressUpTaperE2E : _shortPressUpTaper;
            Taper activeDownTaper = useE2E ? _shortPressDownTaperE2E : _shortPressDownTaper;

            // Each user control memory block gets the same up and down values, indexed by the
            // current Position rather than by e.NewPosition.
            UserControlMemoryBlocks.ForEach(memoryType =>
            {
                ParentHIAInstrument.SetParamValue(memoryType, UpButtonParam, activeUpTaper[Position]);
                ParentHIAInstrument.SetParamValue(memoryType, DownButtonParam, activeDownTaper[Position]);
            });
            
            // When extended press is disabled, its release parameters copy the short press
            // functions.
            TeslaGestureExtendedPress extendedPressAdjustment = ParentInstrument.Adjustments[_gestureInformationProvider.ExtendedPressAdjustment] as TeslaGestureExtendedPress;
            // The as-cast gives null when the named adjustment is not a TeslaGestureExtendedPress,
            // and in that case the release parameters are left unchanged.
            if (extendedPressAdjustment != null &&
                extendedPressAdjustment.PositionAsUserControlFunction.IsDisabled())
            {
                // The release values are written into the extended press adjustment's own memory
                // blocks, not into this gesture's blocks.
                extendedPressAdjustment.UserControlMemoryBlocks.ForEach(memoryType =>
                {
                    ParentHIAInstrument.SetParamValue(memoryType, UpButtonReleaseParam, activeUpTaper[Position]);
                    ParentHIAInstrument.SetParamValue(memoryType, DownButtonReleaseParam, activeDownTaper[Position]);
                });
            }

            // This is called after the button writes, whether or not the extended press branch
            // ran.
            CommonAdjustmentFunctions.UpdateE2EParametersForODATUserControl(ParentHIAInstrument);
            CalculateAndSetPerformanceString(Position);
        }

        protected override void OnParentSet()
        {
            // Base setup runs first, because the taper lookups below go through
            // ParentHIAInstrument.
            base.OnParentSet();

            _shortPressUpTaper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(this.Name + "RockerUpButtonFeatureIDs");
            _shortPressDownTaper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(this.Name + "RockerDownButtonFeatureIDs");
            // The E2E taper names include the CROS/BiCROS device type, so each device type has its
            // own tapers.
            _shortPressUpTaperE2E = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name + ParentInstrument.CrosBiCrosDeviceType + "RockerUpButtonWithE2EFeatureIDs");
            _shortPressDownTaperE2E = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name + ParentInstrument.CrosBiCrosDeviceType + "RockerDownButtonWithE2EFeatureIDs");
            // The sync flag starts cleared once the tapers are loaded.
            InMiddleOfSynchOperation = false;
        }

        /// <summary>
        /// A new array is built on each call and assigned to the Taper property's enabled states,
        /// replacing any earlier set.
        /// </summary>
        protected override void SetEnabledStates()
        {
            // Sized to every UserControlFunction value; functions not set here stay disabled.
            bool[] enabledStates = new bool[System.Enum.GetValues(typeof(UserControlFunction)).Length];
            enabledStates[(int)UserControlFunction.Disabled] = true;
            enabledStates[(int)UserControlFunction.Custom] = true;
            enabledStates[(int)UserControlFunction.TelecoilOnly] = true;
            // Binaural MECO depends on the KASEL feature in the instrument definition, while
            // Remote requires the instrument to be part of a CROS system.
            enabledStates[(int)UserControlFunction.BinauralMeco] = ParentHIAInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.KASEL);
            enabledStates[(int)UserControlFunction.Remote] = ParentHIAInstrument.CrosBiCrosDeviceType.IsPartOfCrosSystem();
            // NaturalEar and DynamicMode depend on features the instrument reports through Has,
            // not on its definition.
            enabledStates[(int)UserControlFunction.NaturalEar] = ParentHIAInstrument.Has(AudiologyFeature.EAR_ALIGNMENT_NFMI);
            enabledStates[(int)UserControlFunction.DynamicMode] = ParentHIAInstrument.Has(AudiologyFeature.PORSCHE_SENNHEISER);
            Taper.EnabledStates = enabledStates;
        }
    }
}
