using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using log4net;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// The Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
    /// </summary>
    public partial class CommonAdjustmentFunctions
    {
        /// <summary>
        /// Handles the cped or lightning adapter enabled.
        /// </summary>
        /// <param name="streamerType">Type of the streamer.</param>
        /// <param name="isCpedOrLightningAdapterEnabled">if set to <c>true</c> [is cped or lightning adapter enabled].</param>
        /// <param name="instrument">The instrument.</param>
        public static void HandleCpedOrLightningAdapterEnabled(HIAAutoStreamingEnabledAdjustment.AudioStreamers streamerType, bool isCpedOrLightningAdapterEnabled, IAudiologyInstrument instrument)
        {
            // Add code in here that enables or disables adjustments when exclusive audio streamers are enabled.
            // Typicaly adjustments are disabled when remote control or MiniMobile is enabled.
            var lightningAdapterEnabledAdjustment = instrument.Adjustments[AdjustmentNames.LightningAdapterEnabled];
            var cpedOrlightningAdapterEnabledAdjustment = instrument.Adjustments[AdjustmentNames.CellPhoneEntertainmentDeviceEnabled];
            var remoteControlAdjustment = instrument.Adjustments[AdjustmentNames.RemoteControlEnabled];
            var remoteControlSpecialFeatureEnabledAdjustment = instrument.Adjustments[AdjustmentNames.RemoteControlSpecialFeature] as HIAInstrumentAdjustmentBase;
            
            if (isCpedOrLightningAdapterEnabled)
            {
                // When this accessory is enabled, the remote control special feature becomes normally and only enabled.
                if(remoteControlSpecialFeatureEnabledAdjustment != null)
                {
                    remoteControlSpecialFeatureEnabledAdjustment.SetEnabledInternal(true);
                    remoteControlSpecialFeatureEnabledAdjustment.SetPositionInternally((int)RemoteControlSpecialFeature.StartStopAudioStream);
                }

                //When CPED/Lightning adapter is enabled, Remote Control is disabled, if enabled
                if (remoteControlAdjustment != null && remoteControlAdjustment.Position == 1)
                {
                    remoteControlAdjustment.Position = 0;
                }

                //When Lightning adapter is enabled, Cel/Entertainment Device is disabled, if enabled
                if (cpedOrlightningAdapterEnabledAdjustment != null && cpedOrlightningAdapterEnabledAdjustment.Position == 1 && streamerType != HIAAutoStreamingEnabledAdjustment.AudioStreamers.CPED)
                {
                    cpedOrlightningAdapterEnabledAdjustment.Position = 0;
                }

                //When CPED is enabled, Lightning adapter is disabled, if enabled
                if (lightningAdapterEnabledAdjustment != null && lightningAdapterEnabledAdjustment.Position == 1 && streamerType != HIAAutoStreamingEnabledAdjustment.AudioStreamers.LightningAdapter)
                {
                    lightningAdapterEnabledAdjustment.Position = 0;
                }
                
                foreach (var memory in instrument.GetAllMemories())
                {
                    // BuildYourOwn memories are left alone. Every other memory, enabled or not,
                    // gets its microphone streaming default restored and its stream mode
                    // refreshed.
                    if (memory.MemoryEnvironment != MemoryEnvironment.BuildYourOwn)
                    {
                        if (memory.Adjustments[AdjustmentNames.AudioStreamingMicrophoneEnabledPerMemory] is HIAAudioStreamingMicrophoneEnabledPerMemory microphoneAudioStreamer)
                        {
                            //When CPED/Lightning adapter is enabled then these memory environments are enabled for streaming from any audio streamer
                            if (!microphoneAudioStreamer.Enabled)
                            {
                                SetAudioStreamingMicEnabledToDefault(memory, true);
                            }

                            // The stream mode is refreshed even when the adjustment was already
                            // enabled, so it follows the accessory change.
                            microphoneAudioStreamer.UpdateMicrophoneAccessoryStreamMode();
                        }
                    }
                }
                // The auto-streamer sync runs after the exclusivity changes above, so it sees the
                // final accessory positions.
                SyncAutoStreamerEnabled((HIAInstrument)instrument, true, streamerType);
            }
            else
            {
                // The special feature is turned off only when no other remote-control accessory
                // still needs it.
                if (remoteControlSpecialFeatureEnabledAdjustment != null && !instrument.IsAnyRemoteControlAccessoryEnabled())
                {
                    //When CPED/Lightning adapter is disabled(Remote Control also disabled), the remote control special feature becomes normally and only disabled.
                    remoteControlSpecialFeatureEnabledAdjustment.SetPositionInternally(0);
                    remoteControlSpecialFeatureEnabledAdjustment.SetEnabledInternal(false);
                }
                
                var audioStreamingEnabledAdjustment = instrument.Adjustments[AdjustmentNames.AudioStreamingEnabled];
                //When CPED/Lightning adapter is disabled, do below, if no Remote Mic and Mini Mobile and no CPED/Lightning adapter
                foreach (var mem in instrument.GetAllMemories().Where(mem => mem.Enabled))
                {
                    if (mem.Adjustments[AdjustmentNames.AudioStreamingMicrophoneEnabledPerMemory] is HIAAudioStreamingMicrophoneEnabledPerMemory microphoneAudioStreamingEnabled)
                    {
                        // Defaults are restored only when no microphone streamer of any kind
                        // remains enabled. Otherwise the memory keeps its streaming setting and
                        // only its stream mode is refreshed.
                        var result = !IsRemoteMicOrMiniMobileEnabled(instrument) && !IsCPEDOrLightningAdapterEnabled(instrument);
                        if (result)
                        {
                            //Turning off Audio Streaming will enable these memory environments for HAH default mode
                            if (audioStreamingEnabledAdjustment.Position == 1)
                            {

                                // First throws InvalidOperationException if the memory's
                                // environment is not in its own environment list.
                                var environment = mem.GetEnvironmentList().First(o => o.MemoryEnvironment == mem.MemoryEnvironment);

                                // With audio streaming on, telephone-type memories are reset
                                // unconditionally. Other memories are reset only when their
                                // streaming override is set.
                                if (IsAnyTypeOfTelephone(environment.MemoryEnvironment))
                                {
                                    if(microphoneAudioStreamingEnabled.Enabled)
                                    {
                                        SetAudioStreamingMicEnabledToDefault(mem, false);
                                    }
                                }
                                else if (mem.Adjustments[AdjustmentNames.AudioStreamingOverrideEnabled].Position == 1 &&
                                         (microphoneAudioStreamingEnabled.Enabled))
                                {
                                    SetAudioStreamingMicEnabledToDefault(mem, false);
                                }
                            }
                                //Turning off audio streaming will enable these memory environments for HAH off mode
                            else if (microphoneAudioStreamingEnabled.Enabled)
                            {
                                SetAudioStreamingMicEnabledToDefault(mem, false);
                            }
                        }

                        microphoneAudioStreamingEnabled.UpdateMicrophoneAccessoryStreamMode();
                    }
                }


                // Remote control is flagged off and the streamer sync runs for the disabled case
                // before the indicators are recalculated.
                instrument.InstrumentRemoteControlFeature.IsEnabled = false;
                SyncAutoStreamerEnabled((HIAInstrument)instrument, false, streamerType);
            }

            // Indicators are recalculated in both branches, after all the position changes, so
            // they reflect the final state.
            CalculateAvailableStateAndEnabledPositionForIndicators(instrument);
            CalculateAvailableStateAndEnabledPositionForMuteIndicator(instrument, true);
        }

        /// <summary>
        /// Syncs the automatic streamer enabled.
        /// </summary>
        /// <param name="hiaInstrument">The HIA instrument.</param>
        /// <param name="turnOn">if set to <c>true</c> [turn on].</param>
        /// <param name="streamer">The streamer.</param>
        private static void SyncAutoStreamerEnabled(HIAInstrument hiaInstrument, bool turnOn, HIAAutoStreamingEnabledAdjustment.AudioStreamers streamer)
        {
            if (hiaInstrument.Adjustments[AdjustmentNames.AutoStreamingEnabled] is HIAAutoStreamingEnabledAdjustment autoAudioStreaming)
            {
                autoAudioStreaming.SyncAutoStreamerEnabled(hiaInstrument, streamer, turnOn);
            }
        }

        /// <summary>
        /// Sets the remote control special feature to start stop streaming.
        /// </summary>
        /// <param name="ai">The ai.</param>
        public static void SetRemoteControlSpecialFeatureToStartStopStreaming(IAudiologyInstrument ai)
        {
            if (ai == null)
            {
                return;
            }

            // The feature is set only when some accessory supports the favorite button. The write
            // is skipped when the feature is already at start/stop streaming.
            if (ai.DoesAnyAccessorySupportTheFavoriteButton())
            {
                var remoteControlSpecialFeaturesAdjustment = ai.Adjustments[AdjustmentNames.RemoteControlSpecialFeature] as HIAAdjustmentBase;
                var startStopStreaming = (int)RemoteControlSpecialFeature.StartStopAudioStream;
                // This assumes the adjustment exists whenever a favorite-button accessory is
                // supported.
                if (remoteControlSpecialFeaturesAdjustment.Position != startStopStreaming)
                {
                    remoteControlSpecialFeaturesAdjustment.SetPositionInternally(startStopStreaming);
                }
            }
        }

        /// <summary>
        /// Determines whether CPED is enabled.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns></returns>
        public static bool IsCPEDEnabled(IAudiologyInstrument ai)
        {
            bool enabled = false;
            // A null instrument or a missing adjustment counts as not enabled.
            if (ai != null && ai.Adjustments[AdjustmentNames.CellPhoneEntertainmentDeviceEnabled] != null && ai.Adjustments[AdjustmentNames.CellPhoneEntertainmentDeviceEnabled].Position == 1)
            {
                enabled = true;
            }
            return enabled;
        }

        /// <summary>
        /// Determines whether Lightning Adapter is enabled.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns></returns>
        public static bool IsLightningAdapterEnabled(IAudiologyInstrument ai)
        {
            if (ai == null)
            {
                return false;
            }

            return ai.Adjustments[AdjustmentNames.LightningAdapterEnabled]?.Position == 1;
        }

        /// <summary>
        /// Determines whether Lightning Adapter or CPED is enabled.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns></returns>
        public static bool IsCPEDOrLightningAdapterEnabled(IAudiologyInstrument ai)
        {
            return IsCPEDEnabled(ai) || IsLightningAdapterEnabled(ai);
        }

        /// <summary>
        /// Determines if RemoteMic or miniMOBILE is enabled
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        public static bool IsRemoteMicOrMiniMobileEnabled(IAudiologyInstrument ai)
        {
            IInstrumentAdjustment remoteMicEnabledAdjustment = ai?.Adjustments[AdjustmentNames.RemoteMicEnabled];
            IInstrumentAdjustment miniMobileEnabledAdjustment = ai?.Adjustments[AdjustmentNames.MiniMobileEnabled];

            // A null instrument or missing adjustments give false. RemoteMic is checked first, so
            // miniMOBILE is only read when RemoteMic is not enabled.
            if (remoteMicEnabledAdjustment?.Position == 1)
            {
                return true;
            }

            if (miniMobileEnabledAdjustment == null)
            {
                return false;
            }

            return miniMobileEnabledAdjustment.Position == 1;
        }


        /// <summary>
        /// Determines if remoteMic or miniMOBILE or CPED or Lightning adapter is enabled
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        public static bool IsAMicrophoneStreamerEnabled(IAudiologyInstrument ai)
        {
            return IsRemoteMicOrMiniMobileEnabled(ai) || IsCPEDOrLightningAdapterEnabled(ai);
        }

        /// <summary>
        /// Determines whether this instrument supports any memory with a Telephone.
        /// </summary>
        /// <param name="ai">Current instrument</param>
        /// <returns></returns>
        public static bool AnyMemorySupportsTelephone(IAudiologyInstrument ai)
        {
            // SameAsMain counts as a telephone memory here, as it does in the coil and telephone
            // environment checks.
            if (ai.Memories.Any(mem => mem.MemoryEnvironment == MemoryEnvironment.TelephoneTelephone || mem.MemoryEnvironment == MemoryEnvironment.TelephoneMic ||
                                       mem.MemoryEnvironment == MemoryEnvironment.TelephoneHA || mem.MemoryEnvironment == MemoryEnvironment.TelephoneAllAround ||
                                       mem.MemoryEnvironment == MemoryEnvironment.SameAsMain))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is coil memory environment] [the specified memory environment].
        /// </summary>
        /// <param name="memoryEnvironment">The memory environment.</param>
        /// <returns></returns>
        public static bool IsCoilMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            // The coil set is a subset of the telephone set: it excludes TelephoneAllAround and
            // TelephoneHA.
            return memoryEnvironment == MemoryEnvironment.TelephoneTelephone ||
                   memoryEnvironment == MemoryEnvironment.TelephoneMic ||
                   memoryEnvironment == MemoryEnvironment.SameAsMain;
        }

        /// <summary>
        /// Determines whether [is telephone memory environment] [the specified memory environment].
        /// </summary>
        /// <param name="memoryEnvironment">The memory environment.</param>
        /// <returns></returns>
        public static bool IsTelephoneMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            return memoryEnvironment == MemoryEnvironment.TelephoneTelephone ||
                   memoryEnvironment == MemoryEnvironment.TelephoneMic ||
                   memoryEnvironment == MemoryEnvironment.SameAsMain ||
                   memoryEnvironment == MemoryEnvironment.TelephoneAllAround ||
                   memoryEnvironment == MemoryEnvironment.TelephoneHA;
        }

        /// <summary>
        /// Determines whether [is any type of telephone] [the specified memory environment].
        /// </summary>
        /// <param name="memoryEnvironment">The memory environment.</param>
        /// <returns></returns>
        public static bool IsAnyTypeOfTelephone(MemoryEnvironment memoryEnvironment)
        {
            // This widens the telephone check to any environment whose type is the telephone list
            // or the communication list.
            return IsTelephoneMemoryEnvironment(memoryEnvironment) ||
                   memoryEnvironment.GetMemoryEnvironmentType() == MemoryEnvironmentType.TelephoneList ||
                   memoryEnvironment.GetMemoryEnvironmentType() == MemoryEnvironmentType.CommunicationList;
        }

        /// <summary>
        /// Determines whether this instrument is a proakustik defeatured Z-Series device.
        /// </summary>
        public static bool IsProAkustikDefeaturedZSeriesDevice(AudiologyInstrumentDefinition definition)
        {
            // Z_Lion qualifies in any style. Z_Tesla_MME qualifies only as ITE, and only in the
            // ProAkustikDefeatured catalog.
            if (definition.Catalog == Catalog.ProAkustikDefeatured)
            {
                if (definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.Z_Lion)
                {
                    return true;
                }
                else if (definition.AudiologyInstrumentConfig.Style == Style.ITE)
                {
                    return definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.Z_Tesla_MME;
                }
            }

            return false;
        }

        /// <summary>
        /// Updates the AHL level thresholds.
        /// </summary>
        /// <param name="hiaInstrument">The HIA instrument.</param>
        public static void UpdateAHLLevelThresholds(HIAInstrument hiaInstrument)
        {
            // The Nickel or newer AHL implementation utilizes new firmware parameters (related to AHL)
            // we must update those new firmware parameters when we do live updates to target for the instrument
            if (!hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Nickel))
            {
                return;
            }

            var metadata = new AudiologyMetadata
            {
                Style = hiaInstrument.Definition.AudiologyInstrumentConfig.Style,
                FitDepth = hiaInstrument.Definition.AudiologyInstrumentConfig.FitDepth,
                ProductFamily = hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily,
            };

            var consolidatedMLE = new CurveData().GetConsolidatedMLECurve(metadata, hiaInstrument.Model.FrequencySetProvider.CurveFrequencies);

            var tatraTransformations = new TatraTransformations(hiaInstrument.Model.FrequencySetProvider);

            // The threshold is a 50 dB broadband input shaped for DSL5, with the consolidated MLE
            // curve added, and then passed through the modelled MECO response. Only the first 16
            // channel levels are written, into RuntimeMemoryThree.
            UpdateParameter(hiaInstrument, MemoryTypeID.RuntimeMemoryThree, ParamIdentifier.AHLLevelThreshold, 16, tatraTransformations.GetBroadbandInput100Hz(50, FittingFormula.DSL5).AddCurve(consolidatedMLE));
        }

        /// <summary>
        /// Gets a value indicating whether [should use unique meco gain parameters for telecoil memory].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [should use unique meco gain parameters for telecoil memory]; otherwise, <c>false</c>.
        /// </value>
        public static bool ShouldUseUniqueMECOGainParametersForTelecoilMemory(IAudiologyInstrument ai)
        {
            // Returns false when the identity is not AudiologyIdentityMdaV1 or the aid is in
            // fitting state, before any product checks.
            if (!(ai.IdentityMDA is AudiologyIdentityMdaV1 identity) || identity.AidState == AidStateEnum.FittingState)
            {
                return false;
            }

            // ALL Touchscreens (ITEs)  
            if (ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsLionOrNewerProductFamily())
            {
                if (ai.Definition.AudiologyInstrumentConfig.Style.ConvertToProductType() == ProductType.ITE)
                {
                    return true;
                }
            }

            // Slide (ITC) or DryLink (ITE) or HeyBo (ITE)
            if (ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsTeslaBasedWirelessProductFamily() ||
                ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsTeslaBasedWiredProductFamily())
            {
                // Slide (ITC)
                var isSlide = ai.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID == 341 && ai.Definition.AudiologyInstrumentConfig.Style == Style.ITC;
                // Tesla-based families qualify as ITE, or as ITC only with circuit feature package
                // 341.
                if (isSlide || ai.Definition.AudiologyInstrumentConfig.Style == Style.ITE)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Updates the environment detection parameters.
        /// </summary>
        /// <param name="hiaInstrument">The HIA instrument.</param>
        public static void UpdateEnvironmentDetectionParameters(HIAInstrument hiaInstrument)
        {
            var firmware = hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware;
            // Only firmware at Nickel or later gets these parameters. Zero and One return quietly.
            // Any other older version throws, so adding a new firmware value forces this check to
            // be revisited.
            if (!firmware.IsGreaterThanOrEqualTo(Firmware.Nickel))
            {
                if (firmware != Firmware.One && firmware != Firmware.Zero)
                {
                    throw new ArgumentException("Unexpected firmware version, this method needs to be updated to handle the new version");
                }

                // EnvironmentalBlockLoudSpeechMaxModExpThreshold & EnvironmentalBlockLoudSpeechMaxModSIIDetectThreshold parameters were not defined prior to Nickel
                return;
            }

            var metadata = new AudiologyMetadata
            {
                Style = hiaInstrument.Definition.AudiologyInstrumentConfig.Style,
                FitDepth = hiaInstrument.Definition.AudiologyInstrumentConfig.FitDepth,
                ProductFamily = hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily,
            };

            var consolidatedMLE = new CurveData().GetConsolidatedMLECurve(metadata, hiaInstrument.Model.FrequencySetProvider.CurveFrequencies);

            var tatraTransformations = new TatraTransformations(hiaInstrument.Model.FrequencySetProvider);

            // Z-Series EnvironmentalBlockLoudSpeechMaxModExpThreshold = -3 dB SPL /Hz + MLE 
            UpdateParameter(hiaInstrument, MemoryTypeID.RuntimeMemoryTwo, ParamIdentifier.EnvironmentalDetectionLoudSpeechMaxModExpThreshold_BlockParam, 16, tatraTransformations.GetEnvironmentalDetectionDefaultNoiseSpectrum(27).AddCurve(consolidatedMLE));

            // Z-Series EnvironmentalBlockLoudSpeechMaxModSIIDetectThreshold = -29 dB SPL /Hz + MLE 
            UpdateParameter(hiaInstrument, MemoryTypeID.RuntimeMemoryTwo, ParamIdentifier.EnvironmentalDetectionLoudSpeechMaxModSIIDetectThreshold_BlockParam, 16, tatraTransformations.GetEnvironmentalDetectionDefaultNoiseSpectrum(1).AddCurve(consolidatedMLE));

            // The noise-spectrum parameters below take 4 channels each. The two loud-speech
            // thresholds above take the full 16.
            UpdateParameter(hiaInstrument, MemoryTypeID.RuntimeMemoryTwo, ParamIdentifier.EnvironmentalDetectionDefaultNoise_NoiseSpectrum, 4, tatraTransformations.GetEnvironmentalDetectionDefaultNoiseSpectrum(37).AddCurve(consolidatedMLE));

            UpdateParameter(hiaInstrument, MemoryTypeID.RuntimeMemoryTwo, ParamIdentifier.EnvironmentalDetectionAmbientNoiseLow_NoiseSpectrum, 4, tatraTransformations.GetEnvironmentalDetectionDefaultNoiseSpectrum(5).AddCurve(consolidatedMLE));

            UpdateParameter(hiaInstrument, MemoryTypeID.RuntimeMemoryTwo, ParamIdentifier.EnvironmentalDetectionWindNoise_DirectionalSpectrum, 4, tatraTransformations.GetEnvironmentalDetectionWindNoiseDirectionalSpectrum(0).AddCurve(consolidatedMLE));

            UpdateParameter(hiaInstrument, MemoryTypeID.RuntimeMemoryTwo, ParamIdentifier.EnvironmentalDetectionDefaultNoise_LateralSpectrum, 4, tatraTransformations.GetEnvironmentalDetectionDefaultNoiseSpectrum(5).AddCurve(consolidatedMLE));
        }

        /// <summary>
        /// Updates the dtmf parameters.
        /// </summary>
        /// <param name="hiaInstrument">The HIA instrument.</param>
        public static void UpdateDTMFParameters(HIAInstrument hiaInstrument)
        {
            var firmware = hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware;
            // Same firmware gate as the environment detection update: Zero and One are skipped,
            // and any other pre-Nickel firmware throws ArgumentException.
            if (!firmware.IsGreaterThanOrEqualTo(Firmware.Nickel))
            {
                if (firmware != Firmware.One && firmware != Firmware.Zero)
                {
                    throw new ArgumentException("Unexpected firmware version, this method needs to be updated to handle the new version");
                }

                return;
            }

            var metadata = new AudiologyMetadata
            {
                Style = hiaInstrument.Definition.AudiologyInstrumentConfig.Style,
                FitDepth = hiaInstrument.Definition.AudiologyInstrumentConfig.FitDepth,
                ProductFamily = hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily,
            };

            var consolidatedMLE = new CurveData().GetConsolidatedMLECurve(metadata, hiaInstrument.Model.FrequencySetProvider.CurveFrequencies);

            var tatraTransformations = new TatraTransformations(hiaInstrument.Model.FrequencySetProvider);

            // The DTMF spectrum parameter takes only two channels, starting at converted level 1,
            // so level 0 is never used here.
            UpdateParameter(hiaInstrument, MemoryTypeID.RuntimeMemoryTwo, ParamIdentifier.DTMFDetectionDTMFInputSpectrumParameter, 2, tatraTransformations.GetDTMFInputSpectrum().AddCurve(consolidatedMLE), 1);
        }

        /// <summary>
        /// Updates the parameter.
        /// </summary>
        /// <param name="hiaInstrument">The HIA instrument.</param>
        /// <param name="memoryType">Type of the memory.</param>
        /// <param name="paramIdentifier">The param identifier.</param>
        /// <param name="channelCount">The channel count.</param>
        /// <param name="inputSpectrum">The input spectrum.</param>
        /// <param name="channelOffset">The channel offset.</param>
        private static void UpdateParameter(HIAInstrument hiaInstrument, MemoryTypeID memoryType, ParamIdentifier paramIdentifier, int channelCount, Curve inputSpectrum, int channelOffset = 0)
        {
            // The target spectrum is run through the model as the MECO calculation, so the
            // parameter written to the device is the modelled output for that input, not the raw
            // input.
            var mecoResponse = ((IModelCalculation)hiaInstrument.EngineeringInstrument.Model).CalculateResponse(ModelCalculationType.MaximalElectricCouplerOutput, StimulisMode.AllToneInputForCalculatingMecoSpop, 0, inputSpectrum);

            var mecoChannelLevel = ConvertTeslaMECOToWOLAChannelLevels(mecoResponse.Values.ToArray());

            // Channels are written from index 0. The levels are read from channelOffset onward, so
            // with channelCount 2 and offset 1, device channels 0 and 1 receive converted levels 1
            // and 2. channelCount + channelOffset must not exceed 16.
            for (var i = 0; i < channelCount; i++)
            {
                hiaInstrument.SetParamValue(memoryType, paramIdentifier, i, mecoChannelLevel[i + channelOffset]);
            }
        }

        /// <summary>
        /// Tesla averaged MECO value (which averages MECO from two consecutive WOLAs) is transformed to simulate WOLA MECO value level (Only 16 WOLA) by subtracting tatra MECO value by 2.5 dB
        /// We must calculate MECO for Tesla with the instrument's WOLA resolution. Since hextatra has MECO calculated for both 14              
        /// and 26 WOLA resolution, we must calculate MECO value as below for Tesla.        
        /// Tesla 16 WOLA MECO Output value for each of (0-7)band = 10log10(10pow(xdB/10) + 10pow(y/10)) - 2.5  where "x" and "y" is MECO value of each band from Tatra Tuning SDK.
        /// Tesla 16 WOLA MECO Output value for each of (8-15)band = xdB- 2.5  where "x" is MECO value of the (per band+8) from Tatra Tuning SDK.
        /// </summary>
        /// <param name="mecoBandValues"></param>
        /// <returns></returns>
        private static double[] ConvertTeslaMECOToWOLAChannelLevels(double[] mecoBandValues)
        {
            // The result always has 16 channels. Bands 9 to 15 read indices 17 to 23, so
            // mecoBandValues must hold at least 24 values or the read throws
            // IndexOutOfRangeException.
            var result = new double[16];
            for (var band = 0; band < 16; ++band)
            {
                // For band'0', there is no MECO value in response. Hardcoding the required offset of -2.5 for band 0
                if (band == 0)
                {
                    // Band 0 copies input index 0 and only applies the -2.5 dB offset. It is not
                    // combined with a neighbour.
                    result[band] = mecoBandValues[band] + -2.5d;
                }
                else if (band >= 9)
                {
                    // The upper bands map one input value to one channel with an offset of 8. For
                    // example, band 9 reads index 17 and band 15 reads index 23.
                    result[band] = mecoBandValues[band + 8] + -2.5d;
                }
                else
                {
                    // Bands 1 to 8 power-sum two adjacent inputs: band*2 and band*2-1. Band 1 uses
                    // indices 2 and 1, and band 8 uses indices 16 and 15.
                    var x = mecoBandValues[band * 2];
                    var y = mecoBandValues[(band * 2) - 1];
                    // The two values are summed as powers, not as dB. For example, x = y = 60 dB
                    // gives 10*log10(2e6) ≈ 63.01 dB, and after the -2.5 offset the result is ≈
                    // 60.51 dB.
                    var mecoLevel = 10 * Math.Log10(Math.Pow(10, x / 10) + Math.Pow(10, y / 10));
                    result[band] = mecoLevel + -2.5d;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the branding value for parameter.
        /// </summary>
        /// <param name="hiaInstrument">The HIA instrument.</param>
        /// <param name="memoryType">Type of the memory.</param>
        /// <param name="paramId">The param identifier.</param>
        /// <param name="channelIndex">Index of the channel.</param>
        /// <returns></returns>
        public static double GetBrandingValueForParameter(HIAInstrument hiaInstrument, MemoryTypeID memoryType, ParamIdentifier paramId, int channelIndex)
        {
            var brandingParameters = GetBrandingParametersByMemoryBlock(hiaInstrument, memoryType);
            // This returns the first state matching both the parameter and the channel, from the
            // block chosen by memory type.
            return brandingParameters.FirstOrDefault(x => x.ParamIdentifier == paramId && x.ChannelIndex == channelIndex).Value;
        }

        /// <summary>
        /// Gets the branding parameters by memory block.
        /// </summary>
        /// <param name="hiaInstrument">The HIA instrument.</param>
        /// <param name="memoryType">Type of the memory.</param>
        /// <returns></returns>
        private static ParameterStates GetBrandingParametersByMemoryBlock(HIAInstrument hiaInstrument, MemoryTypeID memoryType)
        {
            var instrument = (EngineeringInstrument)hiaInstrument;
            var config = hiaInstrument.Definition.AudiologyInstrumentConfig;

            // get memory block that has target parameter
            var factory = new AudiologyDataFactory();
            var parametersData = factory.Create("IAudiologyParametersData") as IAudiologyParametersData;
            var fwConfigStringVal = GetFWConfigString(instrument);
            // The branding string for the block is picked by checking whether its text contains
            // the memory type name. If none matches, First throws InvalidOperationException. If
            // several match, the first one returned wins.
            var brandingString = parametersData!.GetBrandingParameters(
                                                 config.ProductFamilyID,
                                                 config.StyleID,
                                                 config.Matrix.Output,
                                                 config.Matrix.Gain,
                                                 config.Matrix.Slope,
                                                 config.DesignGroupID,
                                                 config.CircuitFeaturePackageID,
                                                 fwConfigStringVal)
                                             .Where(s => s.Contains(memoryType.ToString()))
                                             .First();

            // load all branding parameters and save value in Parameter States
            var optimalBrandingParameters = new ParameterStates();
            // XmlResolver is null, so no external entities or DTDs are fetched while reading the
            // branding text.
            var xmlReader = new XmlTextReader(new StringReader(brandingString)) { XmlResolver = null };
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Memory")
                {
                    var formatString = xmlReader.GetAttribute("SerializationParameterFormat");

                    // Enum.Parse throws if the format attribute is missing or names no known
                    // format. Parsing is case-insensitive.
                    var paramFormat = (EngineeringInstrument.SerializationParameterFormat)Enum.Parse(typeof(EngineeringInstrument.SerializationParameterFormat), formatString, true);

                    var memString = xmlReader.GetAttribute("Type");
                    var memoryId = (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(memString);
                    // This inner loop reads only up to the matching Memory end tag, so each
                    // Parameter is attributed to the Memory that encloses it.
                    while (xmlReader.Read())
                    {
                        if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "Memory")
                        {
                            break;
                        }

                        if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Parameter")
                        {
                            var paramId = xmlReader.GetAttribute("ID");
                            // Channel and Value are parsed with the invariant culture because the
                            // stored text uses '.' decimals whatever the machine locale. A missing
                            // attribute throws.
                            var channelIndex = int.Parse(xmlReader.GetAttribute("Channel"), CultureInfo.InvariantCulture);
                            var value = double.Parse(xmlReader.GetAttribute("Value"), CultureInfo.InvariantCulture);

                            // -1 marks an ID that is not in the string map. Such parameters are
                            // dropped rather than failing the whole load.
                            var identifier = (ParamIdentifier)(-1);
                            // Only Memory blocks in Enum format contribute. Parameters in any
                            // other format are read past and ignored.
                            if (paramFormat == EngineeringInstrument.SerializationParameterFormat.Enum)
                            {
                                if (ParamIdentifierStrings.Instance.StringToEnumMap.Contains(paramId))
                                {
                                    identifier = (ParamIdentifier)ParamIdentifierStrings.Instance.StringToEnumMap[paramId];
                                }

                                if (identifier != (ParamIdentifier)(-1))
                                {
                                    var optimalBrandingState = new ParameterState(identifier, channelIndex, value);
                                    optimalBrandingParameters.Add(optimalBrandingState);
                                }
                            }
                        }
                    }
                }
            }

            return optimalBrandingParameters;
        }

        /// <summary>
        /// Gets the optimal branding parameters for current instrument.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <returns></returns>
        private static ParameterStates GetBrandingParametersForThinTubeBTE(HIAInstrument instrument)
        {
            var brandingParameters = new ParameterStates();
            var style = instrument.Definition.AudiologyInstrumentConfig.Style.ToString();
            var gain = instrument.Definition.AudiologyInstrumentConfig.Matrix.Gain.ToString(CultureInfo.InvariantCulture);
            // If the baseline file does not exist, an empty collection is returned, not an error.
            if (File.Exists(SELF_CHECK_BASELINE_PARAMETER_FILENAME))
            {
                using var stream = new FileStream(SELF_CHECK_BASELINE_PARAMETER_FILENAME, FileMode.Open, FileAccess.Read, FileShare.Read);
                using var streamReader = new StreamReader(stream);
                var doc = new XmlDocument { XmlResolver = null };
                doc.Load(streamReader);
                var stylesNodeList = doc.GetElementsByTagName("Style");
                foreach (XmlNode styleNode in stylesNodeList)
                {
                    // Style is matched against the enum name as text and gain against its
                    // invariant-culture text, so the XML attributes must match these strings
                    // exactly, including case.
                    if (styleNode.Attributes["Type"]?.Value.Equals(style) == true)
                    {
                        var gainChildNodesList = styleNode.ChildNodes;
                        foreach (XmlNode gainNode in gainChildNodesList)
                        {
                            // Comment nodes among the gain entries are skipped because they have
                            // no Attributes to read.
                            if (gainNode.NodeType == XmlNodeType.Comment)
                            {
                                continue;
                            }

                            if (gainNode.Attributes["Type"]?.Value.Equals(gain) == true)
                            {
                                var valuesNodeList = gainNode.ChildNodes;

                                foreach (XmlNode valueNode in valuesNodeList)
                                {
                                    // Every child of a matching gain node is expected to have ID,
                                    // Channel and Value attributes. A missing one throws.
                                    var idValue = valueNode.Attributes["ID"].Value;
                                    var channelValue = int.Parse(valueNode.Attributes["Channel"].Value, CultureInfo.InvariantCulture);
                                    var value = double.Parse(valueNode.Attributes["Value"].Value, CultureInfo.InvariantCulture);
                                    var identifier = (ParamIdentifier)(-1);

                                    if (ParamIdentifierStrings.Instance.StringToEnumMap.Contains(idValue))
                                    {
                                        identifier = (ParamIdentifier)ParamIdentifierStrings.Instance.StringToEnumMap[idValue];
                                    }

                                    if (identifier != (ParamIdentifier)(-1))
                                    {
                                        var optimalBrandingState = new ParameterState(identifier, channelValue, value);
                                        brandingParameters.Add(optimalBrandingState);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return brandingParameters;
        }

        /// <summary>
        /// Returns Full Path for an XML File
        /// </summary>
        /// <param name="xmlFileName"></param>
        /// <returns></returns>
        private string GetFullPathForFile(string xmlFileName)
        {
            string xmlPath;

            if (!string.IsNullOrEmpty(SDKAppSettings.ConfigurationOverridePath))
            {
                xmlPath = SDKAppSettings.ConfigurationOverridePath;
                // The override folder is used only when the file actually exists there. Otherwise
                // the base configuration path is used, so a partial override folder still works.
                if (!File.Exists(Path.Combine(xmlPath, xmlFileName)))
                {
                    // File not found in Configuration Override Path, fall back to the base configuration path.
                    xmlPath = SDKAppSettings.ConfigPath;
                }
            }
            else
            {
                xmlPath = SDKAppSettings.ConfigPath;
            }

            var xmlFilePath = Path.Combine(xmlPath, xmlFileName);

            return xmlFilePath;
        }

        /// <summary>
        /// Gets the adaptive tuning scenario blocks.
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <returns>A <see cref="IEnumerable{T}" /> of <see cref="MemoryTypeID" /> values.</returns>
        public static IEnumerable<MemoryTypeID> GetAdaptiveTuningScenarioBlocks(ProductFamily productFamily)
        {
            // Blocks are yielded lazily in this fixed order. Callers that depend on the order must
            // keep Zero after One, Two and Four.
            yield return MemoryTypeID.ScenarioMemoryOne;
            yield return MemoryTypeID.ScenarioMemoryTwo;
            yield return MemoryTypeID.ScenarioMemoryFour;
            yield return MemoryTypeID.ScenarioMemoryZero;

            // Three and Five are added only for Utica-or-newer 2.4 GHz families.
            if (productFamily.IsUticaOrNewer2_4GHz())
            {
                yield return MemoryTypeID.ScenarioMemoryThree;
                yield return MemoryTypeID.ScenarioMemoryFive;
            }
        }
    }
}
