/*
 * Shows, side by side, the indicator settings on which the right and left hearing instruments
 * disagree, and lets the user pick one side to copy to the other. RefreshViewModel asks
 * BinauralSynchronizer for the conflicts, grouped by IndicatorConflicts kind. It turns each kind
 * into one Category per side, whose items are translated strings built by the Get…Strings helpers.
 * SelectCommand runs SelectMaster for the chosen side and then checks again: with no conflicts
 * left the dialog closes through CloseCommandExecuted, otherwise both lists are rebuilt. When a
 * voice-language choice does not match the other side's VoiceLanguageInEEPROM, that check is left
 * to the FeatureCommandCompleted handler, which stays subscribed until the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using static Zenrovio.Hia.Audiology.Instrument.BinauralSynchronizer;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    /// <summary>
    /// Because of NonShared, MEF builds a new instance for every import, so each dialog gets its
    /// own event subscription and its own lists.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class IndicatorConflictResolutionViewModel : AdjustmentFittingViewModel
    {
        #region private properties

        /// <summary>
        /// Told, on close, which page to show after the dialog.
        /// </summary>
        private IInitialNavigationProvider _InitialNavigationProvider;
        /// <summary>
        /// Kept so that the FeatureCommandCompleted handler added in the constructor can be removed
        /// again in FireCloseCommandExecuted.
        /// </summary>
        private VoiceIndicatorsDownloadManager _DownloadManager;

        /// <summary>
        /// Conflicts from the latest RefreshViewModel; ExecuteSelect reads it to learn whether a
        /// voice-language conflict is pending.
        /// </summary>
        private Dictionary<IndicatorConflicts, List<IndicatorID>> _IndicatorConflictCategories;
        /// <summary>
        /// Both commands are created on the first read of their property and reused after that.
        /// </summary>
        private DelegateCommand _CancelCommand;
        private DelegateCommand _SelectCommand;

        /// <summary>
        /// Maps each indicator to the string key of its display name. Every id that reaches an
        /// indexer lookup in GetStimulusStrings, GetMemoryIndicatorStimulusString or
        /// GetSpeechAlertStrings needs an entry here, because the Dictionary indexer throws
        /// KeyNotFoundException for a missing key. Some ids map to keys outside the
        /// Conflict_Detection series, such as the IndicatorsInfoStream ones.
        /// </summary>
        private readonly Dictionary<IndicatorID, InspireStringKeys> _indicatorStringMappings = new Dictionary<IndicatorID, InspireStringKeys>
        {
            {IndicatorID.IGen0, InspireStringKeys.Indicator_Conflict_Resolution_GenNone },
            {IndicatorID.IGen1, InspireStringKeys.Indicator_Conflict_Detection1 },
            {IndicatorID.IGen2, InspireStringKeys.Indicator_Conflict_Detection2 },
            {IndicatorID.IGen17, InspireStringKeys.Indicator_Conflict_Detection17 },
            {IndicatorID.IGen3, InspireStringKeys.Indicator_Conflict_Detection3 },
            {IndicatorID.IGen4, InspireStringKeys.Indicator_Conflict_Resolution_Gen4 },
            {IndicatorID.IGen5, InspireStringKeys.Indicator_Conflict_Detection5 },
            {IndicatorID.IGen6, InspireStringKeys.Indicator_Conflict_Resolution_Gen6 },
            {IndicatorID.IGen19, InspireStringKeys.Indicator_Conflict_Detection19 },
            {IndicatorID.IGen7, InspireStringKeys.Indicator_Conflict_Resolution_Gen7 },
            {IndicatorID.IGen8, InspireStringKeys.Indicator_Conflict_Detection8 },
            {IndicatorID.IGen9, InspireStringKeys.Indicator_Conflict_Detection9 },
            {IndicatorID.IGen10, InspireStringKeys.Indicator_Conflict_Detection10 },
            {IndicatorID.IGen11, InspireStringKeys.Indicator_Conflict_Detection11 },
            {IndicatorID.IGen12, InspireStringKeys.Indicator_Conflict_Detection12 },
            {IndicatorID.IGen13, InspireStringKeys.Indicator_Conflict_Detection13 },
            {IndicatorID.IGen14, InspireStringKeys.Indicator_Conflict_Detection14 },
            {IndicatorID.IGen15, InspireStringKeys.Indicator_Conflict_Detection15 },
            {IndicatorID.IGen16, InspireStringKeys.Indicator_Conflict_Detection16 },
            {IndicatorID.IGen18, InspireStringKeys.Indicator_Conflict_Detection18 },
            {IndicatorID.IGen20, InspireStringKeys.Indicator_Conflict_Detection20 },
            {IndicatorID.IGen22, InspireStringKeys.Indicator_Conflict_Detection22 },
            {IndicatorID.IGen21, InspireStringKeys.Indicator_Conflict_Detection21 },
            {IndicatorID.IGen23, InspireStringKeys.Indicator_Conflict_Detection23 },
            {IndicatorID.IGen26, InspireStringKeys.Indicator_Conflict_Detection26 },
            {IndicatorID.IGen27, InspireStringKeys.Indicator_Conflict_Detection27 },
            {IndicatorID.IGen28, InspireStringKeys.Indicator_Conflict_Detection28 },
            {IndicatorID.IGen29, InspireStringKeys.Indicator_Conflict_Detection29 },
            {IndicatorID.IGen31, InspireStringKeys.Indicator_Conflict_Detection31 },
            {IndicatorID.IGen32, InspireStringKeys.Indicator_Conflict_Detection32 },
            {IndicatorID.IGen33, InspireStringKeys.Indicator_Conflict_Detection33},
            {IndicatorID.IGen34, InspireStringKeys.Indicator_Conflict_Detection34 },
            {IndicatorID.IGen35, InspireStringKeys.Indicator_Conflict_Detection35 },
            {IndicatorID.IGen36, InspireStringKeys.Indicator_Conflict_Detection36 },
            {IndicatorID.IGen38, InspireStringKeys.IndicatorsInfoStream1 },
            {IndicatorID.IGen39, InspireStringKeys.IndicatorsInfoStream2 },
            {IndicatorID.IGen41, InspireStringKeys.IndicatorsInfoStream4 },
            {IndicatorID.IGen40, InspireStringKeys.IndicatorsInfoStream3 },
            {IndicatorID.IGen42, InspireStringKeys.Indicator_Conflict_Detection42 },
            {IndicatorID.IGen43, InspireStringKeys.Indicator_Conflict_Detection43 },
            {IndicatorID.IGen44, InspireStringKeys.Indicator_Conflict_Detection44 },
            {IndicatorID.IGen45, InspireStringKeys.Indicator_Conflict_Detection45 },
            {IndicatorID.IGen46, InspireStringKeys.Indicator_Conflict_Detection46 },
            {IndicatorID.IGen47, InspireStringKeys.Indicator_Conflict_Detection47 },
        };

        #endregion
        /// <summary>
        /// The subscription made here is removed in FireCloseCommandExecuted; until then every
        /// completed voice-indicator command triggers a conflict check. RefreshViewModel runs last
        /// so both lists are filled before the view binds, and it reads _RightFI and _LeftFI, which
        /// must be usable once the base constructor returns.
        /// </summary>
        [ImportingConstructor]
        public IndicatorConflictResolutionViewModel(IInitialNavigationProvider initialNavigationProvider, IFittingViewModelContext context, VoiceIndicatorsDownloadManager voiceDownloadManager)
            : base(context)
        {
            _InitialNavigationProvider = initialNavigationProvider;
            _DownloadManager = voiceDownloadManager;
            voiceDownloadManager.VoiceIndicatorsCommandManager.FeatureCommandCompleted += VoiceIndicatorsCommandManager_FeatureCommandCompleted;
            RefreshViewModel();

        }

        /// <summary>
        /// Rebuilds both side lists from the current instrument state. Each conflict kind produces
        /// two categories with the same enum name and title, but with item text read from their own
        /// side, so row i of the right list lines up with row i of the left. A kind that
        /// GetCategoryName does not know yields an empty title and a null ItemList.
        /// </summary>
        public void RefreshViewModel()
        {
            _IndicatorConflictCategories = BinauralSynchronizer.GetIndicatorConflicts(_RightFI.Instrument, _LeftFI.Instrument);
            List<Category> tempCategoryListRight = new List<Category>();
            List<Category> tempCategoryListLeft = new List<Category>();
            foreach (var indicatorConflictCategory in _IndicatorConflictCategories)
            {
                Category tempCategoryRight = new Category()
                {
                    CategoryEnumName = indicatorConflictCategory.Key.ToString(),
                    CategoryName = GetCategoryName(indicatorConflictCategory.Key),
                    ItemList = GetItemList(indicatorConflictCategory.Key, indicatorConflictCategory.Value, Side.Right)
                };

                tempCategoryListRight.Add(tempCategoryRight);
                Category tempCategoryLeft = new Category()
                {
                    CategoryEnumName = indicatorConflictCategory.Key.ToString(),
                    CategoryName = GetCategoryName(indicatorConflictCategory.Key),
                    ItemList = GetItemList(indicatorConflictCategory.Key, indicatorConflictCategory.Value, Side.Left)
                };

                tempCategoryListLeft.Add(tempCategoryLeft);

            }

            // The lists are replaced whole rather than edited in place, and each replacement is
            // announced so an open dialog shows the new rows.
            RightCategoryList = tempCategoryListRight;
            LeftCategoryList = tempCategoryListLeft;
            RaisePropertyChanged(() => RightCategoryList);
            RaisePropertyChanged(() => LeftCategoryList);
        }

        /// <summary>
        /// Gives the translated heading for the four handled conflict kinds; any other kind gets
        /// string.Empty rather than an exception. It is static and reads no instance state.
        /// </summary>
        public static string GetCategoryName(IndicatorConflicts indicatorConflictCategory)
        {
            switch (indicatorConflictCategory)
            {
                case IndicatorConflicts.GenNone_33:
                    return UITranslator.GetString(InspireStringKeys.Indicator_Conflict_Voice_Language);
                case IndicatorConflicts.Gen8_38:
                    return UITranslator.GetString(InspireStringKeys.Indicator_Conflict_Level_Dependancy);
                case IndicatorConflicts.Gen2_169:
                    return UITranslator.GetString(InspireStringKeys.Indicator_Conflict_Stimulus);
                case IndicatorConflicts.Gen2_170:
                    return UITranslator.GetString(InspireStringKeys.Indicator_Conflict_Speech_Alert);
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Dispatches to the per-kind builder for the instrument on the given side. Only the
        /// stimulus and speech-alert builders use the conflicting ids; voice language and level
        /// dependency each yield one item describing that side's whole setting. Unhandled kinds
        /// return null.
        /// </summary>
        private List<CategoryItem> GetItemList(IndicatorConflicts indicatorConflictCategory, IEnumerable<IndicatorID> conflictingItems, Side side)
        {
            switch (indicatorConflictCategory)
            {
                case IndicatorConflicts.GenNone_33:
                    return GetVoiceLanguageStrings(GetInstrument(side).Instrument);
                case IndicatorConflicts.Gen8_38:
                    return GetLevelDependancyStrings(GetInstrument(side).Instrument);
                case IndicatorConflicts.Gen2_169:
                    return GetStimulusStrings(GetInstrument(side).Instrument, conflictingItems);
                case IndicatorConflicts.Gen2_170:
                    return GetSpeechAlertStrings(GetInstrument(side).Instrument, conflictingItems);
                default:
                    return null;
            }
        }

        private List<CategoryItem> GetVoiceLanguageStrings(IAudiologyInstrument ai)
        {
            return new List<CategoryItem>(){ new CategoryItem()
            {
                // The direct cast throws InvalidCastException if the "VoiceLanguage" adjustment is
                // not an IInstrumentAdjustment.
                ItemName = ((IInstrumentAdjustment)ai.Adjustments["VoiceLanguage"]).PerformanceString
            }};
        }

        private List<CategoryItem> GetLevelDependancyStrings(IAudiologyInstrument ai)
        {
            var categoryItems = new List<CategoryItem>();
            // Position 0 reads as Normal and any other position as Reversed, so position 2 would
            // also show Reversed.
            if (((IPositionAdjustment)ai.IndicatorMgr.IndicatorLevelDependency).Position == 0)
            {
                categoryItems.Add(new CategoryItem() { ItemName = UITranslator.GetString(InspireStringKeys.Indicator_Conflict_Normal) });
            }
            else
            {
                categoryItems.Add(new CategoryItem() { ItemName = UITranslator.GetString(InspireStringKeys.Indicator_Conflict_Reversed) });
            }
            return categoryItems;
        }

        /// <summary>
        /// Builds one "Name: value" line per conflicting indicator, in StimulusSort order. OrderBy
        /// is stable, so ids with the same rank, such as IGen0 and IGen1 (both 0), keep the order
        /// the conflict list gave them. Voice indicators on instruments without the Gen3Gen5
        /// feature show Chimes or Tone, memory indicators go through
        /// GetMemoryIndicatorStimulusString, and the rest show their frequency's PerformanceString.
        /// </summary>
        private List<CategoryItem> GetStimulusStrings(IAudiologyInstrument ai, IEnumerable<IndicatorID> conflictingItems)
        {
            var categoryItems = new List<CategoryItem>();

            // True only when the feature is present and the style adjustment exists with value 1;
            // a missing adjustment makes ?.Value null, and null == 1 is false.
            var hasUniqueVolumeControlIndicatorItems =
                ai.Has(AudiologyFeature.IndicatorStimulusUniqueVolumeControlIndicatorsAdjustment) &&
                ai.Adjustments["VolumeControlIndicatorStyle"]?.Value == 1;

            var isGenThreeGenFive = ai.Has(AudiologyFeature.Gen3Gen5StimulusAdjustments);

            foreach (var id in conflictingItems.OrderBy(StimulusSort))
            {
                var tempString = string.Empty;

                // This tests the feature directly rather than through isGenThreeGenFive; both give
                // the same answer.
                if (ai.IndicatorMgr.Indicators[id].IsVoice && !ai.Has(AudiologyFeature.Gen3Gen5StimulusAdjustments))
                {
                    tempString = string.Format(CultureInfo.InvariantCulture, "{0}: {1}", UITranslator.GetString(_indicatorStringMappings[id]),
                        ai.IndicatorMgr.Indicators[id].IsChimes ? UITranslator.GetString(InspireStringKeys.Indicator_Conflict_Chimes)
                                                                : UITranslator.GetString(InspireStringKeys.Indicator_Conflict_Tone));
                }
                else if (id.IsMemoryIndicator())
                {
                    tempString = GetMemoryIndicatorStimulusString(ai, id, isGenThreeGenFive);
                }
                else
                {
                    // With unique volume-control items, IGen7 is labelled with IGen19's name while
                    // its frequency is still read from IGen7, and IGen5 is left out, because the
                    // continue skips the Add below.
                    var inspireStringId = id;

                    if (hasUniqueVolumeControlIndicatorItems)
                    {
                        if (id == IndicatorID.IGen7)
                        {
                            inspireStringId = IndicatorID.IGen19;
                        }
                        else if (id == IndicatorID.IGen5)
                        {
                            continue;
                        }
                    }

                    // Invariant culture only fixes the "{0}: {1}" layout; both parts are already
                    // translated or formatted strings.
                    tempString = string.Format(CultureInfo.InvariantCulture, "{0}: {1}", UITranslator.GetString(_indicatorStringMappings[inspireStringId]), ai.IndicatorMgr.Indicators[id].Frequency.PerformanceString);
                }

                categoryItems.Add(new CategoryItem() { ItemName = tempString });
            }

            return categoryItems;
        }

        /// <summary>
        /// Formats a memory indicator as "index. name: value". For IGen35 and IGen36 on Gen3/Gen5
        /// instruments, the index is TruLinkStreamBoostIndicatorIndex, the name comes from the
        /// mapping table, and the value is the frequency when Enable is at position 1 and the Off
        /// text otherwise. All other memory indicators use a one-based environment number and the
        /// environment's own name, so an index of 0 becomes "1. name: frequency".
        /// </summary>
        private string GetMemoryIndicatorStimulusString(IAudiologyInstrument ai, IndicatorID indicatorID, bool gen3Indicator)
        {
            string indicatorIndex;
            string indicatorName;
            string indicatorString;

            if (gen3Indicator && (indicatorID == IndicatorID.IGen35 || indicatorID == IndicatorID.IGen36))
            {
                indicatorIndex = ai.IndicatorMgr.Indicators[indicatorID].TruLinkStreamBoostIndicatorIndex().ToString(CultureInfo.CurrentCulture);
                indicatorName = UITranslator.GetString(_indicatorStringMappings[indicatorID]);
                indicatorString = ((IPositionAdjustment)ai.IndicatorMgr.Indicators[indicatorID].Enable).Position == 1 ? ai.IndicatorMgr.Indicators[indicatorID].Frequency.PerformanceString : UITranslator.GetString(InspireStringKeys.Indicator_Conflict_Off);
            }
            else
            {
                indicatorIndex = (ai.IndicatorMgr.Indicators[indicatorID].MemoryEnvironmentIndex() + 1).ToString(CultureInfo.CurrentCulture);
                indicatorName = ai.IndicatorMgr.Indicators[indicatorID].MemoryEnvironmentName(ai);
                indicatorString = ai.IndicatorMgr.Indicators[indicatorID].Frequency.PerformanceString;
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}. {1}: {2}", indicatorIndex, indicatorName, indicatorString);
        }

        /// <summary>
        /// Ranks ids for GetStimulusStrings. The first group ranks 0, then IGen4, IGen5, IGen6,
        /// IGen19, IGen7, IGen8, IGen21, IGen20, IGen23, IGen22, IGen39, IGen40 and IGen41 take
        /// slots 1 to 13 in that order, and IGen24 to IGen36 share rank 14. Any unlisted id returns
        /// -1 and so sorts ahead of rank 0.
        /// </summary>
        private int StimulusSort(IndicatorID id)
        {
            switch (id)
            {
                case IndicatorID.IGenNone:
                case IndicatorID.IGen0:
                case IndicatorID.IGen1:
                case IndicatorID.IGen2:
                case IndicatorID.IGen3:
                case IndicatorID.IGen9:
                case IndicatorID.IGen10:
                case IndicatorID.IGen11:
                case IndicatorID.IGen12:
                case IndicatorID.IGen13:
                case IndicatorID.IGen14:
                case IndicatorID.IGen15:
                case IndicatorID.IGen16:
                case IndicatorID.IGen17:
                case IndicatorID.IGen18:
                case IndicatorID.IGen38:
                case IndicatorID.IGen42:
                case IndicatorID.IGen43:
                case IndicatorID.IGen44:
                case IndicatorID.IGen45:
                case IndicatorID.IGen46:
                case IndicatorID.IGen47:
                    return 0;
                case IndicatorID.IGen4:
                    return 1;
                case IndicatorID.IGen5:
                    return 2;
                case IndicatorID.IGen6:
                    return 3;
                case IndicatorID.IGen19:
                    return 4;
                case IndicatorID.IGen7:
                    return 5;
                case IndicatorID.IGen8:
                    return 6;
                case IndicatorID.IGen21:
                    return 7;
                case IndicatorID.IGen20:
                    return 8;
                case IndicatorID.IGen23:
                    return 9;
                case IndicatorID.IGen22:
                    return 10;
                case IndicatorID.IGen39:
                    return 11;
                case IndicatorID.IGen40:
                    return 12;
                case IndicatorID.IGen41:
                    return 13;
                case IndicatorID.IGen24:
                case IndicatorID.IGen25:
                case IndicatorID.IGen26:
                case IndicatorID.IGen27:
                case IndicatorID.IGen28:
                case IndicatorID.IGen29:
                case IndicatorID.IGen30:
                case IndicatorID.IGen31:
                case IndicatorID.IGen32:
                case IndicatorID.IGen33:
                case IndicatorID.IGen34:
                case IndicatorID.IGen35:
                case IndicatorID.IGen36:
                    return 14;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Unlike the stimulus list, this one keeps the conflict list's order. Each line reads
        /// "Name: Normal" when the indicator's Alert position is 0 and "Name: Reversed" otherwise.
        /// </summary>
        private List<CategoryItem> GetSpeechAlertStrings(IAudiologyInstrument ai, IEnumerable<IndicatorID> conflictingItems)
        {
            var categoryItems = new List<CategoryItem>();
            foreach (var id in conflictingItems)
            {
                string tempString;
                if (((IPositionAdjustment)ai.IndicatorMgr.Indicators[id].Alert).Position == 0)
                {
                    tempString = UITranslator.GetString(InspireStringKeys.Indicator_Conflict_Normal);
                }
                else
                {
                    tempString = UITranslator.GetString(InspireStringKeys.Indicator_Conflict_Reversed);
                }


                tempString = string.Format(CultureInfo.InvariantCulture, "{0}: {1}", UITranslator.GetString(_indicatorStringMappings[id]), tempString);

                categoryItems.Add(new CategoryItem() { ItemName = tempString });
            }
            return categoryItems;
        }


        #region public properties

        /// <summary>
        /// Plain auto-properties without change notification of their own; RefreshViewModel raises
        /// PropertyChanged after assigning them.
        /// </summary>
        public List<Category> RightCategoryList { get; set; }
        public List<Category> LeftCategoryList { get; set; }


        #endregion


        #region Right Command
        /// <summary>
        /// Cancel closes with isCanceled true, which sends navigation to Review, and does not call
        /// SelectMaster.
        /// </summary>
        void ExecuteCancel(object parameter)
        {

            FireCloseCommandExecuted(true);
        }

        public ICommand CancelCommand
        {
            get { return _CancelCommand ?? (_CancelCommand = new DelegateCommand(ExecuteCancel)); }
        }

        public event EventHandler<CloseCommandEventArgs> CloseCommandExecuted;
        /// <summary>
        /// Unsubscribes first, so no later command completion can run another check after closing.
        /// It then picks the next page (Review on cancel, InstrumentConfiguration otherwise) and
        /// raises CloseCommandExecuted with the same flag.
        /// </summary>
        private void FireCloseCommandExecuted(bool isCanceled)
        {
            _DownloadManager.VoiceIndicatorsCommandManager.FeatureCommandCompleted -= VoiceIndicatorsCommandManager_FeatureCommandCompleted;
            _InitialNavigationProvider.NavigateToAfterDialog = isCanceled ? NavigateTo.Review : NavigateTo.InstrumentConfiguration;
            this.CloseCommandExecuted?.Invoke(this, new CloseCommandEventArgs(isCanceled));
        }

        /// <summary>
        /// The command parameter must be a boxed Side; any other value throws InvalidCastException
        /// at the cast. When there is no voice-language conflict, or the chosen side's
        /// VoiceLanguage position is 0, the choice is applied and checked at once.
        /// </summary>
        void ExecuteSelect(object parameter)
        {

            if (!_IndicatorConflictCategories.ContainsKey(IndicatorConflicts.GenNone_33) ||
                ((IPositionAdjustment)GetInstrument((Side)parameter).GetAdjustment("VoiceLanguage")).Position == 0)
            {
                SelectMaster((Side)parameter);
                CheckForConflictsAndClose(false);
                return;
            }

            // Otherwise the other side's VoiceLanguageInEEPROM is compared with the chosen
            // position. If they are equal, the check runs right away; if not, nothing more happens
            // here and the FeatureCommandCompleted handler runs the check later.
            var slave = (Side)(((Side)parameter) == Side.Right ? Side.Left : Side.Right);
            var noDownload = GetInstrument(slave).SideCommServices
                .GetInterface<ISideVoiceIndicatorsServices>().VoiceLanguageInEEPROM ==
                ((IPositionAdjustment)GetInstrument((Side)parameter).GetAdjustment("VoiceLanguage")).Position;

            SelectMaster((Side) parameter);

            if (noDownload)
            {
                CheckForConflictsAndClose(false);
            }
        }

        /// <summary>
        /// Closing is decided by a fresh query, not by _IndicatorConflictCategories, so any
        /// conflicts still left keep the dialog open and are shown again through RefreshViewModel.
        /// </summary>
        private void CheckForConflictsAndClose(bool isCanceled)
        {
            var areConflicts = BinauralSynchronizer.GetIndicatorConflicts(_LeftFI.Instrument, _RightFI.Instrument).Count != 0;
            if (!areConflicts)
            {
                FireCloseCommandExecuted(isCanceled);
            }
            else
            {
                RefreshViewModel();
            }
        }

        /// <summary>
        /// Passes the chosen side first and the other side second to ResolveDifferences, then
        /// flushes pending writes on the other side only.
        /// </summary>
        private void SelectMaster(Side side)
        {
            var slave = (Side)(side == Side.Right ? Side.Left : Side.Right);
            BinauralSynchronizer.ResolveDifferences(GetInstrument(side).Instrument, GetInstrument(slave).Instrument, false);
            // This commits the new changes to the device.
            GetInstrument(slave).SideCommServices.GetInterface<ISideConnectionServices>().FlushPendingWriteTransactionAsync();
        }

        public ICommand SelectCommand
        {
            get { return _SelectCommand ?? (_SelectCommand = new DelegateCommand(ExecuteSelect)); }
        }

        /// <summary>
        /// Each completed voice-indicator command reruns the conflict check, which either closes
        /// the dialog or refreshes both lists.
        /// </summary>
        private void VoiceIndicatorsCommandManager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            CheckForConflictsAndClose(false);
        }

        #endregion
    }

    /// <summary>
    /// One conflict kind as shown for one side: CategoryEnumName holds the IndicatorConflicts
    /// value's ToString, CategoryName the translated title, and ItemList the rows, which are null
    /// for kinds GetItemList does not handle.
    /// </summary>
    public class Category
    {
        public string CategoryEnumName { get; set; }
        public string CategoryName { get; set; }
        public List<CategoryItem> ItemList { get; set; }
    }

    /// <summary>
    /// One displayed row; ItemName is the finished text.
    /// </summary>
    public class CategoryItem
    {
        public string ItemName { get; set; }
    }
}
