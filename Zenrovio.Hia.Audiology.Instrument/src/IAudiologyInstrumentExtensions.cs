/*
 * Extension helpers on IAudiologyInstrument that answer questions about an instrument's
 * definition, firmware generation, features, memories and adjustments; a few also write back into
 * fitting or identity data. Most queries read Definition.AudiologyInstrumentConfig or look up
 * adjustments by name, and a null lookup result is treated as "not present". Has, near the end, is
 * the feature test most of the other methods call. ConstructTargetCreationParameters gathers
 * instrument, model and memory state into one TargetCreationParameters object.
 * GetReceiverTypeForAcousticOptions resolves a receiver type through the fitting data, the config
 * and the gain matrix, and may store the result in the fitting data.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using ShellCode = Zenrovio.Hia.Audiology.Definition.ShellCode;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering;
using Zenrovio.Translation;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public static class IAudiologyInstrumentExtensions
    {
        /// <summary>
        /// Check that some specific user controls are identical on both instruments
        /// </summary>
        public static bool DoesInstrumentHaveIdenticalUserControls(this IAudiologyInstrument thisInstrument, IAudiologyInstrument otherInstrument)
        {
            // Yes if there is no right side instrument for comparison
            if (otherInstrument == null)
            {
                return true;
            }

            // Two values count as equal when both are null or both are non-null, so only the
            // presence of each control is compared, not its position; for example, a
            // DigitalVolumeControl present on both sides at different positions still matches.
            Func<object, object, bool> haveEqualState = (a, b) => (a == null && b == null) || (a != null && b != null);

            // The six named controls are compared in turn, and the first one present on only one
            // side makes the result false.
            return haveEqualState(thisInstrument.Adjustments["DigitalVolumeControl"], otherInstrument.Adjustments["DigitalVolumeControl"])
                   && haveEqualState(thisInstrument.Adjustments["DigitalVolumeControlEnabled"], otherInstrument.Adjustments["DigitalVolumeControlEnabled"])
                   && haveEqualState(thisInstrument.Adjustments["GestureRotate"], otherInstrument.Adjustments["GestureRotate"])
                   && haveEqualState(thisInstrument.Adjustments["GestureShortPress"], otherInstrument.Adjustments["GestureShortPress"])
                   && haveEqualState(thisInstrument.Adjustments["GestureExtendedPress"], otherInstrument.Adjustments["GestureExtendedPress"])
                   && haveEqualState(thisInstrument.Adjustments["GestureCapacativeSweep"], otherInstrument.Adjustments["GestureCapacativeSweep"]);
        }

        public static bool NeedsE2EMemoryEnabledDueToPhoneStreamingMemory(
            this IAudiologyInstrument thisInstrument)
        {
            // Firmware older than both Faraday and Hopper returns false before any memory is
            // inspected.
            if (!thisInstrument.IsFaradayOrNewer() && !thisInstrument.IsHopperOrNewer())
            {
                return false;
            }

            // A single memory with an automatic environment is enough to need the E2E memory.
            var hasAutomaticMemoryEnv = thisInstrument.Memories.Any(x => x.MemoryEnvironment.IsAutomaticMemoryEnvironment());
            // The Where filter drops memories that lack the adjustment, so Position is read only
            // where it exists; any position other than 0 counts as streaming on.
            var hasE2EPhoneStreamingMode = thisInstrument.Memories
                .Where(m => m.Adjustments["E2EPhoneStreamingMode"] != null)
                .Any(m => m.Adjustments["E2EPhoneStreamingMode"].Position != 0);

            return hasAutomaticMemoryEnv || hasE2EPhoneStreamingMode;
        }

        /// <summary>
        /// Factory for TargetCreationParameters
        /// </summary>
        /// <param name="thisInstrument"></param>
        /// <param name="memoryIndex">Memory to create context for</param>
        /// <param name="useBinauralCorrection"></param>
        /// <returns></returns>
        public static TargetCreationParameters ConstructTargetCreationParameters(this IAudiologyInstrument thisInstrument, int memoryIndex, bool useBinauralCorrection)
        {
            // The new parameter object is filled from three sources: the definition config (style,
            // fit depth, family, gain matrix), the instrument model (frequency set, plumbing,
            // vent, transducer) and the memory chosen by memoryIndex (channel count, environment,
            // spatial hearing).
            var tcp = new TargetCreationParameters();

            var definition = thisInstrument.Definition.AudiologyInstrumentConfig;

            var memory = thisInstrument.GetMemory(memoryIndex);

            tcp.Side = thisInstrument.Side;
            tcp.NumberOfChannels = memory.Channels.Count;
            tcp.Style = definition.Style;
            tcp.FitDepth = definition.FitDepth;
            tcp.ProductFamily = definition.ProductFamily;
            tcp.FrequencySetProvider = thisInstrument.Model.FrequencySetProvider;
            tcp.AcousticPlumbingItem = thisInstrument.Model.AcousticPlumbingItem;
            // The "as" cast leaves AcousticOptionWithVent null when the model's option is some
            // other type.
            tcp.AcousticOptionWithVent = thisInstrument.Model.AcousticOptionWithVent as AcousticOptionWithVent;
            tcp.TransducerType = thisInstrument.Model.CurrentTransducerType;
            // The direct cast throws InvalidCastException unless the instrument is an
            // AudiologyInstrumentBase.
            tcp.ReceiverPartName = ((AudiologyInstrumentBase)thisInstrument).GetReceiverPartName();
            // Without the NoiseCancellationWZeroIndicatorAdjs feature the memory's own environment
            // is ignored in favour of Default, and that choice also decides the spatial-hearing
            // check and the OclPreview branch below.
            tcp.MemoryEnvironment = thisInstrument.Has(AudiologyFeature.NoiseCancellationWZeroIndicatorAdjs) ? memory.MemoryEnvironment : MemoryEnvironment.Default;
            // Offsets apply only when the fitting formula and the chosen environment both support
            // spatial hearing and the memory's SpatialHearingEnabled adjustment sits at the
            // Enabled position; a missing adjustment gives false.
            tcp.ApplySpatialHearingOffsets = ((IFittingMdaV1)thisInstrument.FittingMDA).FittingFormula.IsSpatialHearingSupported()
                                             && tcp.MemoryEnvironment.IsSpatialHearingSupported()
                                             && thisInstrument.GetMemory(memoryIndex).Adjustments["SpatialHearingEnabled"] != null
                                             && thisInstrument.GetMemory(memoryIndex).Adjustments["SpatialHearingEnabled"].Position == (int)States.Enabled;
            //Always force IsWidebandOCL, in order to apply more gain when the OPNG is selcted and low Gain OCL is enabled.
            tcp.IsWidebandOCL = thisInstrument.Has(AudiologyFeature.AutomaticOCLEventBasedAndOPN) || thisInstrument.Has(AudiologyFeature.AutomaticOCLEventBasedAndOPNV2);
            // The roll-off applies only to the Koala/Narwhal or Kudu/Newt families in BTEModule
            // style whose matrix gain equals exactly 80.
            tcp.ApplySteepHighFrequencyRollOff = (tcp.ProductFamily.IsKoalaOrNarwhalProductFamily()||tcp.ProductFamily.IsKuduOrNewtProductFamily()) && tcp.Style == Style.BTEModule && thisInstrument.Definition.AudiologyInstrumentConfig.Matrix.Gain == 80;
            // when 2cc in OCL mode in the preview memory enter full gain mode in simulator (sno improvement int 2014-08-29_v3r1 9.99)

            if (tcp.MemoryEnvironment == MemoryEnvironment.OclPreview)
            {
                // Max2CCGainAllowed is set only for the OclPreview environment; otherwise it keeps
                // the value TargetCreationParameters starts with.
                tcp.Max2CCGainAllowed = thisInstrument.GetMax2ccGainWithoutEnteringOCL(memoryIndex);
            }

            tcp.UseBinauralCorrection = useBinauralCorrection;

            return tcp;
        }

        public static void CorrectAutoFitHasRunFlag(this IAudiologyInstrument thisInstrument)
        {
            var fittingMda = (IFittingMdaV1)thisInstrument.FittingMDA;

            // ProcessedAutoPathCondition is set before the checks, so the correction runs once per
            // fitting data and later calls do nothing.
            if (!fittingMda.ProcessedAutoPathCondition)
            {
                fittingMda.ProcessedAutoPathCondition = true;

                // A fit time earlier than the brand time sets AutoFitHasRun unless
                // AutoFitHasRunForPhoneFeature is supported; an equal or later fit time sets it
                // unless SeparateGainOCLForOPN is supported. The flag is only raised here, never
                // cleared.
                if (fittingMda.FitTime < ((IAudiologyIdentityMdaV1)thisInstrument.IdentityMDA).BrandTime)
                {
                    if (!thisInstrument.Has(AudiologyFeature.AutoFitHasRunForPhoneFeature))
                    {
                        fittingMda.AutoFitHasRun = true;
                    }
                }
                else
                {
                    if (!thisInstrument.Has(AudiologyFeature.SeparateGainOCLForOPN))
                    {
                        fittingMda.AutoFitHasRun = true;
                    }
                }
            }
        }

        public static void RestoreSerialNumber(this IAudiologyInstrument thisInstrument, string cachedSerialNumber)
        {
            // Does nothing when there is no identity data; otherwise the serial number is written
            // under Overwrite access mode, and the mode goes back to Normal afterwards.
            if (thisInstrument.IdentityMDA != null)
            {
                thisInstrument.IdentityMDA.AccessMode = AudiologyIdentityMdaAccessMode.Overwrite;
                var identityv1 = (IAudiologyIdentityMdaV1)thisInstrument.IdentityMDA;
                identityv1.SerialNumber = cachedSerialNumber;
                thisInstrument.IdentityMDA.AccessMode = AudiologyIdentityMdaAccessMode.Normal;
            }
        }

        /// <summary>
        /// See Bugzilla 6755 for definition of what qualifies as Max Gain.
        /// Basically, the memory must be enabled, all bands must be at their default indicator,
        /// every volume control must be at their default indicator, every channel loud and soft
        /// gain must be default, and directionality must be at default as well.
        /// </summary>
        public static bool CurrentlyInMaxGain(this IAudiologyInstrument thisInstrument, int memoryIndex)
        {
            // Checks run in order: memory enabled, bands, channels, one volume control, then
            // directionality. The first failed check returns false.
            var memory = thisInstrument.GetMemory(memoryIndex);

            // if memory is disabled, it's not considered in max gain
            if (!memory.Enabled)
            {
                return false;
            }

            // Any band whose adjustment is away from position 0 ends the check.
            foreach (var band in memory.Bands)
            {
                if (band.Adjustment.Position != 0)
                {
                    return false;
                }
            }

            // Besides GSoft and GLoud at position 0, each channel's MaxOutput must be at its
            // maximum (IsMax).
            foreach (var channel in memory.Channels)
            {
                if (channel.Adjustments["GSoft"].Position != 0)
                {
                    return false;
                }

                if (channel.Adjustments["GLoud"].Position != 0)
                {
                    return false;
                }

                if (!channel.Adjustments["MaxOutput"].IsMax)
                {
                    return false;
                }
            }

            // Only one volume control is checked: the memory's VirtualVolumeControl if it exists,
            // otherwise the first instrument control found in the order Physical, Digital, DTMF,
            // CapSwitch, RemoteOnly. With none present, this step passes. For example, with both
            // Physical and Digital present, only Physical is checked.
            if (memory.Adjustments["VirtualVolumeControl"] != null)
            {
                if (memory.Adjustments["VirtualVolumeControl"].Position != 0)
                {
                    return false;
                }
            }
            else if (thisInstrument.Adjustments["PhysicalVolumeControl"] != null)
            {
                if (thisInstrument.Adjustments["PhysicalVolumeControl"].Position != 0)
                {
                    return false;
                }
            }
            else if (thisInstrument.Adjustments["DigitalVolumeControl"] != null)
            {
                if (thisInstrument.Adjustments["DigitalVolumeControl"].Position != 0)
                {
                    return false;
                }
            }
            else if (thisInstrument.Adjustments["DTMFVolumeControl"] != null)
            {
                if (thisInstrument.Adjustments["DTMFVolumeControl"].Position != 0)
                {
                    return false;
                }
            }
            else if (thisInstrument.Adjustments["CapSwitchVolumeControl"] != null)
            {
                if (thisInstrument.Adjustments["CapSwitchVolumeControl"].Position != 0)
                {
                    return false;
                }
            }
            else if (thisInstrument.Adjustments["RemoteOnlyVolumeControl"] != null)
            {
                if (thisInstrument.Adjustments["RemoteOnlyVolumeControl"].Position != 0)
                {
                    return false;
                }
            }

            // When the tri-state switch is supported, directionality is not checked at all;
            // otherwise a missing Directionality adjustment also passes.
            if (!thisInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.TriStateSwitch))
            {
                if (memory.Adjustments["Directionality"] != null)
                {
                    if (memory.Adjustments["Directionality"].Position != 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public static void SetAllIndicatorsToVoice(this IAudiologyInstrument thisInstrument)
        {
            // Does nothing unless a VoiceLanguage adjustment exists; then every instrument
            // adjustment whose name contains "Frequency" is visited.
            if (thisInstrument.Adjustments["VoiceLanguage"] != null)
            {
                foreach (var adj in thisInstrument.Adjustments.Values.Where(a => a.Name.Contains("Frequency")))
                {
                    // The direct cast throws InvalidCastException for any matching adjustment that
                    // is not an IPresentationAdjustment.
                    var pres = (IPresentationAdjustment)adj;

                    if (pres.IsSpeechAvailable)
                    {
                        // Only adjustments with speech available whose presentation is currently
                        // WarbleTone or PhraseVoice are reset; all others keep their position.
                        if (pres.CurrentPresentationType == IndicatorPresentationType.WarbleTone
                            || pres.CurrentPresentationType == IndicatorPresentationType.PhraseVoice)
                        {
                            // With EntertainmentMode support, memory voice-phrase adjustments
                            // reset through their own default for the memory's current environment
                            // instead of taking the last taper position.
                            if (thisInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.EntertainmentMode)
                                && adj is IMemoryVoicePhraseAdjustment)
                            {
                                // WB manage indicator presentation type reset
                                ((IMemoryVoicePhraseAdjustment)adj).SetDefaultIndicatorForMemoryCurrentEnvironment();
                            }
                            else
                            {
                                // The position moves to the last taper entry; for example, a
                                // 5-entry taper gets position 4.
                                adj.Position = adj.Taper.Count - 1;
                            }
                        }
                    }
                }
            }
        }

        public static IAudiologyInstrument GetOtherSideInstrument(this IAudiologyInstrument ai)
        {
            // Returns null when no IOtherInstrumentProvider service is found; otherwise the
            // provider chooses the other instrument.
            var instrumentProvider = ai.ExternalServices.GetService<IOtherInstrumentProvider>();

            if (instrumentProvider != null)
            {
                return instrumentProvider.GetOtherInstrument(ai);
            }

            return null;
        }

        public static bool IsBinauralCorrectionToBeAppliedToTarget(this IAudiologyInstrument ai, Side fittingSupportedSide)
        {
            // All four conditions must hold: no pediatric group, a binaural fitting side, this
            // device not a CROS/BiCROS transmitter, and the other side (when there is one) not a
            // transmitter. GetOtherSideInstrument is called twice, querying the provider each
            // time.
            return (((IFittingMdaV1)ai.FittingMDA).PediatricGroup == PediatricGroup.None)
                   && (fittingSupportedSide == Side.Binaural)
                   && !(ai.CrosBiCrosDeviceType == Audiology.Definition.CrosBiCrosDeviceType.Transmitter)
                   && !(ai.GetOtherSideInstrument() != null && ai.GetOtherSideInstrument().CrosBiCrosDeviceType == Audiology.Definition.CrosBiCrosDeviceType.Transmitter);
        }

        public static RICReceiverTypeEnum GetReceiverTypeForAcousticOptions(this IAudiologyInstrument ai)
        {
            var fitting = (IFittingMdaV1)ai.FittingMDA;
            // Resolution starts from the fitting data's own receiver type, which the steps below
            // may override or fill in.
            RICReceiverTypeEnum receiverType = fitting.RICReceiverType;

            // Only FittingMdaV6 carries IsCustomHeartRateReceiver; a V6 master receiver with that
            // flag becomes CustomHeartRateReceiver, and other versions skip this override.
            var fittingMdaV6 = fitting as FittingMdaV6;

            if (fittingMdaV6 != null && fittingMdaV6.RICReceiverType == RICReceiverTypeEnum.MasterReceiver && fittingMdaV6.IsCustomHeartRateReceiver)
            {
                receiverType = RICReceiverTypeEnum.CustomHeartRateReceiver;
            }

            var shellCode = ai.Definition.AudiologyInstrumentConfig.ShellCode;

            if (shellCode == ShellCode.RIC && receiverType == RICReceiverTypeEnum.NoReceiverType)
            {
                // Consulted only for a RIC shell that still has NoReceiverType after the fitting
                // data and the V6 override.
                var databaseReceiverType = ai.Definition.AudiologyInstrumentConfig.RICReceiverType;
                if (databaseReceiverType != RICReceiverTypeEnum.NoReceiverType)
                {
                    receiverType = databaseReceiverType;
                    // The config type is also written into the fitting data, so later calls find
                    // it there directly.
                    fitting.RICReceiverType = receiverType;
                }
            }

            var matrix = ai.Definition.AudiologyInstrumentConfig.Matrix;

            // Non-RIC shells and already-known types pass through unchanged; a RIC shell still
            // without a type is derived from the matrix.
            var result = ValidateReceiverType(receiverType, shellCode, matrix);

            return result;
        }

        /// <summary>
        /// ALL Instrument devices will claim to be version 0.0.0.
        /// </summary>
        /// <returns></returns>
        public static bool IsSimulatedDevice(this IAudiologyInstrument ai)
        {
            var ver = ai.GetFirmwareVersion();

            // A null firmware version also counts as simulated, as does any major version of 0
            // whatever the minor and build parts.
            return ver == null || ver.Major == 0;
        }

        public static bool IsRoxo(this IAudiologyInstrument instrument)
        {
            // This test and the other firmware and family tests below return false for a null
            // instrument instead of throwing.
            return instrument != null && instrument.Definition.AudiologyInstrumentConfig.Firmware == Firmware.Roxo;
        }

        public static bool IsTatra(this IAudiologyInstrument instrument)
        {
            return instrument != null && instrument.Definition.AudiologyInstrumentConfig.Firmware == Firmware.Tatra;
        }

        public static bool IsTatraOrNewer(this IAudiologyInstrument instrument)
        {
            // Defined as "not Roxo", so every firmware other than Roxo qualifies, unlike the
            // Tesla, Faraday and Hopper tests, which compare firmware order with
            // IsGreaterThanOrEqualTo.
            return instrument != null && !instrument.IsRoxo();
        }

        public static bool IsTopazOne(this IAudiologyInstrument instrument)
        {
            // Topaz One means the Topaz group without the continued feature pack.
            return instrument != null && instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Topaz && !instrument.Has(AudiologyFeature.TopazContinuedFeaturePackSupport);
        }

        public static bool IsTopazTwo(this IAudiologyInstrument instrument)
        {
            // Any group except OpalV1 that has the continued feature pack qualifies; the Topaz
            // group itself is not required.
            return instrument != null && instrument.Has(AudiologyFeature.TopazContinuedFeaturePackSupport) && instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup != ProductFamilyGroup.OpalV1;
        }

        public static bool IsOpal(this IAudiologyInstrument instrument)
        {
            return instrument != null && instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.OpalV1;
        }

        public static bool IsTesla(this IAudiologyInstrument instrument)
        {
            return instrument != null && instrument.Definition.AudiologyInstrumentConfig.Firmware == Firmware.Tesla;
        }

        public static bool IsTeslaOrNewer(this IAudiologyInstrument instrument)
        {
            return instrument != null && instrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Tesla);
        }

        public static bool IsFaradayOrNewer(this IAudiologyInstrument instrument)
        {
            return instrument != null && instrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Faraday);
        }

        public static bool IsHopperOrNewer(this IAudiologyInstrument instrument)
        {
            return instrument != null && instrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Hopper);
        }

        public static bool UseMandarinParameters(this IAudiologyInstrument ai)
        {
            // Three independent sources are checked in order: the V2 fitting flag, the
            // OPNFittingFormulaForMandarin feature, then the audience and family rule. Any one is
            // enough.
            if (ai.FittingMDA is IFittingMdaV2 && ((IFittingMdaV2)ai.FittingMDA).MandarinParameters)
                return true;
            if (ai.Has(AudiologyFeature.OPNFittingFormulaForMandarin))
                return true;
            if (UseMandarinParametersInZSeriesAndNewer(ai))
                return true;

            return false;
        }

        public static bool UseMandarinParametersInZSeriesAndNewer(this IAudiologyInstrument ai)
        {
            // Applies only when TranslationManager.TargetAudience equals this exact string, and
            // then only for the Indri, Inchworm or Koala-and-newer families.
            if (TranslationManager.TargetAudience == "Zenrovio China")
            {
                if (ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsIndriProductFamily()
                    || ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsInchwormProductFamily()
                    || ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsKoalaOrNewerProductFamily())
                {
                    return true;
                }
            }
            return false;
        }

        public static bool NeedToUpdateMandarinParametersInZSeriesAndNewer(this IAudiologyInstrument ai)
        {
            // True when the audience and family rule calls for Mandarin parameters but the V2
            // fitting flag is still off; fitting data that is not V2 gives false.
            if (ai.FittingMDA is IFittingMdaV2 && ai.UseMandarinParametersInZSeriesAndNewer() && !((IFittingMdaV2)ai.FittingMDA).MandarinParameters)
                return true;

            return false;
        }

        /// <summary>
        /// True if the instrument supports the "opt out" reserve gain; false if it does not.
        /// Supports OneTouch, plus has the ReserveGain but does not have OptoutReserveGainCalculation.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        public static bool HasOptOutReserveGain(this IAudiologyInstrument ai)
        {
            var supportsOpt = ai.Definition.SupportsCircuitFeature(CircuitFeatures.OneTouch);
            var hasControl = ai.Adjustments["ReserveGain"] != null;
            var neverCalculatesOpt = ai.Has(AudiologyFeature.OptoutReserveGainCalculation);

            bool result = supportsOpt && hasControl && !neverCalculatesOpt;
            return result;
        }

        public static bool IsValidAudiogram(this IAudiologyInstrument ai)
        {
            var fitting = (IFittingMdaV1)ai.FittingMDA;
            // A copy of the audiogram is validated against the fitting's own side and formula; a
            // null copy gives false through the ?? operator.
            var audiogram = fitting.GetAudiogramCopy(true);

            var ff = fitting.FittingFormula;
            var side = fitting.Side;
            return audiogram?.Valid(side, ff) ?? false;
        }

        public enum CheckInstrumentsResult
        {
            /// <summary>
            /// Unknown is the zero default and is never returned by CheckInstruments.
            /// </summary>
            Unknown = 0,
            Neither,
            FirstOnly,
            SecondOnly,
            Both
        }

        /// <summary>
        /// Both instruments are read through Has, which dereferences Definition, so a null
        /// instrument throws NullReferenceException.
        /// </summary>
        public static CheckInstrumentsResult CheckInstruments(this AudiologyFeature feature, IAudiologyInstrument first, IAudiologyInstrument second)
        {
            bool featureInFirst = first.Has(feature);
            bool featureInSecond = second.Has(feature);

            if (featureInFirst)
            {
                return featureInSecond ? CheckInstrumentsResult.Both : CheckInstrumentsResult.FirstOnly;
            }

            return featureInSecond ? CheckInstrumentsResult.SecondOnly : CheckInstrumentsResult.Neither;
        }

        public static bool SupportedByBoth(this AudiologyFeature feature, IAudiologyInstrument first, IAudiologyInstrument second)
        {
            // True only for the Both outcome; for example, a feature present on the first
            // instrument alone gives FirstOnly, and so false.
            return CheckInstruments(feature, first, second) == CheckInstrumentsResult.Both;
        }

        /// <summary>
        /// Handle case where default formula stored in the database is not correct for the product (Bug 10940).
        /// </summary>
        /// <param name="thisInstrument"></param>
        /// <returns></returns>
        public static FittingFormula DefaultFittingFormulaForFactoryReset(this IAudiologyInstrument thisInstrument)
        {
            // The first match wins: the Velradex family gives DSL, the Pelvitix MedBone family
            // gives MedToneSoft, Bone style without BoneNALNL2 gives DSL, and everything else
            // gives Proprietary.
            if (thisInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsVelradexProductFamily())
            {
                return FittingFormula.DSL;
            }

            if (thisInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsPelvitixMedBoneProductFamily())
            {
                return FittingFormula.MedToneSoft;
            }
            if (thisInstrument.Definition.AudiologyInstrumentConfig.Style == Style.Bone && !thisInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BoneNALNL2))
            {
                return FittingFormula.DSL;
            }

            return FittingFormula.Proprietary;
        }

        public static bool SupportsNFMIWiCros(this IAudiologyInstrument thisInstrument)
        {
            // Both features are required; the receiver and transmitter tests below add the CROS
            // device role, and IsNFMICrosDevice accepts either role.
            return thisInstrument.Has(AudiologyFeature.CrossPhoneStreamsEnableNFMI) &&
                thisInstrument.Has(AudiologyFeature.NFMIWiCros);
        }

        public static bool IsNFMIReceiver(this IAudiologyInstrument thisInstrument)
        {
            return thisInstrument.SupportsNFMIWiCros() && thisInstrument.CrosBiCrosDeviceType == Audiology.Definition.CrosBiCrosDeviceType.Receiver;
        }

        public static bool IsNFMITransmitter(this IAudiologyInstrument thisInstrument)
        {
            return thisInstrument.SupportsNFMIWiCros() && thisInstrument.CrosBiCrosDeviceType == Audiology.Definition.CrosBiCrosDeviceType.Transmitter;
        }

        public static bool IsNFMICrosDevice(this IAudiologyInstrument thisInstrument)
        {
            return thisInstrument.IsNFMIReceiver() || thisInstrument.IsNFMITransmitter();
        }

        public static bool SupportsDataLogRecommendations(this IAudiologyInstrument ai)
        {
            // False for any pediatric group and for 2.4 GHz wireless families.
            return ((IFittingMdaV1)ai.FittingMDA).PediatricGroup == PediatricGroup.None
                   && !(ai.Definition.AudiologyInstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily());
        }

        public static bool AreMSGCurvesAvailable(this IAudiologyInstrument ai)
        {
            if (ai != null)
            {
                // Returns true at the first curve slot that is non-null and non-empty; a null
                // instrument, an all-null array or only empty curves give false.
                for (int i = 0; i < ai.Model.MSGCurves.Length; i++)
                {
                    if (ai.Model.MSGCurves[i] != null && ai.Model.MSGCurves[i].Count > 0)
                    {
                        // we have found at least one MSG curve
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool IsFallManagementFeatureOn(this IAudiologyInstrument ai)
        {
            // Bug 23765 - User control has multiple conditions that must be met for fall management user control to be active

            // 1) Let's check if we need manual alert first. It directly relapes on accelerometer HW - Roanoke.
            bool isFallManagementAndManualAlertOn = ai.UserControlManager.IsManualAlertEnabled;

            // 2) the second check for automatic detection feature that depends on entire Roanoke HW platform.
            bool isAutomaticDetectionOn = ai.Adjustments["FallDetectionEnabled"]?.Position == (int)Scenarios.Yes;

            // Either condition alone turns fall management on; a missing FallDetectionEnabled
            // adjustment makes the ?. comparison false rather than throwing.
            return isFallManagementAndManualAlertOn || isAutomaticDetectionOn;
        }

        public static bool DoesAnyAccessorySupportTheFavoriteButton(this IAudiologyInstrument ai)
        {
            // The remote control counts here only when it is enabled and of type Value1001; each
            // ?. comparison is false when its adjustment is missing.
            bool isRemoteControl = ai.Adjustments["RemoteControlEnabled"]?.Position == (int)Scenarios.Yes
                                    && ai.Adjustments["RemoteControlType"]?.Position == (int)VitroRemoteControlTypes.Value1001;


            bool phoneClip = ai.Adjustments["CellPhoneEntertainmentDeviceEnabled"]?.Position == (int)Scenarios.Yes;
            bool lightningAdapter = ai.Adjustments["LightningAdapterEnabled"]?.Position == (int)Scenarios.Yes;

            // Unlike IsAnyRemoteControlAccessoryEnabled, this result also depends on the remote
            // control type.
            return isRemoteControl || phoneClip || lightningAdapter;
        }

        public static bool IsAnyRemoteControlAccessoryEnabled(this IAudiologyInstrument ai)
        {
            // Any enabled remote counts here, whatever its type.
            bool isRemoteControl = ai.Adjustments["RemoteControlEnabled"]?.Position == (int)Scenarios.Yes;
            bool phoneClip = ai.Adjustments["CellPhoneEntertainmentDeviceEnabled"]?.Position == (int)Scenarios.Yes;
            bool lightningAdapter = ai.Adjustments["LightningAdapterEnabled"]?.Position == (int)Scenarios.Yes;

            return isRemoteControl || phoneClip || lightningAdapter;
        }

        public static bool IsMemoryEnabledWithMicrophoneOn(this IAudiologyInstrument ai, int memoryIndex)
        {
            var memory = ai.GetMemory(memoryIndex);
            var TinnitusEnabled = memory.Adjustments["TinnitusEnabled"];
            var tinnitusMutesMicEnabled = memory.Adjustments["TinnitusMuteMicEnabled"];
            // Tinnitus mutes the microphone only when TinnitusEnabled exists, is enabled and is at
            // Yes, and TinnitusMuteMicEnabled is at Yes; a missing mute adjustment counts as not
            // muting.
            bool isTinnitusEnabledMuteMic = TinnitusEnabled != null && TinnitusEnabled.Enabled
                                            && TinnitusEnabled.Position == (int)Scenarios.Yes
                                            && (tinnitusMutesMicEnabled?.Position == (int)Scenarios.Yes);


            // The microphone counts as on only for an enabled memory that is neither a
            // phone-related memory without microphone nor tinnitus-muted.
            if (ai.IsMemoryEnabled(memoryIndex) && !memory.IsPhoneRelatedMemoryWithNoMic() && !isTinnitusEnabledMuteMic)
                return true;
            return false;
        }

        public static bool IsMemoryEnabled(this IAudiologyInstrument BoundInstrument, int memoryIndex)
        {
            if (BoundInstrument != null)
            {
                // A memory counts if its index is visible, or, with PhoneStreamsEnableNFMI, if it
                // is a custom memory even when hidden; in both cases a PhoneForWiCros environment
                // is excluded. A null instrument gives false.
                var isEnabled = BoundInstrument.Memories.ContainsVisibleMemoryIndex(memoryIndex);

                // The ?. on GetMemory makes a missing memory fail this custom-memory test instead
                // of throwing.
                bool isPhoneStreamHear = BoundInstrument.Has(AudiologyFeature.PhoneStreamsEnableNFMI) && BoundInstrument.GetMemory(memoryIndex)?.IsCustomMemory == true;
                if (isEnabled || isPhoneStreamHear)
                {
                    return BoundInstrument.GetMemory(memoryIndex).MemoryEnvironment != MemoryEnvironment.PhoneForWiCros;
                }
            }
            return false;
        }

        private static RICReceiverTypeEnum ValidateReceiverType(RICReceiverTypeEnum receiverType, Zenrovio.Hia.Audiology.Definition.ShellCode shellCode, Matrix matrix)
        {
            // Only a RIC shell with no receiver type changes: the matrix supplies a type, with
            // Primary as the fallback when the matrix gives none. All other inputs are returned
            // unchanged.
            if (receiverType == RICReceiverTypeEnum.NoReceiverType && shellCode == ShellCode.RIC)
            {
                receiverType = Corrections.GetReceiverTypeFromMatrix(matrix);

                if (receiverType == RICReceiverTypeEnum.NoReceiverType)
                {
                    receiverType = RICReceiverTypeEnum.Primary;
                }
            }

            return receiverType;
        }

        /// <summary>
        /// Returns the crowd noise environment available in the current package
        /// </summary>
        /// <param name="instrument"></param>
        /// <returns></returns>
        public static MemoryEnvironment GetCrowdOrEquivalentEnvironment(this IAudiologyInstrument instrument)
        {
            // The Tapir family uses Conversation as its crowd-equivalent environment; every other
            // family gets OldCrowd.
            if (instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsTapirProductFamily())
            {
                return MemoryEnvironment.Conversation;
            }
            return MemoryEnvironment.OldCrowd;
        }

        #region Feature chekcing extensions

        public static bool Has(this IAudiologyInstrument ai, AudiologyFeature feature)
        {
            // Most feature checks in this class go through here, so they all ask the definition's
            // SupportsAudiologyFeature.
            return ai.Definition.SupportsAudiologyFeature(feature);
        }

        public static bool HasAny(this IAudiologyInstrument ai, params AudiologyFeature[] features)
        {
            // An empty feature list gives false, following Any on an empty sequence.
            return features.Any(feature => ai.Has(feature));
        }

        public static bool HasAll(this IAudiologyInstrument ai, params AudiologyFeature[] features)
        {
            // An empty feature list gives true, following All on an empty sequence.
            return features.All(feature => ai.Has(feature));
        }

        #endregion
    }
}
