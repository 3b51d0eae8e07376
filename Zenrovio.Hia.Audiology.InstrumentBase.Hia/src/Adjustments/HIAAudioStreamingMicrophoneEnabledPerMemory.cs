/*
 * Keeps one hearing-aid memory's streaming-microphone setting in step with its firmware
 * parameters, using five positions: 0 to 3 keep the microphone on with 0, 3, 6 or 9 dB
 * attenuation, and 4 turns it off. OnSyncPositionWithParameters reads the receive level, output
 * type, accessory choice, memory environment and tinnitus state and picks a position. The
 * set-position hooks go the other way and write the receive level, output type and
 * HIA_MICROPChoiceImplicit for the chosen position. TranslatePosition and FindClosestPosition
 * convert between positions and dB values, and the default position comes from tinnitus mute state
 * and the vents on both sides. Every path reaches the instrument through m_parentInstrument, so
 * the parent has to be set before syncing or setting.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAAudioStreamingMicrophoneEnabledPerMemory : HIAMemoryAdjustmentBase, ISetEnablePropertyExternally, ISetToDefaultPositionExternally
    {

        /// <summary>
        /// The microphone is on (no attenuation).
        /// </summary>
        private const int MIC_ON = 0;

        /// <summary>
        /// The microphone is on with an attenuation of 3dB.
        /// </summary>
        private const int MIC_ON_3dB = 1;

        /// <summary>
        /// The microphone is on with an attenuation of 6dB.
        /// </summary>
        private const int MIC_ON_6dB = 2;

        /// <summary>
        /// The microphone is on with an attenuation of 9dB.
        /// </summary>
        private const int MIC_ON_9dB = 3;

        /// <summary>
        /// The microphone is off.
        /// </summary>
        private const int MIC_OFF = 4;

        /// <summary>
        /// Indicates the on-screen display (OSD) is reporting the event is on the microphone stream + private stream
        /// </summary>
        private const int PrivateStreamPlusMicSignalMode = 0;

        /// <summary>
        /// Indicates the on-screen display (OSD) is reporting the event is on just the private stream 
        /// </summary>
        private const int PrivateStreamSignalOnlyMode = 1;

        #region Constructors

        /// <summary>
        /// Only fixed text is set here; m_name is also the key for the taper and performance-string
        /// lookups, so changing it changes which tables are used.
        /// </summary>
        public HIAAudioStreamingMicrophoneEnabledPerMemory()
        {
            m_name = "AudioStreamingMicrophoneEnabledPerMemory";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyToolTips_OpenStreamMic);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyAdjustments_UndoOpenStreamMic);
            m_undoTextType = UndoTextType.Changed;
        }

        /// <summary>
        /// Runs once the parent is known, because the taper comes from the parent instrument's
        /// TaperLookup.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = Instrument.TaperLookup.GetAdjustmentTaper(m_name);
            LoadGainAdaptationToolTips();
        }

        /// <summary>
        /// Builds one tooltip per position, in position order: the first four describe the mic-on
        /// settings with 0, 3, 6 and 9 dB attenuation and the last describes the mic-off,
        /// low-latency setting, so adding or reordering positions needs matching entries here.
        /// </summary>
        protected override void LoadGainAdaptationToolTips()
        {
            List<string> toolTips = new List<string>();
            toolTips.Add(AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyToolTips_ProvideFullFidelityMixOfMicAndType1Or2AudioStreamingWithoutAttenuation));
            toolTips.Add(AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyToolTips_ProvideFullFidelityMixOfMicAndType1Or2AudioStreamingWith3dBAttenuation));
            toolTips.Add(AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyToolTips_ProvideFullFidelityMixOfMicAndType1Or2AudioStreamingWith6dBAttenuation));
            toolTips.Add(AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyToolTips_ProvideFullFidelityMixOfMicAndType1Or2AudioStreamingWith9dBAttenuation));
            toolTips.Add(AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyToolTips_ProvideFullFidelityMixOfMicAndLowLatencyType1Or2AudioStreaming));

            m_ToolTipList = toolTips.ToArray();
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The internal path rewrites only this adjustment's own parameters.
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The external path also calls ChangeThingsThatAffectOtherAdjustments, whose body is
            // empty, so both paths write the same parameters.
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments();
        }

        /// <summary>
        /// Derives the position from firmware state, then either adopts it without writing
        /// parameters (trusted) or applies it through SetPositionInternally; the tinnitus check is
        /// made first and overrides every other input.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double currentDBAttenuation = 0;
            HIAInstrument instrument = Instrument;
            MemoryTypeID memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);
            // Value is compared at the end with the receive level read from firmware to decide
            // whether an unchanged position still needs its parameters rewritten.
            double lastPosition = Value;
            int position = MIC_ON;
            
            // This is replaced, and read, only when an accessory mode is active, so the 1.0 start
            // value never decides a position.
            double microphoneAccessoryTransmitterEnabled = 1.0f;
            bool cpedOrLaEnabled = CommonAdjustmentFunctions.IsCPEDOrLightningAdapterEnabled(instrument);
            bool remoteMicEnabled = IsRemoteMicOrMiniMobileEnabled(instrument);
            
            // A CPED or lightning-adapter state, or an enabled remote mic or mini mobile, counts
            // as accessory mode.
            bool isCpedOrLightningAdapterModeActive = cpedOrLaEnabled || remoteMicEnabled;

            if (isCpedOrLightningAdapterModeActive)
            {
                microphoneAccessoryTransmitterEnabled = instrument.GetParamValue
                    (memoryTypeID, ParamIdentifier.HIA_MICROPChoiceImplicit);
            }

            bool inputLevelToTypeIIDevices = false;
            // Output type 1 or 2 counts as Type II streaming; 0 or any other value does not.
            double inputLevelToType2Devices = instrument.GetParamValue(memoryTypeID,
                ParamIdentifier.HIA_BT_AudioStreamingOutputType);
            if (inputLevelToType2Devices == 2 || 
                inputLevelToType2Devices == 1)
            {
                inputLevelToTypeIIDevices = true;
            }

            MemoryEnvironment firmwareMemoryEnvironment = FittingMdaV1.GetMemoryEnvironment(MemoryIndex);

            #region Determine the microphone level to use.
            // Tinnitus mic mute on either side, at this memory index, forces MIC_OFF and disables
            // the control whatever the streaming state.
            if (IsTinnitusOnAndMicMuted)
            {
                position = MIC_OFF;
                Enable(false);
            }
            else if (inputLevelToTypeIIDevices || isCpedOrLightningAdapterModeActive)
            {
                // The receive level is read only in this branch; on the other paths
                // currentDBAttenuation stays 0 for the final comparison.
                currentDBAttenuation = instrument.GetParamValue(memoryTypeID,
                    ParamIdentifier.HIA_BT_AudioStreamingReceiveLevel);

                if (isCpedOrLightningAdapterModeActive)
                {
                    // Accessory mode re-enables the control, which an earlier sync may have
                    // disabled, before the environment check can disable it again.
                    Enable(true);
                    // In an Entertainment memory the control shows its default position but is
                    // locked.
                    if (firmwareMemoryEnvironment == MemoryEnvironment.Entertainment)
                    {
                        position = GetDefaultPosition();
                        Enable(false);
                    }
                    else if (microphoneAccessoryTransmitterEnabled == (int)OnOff.On)
                    {
                        // The accessory-choice parameter being On means the mic is off, matching
                        // what UpdateMicrophoneAccessoryStreamMode writes when Position is
                        // MIC_OFF.
                        position = MIC_OFF;
                    }
                    else
                    {
                        // Otherwise the stored receive level picks the attenuation; for example 6
                        // dB gives MIC_ON_6dB.
                        position = FindClosestPosition(currentDBAttenuation);
                    }
                }
                else
                {
                    // Without accessory mode, the telecoil, phone and autocoil environments listed
                    // below lock the control at its default position.
                    switch (firmwareMemoryEnvironment)
                    {
                        case MemoryEnvironment.UtilityTelecoil:
                        case MemoryEnvironment.Entertainment:
                        case MemoryEnvironment.OtherTelephone:
                        case MemoryEnvironment.OtherTelecoil:
                        case MemoryEnvironment.OtherTelephoneAndTelecoil:
                        case MemoryEnvironment.Bio3Telephone:
                        case MemoryEnvironment.Bio3TelephoneAndTelecoil:
                        case MemoryEnvironment.PrimaryUCICoilWPhoneAcc:
                        case MemoryEnvironment.SecondaryUCICoilWPhoneAcc:
                        case MemoryEnvironment.Bio3BluetoothPhone:
                        case MemoryEnvironment.UtilityPhone:
                        case MemoryEnvironment.PrimaryUCIPhone:
                        case MemoryEnvironment.SecondaryUCIPhone:
                        case MemoryEnvironment.PrimaryUCICoilWBluetoothPhone:
                        case MemoryEnvironment.SecondaryUCICoilWBluetoothPhone:
                        case MemoryEnvironment.UtilityAutoCoil:
                        case MemoryEnvironment.OtherAutoCoil:
                        case MemoryEnvironment.PrimaryUCIAutoCoil:
                        case MemoryEnvironment.SecondaryUCIAutoCoil:
                        case MemoryEnvironment.UtilityAutoCoilWPhoneAcc:
                        case MemoryEnvironment.UtilityAutoCoilWBluetoothPhone:
                            position = GetDefaultPosition();
                            Enable(false);
                            break;
                        default:
                            // Output type 1 is what ChangeThingsThatAffectMyself writes for
                            // MIC_OFF, so it reads back as off; output type 2 falls through to the
                            // receive level.
                            if (inputLevelToType2Devices == 1)
                            {
                                position = MIC_OFF;
                            }
                            else
                            {
                                position = FindClosestPosition(currentDBAttenuation);
                            }
                            break;
                    }
                }
            }
            else
            {
                // With no Type II streaming and no accessory mode the position falls back to the
                // tinnitus- and vent-based default, and the enabled state is left as it is.
                position = GetDefaultPosition();
            }
            #endregion

            int originalPosition = this.Position;
            // At an unchanged position an untrusted sync still re-applies it when Value differs
            // from the level read above; for example a stored 3.2 dB rounds to MIC_ON_3dB, and if
            // Position is already 1 and Value is not 3.2, OnSetPositionInternally writes
            // TranslatePosition(1) = 3 dB back.
            if (originalPosition == position)
            {
                if (!trusted && lastPosition != currentDBAttenuation)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(originalPosition, position, position));
                }
            }
            else
            {
                // A trusted sync only moves the position and refreshes the performance string,
                // without writing parameters.
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(position);
                    CalculateAndSetPerformanceString(position);
                }
                else
                {
                    SetPositionInternally(position);
                }
            }
        }

        #endregion Constructors
        #region Properties

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Pfs; }
        }
        #endregion

        /// <summary>
        /// Writes the parameters for e.NewPosition. MIC_OFF leaves the receive level alone and
        /// switches a non-zero output type to 1; any other position writes its dB value and, when
        /// coming from MIC_OFF, switches a non-zero output type to 2. An output type of 0 is never
        /// changed here. Example: moving from 4 to 2 writes 6 dB to the receive level and turns
        /// output type 1 into 2.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument instrument = Instrument;
            MemoryTypeID memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);

            if (e.NewPosition == MIC_OFF)
            {
                double streamOutputType = instrument.GetParamValue(memoryTypeID, ParamIdentifier.HIA_BT_AudioStreamingOutputType, 0);
                if (streamOutputType != 0)
                    instrument.SetParamValue(memoryTypeID, ParamIdentifier.HIA_BT_AudioStreamingOutputType, 1);
            }
            else 
            {
                double currentDBAttenuation = TranslatePosition(e.NewPosition);
                instrument.SetParamValue(memoryTypeID, ParamIdentifier.HIA_BT_AudioStreamingReceiveLevel, currentDBAttenuation);

                if (e.OldPosition == MIC_OFF)
                {
                    double streamOutputType = instrument.GetParamValue(memoryTypeID, ParamIdentifier.HIA_BT_AudioStreamingOutputType, 0);
                    if (streamOutputType != 0)
                        instrument.SetParamValue(memoryTypeID, ParamIdentifier.HIA_BT_AudioStreamingOutputType, 2);
                }
            }

            // HIA_MICROPChoiceImplicit is refreshed from Position and the accessory adjustments on
            // every change.
            UpdateMicrophoneAccessoryStreamMode();
            CalculateAndSetPerformanceString(Position);
        }

        private static void ChangeThingsThatAffectOtherAdjustments()
        {
        }

        /// <summary>
        /// Fills the performance-string list from the taper once per instance, then shows the entry
        /// for position, so position must be a valid index into that list.
        /// </summary>
        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = Instrument.TaperLookup.FillPerformanceStringList(
                    Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// Maps a dB value to a position by rounding to a whole dB (halves away from zero) and
        /// accepting only 0, 3, 6 or 9; for example 5.5 rounds to 6 and gives MIC_ON_6dB, while 4.4
        /// rounds to 4 and falls back to MIC_ON. MIC_OFF is never returned, and a value outside the
        /// Int32 range makes Convert.ToInt32 throw an OverflowException.
        /// </summary>
        private int FindClosestPosition(double currentDBAttenuation)
        {
            // The start value is always replaced, because the default case covers every other
            // number.
            int position = Int32.MinValue;

            switch (Convert.ToInt32(Math.Round(currentDBAttenuation, MidpointRounding.AwayFromZero)))
            {
                case 0:
                    position = MIC_ON;
                    break;
                case 3:
                    position = MIC_ON_3dB;
                    break;
                case 6:
                    position = MIC_ON_6dB;
                    break;
                case 9:
                    position = MIC_ON_9dB;
                    break;
                default:
                    position = MIC_ON;
                    break;
            }

            return position;
        }

        /// <summary>
        /// A way to reduce repetition by doing the switch in only one 
        /// place, and to allow the mock class to substitute values 
        /// for attenuation levels.
        /// </summary>
        protected virtual double TranslatePosition(int taperPosition)
        {
            // MIC_OFF gives Int32.MaxValue and positions outside 0 to 4 give Int32.MinValue;
            // ChangeThingsThatAffectMyself handles MIC_OFF separately, so it never writes the
            // MIC_OFF value.
            double currentDBAttenuation = Int32.MinValue;
            switch (taperPosition)
            {
                case MIC_ON:
                    currentDBAttenuation = 0;
                    break;
                case MIC_ON_3dB:
                    currentDBAttenuation = 3;
                    break;
                case MIC_ON_6dB:
                    currentDBAttenuation = 6;
                    break;
                case MIC_ON_9dB:
                    currentDBAttenuation = 9;
                    break;
                case MIC_OFF:
                    currentDBAttenuation = Int32.MaxValue;
                    break;
            }
            return currentDBAttenuation;
        }

        private static bool IsRemoteMicSupported(HIAInstrument instrument)
        {
            bool remoteMicSupported = instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.LiveSeriesRemoteMicAccessory);
            return remoteMicSupported;
        }

        /// <summary>
        /// True only when the definition supports the remote mic accessory feature and the fitting
        /// data implements IFittingMdaV2 with either the remote mic or mini mobile flag set;
        /// otherwise false.
        /// </summary>
        private static bool IsRemoteMicOrMiniMobileEnabled(HIAInstrument instrument)
        {
            bool remoteMicSupported = IsRemoteMicSupported(instrument);
            var fittingMda = instrument.FittingMDA as IFittingMdaV2;
            var microAccessory = false;
            if (fittingMda != null && remoteMicSupported)
            {
                microAccessory = fittingMda.RemoteMicEnabled || fittingMda.MiniMobileEnabled;
            }
            return microAccessory;
        }

        /// <summary>
        /// Has the same effect as Enable; both pass straight to SetEnabled.
        /// </summary>
        public void SetEnabledToCallInternalMethod(bool enable)
        {
            SetEnabled(enable);
        }

        public void Enable(bool enable)
        {
            SetEnabled(enable);
        }

        /// <summary>
        /// Writes HIA_MICROPChoiceImplicit for this memory: On only when an accessory mode is
        /// active and Position is MIC_OFF, otherwise Off. It writes nothing when neither the
        /// CellPhoneEntertainmentDeviceEnabled nor the LightningAdapterEnabled adjustment exists
        /// and the remote mic feature is unsupported.
        /// </summary>
        public void UpdateMicrophoneAccessoryStreamMode()
        {
            HIAInstrument instrument = Instrument;
            bool remoteMicSupported = IsRemoteMicSupported(instrument);
            bool microAccessory = IsRemoteMicOrMiniMobileEnabled(instrument);
            
            IAdjustment erStreamingModeAdjustment = ParentInstrument.Adjustments["CellPhoneEntertainmentDeviceEnabled"];
            IAdjustment usbStreamingEnabledAdjustment = ParentInstrument.Adjustments["LightningAdapterEnabled"];

            if (erStreamingModeAdjustment == null && usbStreamingEnabledAdjustment == null && !remoteMicSupported)
            {
                return;
            }

            // && binds tighter than ||, so this is true when either named adjustment exists and
            // sits at position 1; for example a lightning adapter at 1 with Position 4 writes On.
            bool erModeActiveState = erStreamingModeAdjustment != null &&
                                         ((IPositionAdjustment)erStreamingModeAdjustment).Position == 1
                                     || (usbStreamingEnabledAdjustment != null &&
                                         ((IPositionAdjustment)usbStreamingEnabledAdjustment).Position == 1);
            // An enabled remote mic or mini mobile counts the same as those modes.
            erModeActiveState = erModeActiveState || microAccessory;
            int microphoneAccessoryTransmitterEnabled =
                ((erModeActiveState) && Position == MIC_OFF) ? (int)OnOff.On : (int)OnOff.Off;
            
            MemoryTypeID memoryTypeFirmware = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);
            instrument.SetParamValue(memoryTypeFirmware, ParamIdentifier.HIA_MICROPChoiceImplicit,
                microphoneAccessoryTransmitterEnabled);
        }

        /// <summary>
        /// Returns the position actually held afterwards.
        /// </summary>
        public int SetToDefaultPosition()
        {
            int position = GetDefaultPosition();
            // When the default is MIC_OFF and is already held, only the accessory parameter is
            // refreshed, without a position set.
            if (Position == position && position == MIC_OFF)
            {
                UpdateMicrophoneAccessoryStreamMode();
            }
            // then setting this will always result in a leg change, forcing an update of MICROPChoiceImplicit
            else if (ParentMemory.Enabled)
            {
                Position = position;
            }
            else
            {
                SetPositionInternally(position);
            }
            return Position;
        }

        /// <summary>
        /// Tinnitus mic mute takes precedence over the vent rule.
        /// </summary>
        public int GetDefaultPosition()
        {
            if (IsTinnitusOnAndMicMuted)
                return MIC_OFF;

            return DefaultPositionBasedOnVent;
        }

        /// <summary>
        /// An occluded vent gives MIC_ON_6dB and an open vent gives MIC_OFF. When this side's vent
        /// is open, the other side (if present and not SaSSI) decides instead, so this side open
        /// and the other side occluded gives MIC_ON_6dB. An occluded vent on this side ignores the
        /// other side.
        /// </summary>
        public int DefaultPositionBasedOnVent
        {
            get
            {
                bool ventIsOpen = !ParentInstrument.Model.VentIsOccluded();
                if (ventIsOpen == true)
                {
                    IAudiologyInstrument other = ParentInstrument.GetOtherSideInstrument();
                    if (other != null && other.FirmwareConfig.IsSaSSI == false)
                    {
                        ventIsOpen = !other.Model.VentIsOccluded();
                    }
                }
                if (ventIsOpen == false)
                    return MIC_ON_6dB;
                return MIC_OFF;
            }
        }

        /// <summary>
        /// True when either side's memory at the same index has tinnitus enabled with its mute-mic
        /// option set; a missing other side counts as false.
        /// </summary>
        private bool IsTinnitusOnAndMicMuted
        {
            get
            {
                int memoryIndex = MemoryIndex;
                IAudiologyInstrument thisSideInstrument = ParentInstrument;
                IAudiologyInstrument otherSideInstrument = ParentInstrument.GetOtherSideInstrument();
                bool tinnitus = IsSideTinnitusMute(thisSideInstrument, memoryIndex) ||
                                IsSideTinnitusMute(otherSideInstrument, memoryIndex);
                return tinnitus;
            }
        }

        /// <summary>
        /// A missing instrument, memory or adjustment counts as not muted; TinnitusEnabled only
        /// needs a non-zero position, while the mute option must be exactly 1.
        /// </summary>
        private bool IsSideTinnitusMute(IAudiologyInstrument ai, int memoryIndex)
        {
            if (ai == null) return false;
            IMemory memory = ai.GetMemory(memoryIndex);
            if (memory == null) return false;
            IMemoryAdjustment tinnitusAdjustment = memory.Adjustments["TinnitusEnabled"];
            if (tinnitusAdjustment == null || tinnitusAdjustment.Position == 0)
                return false;
            IMemoryAdjustment tinnitusMute = memory.Adjustments["TinnitusMuteMicEnabled"];
            if (tinnitusMute == null) return false;
            return tinnitusMute.Position == 1;
        }

        /// <summary>
        /// This is an explicit cast, so fitting data that does not implement IFittingMdaV1 throws
        /// InvalidCastException.
        /// </summary>
        private IFittingMdaV1 FittingMdaV1
        {
            get
            {
                return (IFittingMdaV1)m_parentInstrument.FittingMDA;
            }
        }

        private int MemoryIndex
        {
            get
            {
                return ParentMemory.MemoryIndex;
            }
        }

        private IAudiologyInstrument ParentInstrument
        {
            get
            {
                return m_parentInstrument;
            }
        }

        /// <summary>
        /// Also an explicit cast, which throws InvalidCastException if the parent is not an
        /// HIAInstrument.
        /// </summary>
        private HIAInstrument Instrument
        {
            get
            {
                return (HIAInstrument)m_parentInstrument;
            }
        }
    }
}
