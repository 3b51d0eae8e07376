/*
 * Builds the volume-control, push-button, tap and related adjustment objects of an HIA instrument
 * inside a partial builder class. FillInstrumentWithAdjustmentsObjects is the entry point. It may
 * set the instrument to fixed directional, then calls AddAllVCAdjustments, then adds memory
 * objects and the remaining instrument and feature adjustments. AddAllVCAdjustments runs the
 * analog, digital, cap-switch, DTMF, push-button and remote-only groups in that order, then adds
 * the press, tap and phone-call adjustments. The groups share the instrument's Adjustments
 * dictionary. Many additions are guarded by ContainsKey on a fixed key, so an adjustment that an
 * earlier group already placed there is not created again.
 * AddVCIncreaseDecreaseIndicatorAdjustments is reached from both the DTMF and the push-button
 * paths, and its key guards stop the second call from re-adding what the first one added.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public abstract partial class HIAInstrumentBuilder  : ICachingInstrumentBuilder
    {
        /// <summary>
        /// Adds the DTMF volume-control group. An instrument with TONALVOLUMECONTROL gets none of
        /// it, because the method returns before anything is added. Any other instrument gets the
        /// group only when its firmware is known.
        /// </summary>
        private void AddDTMFVCAdjustments(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument hiaInstrument)
        {
            if (hiaInstrument.Has(AudiologyFeature.TONALVOLUMECONTROL))
            {
                return;
            }

            // The firmware and product-family tests read the config held by the instrument's
            // definition. The audiologyInstrumentConfig parameter only supplies the Style passed
            // at the next step.
            if (hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware != Firmware.Unknown)
            {
                // The DTMF volume control adjustment has no key guard and is added for every
                // instrument that passes the firmware test, including the Axiom families excluded
                // below.
                AddInstrumentAdjustmentToInstrument(CreateDTMFVolumeControlAdjustment(audiologyInstrumentConfig.Style), hiaInstrument);

                // Axiom, AxiomC, AxiomP and AxiomW skip everything up to the remote-programming
                // keys. For those families the method adds only the DTMF volume control adjustment
                // and the digital VC range.
                if ((hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily != ProductFamily.Axiom) &&
                    (hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily != ProductFamily.AxiomC) &&
                    (hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily != ProductFamily.AxiomP) &&
                    (hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily != ProductFamily.AxiomW))
                {
                    AddInstrumentAdjustmentToInstrument(CreateDTMFVolumeControlAdjustmentEnable(hiaInstrument), hiaInstrument);
                    // Each beep-tone adjustment is created only when its key is absent. If an
                    // earlier builder step already added the key, the existing object stays and no
                    // replacement is created. Every level adjustment in this file passes true as
                    // the third argument; the frequency and enabled adjustments do not.
                    if (!hiaInstrument.Adjustments.ContainsKey("VolumeControlBeepTonesFrequency"))
                    {
                        AddInstrumentAdjustmentToInstrument(CreateVCBeepToneFrequencyAdjustment(hiaInstrument), hiaInstrument);
                    }
                    if (!hiaInstrument.Adjustments.ContainsKey("VolumeControlBeepTonesLevel"))
                    {
                        AddInstrumentAdjustmentToInstrument(CreateVCBeepToneLevelAdjustment(hiaInstrument), hiaInstrument, true);
                    }
                    if (!hiaInstrument.Adjustments.ContainsKey("VolumeControlBeepTonesEnabled"))
                    {
                        AddInstrumentAdjustmentToInstrument(CreateVCBeepToneEnabledAdjustment(hiaInstrument), hiaInstrument);
                    }

                    // Separate maximum and minimum beep tones exist only when the instrument has
                    // PRECISEVOLUMECONTROL or VCFINELEVELCONTROL. An instrument with neither gets
                    // only the general beep-tone trio above.
                    if (hiaInstrument.Has(AudiologyFeature.PRECISEVOLUMECONTROL) ||
                        hiaInstrument.Has(AudiologyFeature.VCFINELEVELCONTROL))
                    {
                        if (!hiaInstrument.Adjustments.ContainsKey("VCMaxBeepTonesFrequency"))
                        {
                            AddInstrumentAdjustmentToInstrument(CreateVCMaxBeepToneFrequencyAdjustment(hiaInstrument), hiaInstrument);
                        }
                        if (!hiaInstrument.Adjustments.ContainsKey("VCMinBeepTonesFrequency"))
                        {
                            AddInstrumentAdjustmentToInstrument(CreateVCMinBeepToneFrequencyAdjustment(hiaInstrument), hiaInstrument);
                        }
                        if (!hiaInstrument.Adjustments.ContainsKey("VCMaxBeepTonesLevel"))
                        {
                            AddInstrumentAdjustmentToInstrument(CreateVCMaxBeepToneLevelAdjustment(hiaInstrument), hiaInstrument, true);
                        }
                        if (!hiaInstrument.Adjustments.ContainsKey("VCMinBeepTonesLevel"))
                        {
                            AddInstrumentAdjustmentToInstrument(CreateVCMinBeepToneLevelAdjustment(hiaInstrument), hiaInstrument, true);
                        }
                        if (!hiaInstrument.Adjustments.ContainsKey("VCMaxBeepTonesEnabled"))
                        {
                            AddInstrumentAdjustmentToInstrument(CreateVCMaxBeepToneEnabledAdjustment(hiaInstrument), hiaInstrument);
                        }
                        if (!hiaInstrument.Adjustments.ContainsKey("VCMinBeepTonesEnabled"))
                        {
                            AddInstrumentAdjustmentToInstrument(CreateVCMinBeepToneEnabledAdjustment(hiaInstrument), hiaInstrument);
                        }
                    }

                    // Called here before the unlock and ANCS tones. AddPushButtons runs later in
                    // AddAllVCAdjustments and may call the same method again; the ContainsKey
                    // guards inside it then skip any indicator adjustments already added here.
                    AddVCIncreaseDecreaseIndicatorAdjustments(hiaInstrument);

                    if (!hiaInstrument.Adjustments.ContainsKey("DTMFUnlockBeepToneFrequency"))
                    {
                        AddInstrumentAdjustmentToInstrument(CreateDTMFUnlockBeepToneFrequencyAdjustment(hiaInstrument), hiaInstrument);
                    }
                    if (!hiaInstrument.Adjustments.ContainsKey("DTMFUnlockBeepToneLevel"))
                    {
                        AddInstrumentAdjustmentToInstrument(CreateDTMFUnlockBeepToneLevelAdjustment(hiaInstrument), hiaInstrument, true);
                    }
                    if (!hiaInstrument.Adjustments.ContainsKey("DTMFUnlockBeepToneEnabled"))
                    {
                        AddInstrumentAdjustmentToInstrument(CreateDTMFUnlockBeepToneEnabledAdjustment(hiaInstrument), hiaInstrument);
                    }
                    if (!hiaInstrument.Adjustments.ContainsKey("ANCSBeepToneFrequency"))
                    {
                        AddInstrumentAdjustmentToInstrument(CreateANCSBeepToneFrequencyAdjustment(hiaInstrument), hiaInstrument);
                    }
                    if (!hiaInstrument.Adjustments.ContainsKey("ANCSBeepToneLevel"))
                    {
                        AddInstrumentAdjustmentToInstrument(CreateANCSBeepToneLevelAdjustment(hiaInstrument), hiaInstrument, true);
                    }
                    if (!hiaInstrument.Adjustments.ContainsKey("ANCSBeepToneEnabled"))
                    {
                        AddInstrumentAdjustmentToInstrument(CreateANCSBeepToneEnabledAdjustment(hiaInstrument), hiaInstrument);
                    }

                    // The three remote-programming adjustments have no key guard, unlike the beep
                    // tones above.
                    AddInstrumentAdjustmentToInstrument(CreateDTMFRemoteProgrammingEnableAdjustment(hiaInstrument), hiaInstrument);
                    AddInstrumentAdjustmentToInstrument(CreateDTMFRemoteProgrammingStartSessionFirstKeyAdjustment(hiaInstrument), hiaInstrument);
                    AddInstrumentAdjustmentToInstrument(CreateDTMFRemoteProgrammingStartSessionSecondKeyAdjustment(hiaInstrument), hiaInstrument);
                }

                // The digital VC range is added for every known-firmware instrument, whatever its
                // product family, and is added last in this method.
                AddInstrumentAdjustmentToInstrument(CreateDigitalVCRangeAdjustment(), hiaInstrument);
            }
        }

        /// <summary>
        /// Builds the volume-control direction indicators in one of two mutually exclusive forms:
        /// six separate increase and decrease adjustments, or three shared intermediate
        /// adjustments.
        /// </summary>
        private void AddVCIncreaseDecreaseIndicatorAdjustments(HIAInstrument hiaInstrument)
        {
            // Visibility is false only when the instrument functions like DRVC and its definition
            // does not support configurable directional indicators. Example: FunctionsLikeDRVC
            // true and the feature unsupported gives false. This check asks the definition, while
            // the branch below asks the instrument through Has.
            bool adjustmentsAreVisible = !hiaInstrument.FunctionsLikeDRVC ||
                                         hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VC_DIRECTIONAL_AUDIO_INDICATORS_CONFIGURABLE);
            if (hiaInstrument.Has(AudiologyFeature.PRECISEVOLUMECONTROL) ||
                hiaInstrument.Has(AudiologyFeature.VC_DIRECTIONAL_AUDIO_INDICATORS_CONFIGURABLE))
            {
                // An instrument matching the outer test that also has
                // PRECISEVOLUMECONTROLBEEPTONEINDICATORSSINGLE gets no indicator adjustments at
                // all. The inner block is skipped, and the else-if branch is never evaluated
                // because the outer if already matched.
                if (!hiaInstrument.Has(AudiologyFeature.PRECISEVOLUMECONTROLBEEPTONEINDICATORSSINGLE))
                {
                    // Increase Beep Tone Frequency
                    if (!hiaInstrument.Adjustments.ContainsKey("VCIncreaseBeepTonesFrequency"))
                    {
                        // Each indicator follows the same pattern: create it, save it through
                        // SaveIncreasePlusDecreaseVCIndicatorAdjustments, then add it to the
                        // instrument only if it is visible. The cast throws InvalidCastException
                        // if the created object is not an HIAInstrumentAdjustmentBase.
                        IAdjustment increaseBeepToneFrequency = CreateVCIncreaseBeepToneFrequencyAdjustment(hiaInstrument);
                        // Saving happens before the visibility test, so a hidden indicator is
                        // still saved even though it never enters Adjustments. Because it is
                        // absent from Adjustments, a second call to this method passes the key
                        // check and creates and saves it again.
                        SaveIncreasePlusDecreaseVCIndicatorAdjustments((HIAInstrumentAdjustmentBase)increaseBeepToneFrequency, hiaInstrument);
                        if (adjustmentsAreVisible)
                        {
                            AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)increaseBeepToneFrequency, hiaInstrument);
                        }
                    }

                    // Decrease Beep Tone Frequency
                    if (!hiaInstrument.Adjustments.ContainsKey("VCDecreaseBeepTonesFrequency"))
                    {
                        // Decrease frequency follows the same create, save, then conditionally add
                        // pattern as the increase frequency above.
                        IAdjustment decreaseBeepToneFrequency = CreateVCDecreaseBeepToneFrequencyAdjustment(hiaInstrument);
                        SaveIncreasePlusDecreaseVCIndicatorAdjustments((HIAInstrumentAdjustmentBase)decreaseBeepToneFrequency, hiaInstrument);
                        if (adjustmentsAreVisible)
                        {
                            AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)decreaseBeepToneFrequency, hiaInstrument);
                        }
                    }

                    // Increase Beep Tones Level
                    if (!hiaInstrument.Adjustments.ContainsKey("VCIncreaseBeepTonesLevel"))
                    {
                        // The level indicators follow the same pattern; unlike the DTMF path, no
                        // extra argument is passed to AddInstrumentAdjustmentToInstrument.
                        IAdjustment increaseBeepToneLevel = CreateVCIncreaseBeepToneLevelAdjustment(hiaInstrument);
                        SaveIncreasePlusDecreaseVCIndicatorAdjustments((HIAInstrumentAdjustmentBase)increaseBeepToneLevel, hiaInstrument);
                        if (adjustmentsAreVisible)
                        {
                            AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)increaseBeepToneLevel, hiaInstrument);
                        }
                    }

                    // Decrease Beep Tones Level
                    if (!hiaInstrument.Adjustments.ContainsKey("VCDecreaseBeepTonesLevel"))
                    {
                        IAdjustment decreaseBeepToneLevel = CreateVCDecreaseBeepToneLevelAdjustment(hiaInstrument);
                        SaveIncreasePlusDecreaseVCIndicatorAdjustments((HIAInstrumentAdjustmentBase)decreaseBeepToneLevel, hiaInstrument);
                        if (adjustmentsAreVisible)
                        {
                            AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)decreaseBeepToneLevel, hiaInstrument);
                        }
                    }

                    // Increase Beep Tones Enabled
                    if (!hiaInstrument.Adjustments.ContainsKey("VCIncreaseBeepTonesEnabled"))
                    {
                        // The enabled flags come last in the per-direction set. Their order
                        // relative to frequency and level follows the order in which they are
                        // created here.
                        IAdjustment increaseBeepToneEnabled = CreateVCIncreaseBeepToneEnabledAdjustment(hiaInstrument);
                        SaveIncreasePlusDecreaseVCIndicatorAdjustments((HIAInstrumentAdjustmentBase)increaseBeepToneEnabled, hiaInstrument);
                        if (adjustmentsAreVisible)
                        {
                            AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)increaseBeepToneEnabled, hiaInstrument);
                        }
                    }

                    // Decrease Beep Tones Enabled
                    if (!hiaInstrument.Adjustments.ContainsKey("VCDecreaseBeepTonesEnabled"))
                    {
                        IAdjustment decreaseBeepToneEnabled = CreateVCDecreaseBeepToneEnabledAdjustment(hiaInstrument);
                        SaveIncreasePlusDecreaseVCIndicatorAdjustments((HIAInstrumentAdjustmentBase)decreaseBeepToneEnabled, hiaInstrument);
                        if (adjustmentsAreVisible)
                        {
                            AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)decreaseBeepToneEnabled, hiaInstrument);
                        }
                    }
                }
            }
            else if (hiaInstrument.Has(AudiologyFeature.PRECISEVOLUMECONTROLBEEPTONEINDICATORSSINGLE))
            {
                // In the single-indicator form each intermediate adjustment is saved and always
                // added, with no visibility test. Here they are added in the order enabled, level,
                // then frequency.
                if (!hiaInstrument.Adjustments.ContainsKey("VCIntermediateBeepTonesEnabled"))
                {
                    HIAVCIntermediateBeepTonesEnabledAdjustment vcIntermediateBeepTonesEnabled = CreateVCIntermediateBeepTonesEnabledAdjustment(hiaInstrument);
                    SaveIncreasePlusDecreaseVCIndicatorAdjustments(vcIntermediateBeepTonesEnabled, hiaInstrument);
                    AddInstrumentAdjustmentToInstrument(vcIntermediateBeepTonesEnabled, hiaInstrument);
                }

                if (!hiaInstrument.Adjustments.ContainsKey("VCIntermediateBeepTonesLevel"))
                {
                    HIAVCIntermediateBeepTonesLevelAdjustment vcIntermediateBeepTonesLevel = CreateVCIntermediateBeepTonesLevelAdjustment(hiaInstrument);
                    SaveIncreasePlusDecreaseVCIndicatorAdjustments(vcIntermediateBeepTonesLevel, hiaInstrument);
                    AddInstrumentAdjustmentToInstrument(vcIntermediateBeepTonesLevel, hiaInstrument);
                }

                if (!hiaInstrument.Adjustments.ContainsKey("VCIntermediateBeepTonesFrequency"))
                {
                    HIAVCIntermediateBeepTonesFrequencyAdjustment vcIntermediateBeepFrequency = CreateVCIntermediateBeepTonesFrequencyAdjustment(hiaInstrument);
                    SaveIncreasePlusDecreaseVCIndicatorAdjustments(vcIntermediateBeepFrequency, hiaInstrument);
                    AddInstrumentAdjustmentToInstrument(vcIntermediateBeepFrequency, hiaInstrument);
                }
            }
        }

        /// <summary>
        /// Adds push-button adjustments. Medium push-and-hold is added for every instrument first.
        /// The branches below are tested in order and only the first match runs, so circuit
        /// features take precedence over product-family tests.
        /// </summary>
        private void AddPushButtons(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument hiaInstrument)
        {
            AddInstrumentAdjustmentToInstrument(CreateMediumPushAndHoldEnabled(), hiaInstrument);

            var definition = hiaInstrument.Definition;
            var productFamily = definition.AudiologyInstrumentConfig.ProductFamily;

            // A definition with VuePushDriven2VCPlusStandby takes this branch even if it is a
            // Topaz or Tesla family. It gets standby adjustments only when the family is
            // Tesla-based, wired or wireless.
            if (definition.SupportsCircuitFeature(CircuitFeatures.VuePushDriven2VCPlusStandby))
            {
                AddVCBeepToneAdjustments(hiaInstrument);
                AddVCIncreaseDecreaseIndicatorAdjustments(hiaInstrument);
                if (productFamily.IsTeslaBasedWirelessProductFamily() ||
                    productFamily.IsTeslaBasedWiredProductFamily())
                {
                    AddStandbyAdjustments(hiaInstrument, true);
                }
            }
            else if (definition.SupportsCircuitFeature(CircuitFeatures.DualCap2SLongStandby) ||
                     definition.SupportsCircuitFeature(CircuitFeatures.WiredDualCap2SLongStandby))
            {
                // The dual-cap long-standby circuits, wired or not, are the only path that adds
                // the cap-switch sleep-mode adjustment. Standby is added here before the beep and
                // indicator adjustments.
                AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)CreateCapSwitchSleepModeEnableAdjustment(), hiaInstrument);
                AddStandbyAdjustments(hiaInstrument, true);
                AddVCBeepToneAdjustments(hiaInstrument);
                AddVCIncreaseDecreaseIndicatorAdjustments(hiaInstrument);
            }
            else if (productFamily.IsTopazThreeProductFamily() ||
                     productFamily.IsTopazFourOrHawkProductFamily() ||
                     productFamily.IsTeslaBasedWiredProductFamily())
            {
                // For Topaz three, Topaz four or Hawk, and Tesla wired families, standby is always
                // added. Beep and indicator adjustments are added only with
                // VuePushDrivenVCPlusStandby.
                if (definition.SupportsCircuitFeature(CircuitFeatures.VuePushDrivenVCPlusStandby))
                {
                    AddVCBeepToneAdjustments(hiaInstrument);
                    AddVCIncreaseDecreaseIndicatorAdjustments(hiaInstrument);
                }
                AddStandbyAdjustments(hiaInstrument, true);
            }
            else if (definition.SupportsCircuitFeature(CircuitFeatures.VuePushDrivenVCPlusStandby))
            {
                // Any other family with VuePushDrivenVCPlusStandby gets beep and indicator
                // adjustments but no standby adjustments.
                AddVCBeepToneAdjustments(hiaInstrument);
                AddVCIncreaseDecreaseIndicatorAdjustments(hiaInstrument);
            }
        }

        /// <summary>
        /// The group calls are ordered: the DTMF group runs before the push buttons. That order
        /// decides which path first adds shared keys such as the indicator adjustments.
        /// </summary>
        private void AddAllVCAdjustments(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument hiaInstrument)
        {
            AddAnalogVCAdjustments(audiologyInstrumentConfig, hiaInstrument);
            AddDigitalVCAdjustments(audiologyInstrumentConfig, hiaInstrument);
            AddCapSwitchVCAdjustments(audiologyInstrumentConfig, hiaInstrument);
            AddDTMFVCAdjustments(audiologyInstrumentConfig, hiaInstrument);
            AddPushButtons(audiologyInstrumentConfig, hiaInstrument);
            AddRemoteOnlyVCAdjustments(audiologyInstrumentConfig, hiaInstrument);

            // The press, extended-press, tap, tap-sensitivity and phone-call adjustments are added
            // for every instrument, with no feature test or key guard in this method. Each is
            // created from the instrument alone.
            AddInstrumentAdjustmentToInstrument(CreateShortPressAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateTxShortPressAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateShortPressE2EAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateTxShortPressE2EAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateExtendedPressAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateExtendedPressE2EAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateTxExtendedPressAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateTxExtendedPressE2EAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateTapAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateTxTapAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateTapE2EAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateTxTapE2EAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateTapSensitivityAdjustment(hiaInstrument), hiaInstrument);

            AddInstrumentAdjustmentToInstrument(CreatePhoneCallContextualUIEnabledAdjustment(hiaInstrument), hiaInstrument);
        }

        /// <summary>
        /// The fixed-directional setting is applied before any adjustment is created, so everything
        /// built afterwards is built on an instrument already in that state.
        /// </summary>
        private void FillInstrumentWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument hiaInstrument)
        {
            if (hiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.ENHDFVC))
                hiaInstrument.SetFixedDirectional(true);

            AddAllVCAdjustments(audiologyInstrumentConfig, hiaInstrument);
            // The whoop management, AAD availability and OCL plus adjustments are added after all
            // volume-control groups and before memory objects.
            AddInstrumentAdjustmentToInstrument(CreateWhoopManagementEnabledAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateHIAAADAvailableAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateOCLPlusEnabledAdjustment(hiaInstrument), hiaInstrument);
            // Memory objects are created after every adjustment above, and the general instrument
            // and feature adjustments follow in that order.
            CreateMemoryObjects(audiologyInstrumentConfig, hiaInstrument);
            AddInstrumentAdjustments(audiologyInstrumentConfig, hiaInstrument);
            AddFeatureAdjustments(hiaInstrument);
        }

    }
}
