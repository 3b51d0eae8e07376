/*
 * Drives a rocker gesture's up and down buttons for extended, hold and release presses, with
 * parameter ids, memory blocks and names taken from an information provider. OnParentSet loads ten
 * tapers keyed by Name and CrosBiCrosDeviceType, most in a plain and a WithE2E form; the release
 * tapers exist in one form only. Syncing reads the up-button values back to infer both the gesture
 * position and the E2E adjustment's position. On a position change, values from the tapers chosen
 * by IsE2EAdjustmentSet are written into every user-control memory block. SetEnabledStates derives
 * the available functions from instrument features.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class TeslaGestureRockerExtendedPress : TeslaGestureExtendedPress
    {
        /// <summary>
        /// Loaded in OnParentSet and null before it. Release tapers exist only in the E2E form;
        /// without E2E the release values written are 0.0.
        /// </summary>
        private Taper _extendedPressUpTaper;
        private Taper _extendedPressUpE2EOnTaper;
        private Taper _extendedPressHoldUpTaper;
        private Taper _extendedPressHoldUpE2EOnTaper;
        private Taper _extendedPressReleaseUpE2EOnTaper;
        private Taper _extendedPressDownTaper;
        private Taper _extendedPressDownE2EOnTaper;
        private Taper _extendedPressHoldDownTaper;
        private Taper _extendedPressHoldDownE2EOnTaper;
        private Taper _extendedPressReleaseDownE2EOnTaper;

        /// <summary>
        /// Parameter ids copied from the provider in the constructor; protected so subclasses can
        /// use them.
        /// </summary>
        protected ParamIdentifier UpButtonParam;
        protected ParamIdentifier DownButtonParam;
        protected ParamIdentifier UpButtonReleaseParam;
        protected ParamIdentifier DownButtonReleaseParam;
        protected ParamIdentifier UpButtonHoldParam;
        protected ParamIdentifier DownButtonHoldParam;

        private GestureRockerExtendedPressInformationProvider _gestureRockerExtendedPressInformationProvider;

        /// <summary>
        /// Every parameter write in ChangeThingsThatAffectMyself goes to each of these blocks,
        /// while reads use PositionMemoryBlock only.
        /// </summary>
        public override IEnumerable<MemoryTypeID> UserControlMemoryBlocks
        {
            get { return _gestureRockerExtendedPressInformationProvider.UserControlMemoryBlocks; }
        }

        protected override MemoryTypeID PositionMemoryBlock
        {
            get { return _gestureRockerExtendedPressInformationProvider.PositionMemoryBlock; }
        }

        public TeslaGestureRockerExtendedPress(
            GestureRockerExtendedPressInformationProvider gestureRockerExtendedPressInformationProvider)
        {
            // The provider is kept for the properties below, and its gesture name and parameter
            // ids are copied here.
            _gestureRockerExtendedPressInformationProvider = gestureRockerExtendedPressInformationProvider;
            m_name = gestureRockerExtendedPressInformationProvider.GestureName;

            UpButtonParam = gestureRockerExtendedPressInformationProvider.UpButtonParam;
            DownButtonParam = gestureRockerExtendedPressInformationProvider.DownButtonParam;
            UpButtonReleaseParam = gestureRockerExtendedPressInformationProvider.UpButtonReleaseParam;
            DownButtonReleaseParam = gestureRockerExtendedPressInformationProvider.DownButtonReleaseParam;
            UpButtonHoldParam = gestureRockerExtendedPressInformationProvider.UpButtonHoldParam;
            DownButtonHoldParam = gestureRockerExtendedPressInformationProvider.DownButtonHoldParam;
        }

        /// <summary>
        /// The gesture type and the NFMI-transmitter flag both come from the provider's
        /// GestureType.
        /// </summary>
        public override UserControlGesture GestureType => _gestureRockerExtendedPressInformationProvider.GestureType;


        protected override string E2EAdjustmentName =>
            _gestureRockerExtendedPressInformationProvider.E2EAdjustmentName;

        public override bool IsNFMITransmitterGesture =>
            _gestureRockerExtendedPressInformationProvider.GestureType.IsNFMITransmitterGesture();

        protected override void OnParentSet()
        {
            // Base setup runs first. Each key is Name, a part name and the CrosBiCrosDeviceType
            // value as text, plus WithE2E for E2E forms; for a gesture named G on a HearingAidOnly
            // device, the up taper key is GRockerUpParameterHearingAidOnly.
            base.OnParentSet();

            _extendedPressUpTaper =
                ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(
                    Name + "RockerUpParameter" + ParentInstrument.CrosBiCrosDeviceType);
            _extendedPressUpE2EOnTaper =
                ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name + "RockerUpParameter" +
                                                                   ParentInstrument.CrosBiCrosDeviceType + "WithE2E");
            _extendedPressReleaseUpE2EOnTaper =
                ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(
                    Name + "ReleaseRockerUpParameter" + ParentInstrument.CrosBiCrosDeviceType);
            _extendedPressHoldUpTaper =
                ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name + "HoldRockerUpParameter" +
                                                                   ParentInstrument.CrosBiCrosDeviceType);
            _extendedPressHoldUpE2EOnTaper =
                ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name + "HoldRockerUpParameter" +
                                                                   ParentInstrument.CrosBiCrosDeviceType + "WithE2E");
            _extendedPressDownTaper =
                ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(
                    Name + "RockerDownParameter" + ParentInstrument.CrosBiCrosDeviceType);
            _extendedPressDownE2EOnTaper =
                ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name + "RockerDownParameter" +
                                                                   ParentInstrument.CrosBiCrosDeviceType + "WithE2E");
            _extendedPressReleaseDownE2EOnTaper =
                ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(
                    Name + "ReleaseRockerDownParameter" + ParentInstrument.CrosBiCrosDeviceType);
            _extendedPressHoldDownTaper =
                ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name + "HoldRockerDownParameter" +
                                                                   ParentInstrument.CrosBiCrosDeviceType);
            _extendedPressHoldDownE2EOnTaper =
                ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name + "HoldRockerDownParameter" +
                                                                   ParentInstrument.CrosBiCrosDeviceType + "WithE2E");

            InMiddleOfSynchOperation = false;
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            var oldPosition = Position;
            var oldValue = Value;
            // Only the up-button and up-release values are read back; the down side is not
            // consulted.
            double extendedPressUp = ParentHIAInstrument.GetParamValue(PositionMemoryBlock, UpButtonParam);
            var extendedPressRelease = ParentHIAInstrument.GetParamValue(PositionMemoryBlock, UpButtonReleaseParam);
            var tempPosition = _extendedPressUpTaper.FindPositionForValue(extendedPressUp);
            var tempPositionE2EOn = _extendedPressUpE2EOnTaper.FindPositionForValue(extendedPressUp);
            // The larger of the two positions wins: if the up value maps to 2 in the plain taper
            // and 7 in the WithE2E taper, the position becomes 7.
            var newPosition = Math.Max(tempPosition, tempPositionE2EOn);
            // Taken from the main Taper at that position, not from the raw parameter, and compared
            // with oldValue below.
            var newValue = Taper[newPosition];
            try
            {
                // Set before the E2E adjustment is touched and cleared in finally, so the whole
                // sync, including the E2E move, runs flagged as mid-sync.
                InMiddleOfSynchOperation = true;
                if (E2EAdjustment != null)
                {
                    var releaseValue = _extendedPressReleaseUpE2EOnTaper.FindPositionForValue(extendedPressRelease);
                    int e2eValue;
                    // E2E is inferred off only when the release value maps to position 0 or below,
                    // the WithE2E position is not above the plain one and newPosition is not 30;
                    // otherwise it is on. With release at position 0 and both positions at 4, it
                    // is 0; a release at position 2 makes it 1.
                    if (releaseValue <= 0 && tempPositionE2EOn <= tempPosition && newPosition != 30)
                    {
                        e2eValue = 0;
                    }
                    else
                    {
                        e2eValue = 1;
                    }

                    // Moved without parameter writes, and only when it differs, before this
                    // gesture's own position is set below.
                    if (E2EAdjustment.Position != e2eValue)
                    {
                        ((HIAInstrumentAdjustmentBase)E2EAdjustment).SetPositionInternallyWithoutParameterChanges(
                            e2eValue);
                    }
                }

                if (oldPosition == newPosition)
                {
                    // Same position but a different taper value, outside a trusted sync, still
                    // raises a change attempt with equal old and new positions so the handlers
                    // run.
                    if (!trusted && oldValue != newValue)
                    {
                        var e = new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition);
                        OnSetPositionInternally(e);
                    }
                }
                else
                {
                    if (trusted)
                    {
                        SetPositionInternallyWithoutParameterChanges(newPosition);
                    }
                    else
                    {
                        SetPositionInternally(newPosition);
                    }
                }
            }
            finally
            {
                InMiddleOfSynchOperation = false;
            }

            // Runs after the finally on every path, trusted or not, for the derived position.
            CalculateAndSetPerformanceString(newPosition);
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Up and down values come from the same taper family, picked by IsE2EAdjustmentSet,
            // and are indexed by the event's NewPosition.
            Taper upTaper = null;
            Taper downTaper = null;
            TryGetExtendedPressTaper(out upTaper, out downTaper);
            var extendedPressUpSetting = upTaper[e.NewPosition];
            var extendedPressDownSetting = downTaper[e.NewPosition];

            UserControlMemoryBlocks.ForEach(memoryType =>
            {
                ParentHIAInstrument.SetParamValue(memoryType, UpButtonParam, extendedPressUpSetting);
                ParentHIAInstrument.SetParamValue(memoryType, DownButtonParam, extendedPressDownSetting);
            });

            // Hold values are written only when the device defines UpButtonHoldParam in
            // PositionMemoryBlock; the down hold parameter is written under the same check.
            if (ParentHIAInstrument.GetParamDefinition(PositionMemoryBlock, UpButtonHoldParam) != null)
            {
                var extendedPressHoldUpSetting = (IsE2EAdjustmentSet)
                    ? _extendedPressHoldUpE2EOnTaper[e.NewPosition]
                    : _extendedPressHoldUpTaper[e.NewPosition];
                var extendedPressHoldDownSetting = (IsE2EAdjustmentSet)
                    ? _extendedPressHoldDownE2EOnTaper[e.NewPosition]
                    : _extendedPressHoldDownTaper[e.NewPosition];
                UserControlMemoryBlocks.ForEach(memoryType =>
                {
                    ParentHIAInstrument.SetParamValue(memoryType, UpButtonHoldParam, extendedPressHoldUpSetting);
                    ParentHIAInstrument.SetParamValue(memoryType, DownButtonHoldParam, extendedPressHoldDownSetting);
                });
            }

            // HearingProgramExpansion is written only when defined: 1 when the function is
            // Future08, 0 for every other function.
            if (ParentHIAInstrument.GetParamDefinition(MemoryTypeID.UserControl, ParamIdentifier.HearingProgramExpansion,
                    0) != null)
            {
                double hearingProgramExpansionValue =
                    (PositionAsUserControlFunction == UserControlFunction.Future08) ? 1 : 0;
                ParentHIAInstrument.SetParamValue(MemoryTypeID.UserControl,
                    ParamIdentifier.HearingProgramExpansion,
                    hearingProgramExpansionValue);
            }

            if (PositionAsUserControlFunction.IsDisabled())
            {
                // if powered off, release values must match short press up and down values
                var shortPressParamUp = _gestureRockerExtendedPressInformationProvider.ShortPressParamUp;
                // Both short-press values are read once from PositionMemoryBlock before the loop
                // copies them into every block.
                double shortPressParamUpValue = ParentHIAInstrument.GetParamValue(PositionMemoryBlock, shortPressParamUp);
                var shortPressParamDown = _gestureRockerExtendedPressInformationProvider.ShortPressParamDown;
                double shortPressParamDownValue = ParentHIAInstrument.GetParamValue(PositionMemoryBlock, shortPressParamDown);
                UserControlMemoryBlocks.ForEach(memoryType =>
                {
                    ParentHIAInstrument.SetParamValue(memoryType, UpButtonReleaseParam, shortPressParamUpValue);
                    ParentHIAInstrument.SetParamValue(memoryType, DownButtonReleaseParam, shortPressParamDownValue);
                });
            }
            else
            {
                // For any function that is not disabled, release values come from the E2E release
                // tapers when E2E is set and are 0.0 when it is not, for both buttons.
                var extendedPressReleaseUpSetting = (IsE2EAdjustmentSet)
                    ? _extendedPressReleaseUpE2EOnTaper[e.NewPosition]
                    : 0.0;
                var extendedPressReleaseDownSetting = (IsE2EAdjustmentSet)
                    ? _extendedPressReleaseDownE2EOnTaper[e.NewPosition]
                    : 0.0;
                UserControlMemoryBlocks.ForEach(memoryType =>
                {
                    ParentHIAInstrument.SetParamValue(memoryType, UpButtonReleaseParam, extendedPressReleaseUpSetting);
                    ParentHIAInstrument.SetParamValue(memoryType, DownButtonReleaseParam, extendedPressReleaseDownSetting);
                });
            }
            // Uses Position, while the writes above used e.NewPosition.
            CalculateAndSetPerformanceString(Position);
        }

        protected override void SetEnabledStates()
        {
            // Indexed by each UserControlFunction cast to int; Disabled, MemoryIncrease, Volume
            // and RogueMediaPosition are always enabled, the rest follow instrument features, and
            // functions not assigned here stay false.
            bool[] enabledStateArray = new bool[System.Enum.GetValues(typeof(UserControlFunction)).Length];
            // set array to default values
            enabledStateArray[(int)UserControlFunction.Disabled] = true;
            enabledStateArray[(int)UserControlFunction.MemoryIncrease] = true;
            enabledStateArray[(int)UserControlFunction.Volume] = true;

            // VoiceLanguage (Not supported for certain crossovers)
            enabledStateArray[(int)UserControlFunction.VoiceLanguage] =
                this.ParentHIAInstrument.Definition.SupportsAudiologyFeature(
                    Zenrovio.Hia.Audiology.Definition.AudiologyFeature.BiCrosOnReceiver);

            // CrossProgram
            enabledStateArray[(int)UserControlFunction.CrossProgram] = (ParentHIAInstrument.CrosBiCrosDeviceType.IsPartOfCrosSystem());

            //RogueMediaPosition (Location Based Classifier)
            enabledStateArray[(int)UserControlFunction.RogueMediaPosition] = true;

            // LBCSwitch
            enabledStateArray[(int)UserControlFunction.LBCSwitch] =
                ParentHIAInstrument.Has(Zenrovio.Hia.Audiology.Definition.AudiologyFeature
                    .LocationBasedClassifier);

            // NFMI
            enabledStateArray[(int)UserControlFunction.NFMI] =
                ParentHIAInstrument.Has(Zenrovio.Hia.Audiology.Definition.AudiologyFeature.NFMISupported);

            // BodyMaster
            enabledStateArray[(int)UserControlFunction.BodyMaster] =
                ParentHIAInstrument.Has(
                    Zenrovio.Hia.Audiology.Definition.AudiologyFeature.BodyMasterSensor);

            // data4 for VoiceLanguage not supported for certain crossovers,will mapped to Future
            var language = (IInstrumentAdjustment)ParentInstrument.Adjustments["VoiceLanguage"];
            var voiceLanguageOff = language != null && language.Value == 0; //VoiceLanguage is off
            // Future08 needs the VoiceLanguageRelease feature and is blocked while the
            // VoiceLanguage adjustment is off (value 0). If there is no VoiceLanguage adjustment,
            // voiceLanguageOff is false and only the feature decides.
            enabledStateArray[(int)UserControlFunction.Future08] =
                ParentHIAInstrument.Has(Zenrovio.Hia.Audiology.Definition.AudiologyFeature
                    .VoiceLanguageRelease)
                && !voiceLanguageOff;

            // set the array on the audiogram
            Taper.EnabledStates = enabledStateArray;
        }

        /// <summary>
        /// Picks both tapers from one family, so up and down always agree on E2E; with E2E set,
        /// both WithE2E tapers are returned.
        /// </summary>
        private bool TryGetExtendedPressTaper(out Taper upTaper, out Taper downTaper)
        {
            upTaper = IsE2EAdjustmentSet ? _extendedPressUpE2EOnTaper : _extendedPressUpTaper;
            downTaper = IsE2EAdjustmentSet ? _extendedPressDownE2EOnTaper : _extendedPressDownTaper;
            return true;
        }
    }
}
