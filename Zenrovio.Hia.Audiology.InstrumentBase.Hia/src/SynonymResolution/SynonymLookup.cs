/*
 * Turns a Synonyms value into translated display text that depends on one instrument definition's
 * firmware, product family, product tier and feature flags. ForDefinition picks handler methods
 * for that definition, wraps each one in a delegate that captures the definition, and stacks them
 * in a chain that it returns as the SynonymLookup. Each handler returns a string for the synonyms
 * it labels and null for the rest, so where two handlers know the same synonym, the one placed
 * higher decides. The last delegate throws AudiologyException, so a synonym that reaches it
 * produces an exception instead of null text.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.SynonymResolution
{
    using System;
    using System.Globalization;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Definition;

    /// <summary>
    /// Resolves a Synonyms value to display text for one instrument definition; instances come from
    /// ForDefinition.
    /// </summary>
    public abstract class SynonymLookup
    {
        /// <summary>
        /// The synonym is the only input; the definition is fixed when ForDefinition builds the
        /// instance, so one lookup serves exactly one definition.
        /// </summary>
        public abstract string GetTextFor(Synonyms synonym);

        /// <summary>
        /// Builds a handler chain for the definition's firmware and product family. Handlers added
        /// with AddAtHighestResponsibility are consulted before earlier ones, so the handler added
        /// last wins. Unsupported firmware throws ArgumentOutOfRangeException.
        /// </summary>
        public static SynonymLookup ForDefinition(AudiologyInstrumentDefinition definition)
        {
            // A new chain and new delegates are built on every call. Each lambda captures this
            // definition, so the result must not be reused for a different instrument.
            var chainOfResponsibility = new SynonymChainOfResponsibility();
            // Firmware chooses the base handlers. Roxo, Tatra, and the Tesla, Tsunami and Tertiary
            // group have cases; every other firmware value reaches the default and throws.
            switch (definition.AudiologyInstrumentConfig.Firmware)
            {
                // Roxo adds no product-family handlers. Only RoxoHandler and the shared Hia base
                // sit above the terminal thrower.
                case Firmware.Roxo:
                    // Roxo wording is consulted before the shared base handler, so its labels
                    // override the base for the same synonym.
                    chainOfResponsibility.AppendAtLowestResponsibility(new SynonymDelegation(synonym => RoxoHandler(synonym, definition)));
                    // Appended after RoxoHandler, so it sits below it. For example, AutoOmni is
                    // answered by RoxoHandler, and HiaBaseHandler has no AutoOmni case anyway.
                    chainOfResponsibility.AppendAtLowestResponsibility(new SynonymDelegation(synonym => HiaBaseHandler(synonym, definition)));
                    break;
                // Tatra appends its two base handlers first, then pushes family handlers above
                // them with AddAtHighestResponsibility.
                case Firmware.Tatra:
                    // Tatra-specific text takes precedence over the shared base; family handlers
                    // added below are placed above both.
                    chainOfResponsibility.AppendAtLowestResponsibility(new SynonymDelegation(synonym => TatraBaseHandler(synonym, definition)));
                    // TatraBaseHandler labels DirectionalMicrophone with a fixed key, so
                    // HiaBaseHandler's Twofish choice for that synonym is reached only for
                    // synonyms the Tatra base leaves null.
                    chainOfResponsibility.AppendAtLowestResponsibility(new SynonymDelegation(synonym => HiaBaseHandler(synonym, definition)));

                    // The family predicates are tested in order and only the first matching branch
                    // adds handlers, so a family that satisfies two predicates gets only the
                    // earlier branch's set.
                    if (definition.AudiologyInstrumentConfig.ProductFamily.IsJaguarProductFamily())
                    {
                        // For this family the resulting order is BLE, Topaz3, Topaz1, Tatra base,
                        // Hia base. Reordering these calls changes which label wins.
                        chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => Topaz1Handler(synonym, definition)));
                        chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => Topaz3Handler(synonym, definition)));
                        // Because it is pushed last, BLEHandler outranks Topaz1Handler. On a
                        // Topaz2 tier, DigitalNoiseGate therefore gets the BLE key rather than the
                        // Topaz1 one.
                        chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => BLEHandler(synonym, definition)));
                    }
                    else if (definition.AudiologyInstrumentConfig.ProductFamily.IsGorillaProductFamily()
                        || definition.AudiologyInstrumentConfig.ProductFamily.IsImpalaProductFamily()
                        || definition.AudiologyInstrumentConfig.ProductFamily.IsVelradexProductFamily()
                        || definition.AudiologyInstrumentConfig.ProductFamily.IsIndriProductFamily()
                        || definition.AudiologyInstrumentConfig.ProductFamily.IsInchwormOrLeechProductFamily()
                        || definition.AudiologyInstrumentConfig.ProductFamily.IsOpalTwoProductFamily())
                    {
                        // With the bases below, the final order for this group is Opal2, Opal,
                        // Topaz3, Topaz1, Tatra base, Hia base.
                        chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => Topaz1Handler(synonym, definition)));
                        chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => Topaz3Handler(synonym, definition)));
                        // OpalHandler is added before Opal2Handler, so Opal2 is consulted first.
                        // This matters where both could answer the same synonym.
                        chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => OpalHandler(synonym, definition)));
                        chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => Opal2Handler(synonym, definition)));
                    }
                    else if (definition.AudiologyInstrumentConfig.ProductFamily.IsOpalOneProductFamily())
                    {
                        // This is the same stack as the group above minus Opal2. DigitalNoiseGate
                        // and WhistleControl then come from Topaz1Handler on Topaz2 or Topaz3
                        // tiers and from TatraBaseHandler on any other tier.
                        chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => Topaz1Handler(synonym, definition)));
                        chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => Topaz3Handler(synonym, definition)));
                        // OpalHandler labels SpeechPlus, Thrive and WindDetect, which
                        // TatraBaseHandler leaves null. Without it, those synonyms would take
                        // HiaBaseHandler's keys.
                        chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => OpalHandler(synonym, definition)));
                    }
                    else if (definition.AudiologyInstrumentConfig.ProductFamily.IsTopazThreeProductFamily()
                        || definition.AudiologyInstrumentConfig.ProductFamily.IsGeckoProductFamily()
                        || definition.AudiologyInstrumentConfig.ProductFamily.IsTopazFourOrHawkProductFamily())
                    {
                        // No Opal or BLE handlers for these families; only Topaz3 and Topaz1 sit
                        // above the two bases.
                        chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => Topaz1Handler(synonym, definition)));
                        chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => Topaz3Handler(synonym, definition)));
                    }
                    else
                    {
                        // Families not matched above get only the tier-based Topaz1 wording over
                        // the Tatra and Hia base.
                        chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => Topaz1Handler(synonym, definition)));
                    }

                    break;

                // These three firmware values share one setup. Unlike the Tatra case, it also
                // pushes TeslaBaseHandler above the Tatra base before the tier handlers.
                case Firmware.Tesla:
                case Firmware.Tsunami:
                case Firmware.Tertiary:
                    // The bases are appended before anything is pushed above them, so they stay
                    // lowest apart from the terminal thrower added after the switch.
                    chainOfResponsibility.AppendAtLowestResponsibility(new SynonymDelegation(synonym => TatraBaseHandler(synonym, definition)));
                    chainOfResponsibility.AppendAtLowestResponsibility(new SynonymDelegation(synonym => HiaBaseHandler(synonym, definition)));
                    // Tesla is added first of the three, so Topaz3 and Topaz1 are consulted before
                    // it. The wireless-band handlers added next outrank all of them.
                    chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => TeslaBaseHandler(synonym, definition)));
                    chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => Topaz1Handler(synonym, definition)));
                    chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => Topaz3Handler(synonym, definition)));

                    // At most one wireless branch runs. A family matching neither keeps the
                    // Topaz3, Topaz1, Tesla, Tatra, Hia stack. OpalHandler's SpeechPlus and Thrive
                    // keys equal TeslaBaseHandler's, so adding Opal here changes WindDetect but
                    // not those two.
                    if (definition.AudiologyInstrumentConfig.ProductFamily.Is900MhzWirelessProductFamily())
                    {
                        chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => OpalHandler(synonym, definition)));
                        chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => Opal2Handler(synonym, definition)));
                    }
                    else if (definition.AudiologyInstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily())
                    {
                        // TransientNoise is labelled only by BLEHandler and Opal2Handler; every
                        // other handler returns null for it. In a family that gets neither, it
                        // reaches the throwing terminal delegate.
                        chainOfResponsibility.AddAtHighestResponsibility(new SynonymDelegation(synonym => BLEHandler(synonym, definition)));
                    }

                    break;
                // Reached for any firmware outside the five listed cases. The reported parameter
                // name is definition because the firmware is read from it.
                default:
                    throw new ArgumentOutOfRangeException(nameof(definition));
            }

            // Terminal handler. Any synonym that every earlier handler left unanswered throws
            // rather than returning null. It is appended last so it always stays lowest.
            chainOfResponsibility.AppendAtLowestResponsibility(new SynonymDelegation(synonym => throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "GetTranslatedSynonym called with unexpected synonym: {0}", synonym))));

            // Returned as the abstract type, so callers reach the handlers only through
            // GetTextFor.
            return chainOfResponsibility;
        }

        /// <summary>
        /// Returns null for any synonym it does not label, so the chain passes it to the next
        /// handler.
        /// </summary>
        private static string TeslaBaseHandler(Synonyms synonym, AudiologyInstrumentDefinition definition)
        {
            // Only three synonyms are labelled here. Tesla, Tsunami and Tertiary push this handler
            // above the Tatra base, so its keys replace the base wording for those three.
            switch (synonym)
            {
                case Synonyms.AutoOmni:
                    // Multi-memory auto-omni support switches to different wording for the same
                    // synonym.
                    if (definition.SupportsAudiologyFeature(AudiologyFeature.AutoOmniMultiMemory))
                    {
                        return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162281_9C61A0A3_3825_41E9_A0AC_0625EC1F443F);
                    }
                    else
                    {
                        return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162255_9DFF94AB_68F2_4A00_80E4_98E4B7450DDB);
                    }

                // This is the same key OpalHandler uses for SpeechPlus and differs from
                // HiaBaseHandler's SpeechPlus key, so these firmwares never show the Hia base
                // wording for it.
                case Synonyms.SpeechPlus:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162253_003060DC_5721_44B9_9B4F_E86A3C6AED68);
                case Synonyms.Thrive:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162262_62856202_ACE3_4D68_B537_941DAF5E1031);
                // Null hands the synonym to the next lower handler or, at the bottom, to the
                // terminal thrower.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Shared lowest-level wording for Hia firmware. It returns null for unknown synonyms so
        /// the terminal thrower is reached.
        /// </summary>
        private static string HiaBaseHandler(Synonyms synonym, AudiologyInstrumentDefinition definition)
        {
            // Stays null for any synonym without a case; both the default branch and the final
            // return give back this null.
            string returnValue = null;

            switch (synonym)
            {
                // Twofish support picks the first key; every other definition gets the second. No
                // firmware check is made here.
                case Synonyms.DirectionalMicrophone:
                    if (definition.SupportsAudiologyFeature(AudiologyFeature.Twofish))
                    {
                        returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162252_06144B50_5398_4517_B01B_75D50714F8ED);
                    }
                    else
                    {
                        returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162253_9C12B606_A5B7_49D3_AC6C_1E3944437900);
                    }

                    break;

                // Directional uses its own pair of keys, separate from DirectionalMicrophone's,
                // but the same Twofish flag chooses between them.
                case Synonyms.Directional:
                    if (definition.SupportsAudiologyFeature(AudiologyFeature.Twofish))
                    {
                        returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_1636451);
                    }
                    else
                    {
                        returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_1636452);
                    }

                    break;
                case Synonyms.MultiMicrophone:
                    // MultiMicrophone uses the same two keys as DirectionalMicrophone, but
                    // DualMemory also selects the first key.
                    if (definition.SupportsAudiologyFeature(AudiologyFeature.Twofish) || definition.SupportsAudiologyFeature(AudiologyFeature.DualMemory))
                    {
                        returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162252_06144B50_5398_4517_B01B_75D50714F8ED);
                    }
                    else
                    {
                        returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162253_9C12B606_A5B7_49D3_AC6C_1E3944437900);
                    }

                    break;

                case Synonyms.DynamicD:
                    {
                        // Non-Roxo firmware always gets a single label. Only Roxo varies by
                        // Twofish or DualMemory.
                        if (definition.AudiologyInstrumentConfig.Firmware != Firmware.Roxo)
                        {
                            returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162262_76C08A49_F386_417A_9687_0F96230DFD6F);
                        }
                        else
                        {
                            // On Roxo, DynamicD uses the same two keys that MultiMemory ends with,
                            // chosen by the same Twofish or DualMemory test.
                            if (definition.SupportsAudiologyFeature(AudiologyFeature.Twofish) || definition.SupportsAudiologyFeature(AudiologyFeature.DualMemory))
                            {
                                returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162252_3C7E8842_576C_43F0_BEF8_3C08D3DFA7E3);
                            }
                            else
                            {
                                returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162255_3600C51A_2143_42EF_ACA4_2DE6F02AB61E);
                            }
                        }

                        break;
                    }

                // Example: a Roxo definition with both DisableAllMemories and Twofish matches the
                // second branch and gets the same key as the final else, not the Twofish key,
                // because the earlier branch is tested first.
                case Synonyms.MultiMemory:
                    // Checks run in order: DFFM_Memory first, then disable-all or editable-button,
                    // then Twofish or DualMemory. The first match decides.
                    if (definition.SupportsAudiologyFeature(AudiologyFeature.DFFM_Memory))
                    {
                        returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162252_3C7E8842_576C_43F0_BEF8_3C08D3DFA7E3);
                    }
                    else if (definition.SupportsAudiologyFeature(AudiologyFeature.DisableAllMemories)
                        || definition.SupportsAudiologyFeature(AudiologyFeature.EditableProgramButton))
                    {
                        // This is the same firmware split as DynamicD: non-Roxo firmware gets the
                        // key that DynamicD's non-Roxo branch returns.
                        if (definition.AudiologyInstrumentConfig.Firmware != Firmware.Roxo)
                        {
                            returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162262_76C08A49_F386_417A_9687_0F96230DFD6F);
                        }
                        else
                        {
                            returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162255_3600C51A_2143_42EF_ACA4_2DE6F02AB61E);
                        }
                    }
                    else if (definition.SupportsAudiologyFeature(AudiologyFeature.Twofish) || definition.SupportsAudiologyFeature(AudiologyFeature.DualMemory))
                    {
                        returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162252_3C7E8842_576C_43F0_BEF8_3C08D3DFA7E3);
                    }
                    else
                    {
                        returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162255_3600C51A_2143_42EF_ACA4_2DE6F02AB61E);
                    }

                    break;

                // Only the GolfFitting flag decides between the two screening keys; firmware and
                // family are not read.
                case Synonyms.FitRangeScreening:
                    if (definition.SupportsAudiologyFeature(AudiologyFeature.GolfFitting))
                    {
                        returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162343_7537C56B_E198_4DA0_B9FD_AA5AEB57C325);
                    }
                    else
                    {
                        returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162344_53883EBD_7600_4FA0_9F26_F0EC2648C28A);
                    }

                    break;

                // SpeechPlus and Thrive here are the fallback labels. When TeslaBaseHandler or
                // OpalHandler sits above, they answer these synonyms first with different keys.
                case Synonyms.SpeechPlus:
                    returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162351_08AEA324_D098_4577_BC44_0C0FFD953983);
                    break;

                case Synonyms.Thrive:
                    returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162350_F8DB4ED5_FEFF_4A13_A504_6000B760CB66);
                    break;

                // OpalHandler returns a different key for WindDetect, so families given the Opal
                // handler show the Opal text instead of this one.
                case Synonyms.WindDetect:
                    returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162423_89CC68E4_DB7E_41DD_91E3_DA17A70A8296);
                    break;

                case Synonyms.BluetoothOff:
                    returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162422_D73A9EDC_0A1A_4422_86FE_D3A116724CCA);
                    break;

                case Synonyms.WindNoiseReduction:
                    returnValue = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_1637798);
                    break;

                case Synonyms.MusicFeedback:
                    // Returns directly rather than through returnValue; the result is the same
                    // either way.
                    if (ProductFamilyExtensions.IsParisOrNewer2_4GHz(definition.AudiologyInstrumentConfig.ProductFamily))
                    {
                        return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162431_1B7B027C_B2F8_47E7_A754_4C0911A2BA46);
                    }

                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162336_CB8261BB_31C8_44AE_9900_4E3E287B98AA);
                // Unlisted synonyms return the still-null returnValue, the same result the
                // trailing return would give.
                default:
                    return returnValue;
            }

            // Reached by break from every case that assigned returnValue.
            return returnValue;
        }

        /// <summary>
        /// Labels for Roxo firmware. AudioMatrix maps to an empty string, which counts as answered,
        /// not null, so lower handlers are not asked.
        /// </summary>
        private static string RoxoHandler(Synonyms synonym, AudiologyInstrumentDefinition definition)
        {
            // Each case returns directly. Synonyms without a case drop out of the switch to the
            // null return below.
            switch (synonym)
            {
                case Synonyms.DigiFocus:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162402_4AC653AC_F85C_4363_82F9_358634E9B22B);
                case Synonyms.Feedbackresponse:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162408_D3C4C113_00C7_4F7E_B20E_E64BFF74A670);
                case Synonyms.Mechanicalresponse:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162407_5C5DCAEB_174F_44C1_80BC_459D42BF3863);
                case Synonyms.DigitalNoiseGate:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162411_44EAD444_35DE_4276_B344_6C3305F9BCA4);
                case Synonyms.WhistleControl:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162408_0804F7B0_44A0_47EB_823F_BF997F99F234);
                case Synonyms.FeedbackCancel:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162413_65E27F67_203B_4F13_813F_2251C22ABAD3);
                case Synonyms.TransientNoiseControl:
                    // Thrive is decided by product line ID range, not by a feature flag.
                    if (IsThrive(definition.AudiologyInstrumentConfig.ProductLineIncludeID))
                    {
                        // This Thrive key is the same one TatraBaseHandler returns for
                        // TransientNoiseControl.
                        return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162414_49BE65D9_DD93_4286_B1A1_C54A4907929E);
                    }
                    else
                    {
                        return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162413_1DD16BDB_0C45_4A09_9251_931B70F9C0AC);
                    }

                case Synonyms.EquaFitJrScreening:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162415_CEC8254C_E353_40A3_8336_3E616BD9D0F8);
                case Synonyms.AutoOmni:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162426_7FDF3CEF_FDE7_4EC1_88A3_219245D00853);
                case Synonyms.DynamicLL:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162428_4E9B42BD_9504_4BF1_AFDA_F00D7F4C43CB);
                case Synonyms.AudioMatrix:
                    return string.Empty;
            }

            // Null for every unlisted synonym, including DirectionalMicrophone and MultiMemory,
            // which then fall to HiaBaseHandler, the only handler below this one on Roxo.
            return null;
        }

        /// <summary>
        /// Tatra-level labels used by the Tatra, Tesla, Tsunami and Tertiary firmware chains. It
        /// returns null for synonyms it does not list, such as MultiMemory or SpeechPlus, so
        /// HiaBaseHandler below can label them.
        /// </summary>
        private static string TatraBaseHandler(Synonyms synonym, AudiologyInstrumentDefinition definition)
        {
            switch (synonym)
            {
                // DigiFocus wording depends on the AutoOmniMultiMemory flag, the same flag
                // TeslaBaseHandler checks for AutoOmni.
                case Synonyms.DigiFocus:
                    if (definition.SupportsAudiologyFeature(AudiologyFeature.AutoOmniMultiMemory))
                    {
                        return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162281_DD776BB5_5CDA_4288_A08C_A2C784C248D0);
                    }
                    else
                    {
                        return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162281_E21EB507_E4B7_4500_A206_AA598BB12FEF);
                    }

                // A fixed key with no Twofish check; it is the key HiaBaseHandler picks only when
                // Twofish is supported.
                case Synonyms.DirectionalMicrophone:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162252_06144B50_5398_4517_B01B_75D50714F8ED);

                case Synonyms.Feedbackresponse:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162253_5CFE5861_1DE5_43A6_9547_B9EF3A3BDB1A);
                case Synonyms.Mechanicalresponse:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_1637406);
                // Two synonyms share one key. BLEHandler returns this same key for them, so a BLE
                // handler above gives the same text for these two.
                case Synonyms.DigitalNoiseGate:
                case Synonyms.WhistleControl:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162252_4E4F7C41_9E84_4654_B33F_B0AADB54C413);
                case Synonyms.FeedbackCancel:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_1637409);
                // TransientNoiseControl and EquaFitJrScreening share one key.
                case Synonyms.TransientNoiseControl:
                case Synonyms.EquaFitJrScreening:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162414_49BE65D9_DD93_4286_B1A1_C54A4907929E);
                case Synonyms.WindReduction:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162287_B8E0AAE6_18C6_401D_8B88_5B6F62ED95F3);
                case Synonyms.EquaFitScreening:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162292_386B7057_17AA_4D0C_920A_59E2E16D7FAA);
                case Synonyms.AutoOmni:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162347_94897AC2_444E_4EEF_8B04_F97D673115EF);
                case Synonyms.DynamicLL:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_1637429);

                case Synonyms.DigitalNoiseReduction:
                    // TopazC, Lynx and Lemur take the same label as tiers below Ota3, even if
                    // their tier is Ota3 or higher.
                    if ((definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.TopazC)
                        || definition.AudiologyInstrumentConfig.ProductFamily.IsLynxProductFamily()
                        || definition.AudiologyInstrumentConfig.ProductFamily.IsLemurProductFamily())
                    {
                        return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162365_339C969E_6028_4D2D_813B_976F7488CC52);
                    }
                    else if (definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThanOrEqualTo(ProductTier.Ota3))
                    {
                        return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162364_76B9F94F_601E_43B2_886F_C4F49100E0FA);
                    }
                    else
                    {
                        return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162365_339C969E_6028_4D2D_813B_976F7488CC52);
                    }

                case Synonyms.DynamicDL:
                    // Embeds this handler's own DigitalNoiseReduction label into a format string.
                    // The nested call must not route back to DynamicDL.
                    return string.Format(CultureInfo.InvariantCulture, AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162439_4C2C1C90_6F4E_46F1_BA51_F09A08157265), TatraBaseHandler(Synonyms.DigitalNoiseReduction, definition));

                // Null passes shared synonyms such as MultiMemory or WindDetect down to
                // HiaBaseHandler.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Tier-based labels. Unmatched synonyms or tiers fall through to null.
        /// </summary>
        private static string Topaz1Handler(Synonyms synonym, AudiologyInstrumentDefinition definition)
        {
            if (synonym == Synonyms.FeaturesMarketingImage)
            {
                // Builds an image key, not translated text. For example, 16 channels gives
                // "featuresMarketingImageTopaz16".
                return "featuresMarketingImageTopaz" + definition.ChannelCount.ToString();
            }

            // Apart from the image key, every result depends on the tier. A tier without a case
            // skips the switch and returns null.
            switch (definition.AudiologyInstrumentConfig.ProductFamily.Tier())
            {
                // Ota1, Ota2 and Ota3 each have their own AudioMatrix key. The Topaz1 tier shares
                // its key with Topaz2 and Topaz3.
                case ProductTier.Ota1:
                    if (synonym == Synonyms.AudioMatrix)
                    {
                        return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162256_CDDA4E41_E9EC_4CA4_A1FA_2005673B837A);
                    }

                    // break rather than return null, so every unmatched synonym leaves through the
                    // single return at the end.
                    break;

                case ProductTier.Ota2:
                    if (synonym == Synonyms.AudioMatrix)
                    {
                        return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162257_73CA0468_61F8_42AA_8E70_3EBB72F97C99);
                    }

                    break;
                case ProductTier.Ota3:
                    if (synonym == Synonyms.AudioMatrix)
                    {
                        return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162252_B6D6B52B_1DFF_4683_870E_4D3694F6B891);
                    }

                    break;

                case ProductTier.Topaz1:
                    if (synonym == Synonyms.AudioMatrix)
                    {
                        return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162252_AC8B7440_358A_4C63_8E22_33F000DA28D8);
                    }

                    break;

                case ProductTier.Topaz2:
                case ProductTier.Topaz3:
                    // Only tiers Topaz2 and Topaz3 override noise and feedback wording; other
                    // tiers override AudioMatrix alone.
                    switch (synonym)
                    {
                        case Synonyms.AudioMatrix:
                            return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162252_AC8B7440_358A_4C63_8E22_33F000DA28D8);
                        case Synonyms.DigitalNoiseGate:
                        case Synonyms.WhistleControl:
                            return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162365_368F0067_E379_49EE_81BF_A572A93287C5);
                        case Synonyms.FeedbackCancel:
                            return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162424_AD1CFE28_0142_4DA9_A946_99538ABF54A8);
                        case Synonyms.TransientNoiseControl:
                        case Synonyms.EquaFitJrScreening:
                            return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162365_5887F750_C508_47CB_A385_82826F4EFE87);
                        case Synonyms.WindReduction:
                            return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162457_AD1CFE28_0142_4DA9_A946_99538ABF54A8);
                    }

                    break;
            }

            // Null for any tier without a case and for any synonym the matched tier does not
            // override.
            return null;
        }

        /// <summary>
        /// Overrides only DigitalNoiseReduction and sits above TatraBaseHandler, so it replaces the
        /// Tatra label on Topaz1 to Topaz3 tiers. DynamicDL still embeds the Tatra label, because
        /// TatraBaseHandler calls itself directly rather than going back through the chain.
        /// </summary>
        private static string Topaz3Handler(Synonyms synonym, AudiologyInstrumentDefinition definition)
        {
            if (synonym == Synonyms.DigitalNoiseReduction)
            {
                // Applies only to Topaz1–Topaz3 tiers. Other tiers return null and fall back to
                // the Tatra base label.
                if ((definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Topaz1)
                    || (definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Topaz2)
                    || (definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Topaz3))
                {
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162025_30E9E324_E657_4E73_8929_C58E475CED85);
                }
            }

            return null;
        }

        /// <summary>
        /// Labels DigitalNoiseGate, WhistleControl and TransientNoise and returns null for the
        /// rest. The definition argument is not read, so the result depends only on the synonym.
        /// </summary>
        private static string BLEHandler(Synonyms synonym, AudiologyInstrumentDefinition definition)
        {
            switch (synonym)
            {
                case Synonyms.DigitalNoiseGate:
                case Synonyms.WhistleControl:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162252_4E4F7C41_9E84_4654_B33F_B0AADB54C413);
                case Synonyms.TransientNoise:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162500_E872A123_AD34_4F43_81F2_DB9D2766E753);
            }

            return null;
        }

        /// <summary>
        /// Same three synonyms as BLEHandler, with the same TransientNoise key but a different key
        /// for DigitalNoiseGate and WhistleControl. The definition is not read.
        /// </summary>
        private static string Opal2Handler(Synonyms synonym, AudiologyInstrumentDefinition definition)
        {
            switch (synonym)
            {
                case Synonyms.DigitalNoiseGate:
                case Synonyms.WhistleControl:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162372_CDA2E626_C31E_45BD_958F_69DD6D00DDBE);
                case Synonyms.TransientNoise:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162500_E872A123_AD34_4F43_81F2_DB9D2766E753);
            }

            return null;
        }

        /// <summary>
        /// Labels three synonyms whatever the definition. Its SpeechPlus and Thrive keys are the
        /// same as TeslaBaseHandler's; its WindDetect key differs from HiaBaseHandler's.
        /// </summary>
        private static string OpalHandler(Synonyms synonym, AudiologyInstrumentDefinition definition)
        {
            switch (synonym)
            {
                case Synonyms.SpeechPlus:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162253_003060DC_5721_44B9_9B4F_E86A3C6AED68);
                case Synonyms.Thrive:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162262_62856202_ACE3_4D68_B537_941DAF5E1031);
                case Synonyms.WindDetect:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162260_5DC1B1B4_D185_4C09_8A10_91875CC95D50);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Both bounds are inclusive: 7932 and 7939 return true, while 7931 and 7940 return false.
        /// Only RoxoHandler calls this, for TransientNoiseControl.
        /// </summary>
        private static bool IsThrive(int productLineIncludeID)
        {
            var returnValue = false;

            // Productlines for Thrive
            if (productLineIncludeID >= 7932 && productLineIncludeID <= 7939)
            {
                returnValue = true;
            }

            return returnValue;
        }
    }
}
