/*
 * Turns an option choice's integer index into the display label for the second-generation
 * experience levels, overriding the base mediator's naming hook.
 * GetMediatedNameFromOptionAdjustment casts the index to ExperienceLevelGeneration2 and, depending
 * on the inherited _useShortNames flag, passes it to one of two private switch methods. The short
 * form reads level-numbered strings from AudiologyTranslator, while the full form reads named
 * strings from UITranslator. Both return an empty string for an index outside the five listed
 * levels.
 */
using System;
using System.Text;
using System.Windows.Automation;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.ExperienceManager
{
    public class ExperienceManagerGen2OptionAdjustmentMediator : ExperienceManagerOptionAdjustmentMediator
    {
        public ExperienceManagerGen2OptionAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, IBinauralTransactionManager binauralTxManager, Func<Side, Side> getAutoAccEnabledSideFilter, bool enableThreeEvenIfAutoAccIsOn, bool useShortNames)
            : base(applyChangesBinaurally, mediatedAdjustments, binauralTxManager, getAutoAccEnabledSideFilter, enableThreeEvenIfAutoAccIsOn, useShortNames)
        {
        }

        /// <summary>
        /// Only i feeds the lookup, so a given index gets the same label on either side.
        /// </summary>
        internal override string GetMediatedNameFromOptionAdjustment(Side side, int i)
        {
            if (!_useShortNames)
            {
                return GetNameForExperienceLevelGeneration2((ExperienceLevelGeneration2)i);
            }

            return GetShortNameForExperienceLevelGeneration2((ExperienceLevelGeneration2)i);
        }

        private string GetShortNameForExperienceLevelGeneration2(ExperienceLevelGeneration2 level)
        {
            // Beginner through Experienced map in order to the level 1 to 4 short-name keys; Task
            // has no translated key here and uses the literal letter "T".
            switch (level)
            {
                case ExperienceLevelGeneration2.Beginner:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.ExperienceQualityLevel1ShortName);
                case ExperienceLevelGeneration2.Comfort:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.ExperienceQualityLevel2ShortName);
                case ExperienceLevelGeneration2.Balanced:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.ExperienceQualityLevel3ShortName);
                case ExperienceLevelGeneration2.Experienced:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.ExperienceQualityLevel4ShortName);
                case ExperienceLevelGeneration2.Task:
                    return "T";
                // An index outside the enum's named values ends up here, because the cast in the
                // caller does not check it.
                default:
                    return string.Empty;
            }
        }


        private string GetNameForExperienceLevelGeneration2(ExperienceLevelGeneration2 level)
        {
            // Unlike the short form, every level including Task is looked up in UITranslator, so
            // all five full names are localized.
            switch (level)
            {
                case ExperienceLevelGeneration2.Beginner:
                    return UITranslator.GetString(InspireStringKeys.ExperienceLevelBeginnerName);
                case ExperienceLevelGeneration2.Comfort:
                    return UITranslator.GetString(InspireStringKeys.ExperienceLevelComfortName);
                case ExperienceLevelGeneration2.Balanced:
                    return UITranslator.GetString(InspireStringKeys.ExperienceLevelBalancedName);
                case ExperienceLevelGeneration2.Experienced:
                    return UITranslator.GetString(InspireStringKeys.ExperienceLevelExperiencedName);
                case ExperienceLevelGeneration2.Task:
                    return UITranslator.GetString(InspireStringKeys.ExperienceLevelTaskName);
                default:
                    return string.Empty;
            }
        }
    }
}
