/*
 * Fills one dictionary, from indicator group to its entries, inside the constructor, and exposes
 * it through IndicatorMappings. The constructor stores the two instruments and the side provider
 * first. It then adds groups in a fixed order: some unconditionally, some behind static Supports
 * checks on either side's definition, features or BiCros type, and the volume groups behind a
 * firmware test. That test picks either the Tesla list builders or six separate legacy groups. The
 * Tesla builders read the stored properties, and some of their entries hold predicates that ask
 * the side provider for the current side each time they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Indicators
{
    /// <summary>
    /// Builds, once at construction, the indicator groups offered for a fitting and the tone
    /// sequences for each entry; a group is offered when either fitted instrument supports it.
    /// </summary>
    public class IndicatorAttributesContainer
    {
        /// <summary>
        /// Set only in the constructor, before any list is built. The increase and decrease
        /// predicates in the Tesla volume list read it on every call, so a null provider goes
        /// unnoticed at construction and fails only when such a predicate first runs.
        /// </summary>
        public ICurrentSideProvider CurrentSideProvider { get; private set; }

        /// <summary>
        /// Either instrument may be null; the null-conditional passes null on to the main
        /// constructor for an unfitted side.
        /// </summary>
        public IndicatorAttributesContainer(FittingInstrument leftInstrument, FittingInstrument rightInstrument, ICurrentSideProvider currentSideProvider)
            :this(leftInstrument?.Instrument, rightInstrument?.Instrument, currentSideProvider)
        {
        }

        /// <summary>
        /// Either side may be null for a monaural fitting; every support check treats a null side
        /// as not supporting the feature.
        /// </summary>
        public IndicatorAttributesContainer(IAudiologyInstrument leftInstrument, IAudiologyInstrument rightInstrument, ICurrentSideProvider currentSideProvider)
        {
            // These assignments must come before the Tesla builders called further down, which
            // read the properties rather than the parameters; moved after those calls, the
            // builders would see null instruments and a null side provider.
            LeftInstrument = leftInstrument;
            RightInstrument = rightInstrument;
            CurrentSideProvider = currentSideProvider;
            // Stays empty when both instruments are null, so the Standby entry then has an empty
            // label.
            var mySynonim = string.Empty;

            // Fetched through the translator once, here, so the MemChange entry holds finished
            // text fixed at construction rather than a string key.
            var memChangeMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CREATION_PAGE_WIZARD_MEMORY_SELECTED_WINPHA);

            // The left instrument's synonym wins when both sides are fitted.
            if (leftInstrument != null)
            {
                mySynonim = leftInstrument.GetTranslatedSynonym(Synonyms.Memory);
            }
            else if (rightInstrument!=null)
            {
                // Reached only for a right-only fitting.
                mySynonim = rightInstrument.GetTranslatedSynonym(Synonyms.Memory);
            }

            // Each group key can be added only once; Dictionary.Add throws on a duplicate, so
            // every conditional group below must stay in a distinct branch.
            IndicatorMappings = new Dictionary<IndicatorGroup, IEnumerable<IndicatorAttributes>>();

            // LowBattery, PowerOn, PowerOff and MemChange are added for every fitting, even when
            // both instruments are null; each holds one entry built from an ID, a text key and two
            // tone sequences.
            IndicatorMappings.Add(IndicatorGroup.LowBattery,
                    new List<IndicatorAttributes>()
                    {
                        new IndicatorAttributes(IndicatorID.LowBattery, InspireStringEnums.InspireStringKeys.INDICATOR_LOW_BATTERY, ToneSequence.LowBatteryWarningEvent, ToneSequence.Silence)
                    }
                );
            IndicatorMappings.Add(IndicatorGroup.PowerOn,
                    new List<IndicatorAttributes>()
                    {
                        new IndicatorAttributes(IndicatorID.PowerOn, InspireStringEnums.InspireStringKeys.INDICATOR_POWER_ON, ToneSequence.PowerOnEvent, ToneSequence.PowerOnVoiceIndicator)
                    }
                );
            // Both tone slots of the PowerOff entry take the same sequence.
            IndicatorMappings.Add(IndicatorGroup.PowerOff,
                    new List<IndicatorAttributes>()
                    {
                        new IndicatorAttributes(IndicatorID.PowerOff, InspireStringEnums.InspireStringKeys.INDICATOR_POWER_OFF, ToneSequence.PowerOff, ToneSequence.PowerOff)
                    }
                );
            // Unlike its neighbours, this entry takes the translated message from above as its
            // label instead of a string key.
            IndicatorMappings.Add(IndicatorGroup.MemChange,
                    new List<IndicatorAttributes>()
                    {
                        new IndicatorAttributes(IndicatorID.MemChange, memChangeMessage, ToneSequence.MemChange, ToneSequence.Memory1VoiceIndicator)
                    }
                );
            // Informative memories need informative support, and also memory support, which holds
            // when either side has base memory or informative memories; so in practice the
            // informative check alone decides.
            if (SupportsInformativeIndicator(rightInstrument, leftInstrument) && SupportsMemoryIndicator(rightInstrument,leftInstrument))
            {
                // Six entries, Memory1 to Memory6; the second argument is the memory number minus
                // one (Memory3 gets 2) in place of a text key, and the final flag is false for
                // every entry.
                IndicatorMappings.Add(IndicatorGroup.InformativeMemories,
                    new List<IndicatorAttributes>()
                    {
                        new IndicatorAttributes(IndicatorID.Memory1, 0, ToneSequence.Memory1Event,ToneSequence.Memory1VoiceIndicator,false),
                        new IndicatorAttributes(IndicatorID.Memory2, 1, ToneSequence.Memory2Event,ToneSequence.Memory2VoiceIndicator,false),
                        new IndicatorAttributes(IndicatorID.Memory3, 2, ToneSequence.Memory3Event,ToneSequence.Memory3VoiceIndicator,false),
                        new IndicatorAttributes(IndicatorID.Memory4, 3, ToneSequence.Memory4Event,ToneSequence.Memory4VoiceIndicator,false),
                        new IndicatorAttributes(IndicatorID.Memory5, 4, ToneSequence.Memory5Event,ToneSequence.Memory5VoiceIndicator,false),
                        new IndicatorAttributes(IndicatorID.Memory6, 5, ToneSequence.Memory6Event,ToneSequence.Memory6VoiceIndicator,false)
                    }
                );
            }
             
            // The CROS stream start and stop groups, the TruLink group and the Telephone group are
            // added without any check on the instruments.
            IndicatorMappings.Add(IndicatorGroup.CrosStreamStart,
                    new List<IndicatorAttributes>()
                    {
                        new IndicatorAttributes(IndicatorID.CrosStreamStart, InspireStringEnums.InspireStringKeys.INDICATOR_STREAM_START, ToneSequence.CrosStreamStartEvent, ToneSequence.CrosStreamStartIndicator)
                    }
                );
            IndicatorMappings.Add(IndicatorGroup.CrosStreamStop,
                    new List<IndicatorAttributes>()
                    {
                        new IndicatorAttributes(IndicatorID.CrosStreamStop, InspireStringEnums.InspireStringKeys.INDICATOR_STREAM_STOP, ToneSequence.CrosStreamStopEvent, ToneSequence.CrosStreamStopIndicator)
                    }
                );
            IndicatorMappings.Add(IndicatorGroup.TruLinkStreamBoost,
                    new List<IndicatorAttributes>()
                    {
                        new IndicatorAttributes(IndicatorID.TruLinkStreamBoostMemoryChange, InspireStringEnums.InspireStringKeys.INDICATOR_TRULINK_STREAM, ToneSequence.TruLinkStreamBoost, ToneSequence.TruLinkMonoToneSequence)
                    }
                );
            IndicatorMappings.Add(IndicatorGroup.Telephone,
                    new List<IndicatorAttributes>()
                    {
                        new IndicatorAttributes(IndicatorID.Telephone, InspireStringEnums.InspireStringKeys.INDICATOR_TELEPHONE, ToneSequence.Telecoil, ToneSequence.TelecoilVoiceIndicator)
                    }
                );
            // The telephone variant of the informative memories is gated only on informative
            // support; its entries differ from the group above only in the final flag, which is
            // true here.
            if (SupportsInformativeIndicator(rightInstrument, leftInstrument))
            {
                // Both informative groups reuse IndicatorID.Memory1 to Memory6; the dictionary is
                // keyed by group, so the repeated IDs do not collide, but a search by ID across
                // all groups finds two entries per memory when both groups exist.
                IndicatorMappings.Add(IndicatorGroup.InformativeMemoryTelephone,
                        new List<IndicatorAttributes>()
                    {
                        new IndicatorAttributes(IndicatorID.Memory1, 0, ToneSequence.Memory1Event,ToneSequence.Memory1VoiceIndicator,true),
                        new IndicatorAttributes(IndicatorID.Memory2, 1, ToneSequence.Memory2Event,ToneSequence.Memory2VoiceIndicator,true),
                        new IndicatorAttributes(IndicatorID.Memory3, 2, ToneSequence.Memory3Event,ToneSequence.Memory3VoiceIndicator,true),
                        new IndicatorAttributes(IndicatorID.Memory4, 3, ToneSequence.Memory4Event,ToneSequence.Memory4VoiceIndicator,true),
                        new IndicatorAttributes(IndicatorID.Memory5, 4, ToneSequence.Memory5Event,ToneSequence.Memory5VoiceIndicator,true),
                        new IndicatorAttributes(IndicatorID.Memory6, 5, ToneSequence.Memory6Event,ToneSequence.Memory6VoiceIndicator,true)
                    });
            }
            // Firmware at or above Tesla on either side selects the Tesla volume and balance
            // lists; otherwise, including when both instruments are null, the older per-step
            // volume groups are used.
            if ((rightInstrument != null && rightInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Tesla))
                || (leftInstrument != null && leftInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Tesla)))
            {
                // The combined group replaces both the VC and CrosBalance groups, so exactly one
                // of these paths adds volume indicators.
                if(SupportsCombinedBalanceVolumeIndicator(rightInstrument, leftInstrument))
                {
                    // Example: Tesla firmware, a BiCros side and no informative chimes gives one
                    // group of volume entries followed by four balance entries, nine in all with
                    // accessory volume control and eight without.
                    IndicatorMappings.Add(IndicatorGroup.CrosVCBalance,
                        CreateTeslaCombinedBalanceVolumeAttributeList());
                }
                else
                {
                    // The separate VC group holds the same list the combined group starts with.
                    IndicatorMappings.Add(IndicatorGroup.VC, CreateTeslaVolumeAttributeList());
                    // The combined branch already took every BiCros case without informative
                    // chimes, so CrosBalance is added here only for BiCros with informative
                    // chimes; false selects the right-balance text keys.
                    if (SupportsBalanceIndicator(rightInstrument, leftInstrument))
                    {
                        IndicatorMappings.Add(IndicatorGroup.CrosBalance, CreateTeslaBalanceAttributeList(false));
                    }
                }
            }
            else
            {
                // The legacy path adds six single-entry groups. Increase and decrease are present
                // here with no side predicate, and no CrosBalance group is added in this path,
                // whatever the BiCros setting.
                IndicatorMappings.Add(IndicatorGroup.VCMax,
                        new List<IndicatorAttributes>()
                        {
                            new IndicatorAttributes(IndicatorID.VCMax, InspireStringEnums.InspireStringKeys.INDICATOR_VOLUME_CONTROL, ToneSequence.VCMaxEvent, ToneSequence.VCMaxVoiceIndicator)
                        }
                    );
                IndicatorMappings.Add(IndicatorGroup.VCIncrease,
                        new List<IndicatorAttributes>()
                        {
                            new IndicatorAttributes(IndicatorID.VCIncrease, InspireStringEnums.InspireStringKeys.INDICATOR_VOLUME_CONTROL_INCREASE, ToneSequence.VCIncEvent, ToneSequence.VCIncVoiceIndicator)
                        }
                    );

                IndicatorMappings.Add(IndicatorGroup.VCProgrammed,
                        new List<IndicatorAttributes>()
                        {
                            new IndicatorAttributes(IndicatorID.VCProgrammed, InspireStringEnums.InspireStringKeys.INDICATOR_VOLUME_CONTROL_PROGRAMMED, ToneSequence.VCDefaultEvent, ToneSequence.VCDefaultVoiceIndicator)
                        }
                    );

                IndicatorMappings.Add(IndicatorGroup.VCDecrease,
                        new List<IndicatorAttributes>()
                        {
                            new IndicatorAttributes(IndicatorID.VCDecrease, InspireStringEnums.InspireStringKeys.INDICATOR_VOLUME_CONTROL_DECREASE, ToneSequence.VCDecEvent, ToneSequence.VCDecVoiceIndicator)
                        }
                    );
                IndicatorMappings.Add(IndicatorGroup.VCIntermediate,
                        new List<IndicatorAttributes>()
                        {
                            new IndicatorAttributes(IndicatorID.VCIntermediate, InspireStringEnums.InspireStringKeys.INDICATOR_VOLUME_CONTROL_INTERMEDIATE,ToneSequence.VCIntEvent, ToneSequence.VCIntVoiceIndicator)
                        }
                    );

                IndicatorMappings.Add(IndicatorGroup.VCMin,
                        new List<IndicatorAttributes>()
                        {
                            new IndicatorAttributes(IndicatorID.VCMin, InspireStringEnums.InspireStringKeys.INDICATOR_VOLUME_CONTROL_MINIMUM, ToneSequence.VCMinEvent, ToneSequence.VCMinVoiceIndicator)
                        }
                    );
            }

            // Four entries, max, pause, start and min; each takes a tinnitus event as its first
            // tone and a volume-control tone as its second.
            if (SupportsTinnitusIndicator(rightInstrument,leftInstrument))
            {
                IndicatorMappings.Add(IndicatorGroup.Tinnitus,
                        new List<IndicatorAttributes>()
                        {
                            new IndicatorAttributes(IndicatorID.TinnitusMax, InspireStringEnums.InspireStringKeys.INDICATOR_MAXTINNITUSLEVEL, ToneSequence.TinnitusMaxEvent, ToneSequence.VolumeControlMaxMonoTone),
                            new IndicatorAttributes(IndicatorID.TinnitusPause, InspireStringEnums.InspireStringKeys.INDICATOR_PAUSEMODETINNITUSLEVEL, ToneSequence.TinnitusEnableConsolation, ToneSequence.VCDefaultVoiceIndicator),
                            new IndicatorAttributes(IndicatorID.TinnitusStart, InspireStringEnums.InspireStringKeys.INDICATOR_STARTMODETINNITUSLEVEL, ToneSequence.TinnitusDisableConsolation, ToneSequence.VolumeControlProgramingMonoTone),
                            new IndicatorAttributes(IndicatorID.TinnitusMin, InspireStringEnums.InspireStringKeys.INDICATOR_MINTINNITUSLEVEL, ToneSequence.TinnitusMinEvent, ToneSequence.VolumeControlMinMonoTone)
                        }
                    );
            }

            // Three of the four entries take the tinnitus level text keys for max, start and min,
            // the same keys the tinnitus group uses; only the first has a key of its own, and it
            // puts the same sequence in both tone slots.
            if (SupportsAccessoryStreamIndicator(rightInstrument, leftInstrument))
            {
                IndicatorMappings.Add(IndicatorGroup.AccessoryStream,
                        new List<IndicatorAttributes>()
                        {
                            new IndicatorAttributes(IndicatorID.AccessoryStream, InspireStringEnums.InspireStringKeys.INDICATOR_ACCESSORY_STREAM, ToneSequence.AccessoryStreamStartEOT, ToneSequence.AccessoryStreamStartEOT),
                            new IndicatorAttributes(IndicatorID.StreamingMute, InspireStringEnums.InspireStringKeys.INDICATOR_MAXTINNITUSLEVEL, ToneSequence.AccessoryStreamMute, ToneSequence.VolumeControlMaxMonoTone),
                            new IndicatorAttributes(IndicatorID.AccessoryStreamerStart, InspireStringEnums.InspireStringKeys.INDICATOR_STARTMODETINNITUSLEVEL, ToneSequence.AccessoryStreamStartEvent, ToneSequence.VolumeControlProgramingMonoTone),
                            new IndicatorAttributes(IndicatorID.StreamingEnd, InspireStringEnums.InspireStringKeys.INDICATOR_MINTINNITUSLEVEL, ToneSequence.AccessoryStreamEnd, ToneSequence.VolumeControlMinMonoTone)
                        });
            }

            // The Standby label is the memory synonym taken from the instrument, not a string key.
            IndicatorMappings.Add(IndicatorGroup.Standby,
                new List<IndicatorAttributes>()
                        {
                            new IndicatorAttributes(IndicatorID.Standby, mySynonim, ToneSequence.Standby, ToneSequence.StandbyVoiceIndicator)
                        }
                    );
            // The two self-check groups and the Reminder group are added for every fitting.
            IndicatorMappings.Add(IndicatorGroup.SelfCheckPass,
                    new List<IndicatorAttributes>()
                    {
                        new IndicatorAttributes(IndicatorID.SelfCheckPass, InspireStringEnums.InspireStringKeys.INDICATOR_SELF_CHECK_PASSED, ToneSequence.SelfDiagPassedEvent, ToneSequence.SelfDiagPassedVoiceIndicator)
                    }
                );
            IndicatorMappings.Add(IndicatorGroup.SelfCheckFail,
                    new List<IndicatorAttributes>()
                    {
                        new IndicatorAttributes(IndicatorID.SelfCheckFail, InspireStringEnums.InspireStringKeys.INDICATOR_SELF_CHECK_FAILED, ToneSequence.SelfDiagFailedEvent, ToneSequence.SelfDiagFailedVoiceIndicator)
                    }
                );
            IndicatorMappings.Add(IndicatorGroup.Reminder,
                    new List<IndicatorAttributes>()
                    {
                        new IndicatorAttributes(IndicatorID.Reminder, InspireStringEnums.InspireStringKeys.INDICATOR_REMINDER, ToneSequence.FollowUpReminderEvent, ToneSequence.FollowUpReminderVoiceIndicator)
                    }
                );

            // The special feature group depends on a global RF profile setting, not on either
            // instrument.
            if (RFProfileConfig.Default.AccessoriesEnabled)
            {
                // SpecialFeature uses the same pair of tone sequences as the NoiseControl group
                // added a few steps later.
                IndicatorMappings.Add(IndicatorGroup.SpecialFeature,
                        new List<IndicatorAttributes>()
                        {
                            new IndicatorAttributes(IndicatorID.SpecialFeature, InspireStringEnums.InspireStringKeys.INDICATORS_SPECIAL_FEATURE, ToneSequence.NoiseCancellation, ToneSequence.MutePreview)
                        }
                    );
            }
            // PhoneAlertIndicator, NoiseControl and T2Wake are added for every fitting, regardless
            // of either instrument.
            IndicatorMappings.Add(IndicatorGroup.PhoneAlertIndicator,
                    new List<IndicatorAttributes>()
                    {
                        new IndicatorAttributes(IndicatorID.PhoneAlertIndicator, InspireStringEnums.InspireStringKeys.INDICATOR_PHONE_ALERT, ToneSequence.PhoneAlertEvent, ToneSequence.PhoneAlertDoubleChirp)
                    }
                );
             
            IndicatorMappings.Add(IndicatorGroup.NoiseControl,
                    new List<IndicatorAttributes>()
                    {
                        new IndicatorAttributes(IndicatorID.NoiseControl, InspireStringEnums.InspireStringKeys.INDICATOR_NOISE_CONTROL, ToneSequence.NoiseCancellation, ToneSequence.MutePreview)
                    }
                );
            IndicatorMappings.Add(IndicatorGroup.T2Wake,
                    new List<IndicatorAttributes>()
                    {
                        new IndicatorAttributes(IndicatorID.T2Wake, InspireStringEnums.InspireStringKeys.INDICATOR_T2_WAKE, ToneSequence.T2WakeEvent, ToneSequence.T2WakeDoubleChirp)
                    }
                );

            if (SupportsAutoFallIndicators(rightInstrument, leftInstrument))
            {
                // The first three entries use the overload with two text keys, a title key and a
                // configuration key; AlertSent has only the title key. Each entry puts the same
                // tone sequence in both slots.
                IndicatorMappings.Add(
                    IndicatorGroup.AutoFallManagement,
                    new List<IndicatorAttributes>
                    {
                        new IndicatorAttributes(IndicatorID.AutoAlertOff, InspireStringEnums.InspireStringKeys.INDICATOR_TITLE_FALL_ALERT_OFF, InspireStringEnums.InspireStringKeys.INDICATOR_TITLE_AUTO_FALL_CONFIGURATION, ToneSequence.AutoAlertOff, ToneSequence.AutoAlertOff ),
                        new IndicatorAttributes(IndicatorID.AutoHighSensitivity, InspireStringEnums.InspireStringKeys.INDICATOR_TITLE_FALL_ALERT_HIGH_CONFIDENCE_ON, InspireStringEnums.InspireStringKeys.INDICATOR_TITLE_AUTO_FALL_HIGH_SENSITIVITY, ToneSequence.AutoAlertHighSensitivity, ToneSequence.AutoAlertHighSensitivity ),
                        new IndicatorAttributes(IndicatorID.AutoMedSensitivity, InspireStringEnums.InspireStringKeys.INDICATOR_TITLE_FALL_ALERT_MEDIUM_CONFIDENCE_ON, InspireStringEnums.InspireStringKeys.INDICATOR_TITLE_AUTO_FALL_MEDIUM_SENSITIVITY, ToneSequence.AutoAlertMedSensitivity, ToneSequence.AutoAlertMedSensitivity ),
                        new IndicatorAttributes(IndicatorID.AlertSent, InspireStringEnums.InspireStringKeys.INDICATOR_TITLE_FALL_ALERT_SENT, ToneSequence.FallManagementAlertSentVoiceIndicator, ToneSequence.FallManagementAlertSentVoiceIndicator )
                    }
                );
            }

            if (SupportsManualAlertIndicators(rightInstrument, leftInstrument))
            {
                // Same IDs, title keys and tones as the auto fall group; only the second text key
                // of the first three entries differs, naming the personal emergency feature. Both
                // groups can be present at once, under different group keys.
                IndicatorMappings.Add(
                    IndicatorGroup.ManualFallManagment,
                    new List<IndicatorAttributes>
                    {
                        new IndicatorAttributes(IndicatorID.AutoAlertOff, InspireStringEnums.InspireStringKeys.INDICATOR_TITLE_FALL_ALERT_OFF, InspireStringEnums.InspireStringKeys.INDICATOR_PERSONAL_EMERGENCY_OFF, ToneSequence.AutoAlertOff, ToneSequence.AutoAlertOff),
                        new IndicatorAttributes(IndicatorID.AutoHighSensitivity, InspireStringEnums.InspireStringKeys.INDICATOR_TITLE_FALL_ALERT_HIGH_CONFIDENCE_ON, InspireStringEnums.InspireStringKeys.INDICATOR_PERSONAL_EMERGENCY_FEATURE_NAME_WITH_VALUE, ToneSequence.AutoAlertHighSensitivity, ToneSequence.AutoAlertHighSensitivity),
                        new IndicatorAttributes(IndicatorID.AutoMedSensitivity, InspireStringEnums.InspireStringKeys.INDICATOR_TITLE_FALL_ALERT_MEDIUM_CONFIDENCE_ON, InspireStringEnums.InspireStringKeys.INDICATOR_PERSONAL_EMERGENCY_FEATURE_NAME, ToneSequence.AutoAlertMedSensitivity, ToneSequence.AutoAlertMedSensitivity),
                        new IndicatorAttributes(IndicatorID.AlertSent, InspireStringEnums.InspireStringKeys.INDICATOR_TITLE_FALL_ALERT_SENT, ToneSequence.FallManagementAlertSentVoiceIndicator, ToneSequence.FallManagementAlertSentVoiceIndicator)
                    }
                );
            }

            if (SupportsPersonalAssistantIndicators(rightInstrument, leftInstrument))
            {
                // Two entries, bypass on and off, each with one tone sequence used in both slots.
                IndicatorMappings.Add(
                    IndicatorGroup.PersonalAssistant,
                    new List<IndicatorAttributes>
                    {
                        new IndicatorAttributes(IndicatorID.PersonalAssistantBypassOn, InspireStringEnums.InspireStringKeys.INDICATOR_PERSONAL_ASSISTANT_ON, ToneSequence.PersonalAssistantBypassOn, ToneSequence.PersonalAssistantBypassOn),
                        new IndicatorAttributes(IndicatorID.PersonalAssistantBypassOff, InspireStringEnums.InspireStringKeys.INDICATOR_PERSONAL_ASSISTANT_OFF, ToneSequence.PersonalAssistantBypassOff, ToneSequence.PersonalAssistantBypassOff)
                    }
                );
            }

            if (SupportsTuningAssistantIndicators(rightInstrument, leftInstrument ))
            {
                // The second entry is built from the personal assistant ID, key and tones, so it
                // equals the off entry of the personal assistant group.
                IndicatorMappings.Add(
                    IndicatorGroup.TuningAssistant,
                    new List<IndicatorAttributes>
                    {
                        new IndicatorAttributes(IndicatorID.TuningAssistantBypassOn, InspireStringEnums.InspireStringKeys.INDICATOR_HICO_ON, ToneSequence.HiCoBypassOn, ToneSequence.HiCoBypassOn),
                        new IndicatorAttributes(IndicatorID.PersonalAssistantBypassOff, InspireStringEnums.InspireStringKeys.INDICATOR_PERSONAL_ASSISTANT_OFF, ToneSequence.PersonalAssistantBypassOff, ToneSequence.PersonalAssistantBypassOff )
                    }
                );
            }
        }

        /// <summary>
        /// Get-only and assigned once in the constructor; null for an unfitted side. The Tesla
        /// volume builder reads it to find the volume-control style adjustment and the accessory
        /// volume feature.
        /// </summary>
        public IAudiologyInstrument LeftInstrument { get; }

        /// <summary>
        /// Same rules as LeftInstrument, for the right side.
        /// </summary>
        public IAudiologyInstrument RightInstrument { get; }

        /// <summary>
        /// True when either fitted side could enable tinnitus level control.
        /// </summary>
        private static bool SupportsTinnitusIndicator(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
            // The && stops before UserControlManager is touched, so a null side is never
            // dereferenced; the left result is worked out even when the right would settle it.
            bool leftSupports = leftInstrument != null &&
                                leftInstrument.UserControlManager.CouldTinnitusLevelControlBeEnabled;
            bool rightSupports = rightInstrument != null &&
                                 rightInstrument.UserControlManager.CouldTinnitusLevelControlBeEnabled;
            return leftSupports || rightSupports;
        }

        private static bool SupportsBalanceIndicator(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
            // The pair is built left first, then right; the predicate ignores its side argument
            // and looks only at the instrument.
            GenericPair<IAudiologyInstrument> instrumentPair =
                new GenericPair<IAudiologyInstrument>(leftInstrument, rightInstrument);
            // Any side configured as BiCros enables the balance indicators; a null side never
            // counts.
            return instrumentPair.Either((ai, side) =>
                ai != null &&
                ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.BiCros);
        }

        private static bool SupportsInformativeIndicator(IAudiologyInstrument rightInstrument,
            IAudiologyInstrument leftInstrument)
        {
            // The same informative chime test is also the fallback inside SupportsMemoryIndicator
            // and the negated half of SupportsCombinedBalanceVolumeIndicator.
            GenericPair<IAudiologyInstrument> instrumentPair =
                new GenericPair<IAudiologyInstrument>(leftInstrument, rightInstrument);
            return instrumentPair.Either((ai, side) =>
                ai != null &&
                ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes));
        }

        private static bool SupportsMemoryIndicator(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
            GenericPair<IAudiologyInstrument> instrumentPair = new GenericPair<IAudiologyInstrument>(leftInstrument, rightInstrument);
            // Base memory support on either side is enough; otherwise this falls back to the
            // informative memories feature.
            if (!instrumentPair.Either((ai, side) => ai != null && ai.Definition.SupportsCircuitFeature(CircuitFeatures.BaseMemory)))
            {
                // Reached only when neither side has base memory; the result then equals
                // SupportsInformativeIndicator for the same pair. Example: left without base
                // memory and right null gives whatever left's informative chime support gives.
                return instrumentPair.Either((ai, side) =>
                ai != null &&
                ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes));
            }else
            {
                return true;
            }
        }

        private static bool SupportsCombinedBalanceVolumeIndicator(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
            // Balance and volume are combined only for BiCros setups without informative memories;
            // with informative memories they stay as separate groups.
            return SupportsBalanceIndicator(rightInstrument, leftInstrument) && !SupportsInformativeIndicator(rightInstrument, leftInstrument);
        }

        /// <summary>
        /// True when either side has accessory streaming level control; the comparison with true
        /// turns a null side into false.
        /// </summary>
        private static bool SupportsAccessoryStreamIndicator(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
            // Both sides are evaluated before the OR. Example: right null and left with the
            // feature gives false || true, so true.
            bool rightSupports = rightInstrument?.Has(AudiologyFeature.AccessoryStreamUserControl) == true;
            bool leftSupports = leftInstrument?.Has(AudiologyFeature.AccessoryStreamUserControl) == true;
            return rightSupports || leftSupports;
        }

        private static bool SupportsAutoFallIndicators(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
            // Same null-to-false pattern, for fall management; this result also gates the manual
            // alert check.
            bool rightSupports = rightInstrument?.Has(AudiologyFeature.FallManagement) == true;
            bool leftSupports = leftInstrument?.Has(AudiologyFeature.FallManagement) == true;
            return rightSupports || leftSupports;
        }

        private static bool SupportsManualAlertIndicators(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
            // Either SOSManual or SOSManualDoubleTap counts, on either side.
            bool rightSupports = rightInstrument?.Definition.SupportsCircuitFeature(CircuitFeatures.SOSManual) == true;
            bool leftSupports = leftInstrument?.Definition.SupportsCircuitFeature(CircuitFeatures.SOSManual) == true;

            bool rightSupportsDoubleTap = rightInstrument?.Definition.SupportsCircuitFeature(CircuitFeatures.SOSManualDoubleTap) == true;
            bool leftSupportsDoubleTap = leftInstrument?.Definition.SupportsCircuitFeature(CircuitFeatures.SOSManualDoubleTap) == true;

            // Manual alert indicators also require fall management support, so this group never
            // appears without the auto fall group.
            return SupportsAutoFallIndicators(rightInstrument, leftInstrument) && (rightSupports || leftSupports || rightSupportsDoubleTap || leftSupportsDoubleTap);
        }

        /// <summary>
        /// Accepts any number of instruments, so null entries are skipped, and an empty array gives
        /// false.
        /// </summary>
        private static bool SupportsPersonalAssistantIndicators(params IAudiologyInstrument[] instruments)
        {
            // The constructor passes right then left, so the array holds two elements there; Any
            // stops at the first match, and the order does not change the result.
            return instruments.Any(instrument => instrument?.Has(AudiologyFeature.PersonalVoiceAssistant) == true);
        }

        /// <summary>
        /// Same rule as the personal assistant check, for the tuning assistant feature.
        /// </summary>
        private static bool SupportsTuningAssistantIndicators(params IAudiologyInstrument[] instruments)
        {
            return instruments.Any(instrument => instrument?.Has(AudiologyFeature.TuningAssistant) == true);
        }

        /// <summary>
        /// Filled only by the constructor; which groups exist depends on the instruments given at
        /// construction.
        /// </summary>
        public Dictionary<IndicatorGroup, IEnumerable<IndicatorAttributes>> IndicatorMappings { get; }

        /// <summary>
        /// Uses the LeftInstrument and RightInstrument properties, so it must run after the
        /// constructor has assigned them.
        /// </summary>
        private List<IndicatorAttributes> CreateTeslaVolumeAttributeList()
        {
            // The max, min, programmed and intermediate entries take their text from the tinnitus
            // level keys: pause mode for programmed, start mode for intermediate.
            var maxMessage = InspireStringEnums.InspireStringKeys.INDICATOR_MAXTINNITUSLEVEL;
            var minMessage = InspireStringEnums.InspireStringKeys.INDICATOR_MINTINNITUSLEVEL;
            var progMessage = InspireStringEnums.InspireStringKeys.INDICATOR_PAUSEMODETINNITUSLEVEL;
            var intraMessage = InspireStringEnums.InspireStringKeys.INDICATOR_STARTMODETINNITUSLEVEL;
            // The increase and decrease keys are used only in the accessory branch, where they are
            // the second key next to the intermediate key.
            var increaseMessage = InspireStringEnums.InspireStringKeys.INDICATOR_VOLUME_CONTROL_INCREASE;
            var decreaseMessage = InspireStringEnums.InspireStringKeys.INDICATOR_VOLUME_CONTROL_DECREASE;

            // These lookups run only for sides that have an instrument; a null instrument leaves
            // the adjustment null, which the predicates below treat as not applicable.
            var leftVcStyleAdj = LeftInstrument?.Adjustments["VolumeControlIndicatorStyle"];
            var rightVcStyleAdj = RightInstrument?.Adjustments["VolumeControlIndicatorStyle"];

            // Devices with an accessory volume control get separate increase and decrease entries,
            // each gated by a predicate on the volume-control style; all others get a single
            // intermediate entry.
            if (LeftInstrument?.Has(AudiologyFeature.AccessoryVolumeUserControl) == true || RightInstrument?.Has(AudiologyFeature.AccessoryVolumeUserControl) == true)
            {
                // Five entries in this order: max, increase, programmed, decrease, min. Increase
                // and decrease use the overload with two keys and a predicate; the other three
                // have none.
                return new List<IndicatorAttributes>()
                {
                    new IndicatorAttributes(IndicatorID.VCMax, maxMessage, ToneSequence.VCMaxEvent, ToneSequence.VCMaxVoiceIndicator),
                    new IndicatorAttributes(IndicatorID.VCIncrease, intraMessage, increaseMessage, ToneSequence.VCIncEvent, ToneSequence.VCIncVoiceIndicator,
                        () =>
                        {
                            // The side is read each time the predicate runs, not when the list is
                            // built, so the result follows later side switches; the adjustments
                            // themselves were looked up once, when the list was built.
                            switch (CurrentSideProvider.CurrentSide)
                            {
                                case Side.Right:
                                    // A null adjustment (right instrument absent) makes the lifted
                                    // comparison false, so the entry is not offered for that side.
                                    return ((IPositionAdjustment)rightVcStyleAdj)?.Position == 0;
                                // Mirrors the right case: only the left adjustment decides, so a
                                // zero on the right is ignored while the left side is current.
                                case Side.Left:
                                    return ((IPositionAdjustment)leftVcStyleAdj)?.Position == 0;
                                default:
                                    // With no single side selected, the entry applies when either
                                    // side's style adjustment is at position zero; a missing
                                    // instrument or adjustment counts as not zero.
                                    return ((IPositionAdjustment)leftVcStyleAdj)?.Position == 0 ||
                                           ((IPositionAdjustment)rightVcStyleAdj)?.Position == 0;
                            }
                        }),
                    new IndicatorAttributes(IndicatorID.VCProgrammed, progMessage, ToneSequence.VCDefaultEvent, ToneSequence.VCDefaultVoiceIndicator),
                    new IndicatorAttributes(IndicatorID.VCDecrease, intraMessage, decreaseMessage, ToneSequence.VCDecEvent, ToneSequence.VCDecVoiceIndicator,
                        () =>
                        {
                            // Repeats the increase predicate case by case, so increase and
                            // decrease are offered or hidden together for any given side. Example:
                            // current side Right with the right adjustment at position 0 gives
                            // true for both; at any other position, both give false.
                            switch (CurrentSideProvider.CurrentSide)
                            {
                                case Side.Right:
                                    return ((IPositionAdjustment)rightVcStyleAdj)?.Position == 0;
                                case Side.Left:
                                    return ((IPositionAdjustment)leftVcStyleAdj)?.Position == 0;
                                default:
                                    return ((IPositionAdjustment)leftVcStyleAdj)?.Position == 0 ||
                                           ((IPositionAdjustment)rightVcStyleAdj)?.Position == 0;
                            }
                        }),
                    new IndicatorAttributes(IndicatorID.VCMin, minMessage, ToneSequence.VCMinEvent, ToneSequence.VCMinVoiceIndicator)
                };
            }

            // Without accessory volume control there are four entries, one intermediate entry in
            // place of increase and decrease, and no predicates.
            return new List<IndicatorAttributes>
            {
                new IndicatorAttributes(IndicatorID.VCMax, maxMessage, ToneSequence.VCMaxEvent, ToneSequence.VCMaxVoiceIndicator),
                new IndicatorAttributes(IndicatorID.VCProgrammed, progMessage, ToneSequence.VCDefaultEvent, ToneSequence.VCDefaultVoiceIndicator),
                new IndicatorAttributes(IndicatorID.VCIntermediate, intraMessage, ToneSequence.VCIntEvent, ToneSequence.VCIntVoiceIndicator),
                new IndicatorAttributes(IndicatorID.VCMin, minMessage, ToneSequence.VCMinEvent, ToneSequence.VCMinVoiceIndicator)
            };
        }

        /// <summary>
        /// When not combined, max and min take the right-balance keys the other way round: max uses
        /// the minimum key and min uses the maximum key.
        /// </summary>
        private List<IndicatorAttributes> CreateTeslaBalanceAttributeList(bool isBalanceAndVolumeCombined)
        {
            // Example: combined true gives the max tinnitus level key; combined false gives
            // INDICATOR_BALANCE_CONTROL_RIGHT_MINIMUM.
            var maxMessage = isBalanceAndVolumeCombined ? InspireStringEnums.InspireStringKeys.INDICATOR_MAXTINNITUSLEVEL : InspireStringEnums.InspireStringKeys.INDICATOR_BALANCE_CONTROL_RIGHT_MINIMUM;
            var minMessage = isBalanceAndVolumeCombined ? InspireStringEnums.InspireStringKeys.INDICATOR_MINTINNITUSLEVEL : InspireStringEnums.InspireStringKeys.INDICATOR_BALANCE_CONTROL_RIGHT_MAXIMUM;
            var progMessage = InspireStringEnums.InspireStringKeys.INDICATOR_PAUSEMODETINNITUSLEVEL;
            // Despite its name, this key labels the BalanceStep entry; it is the same start-mode
            // key the volume list uses for its intermediate entry.
            var decreaseMessage = InspireStringEnums.InspireStringKeys.INDICATOR_STARTMODETINNITUSLEVEL;
            // Four entries: max, home, step and min. Each pairs a balance event with the matching
            // volume-control voice indicator, and none has a side predicate.
            return new List<IndicatorAttributes>()
            {
                new IndicatorAttributes(IndicatorID.BalanceMax, maxMessage, ToneSequence.BalanceMaxEvent, ToneSequence.VCMaxVoiceIndicator),
                new IndicatorAttributes(IndicatorID.BalanceHome, progMessage, ToneSequence.BalanceHomeEvent, ToneSequence.VCDefaultVoiceIndicator),
                new IndicatorAttributes(IndicatorID.BalanceStep, decreaseMessage, ToneSequence.BalanceStepEvent, ToneSequence.VCIntVoiceIndicator),
                new IndicatorAttributes(IndicatorID.BalanceMin, minMessage, ToneSequence.BalanceMinEvent, ToneSequence.VCMinVoiceIndicator)
            };
        }

        /// <summary>
        /// Called only from the constructor's combined branch. Its volume part comes from
        /// CreateTeslaVolumeAttributeList, so with accessory volume support the combined group
        /// carries the same side predicates on its increase and decrease entries.
        /// </summary>
        private List<IndicatorAttributes> CreateTeslaCombinedBalanceVolumeAttributeList()
        {
            // Volume entries come first, then balance entries; the balance list is built with the
            // combined flag so its max/min entries reuse the tinnitus level text keys instead of
            // the right-balance keys.
            return CreateTeslaVolumeAttributeList().Concat(CreateTeslaBalanceAttributeList(true)).ToList();
        }
    }
}
