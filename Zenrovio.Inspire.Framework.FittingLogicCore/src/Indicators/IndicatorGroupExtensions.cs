/*
 * Extension methods that turn an IndicatorGroup into translated display text and mark the groups
 * that need special composite models. ToLabel maps each group to a UI string. GetEnableIndicator
 * and ToVolumeLabel supply extra data for the accessory stream group only. The Is checks tell
 * callers when those two can be called without throwing.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Indicators
{
    public static class IndicatorGroupExtensions
    {
        public static string ToLabel(this IndicatorGroup indicatorGroup, IAudiologyInstrument leftAI, IAudiologyInstrument rightAI)
        {
            // Each case looks up a string by key through UITranslator, so the text follows the
            // current UI language. A group with no case falls to the fixed default text.
            switch(indicatorGroup)
            {
                case IndicatorGroup.VC:
                    return UITranslator.GetString(InspireStringKeys.global_VC);
                case IndicatorGroup.Tinnitus:
                    return UITranslator.GetString(InspireStringKeys.VCTab_Tinnitus);
                case IndicatorGroup.CrosVCBalance:
                    return UITranslator.GetString(InspireStringKeys.global_VCPlug_Eq_Balanced);
                case IndicatorGroup.CrosBalance:
                    return UITranslator.GetString(InspireStringKeys.global_VCPlug_Balanced);
                case IndicatorGroup.LowBattery:
                    return UITranslator.GetString(InspireStringKeys.Synonym_BatteryLow);
                case IndicatorGroup.MemChange:
                    return UITranslator.GetString(InspireStringKeys.Synonym_MemoryChange);
                case IndicatorGroup.PowerOn:
                    return UITranslator.GetString(InspireStringKeys.Synonym_PowerOn);
                case IndicatorGroup.Telephone:
                    return UITranslator.GetString(InspireStringKeys.Synonym_Telephone);
                case IndicatorGroup.Standby:
                    // Standby is the only label taken from an instrument's own synonym rather than
                    // a fixed key, so its text can vary by instrument.
                    return GetSynonym(Synonyms.StandbyMode, leftAI, rightAI);
                case IndicatorGroup.T2Wake:
                    return UITranslator.GetString(InspireStringKeys.Synonym_T2Wake);
                case IndicatorGroup.CrosStreamStart:
                    return UITranslator.GetString(InspireStringKeys.global_VCPlug_StreamStart);
                case IndicatorGroup.CrosStreamStop:
                    return UITranslator.GetString(InspireStringKeys.global_VCPlug_StreamStop);
                case IndicatorGroup.TruLinkStreamBoost:
                    return UITranslator.GetString(InspireStringKeys.Synonym_TruLinkStreamBoost);
                case IndicatorGroup.SelfCheckPass:
                    return UITranslator.GetString(InspireStringKeys.Synonym_SelfCheckPass);
                case IndicatorGroup.SelfCheckFail:
                    return UITranslator.GetString(InspireStringKeys.Synonym_SelfCheckFail);
                case IndicatorGroup.Reminder:
                    return UITranslator.GetString(InspireStringKeys.Synonym_Reminder);
                case IndicatorGroup.PhoneAlertIndicator:
                    return UITranslator.GetString(InspireStringKeys.Synonym_BuildIn_Bluetooth);
                case IndicatorGroup.NoiseControl:
                   return UITranslator.GetString(InspireStringKeys.NoiseControl_Amplification);
                case IndicatorGroup.SpecialFeature:
                    return UITranslator.GetString(InspireStringKeys.Synonym_SpecialFeature);
                case IndicatorGroup.InformativeMemories:
                    // Shares its key with MemChange, so both groups show the same label.
                    return UITranslator.GetString(InspireStringKeys.Synonym_MemoryChange);
                case IndicatorGroup.InformativeMemoryTelephone:
                    // Shares its key with Telephone, so both groups show the same label.
                    return UITranslator.GetString(InspireStringKeys.Synonym_Telephone);
                case IndicatorGroup.VCMax:
                    return UITranslator.GetString(InspireStringKeys.VCIndicatorProperties_MaxLimit);
                case IndicatorGroup.VCMin:
                    return UITranslator.GetString(InspireStringKeys.VCIndicatorProperties_MinLimit);
                case IndicatorGroup.VCIncrease:
                    return UITranslator.GetString(InspireStringKeys.VCIndicatorProperties_VolumeIncrease);
                case IndicatorGroup.VCDecrease:
                    return UITranslator.GetString(InspireStringKeys.VCIndicatorProperties_VolumeDecrease);
                case IndicatorGroup.VCProgrammed:
                    return UITranslator.GetString(InspireStringKeys.VCIndicatorProperties_Programmed);
                case IndicatorGroup.PowerOff:
                    return UITranslator.GetString(InspireStringKeys.FittingInstrument_Synonym_OffMode);
                case IndicatorGroup.AccessoryStream:
                    return UITranslator.GetString(InspireStringKeys.VCTab_AccessoryStream);
                case IndicatorGroup.AutoFallManagement:
                    // The automatic and manual fall management groups use different keys even
                    // though both get the fall management model.
                    return UITranslator.GetString(InspireStringKeys.Fall_Management_Tab);
                case IndicatorGroup.ManualFallManagment:
                    return UITranslator.GetString(InspireStringKeys.Synonym_Balance_Break_Indicator);
                case IndicatorGroup.PersonalAssistant:
                    return UITranslator.GetString(InspireStringKeys.Synonym_PersonalAssistant);
                case IndicatorGroup.TuningAssistant:
                    return UITranslator.GetString(InspireStringKeys.Tuning_Assistant);
                default:
                    // Unlike every other case, this text is not passed through UITranslator.
                    return "Unknown Indicator";
            }
        }

        private static string GetSynonym(Synonyms synonym, IAudiologyInstrument leftAI, IAudiologyInstrument rightAI)
        {
            // The left instrument is preferred, and the right is used only when left is null. If
            // both are null, inst is null when the synonym is requested.
            IAudiologyInstrument inst = leftAI == null ? rightAI : leftAI;
            return inst.GetTranslatedSynonym(synonym);
        }

        /// <summary>
        /// There are certain indicators that have associated Enabled indicators. These are indicators where once enabled always enabled.
        /// Currently only implemented for VCAS.
        /// </summary>
        public static IndicatorID GetEnableIndicator(this IndicatorGroup indicatorGroup)
        {
            if (indicatorGroup == IndicatorGroup.AccessoryStream)
            {
                return IndicatorID.VCIncrease;
            }

            // The message names the group so the failing call can be traced. Callers avoid this by
            // checking IsEnablePlusVolumeIndicator first.
            throw new InvalidOperationException("There is no enabled indicator for the indicatorGroup in question: " + indicatorGroup);
        }

        public static bool IsEnablePlusVolumeIndicator(this IndicatorGroup indicatorGroup)
        {
            // True for exactly the one group that GetEnableIndicator and ToVolumeLabel accept.
            return indicatorGroup == IndicatorGroup.AccessoryStream;
        }

        public static bool IsFallManagmentIndicator(this IndicatorGroup indicatorGroup)
        {
            // Both fall management groups are treated alike when choosing the model type.
            return indicatorGroup == IndicatorGroup.AutoFallManagement || indicatorGroup == IndicatorGroup.ManualFallManagment;
        }

        public static string ToVolumeLabel(this IndicatorGroup indicatorGroup)
        {
            // Only AccessoryStream has a volume label, which is used for the second control of the
            // enable-plus-volume model.
            if (indicatorGroup == IndicatorGroup.AccessoryStream)
            {
                return UITranslator.GetString(InspireStringKeys.VCTab_StreamVolume);
            }

            // Throws for every other group, in the same way as GetEnableIndicator.
            throw new InvalidOperationException("There is no volume label for the indicatorGroup in question: " + indicatorGroup);
        }
    }
}
