/*
 * Builds, for a right and a left hearing instrument, side-by-side lists of pairing conflicts and
 * lets the user pick which side's settings win. At construction, RefreshViewModel asks
 * E2ESynchronizer.GetPairingConflicts for a map from conflict category to conflicting adjustment
 * names. For each category it builds one Category per side, with a localized heading and display
 * items produced by the static per-category builders, which read that side's adjustments.
 * SelectCommand runs any preliminary actions attached to the chosen side's items, recomputes the
 * conflicts and passes both instruments to ResolveDifferences with the chosen side first. It then
 * raises CloseCommandExecuted as not canceled, while CancelCommand raises it as canceled; either
 * way the navigation provider is told which page follows the dialog.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Shared.Controls.WPF;

#endregion

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration
{
    /// <summary>
    /// MEF's NonShared policy gives every import its own instance, so each dialog starts with
    /// category lists computed fresh in its constructor.
    /// </summary>
    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    public class WirelessSettingConflictResolutionViewModel : AdjustmentFittingViewModel
    {
        /// <summary>
        /// Shared navigation state: FireCloseCommandExecuted writes NavigateToAfterDialog on it to
        /// choose the page shown after the dialog closes.
        /// </summary>
        private IInitialNavigationProvider _InitialNavigationProvider;

        #region Construction

        /// <summary>
        /// MEF supplies both arguments. The base constructor runs before this body, so
        /// RefreshViewModel can read the inherited _RightFI and _LeftFI here and the lists are
        /// filled before any binding reads them.
        /// </summary>
        [ImportingConstructor]
        public WirelessSettingConflictResolutionViewModel(IInitialNavigationProvider initialNavigationProvider, IFittingViewModelContext context)
            : base(context)
        {
            _InitialNavigationProvider = initialNavigationProvider;

            RefreshViewModel();
        }
        #endregion

        /// <summary>
        /// Both side lists get one Category per dictionary entry, in the dictionary's enumeration
        /// order, so index i of RightCategoryList and LeftCategoryList refers to the same conflict.
        /// Both sides receive the same conflicting adjustment names (pair.Value); only the
        /// instrument read for headings and values differs.
        /// </summary>
        public void RefreshViewModel()
        {
            // Right instrument first, then left; the returned names are the adjustments whose
            // values differ between the two sides.
            Dictionary<PairingConflictCategories, List<string>> conflictsPairs =
                E2ESynchronizer.GetPairingConflicts(_RightFI.Instrument, _LeftFI.Instrument);
            List<Category> rightCategories = new List<Category>();
            List<Category> leftCategories = new List<Category>();
            foreach (KeyValuePair<PairingConflictCategories, List<string>> pair in conflictsPairs)
            {
                // CategoryEnumName is the raw enum text and is identical on both sides, so the
                // view can match a right category to its left partner.
                Category rightCategory = new Category
                {
                    CategoryEnumName = pair.Key.ToString(),
                    CategoryName = GetCategoryName(pair.Key, Side.Right),
                    ItemList = GetItemList(pair.Key, pair.Value, Side.Right)
                };
                rightCategories.Add(rightCategory);
                Category leftCategory = new Category
                {
                    CategoryEnumName = pair.Key.ToString(),
                    CategoryName = GetCategoryName(pair.Key, Side.Left),
                    ItemList = GetItemList(pair.Key, pair.Value, Side.Left)
                };
                leftCategories.Add(leftCategory);
            }

            // Whole new lists are assigned rather than mutating the existing ones, so a repeated
            // refresh drops categories that no longer conflict.
            RightCategoryList = rightCategories;
            LeftCategoryList = leftCategories;
        }

        /// <summary>
        /// Most categories map to a fixed label. Memories and UserControl depend on features of the
        /// given side's instrument, so the two sides of one category can show different headings.
        /// An unlisted category yields an empty string.
        /// </summary>
        public string GetCategoryName(PairingConflictCategories pairingConflictCategory, Side side)
        {
            switch (pairingConflictCategory)
            {
                case PairingConflictCategories.PushButton:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_WirelessSettingConflictPB);
                case PairingConflictCategories.Memories:
                    // With NonStreamingBoostWithMemories the heading switches to the
                    // audio-streaming-memory label, matching GetStringForNonStreamBoostMemory,
                    // which then adds an indicator frequency to each memory line.
                    if(GetInstrument(side).Instrument.Has(AudiologyFeature.NonStreamingBoostWithMemories))
                    {
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_WirelessSettingConflictAudioStreamingMemory);
                    }
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_WirelessSettingConflictMemory);
                case PairingConflictCategories.RemoteControl:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_WirelessSettingConflictRC);
                case PairingConflictCategories.AudioStreaming:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_WirelessSettingConflictAS);
                case PairingConflictCategories.SelfLearning:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_WirelessSettingConflictSelfLearning);
                case PairingConflictCategories.UserControl:
                    IAudiologyInstrument ai = GetInstrument(side).Instrument;
                    // The UserControlHA40 check comes first, so an instrument that has that
                    // feature gets the UC3 label even if it also supports tinnitus user control.
                    if(ai.Has(AudiologyFeature.UserControlHA40))
                    {
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_WirelessSettingConflictUC3);
                    }
                    if(ai.SupportsTinnitusUserControlFeature())
                    {
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_WirelessSettingConflictHA40);
                    }
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_WirelessSettingConflictUC);
                case PairingConflictCategories.MicrophoneSettingsPerMemory:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_WirelessSettingConflictMicrophoneSettingsPerMemory);
                case PairingConflictCategories.OptimizedStreaming:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_WirelessSettingConflictOptimizedStreaming);
                case PairingConflictCategories.RemoteMic:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_WirelessSettingConflictRemoteMic);
                case PairingConflictCategories.MiniMobile:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_WirelessSettingConflictMiniMobile);
                case PairingConflictCategories.Directionality:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_WirelessSettingConflictDirectionality);
            }

            return string.Empty;
        }

        /// <summary>
        /// Dispatches to the builder for the category, passing this side's instrument.
        /// AudioStreaming receives the whole FittingInstrument because its builder calls
        /// fi.GetAdjustment. SelfLearning also receives the opposite side's instrument so it can
        /// check auto acclimatization there.
        /// </summary>
        private List<CategoryItem> GetItemList(PairingConflictCategories pairingConflictCategory, IEnumerable<string> conflictingItems, Side side)
        {
            switch (pairingConflictCategory)
            {
                case PairingConflictCategories.PushButton:
                    return GetPushButtonStrings(GetInstrument(side).Instrument, conflictingItems);
                case PairingConflictCategories.Memories:
                    return GetMemoryStrings(GetInstrument(side).Instrument, conflictingItems);
                case PairingConflictCategories.RemoteControl:
                    return GetRemoteControlStrings(GetInstrument(side).Instrument, conflictingItems);
                case PairingConflictCategories.AudioStreaming:
                    return GetAudioStreamingStrings(GetInstrument(side), conflictingItems);
                case PairingConflictCategories.SelfLearning:
                    return GetSelfLearningStrings(GetInstrument(side).Instrument, GetInstrument(side.GetOppositeSide()).Instrument, conflictingItems);
                case PairingConflictCategories.UserControl:
                    return GetUserControlStrings(GetInstrument(side).Instrument, conflictingItems, side);
                case PairingConflictCategories.MicrophoneSettingsPerMemory:
                    return GetMicrophoneSettingsPerMemoryStrings(GetInstrument(side).Instrument, conflictingItems);
                case PairingConflictCategories.OptimizedStreaming:
                    return GetOptimizedStreamingStrings(GetInstrument(side).Instrument, conflictingItems);
                case PairingConflictCategories.RemoteMic:
                    return GetRemoteMicStrings(GetInstrument(side).Instrument, conflictingItems);
                case PairingConflictCategories.MiniMobile:
                    return GetMiniMobileStrings(GetInstrument(side).Instrument, conflictingItems);
                case PairingConflictCategories.Directionality:
                    return GetDirectionalityStrings(GetInstrument(side).Instrument, conflictingItems);
            }

            // Categories without a case end up with a null ItemList in the Category built by
            // RefreshViewModel.
            return null;
        }

        /// <summary>
        /// Get the Native Streaming Microphone strings to display
        /// </summary>
        /// <param name="ai">IAudiologyInstrument</param>
        /// <param name="conflictingItems">List of conflicting adjustments</param>
        /// <returns>strings to display for conflicting adjustments</returns>
        public static List<CategoryItem> GetMicrophoneSettingsPerMemoryStrings(IAudiologyInstrument ai, IEnumerable<string> conflictingItems)
        {
            // Items follow the order of conflictingItems. Names that match no case are skipped, so
            // the result can be shorter than the input or empty.
            List<CategoryItem> descriptions = new List<CategoryItem>();

            foreach(string memoryAdjustment in conflictingItems)
            {
                switch(memoryAdjustment)
                {
                    // The digit suffix of the conflict name becomes the memory index; for example
                    // "AudioStreamingMicrophoneEnabledPerMemory2" reads memory 2 and produces its
                    // per-memory label and value.
                    case "AudioStreamingMicrophoneEnabledPerMemory0":
                        CategoryItem para1 = new CategoryItem
                        {
                            ItemName = GetMicrophoneSettingPerMemoryString(ai, 0)
                        };
                        descriptions.Add(para1);
                        break;
                    case "AudioStreamingMicrophoneEnabledPerMemory1":
                        CategoryItem para2 = new CategoryItem
                        {
                            ItemName = GetMicrophoneSettingPerMemoryString(ai, 1)
                        };
                        descriptions.Add(para2);
                        break;
                    case "AudioStreamingMicrophoneEnabledPerMemory2":
                        CategoryItem para3 = new CategoryItem
                        {
                            ItemName = GetMicrophoneSettingPerMemoryString(ai, 2)
                        };
                        descriptions.Add(para3);
                        break;
                    case "AudioStreamingMicrophoneEnabledPerMemory3":
                        CategoryItem para4 = new CategoryItem
                        {
                            ItemName = GetMicrophoneSettingPerMemoryString(ai, 3)
                        };
                        descriptions.Add(para4);
                        break;
                    case "AudioStreamingMicrophoneEnabledPerMemory4":
                        CategoryItem para5 = new CategoryItem
                        {
                            ItemName = GetMicrophoneSettingPerMemoryString(ai, 4)
                        };
                        descriptions.Add(para5);
                        break;
                    // The two attenuation conflicts are instrument-level adjustments, so their
                    // item is simply that adjustment's PerformanceString, looked up under the same
                    // name as the conflict.
                    case "AccessoryStreamingMicrophoneAttenuation":
                        CategoryItem para6 = new CategoryItem
                        {
                            ItemName = ai.Adjustments["AccessoryStreamingMicrophoneAttenuation"].PerformanceString
                        };
                        descriptions.Add(para6);
                        break;
                    case "NuanceTableMicStreamingMicrophoneAttenuation":
                        CategoryItem para7 = new CategoryItem
                        {
                            ItemName = ai.Adjustments["NuanceTableMicStreamingMicrophoneAttenuation"].PerformanceString
                        };
                        descriptions.Add(para7);
                        break;
                }
            }

            return descriptions;
        }

        /// <summary>
        /// Joins the per-memory streaming label with the value of the memory-level adjustment
        /// "AudioStreamingMicrophoneEnabledPerMemory", which carries no suffix because it is read
        /// from the memory returned by GetMemory. The label uses memory.MemoryIndex, the index of
        /// that returned memory.
        /// </summary>
        private static string GetMicrophoneSettingPerMemoryString(IAudiologyInstrument ai, int memoryIndex)
        {
            var memory = ai.GetMemory(memoryIndex);
            return $"{WirelessConfigurationAccessoriesViewModel.GetPerMemoryStreamingLabel(memory.MemoryIndex)} {memory.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"].PerformanceString}";
        }

        /// <summary>
        /// Produces one item for every memory in ai.Memories, whatever names are in
        /// conflictingItems, so both sides show a full per-memory view of directionality.
        /// </summary>
        public static List<CategoryItem> GetDirectionalityStrings(IAudiologyInstrument ai, IEnumerable<string> conflictingItems)
        {
            List<CategoryItem> descriptions = new List<CategoryItem>();
            foreach(var memory in ai.Memories)
            {
                string environmentString;
                switch(memory.MemoryIndex)
                {
                    // Memory indices 0 to 3 get fixed memory labels; any higher index falls
                    // through to the environment name below.
                    case 0:
                        environmentString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_Mem_1);
                        break;
                    case 1:
                        environmentString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_Mem_2);
                        break;
                    case 2:
                        environmentString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_MEM_3);
                        break;
                    case 3:
                        environmentString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_Mem_4);
                        break;
                    default:
                        var environment = memory.MemoryEnvironment;
                        // Looks up the memory's own environment in its environment list. No match
                        // gives null, so ?.Name is null and ?? falls back to the enum text.
                        // SingleOrDefault throws if more than one entry matches.
                        environmentString = memory.GetEnvironmentList().SingleOrDefault(e => e.MemoryEnvironment == environment)?.Name ?? environment.ToString();
                        break;
                }

                // DirectionalSwitching is an instrument-level adjustment and is the same for every
                // memory; when it is null the shorter format is used.
                var memoryString = GetDirectionalityString(environmentString, memory, ai.Adjustments["DirectionalSwitching"]);

                CategoryItem para1 = new CategoryItem
                {
                    ItemName = memoryString
                };
                descriptions.Add(para1);
            }

            return descriptions;
        }

        /// <summary>
        /// With a switching adjustment, inputs "A", directionality "B", label "C" and switching "D"
        /// give "A B C - D"; without one the result is "A B". Every argument is already a string,
        /// so the invariant culture does not change the text.
        /// </summary>
        private static string GetDirectionalityString(string memoryString, IMemory memory, IAdjustment directionalSwitchingAdjustment)
        {
            if(directionalSwitchingAdjustment != null)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} - {3}", memoryString, memory.Adjustments["Directionality"].PerformanceString, UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_Directionality), directionalSwitchingAdjustment.PerformanceString);
            }

            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", memoryString, memory.Adjustments["Directionality"].PerformanceString);
        }

        /// <summary>
        /// Converts an instance of IAdjustment of an IAudiologyInstrument to the appropriate string for the AutoStreamingEnabled adjustment
        /// </summary>
        /// <param name="ai">The Instrument containing the IAdjustment to converted to string</param>
        /// <param name="conflictingItems">The list of items that are conflicting with the target side</param>
        /// <returns>The string for display in the wireless conflict resolution screen</returns>
        public static List<CategoryItem> GetOptimizedStreamingStrings(IAudiologyInstrument ai, IEnumerable<string> conflictingItems)
        {
            List<CategoryItem> descriptions = new List<CategoryItem>();
            var adjustment = ai.Adjustments["AutoStreamingEnabled"] as IInstrumentAdjustment;
            if(adjustment != null)
            {
                var text = adjustment.Position == 0 ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.STR_Off) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.STR_On);
                descriptions.Add(new CategoryItem { ItemName = text });
            }

            return descriptions;
        }

        /// <summary>
        /// Converts an instance of IAdjustment of an IAudiologyInstrument to the appropriate string for the RemoteMicEnabled adjustment
        /// </summary>
        /// <param name="ai">The Instrument containing the IAdjustment to converted to string</param>
        /// <param name="conflictingItems">The list of items that are conflicting with the target side</param>
        /// <returns>The string for display in the wireless conflict resolution screen</returns>
        public static List<CategoryItem> GetRemoteMicStrings(IAudiologyInstrument ai, IEnumerable<string> conflictingItems)
        {
            List<CategoryItem> descriptions = new List<CategoryItem>();
            var adjustment = ai.Adjustments["RemoteMicEnabled"] as IInstrumentAdjustment;
            if(adjustment != null)
            {
                var text = adjustment.Position == 0 ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.STR_Off) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.STR_On);
                descriptions.Add(new CategoryItem { ItemName = text });
            }

            return descriptions;
        }

        /// <summary>
        /// Converts an instance of IAdjustment of an IAudiologyInstrument to the appropriate string for the MiniMobileEnabled adjustment
        /// </summary>
        /// <param name="ai">The Instrument containing the IAdjustment to converted to string</param>
        /// <param name="conflictingItems">The list of items that are conflicting with the target side</param>
        /// <returns>The string for display in the wireless conflict resolution screen</returns>
        public static List<CategoryItem> GetMiniMobileStrings(IAudiologyInstrument ai, IEnumerable<string> conflictingItems)
        {
            List<CategoryItem> descriptions = new List<CategoryItem>();
            var adjustment = ai.Adjustments["MiniMobileEnabled"] as IInstrumentAdjustment;
            if(adjustment != null)
            {
                var text = adjustment.Position == 0 ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.STR_Off) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.STR_On);
                descriptions.Add(new CategoryItem { ItemName = text });
            }

            return descriptions;
        }

        /// <summary>
        /// Two modes chosen by the instrument definition's UserControlHA40 support. With it, each
        /// conflicting name yields an item, marked IsRecommended when its function is power off.
        /// Without it, only the first sprinkler or binaural composite-direction function yields an
        /// item.
        /// </summary>
        public static List<CategoryItem> GetUserControlStrings(IAudiologyInstrument ai, IEnumerable<string> conflictingItems, Side side)
        {
            List<CategoryItem> descriptions = new List<CategoryItem>();

            foreach (string item in conflictingItems)
            {
                string description = string.Empty;
                if(ai.Definition.SupportsAudiologyFeature(AudiologyFeature.UserControlHA40))
                {
                    var adjustment = ai.Adjustments[item] as IGestureAdjustment;
                    description = adjustment.PerformanceString;
                    // IsRecommended is true only when the gesture's function is power off; it is
                    // the only place this file sets that flag.
                    bool recommended = adjustment.PositionAsUserControlFunction.IsPowerOff();
                    descriptions.Add(new CategoryItem { ItemName = description, IsRecommended = recommended });
                }
                else
                {
                    var adjustment = ai.Adjustments[item] as IGestureAdjustment;
                    if(adjustment != null)
                    {
                        if(adjustment.PositionAsUserControlFunction.IsSprinkler())
                        {
                            description = adjustment.PositionAsUserControlFunction.IsSprinklerIncrease() ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_Sprinkler_Increase) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_Sprinkler_Decrease);
                            descriptions.Add(new CategoryItem { ItemName = description });
                            // The break leaves the foreach, so at most one sprinkler or direction
                            // item is produced; later conflicting names are not examined.
                            break;
                        }
                        else if(adjustment.PositionAsUserControlFunction.IsBinauralCompositeDirection())
                        {
                            // Only the AwareLetMeHearBinaural and SightLolSiblingsBinaural
                            // functions count as less directional; every other binaural
                            // composite-direction function is shown as more directional.
                            description = adjustment.PositionAsUserControlFunction == UserControlFunction.AwareLetMeHearBinaural || adjustment.PositionAsUserControlFunction == UserControlFunction.SightLolSiblingsBinaural ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_Gesture_Control_Less_Directional) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_Gesture_Control_More_Directional);
                            descriptions.Add(new CategoryItem { ItemName = description });
                            break;
                        }
                    }
                }
            }

            return descriptions;
        }

        /// <summary>
        /// Adds one item per conflicting name, so non-mode names still produce an entry with an
        /// empty ItemName. The "mixed" flag only changes the voice-on and voice-off wording.
        /// </summary>
        public static List<CategoryItem> GetPushButtonStrings(IAudiologyInstrument ai, IEnumerable<string> conflictingItems)
        {
            List<CategoryItem> descriptions = new List<CategoryItem>();

            // PushButtonMixed at position 1 means mixed; a missing adjustment counts as not mixed.
            bool isMixed = ai.Adjustments["PushButtonMixed"] != null ? ai.Adjustments["PushButtonMixed"].Position == 1 : false;
            foreach (string item in conflictingItems)
            {
                string description;
                if (item == "PushButtonMode")
                {
                    // Position mapping: 2 is Off, 0 is voice on with volume, 1 is voice off, 3 is
                    // stream mode, anything else is empty. For example, position 0 with
                    // PushButtonMixed at 1 gives LBL_VoiceOnVolPriority.
                    switch (ai.Adjustments[item].Position)
                    {
                        case 2:
                            description = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_Off);
                            break;
                        case 0:
                            description = isMixed ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_VoiceOnVolPriority) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_VoiceOnVol);
                            break;
                        case 1:
                            description = isMixed ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_VoiceOffPriority) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_VoiceOff);
                            break;
                        case 3:
                            description = UITranslator.GetString(InspireStringEnums.InspireStringKeys.STR_F440_StreamMode);
                            break;
                        default:
                            description = string.Empty;
                            break;
                    }
                }
                else
                {
                    description = string.Empty;
                }
                
                descriptions.Add(new CategoryItem { ItemName = description });
            }

            return descriptions;
        }

        /// <summary>
        /// Lists every memory in ai.Memories rather than only the conflicting names; the lambda
        /// variable conflictingItem holds each memory. The cast of FittingMDA to IFittingMdaV1 is
        /// an explicit cast and throws if the object is not of that type. The rotation line is
        /// added only when the conflict names include it and the adjustment is at position 1.
        /// </summary>
        public static List<CategoryItem> GetMemoryStrings(IAudiologyInstrument ai, IEnumerable<string> conflictingItems)
        {
            // True when any conflicting name equals "IncludeLastMemoryInRotation".
            bool includeLastMemoryInRotation = conflictingItems.Where(a => a == "IncludeLastMemoryInRotation").ToList().Count > 0;
            List<CategoryItem> descriptions = new List<CategoryItem>();
            // Each Select wraps the previous anonymous object, so name.a.a reaches the memory and
            // its MDA environment. An auto streaming memory shows only the environment name, or
            // the enum text when no list entry matches; any other memory goes through
            // GetStringForNonStreamBoostMemory.
            descriptions.AddRange(
                ai.Memories
                .Select(conflictingItem => new { conflictingItem, environment = ((IFittingMdaV1)ai.FittingMDA).GetMemoryEnvironment(conflictingItem.MemoryIndex) })
                .Select(a => new { a, environmentItems = ai.GetMemory(a.conflictingItem.MemoryIndex).GetEnvironmentList() })
                .Select(a => new { a, environmentMatch = a.environmentItems.SingleOrDefault(e => e.MemoryEnvironment == a.a.environment) })
                .Select(name => name.a.a.conflictingItem.IsAutoStreamingMemory ? (name.environmentMatch != null ? name.environmentMatch.Name : name.a.a.environment.ToString()) : GetStringForNonStreamBoostMemory(name.a.a.conflictingItem.MemoryIndex, name.environmentMatch, name.a.a.environment, ai))
                .Select(name => new CategoryItem { ItemName = name })
                .ToList());
            //Special case for memory rotation
            if(includeLastMemoryInRotation)
            {
                if(ai.Adjustments["IncludeLastMemoryInRotation"].Position == 1)
                {
                    descriptions.Add(new CategoryItem { ItemName = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_MemoryRotation_IncludeLastMemory) });
                }
            }

            return descriptions;
        }

        /// <summary>
        /// Numbers memories from 1. Memory index 0 with a matched environment named "X" gives "1.
        /// X". With NonStreamingBoostWithMemories it becomes "1. X / F", where F is the indicator's
        /// frequency text when its Enable is at position 1, otherwise the nonstreaming-off label.
        /// </summary>
        private static string GetStringForNonStreamBoostMemory(int memoryIndex, EnvironmentItem environmentMatch, MemoryEnvironment environment, IAudiologyInstrument ai)
        {
            if(ai.Has(AudiologyFeature.NonStreamingBoostWithMemories))
            {
                // The indicator ID is derived from the memory index, so each memory reads its own
                // indicator in IndicatorMgr.
                var indId = IndicatorIDExtensions.FromMemoryIndex(memoryIndex);
                var freqStr = ai.IndicatorMgr.Indicators[indId].Enable.Position == 1 ? ai.IndicatorMgr.Indicators[indId].Frequency.PerformanceString : UITranslator.GetString(InspireStringEnums.InspireStringKeys.STR_TB40_NonstreamingOff);
                return string.Format(CultureInfo.CurrentCulture, "{0}. {1} / {2}", memoryIndex + 1, environmentMatch != null ? environmentMatch.Name : environment.ToString(), freqStr);
            }

            return string.Format(CultureInfo.CurrentCulture, "{0}. {1}", memoryIndex + 1, environmentMatch != null ? environmentMatch.Name : environment.ToString());

        }

        /// <summary>
        /// RemoteControlType positions: 2 is the fader push button, 1 the aware remote control, 0
        /// remote control one; any other position gives an empty string.
        /// </summary>
        private static string GetRemoteControlTypeString(IAudiologyInstrument ai)
        {
            switch(ai.Adjustments["RemoteControlType"].Position)
            {
            case 2:
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_Fader_Push_Button);
            case 1:
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MARKETING_Aware_Remote_Control);
            case 0:
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MARKETING_Remote_Control_One);
            default:
                return "";
            }
        }

        /// <summary>
        /// workType works as a tier: 1 always lists the remote and streaming state, 2 adds pairing,
        /// and 3 adds the special feature. Each tier includes the lower ones. A
        /// "RemoteControlSpecialFeature" conflict selects 3 even without a "RemoteControlAddress"
        /// conflict; for example ["RemoteControlSpecialFeature"] can give three items.
        /// </summary>
        public static List<CategoryItem> GetRemoteControlStrings(IAudiologyInstrument ai, IEnumerable<string> conflictingItems)
        {
            List<CategoryItem> descriptions = new List<CategoryItem>();

            int workType = 1;
            if(conflictingItems.Contains("RemoteControlSpecialFeature"))
            {
                workType = 3;
            }
            else if(conflictingItems.Contains("RemoteControlAddress"))
            {
                workType = 2;
            }

            // workType starts at 1 and only increases, so this block always runs.
            if(workType >= 1)
            {
                var remoteControlAdjustment = ai.Adjustments["RemoteControlEnabled"];
                var entertainmentAdjustment = ai.Adjustments["CellPhoneEntertainmentDeviceEnabled"];
                var lightningAdapterEnabled = ai.Adjustments["LightningAdapterEnabled"];
                // The lightning adapter is only considered when the remote control or
                // entertainment adjustment exists. Among the enabled ones, the first in order
                // remote control, entertainment, lightning adapter is shown; if none is enabled,
                // the item reads Off.
                if(remoteControlAdjustment != null || entertainmentAdjustment != null)
                {
                    if(remoteControlAdjustment != null && remoteControlAdjustment.Position == 1)
                    {
                        // The GoRemoteControl feature selects the streaming-remote label over the
                        // cell-preferred one; the remote control type text is appended after " -
                        // ".
                        var toTranslateForCOS = ai.Has(AudiologyFeature.GoRemoteControl) ? InspireStringEnums.InspireStringKeys.LBL_Streaming_Remote_Control_Enabled : InspireStringEnums.InspireStringKeys.LBL_CellPreferred_Remote_Control_Enabled;
                        descriptions.Add(new CategoryItem { ItemName = string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(toTranslateForCOS) + " - {0}", GetRemoteControlTypeString(ai)) });
                    }
                    else if(entertainmentAdjustment != null && entertainmentAdjustment.Position == 1)
                    {
                        descriptions.Add(new CategoryItem { ItemName = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_Entertainment_Device_Enabled) });
                    }
                    else if(lightningAdapterEnabled != null && lightningAdapterEnabled.Position == 1)
                    {
                        descriptions.Add(new CategoryItem { ItemName = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LightningAdapter_Prompt) });
                    }
                    else
                    {
                        descriptions.Add(new CategoryItem { ItemName = UITranslator.GetString(InspireStringEnums.InspireStringKeys.STR_Off) });
                    }
                }
            }

            // The pairing line requires RemoteControl support in the instrument definition as well
            // as tier 2 or higher.
            if (workType >= 2 && ai.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteControl))
            {
                if(ai.InstrumentRemoteControlFeature.IsPairedWithRemoteControl)
                {
                    // The address is written as uppercase hexadecimal with the invariant culture,
                    // so 255 becomes "FF", before it is placed into the translated label.
                    descriptions.Add(new CategoryItem { ItemName = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_RemoteControlAddress), string.Format(CultureInfo.InvariantCulture, "{0:X}", ai.InstrumentRemoteControlFeature.RemoteControlAddress)) });
                }
                else
                {
                    descriptions.Add(new CategoryItem { ItemName = string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_Unpaired_Remote_Control)) });
                }
            }

            if (workType >= 3)
            {
                descriptions.Add(new CategoryItem { ItemName = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_RemoteControlSpecialFeature), ai.Adjustments["RemoteControlSpecialFeature"].PerformanceString) });
            }

            return descriptions;
        }

        /// <summary>
        /// First scans the conflicting names to set flags, then emits items in a fixed order:
        /// on/off, mode, then per memory. "AudioStreamingEnabled" triggers only the on/off item and
        /// "AudioStreamingMode" adds the mode item. Any name that parses as an integer sets all
        /// three flags, so ["3"] yields the on/off line, a mode line when streaming is on, and a
        /// line for every base memory.
        /// </summary>
        public static List<CategoryItem> GetAudioStreamingStrings(FittingInstrument fi, IEnumerable<string> conflictingItems)
        {
            IAudiologyInstrument ai = fi.Instrument;
            List<CategoryItem> descriptions = new List<CategoryItem>();
            // A missing AudioStreamingEnabled adjustment counts as off, so no mode item is
            // produced later.
            bool isAudioStreamingEnabledOn = ai.Adjustments["AudioStreamingEnabled"] != null ? ai.Adjustments["AudioStreamingEnabled"].Position == 1 : false;

            List<int> perMemoryStreamingList = new List<int>();
            bool hasPMS = false;
            bool hasAS = false;
            bool hasAnyAS = false;

            foreach(var item in conflictingItems)
            {
                switch(item)
                {
                    case "AudioStreamingEnabled":
                        hasAnyAS = true;
                        break;
                    case "AudioStreamingMode":
                        hasAnyAS = true;
                        hasAS = true;
                        break;
                    default:
                        int memoryIndex;
                        // Integer names are per-memory streaming conflicts; names that are neither
                        // integers nor the two known adjustments leave all flags unchanged.
                        if(int.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out memoryIndex))
                        {
                            perMemoryStreamingList.Add(memoryIndex);
                            hasAnyAS = true;
                            hasAS = true;
                            hasPMS = true;
                        }

                        break;
                }
            }

            if(hasAnyAS)
            {
                string description = ai.Adjustments["AudioStreamingEnabled"].Position == 0 ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_Off) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_On);
                if(!string.IsNullOrEmpty(description))
                {
                    descriptions.Add(new CategoryItem { ItemName = description });
                }
            }

            if(hasAS)
            {
                // The mode is only shown while streaming is enabled: position 0 is Direct, any
                // other position Auto. When streaming is off the empty string is filtered out
                // below.
                string description = isAudioStreamingEnabledOn ? ai.Adjustments["AudioStreamingMode"].Position == 0 ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_Direct) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_Auto) : string.Empty;

                if(!string.IsNullOrEmpty(description))
                {
                    descriptions.Add(new CategoryItem { ItemName = description });
                }
            }

            if(hasPMS)
            {
                var onStr = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_On);
                var offStr = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_Off);
                // Iterates all base memories, not only the indices parsed above, so every memory's
                // per-memory streaming state is listed.
                foreach(var mem in ai.BaseMemories)
                {
                    var memLabel = WirelessConfigurationAccessoriesViewModel.GetPerMemoryStreamingLabel(mem.MemoryIndex);
                    // The adjustment is looked up by the name FittingInstrument builds for the
                    // memory index; a missing adjustment or any position other than 1 shows Off.
                    var perMemoryStreamLabel = fi.GetAdjustment(FittingInstrument.GetPerMemoryStreamingEnabledAdjustmentName(mem.MemoryIndex)) != null &&
                                         fi.GetAdjustment(FittingInstrument.GetPerMemoryStreamingEnabledAdjustmentName(mem.MemoryIndex)).Position == 1 ? onStr : offStr;
                    string outputText = string.Format(CultureInfo.InvariantCulture, "{0} {1}", memLabel, perMemoryStreamLabel);
                    descriptions.Add(new CategoryItem { ItemName = outputText });
                }
            }

            return descriptions;
        }

        /// <summary>
        /// Only "SelfLearningEnable" produces an item; for other names the description stays empty
        /// and the item is dropped. A warning note or a preliminary action may be attached,
        /// depending on auto acclimatization on this side or the other.
        /// </summary>
        public static List<CategoryItem> GetSelfLearningStrings(IAudiologyInstrument ai, IAudiologyInstrument aiOtherSide, IEnumerable<string> conflictingItems)
        {
            List<CategoryItem> descriptions = new List<CategoryItem>();

            foreach(var item in conflictingItems)
            {
                var description = string.Empty;
                bool adaOn = false;
                Action<IAudiologyInstrument, IAudiologyInstrument> executePreliminaryAction = null;

                if(item == "SelfLearningEnable")
                {
                    // Position 0 sets isEnabled and is shown as Off; any other position is shown
                    // as On.
                    bool isEnabled = ai.Adjustments[item].Position == 0;
                    description = isEnabled ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_Off) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_On);
                    if(isEnabled)
                    {
                        //Only worry about ADA running if we're enabling ADA on the fitted side
                        var autoAcclimatization = ai.GetFeature<IAutoAcclimatizationFeature>();
                        if(autoAcclimatization != null)
                        {
                            // If this side's auto acclimatization is on, adaOn later attaches the
                            // revert warning note to the item.
                            adaOn = autoAcclimatization.IsAutoAcclimatizationOn;
                        }
                    }
                    else if(aiOtherSide != null)
                    {
                        //Only worry about ADA running on the other side if we are actually matching off SL on the fitted side
                        var otherSideAutoAcclim = aiOtherSide.GetFeature<IAutoAcclimatizationFeature>();
                        if(otherSideAutoAcclim != null && otherSideAutoAcclim.IsAutoAcclimatizationOn)
                        {
                            // Deferred until a side is selected: SelectMaster calls it with the
                            // chosen side first and the other side second. For example, on the
                            // left list with Left chosen, it stops auto acclimatization on the
                            // right instrument.
                            executePreliminaryAction = ((master, slave) =>
                            {
                                //The side that is turning Self Learning off will have it's auto acclimatization mode set to off
                                //so that it doesn't get force enabled by having a new environment as an effect of turning SL Off.
                                var masterAutoAcclimatization = slave.GetFeature<IAutoAcclimatizationFeature>();
                                if(masterAutoAcclimatization != null)
                                {
                                    masterAutoAcclimatization.StopAutoAcclimatization();
                                }
                            });
                        }
                    }
                }

                // The note and the preliminary action travel with the item, and SelectMaster later
                // finds the action through these category lists.
                if(!string.IsNullOrEmpty(description))
                {
                    var descriptionItem = new CategoryItem { ItemName = description };
                    if(adaOn)
                    {
                        descriptionItem.NoteText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.STR_SLAutoAcclimatizationRevertWarning);
                    }
                    descriptionItem.PreliminaryAction = executePreliminaryAction;
                    descriptions.Add(descriptionItem);
                }
            }

            return descriptions;
        }

        /// <summary>
        /// Filled by RefreshViewModel and read again by SelectMaster to collect preliminary
        /// actions, so both must refer to the same lists.
        /// </summary>
        public List<Category> RightCategoryList { get; set; }

        public List<Category> LeftCategoryList { get; set; }

        #region Commands

        #region Cancel command
        /// <summary>
        /// The parameter is ignored; canceling skips any instrument change and routes navigation
        /// back to the fitting page.
        /// </summary>
        private void ExecuteCancel(object parameter)
        {
            FireCloseCommandExecuted(true);
        }

        /// <summary>
        /// Created on first access and cached, so bindings always get the same command instance.
        /// </summary>
        private ICommand _CancelCommand;

        public ICommand CancelCommand
        {
            get { return _CancelCommand ?? (_CancelCommand = new DelegateCommand(ExecuteCancel)); }
        }
        #endregion  //Cancel command

        /// <summary>
        /// Subscribers are responsible for handling possible close events
        /// </summary>
        public event EventHandler<CloseCommandEventArgs> CloseCommandExecuted;

        /// <summary>
        /// Close the dialog with the specified result
        /// </summary>
        /// <param name="isCanceled">If the dialog was canceled</param>
        private void FireCloseCommandExecuted(bool isCanceled)
        {
            // Navigate back depending on result
            _InitialNavigationProvider.NavigateToAfterDialog = isCanceled ? NavigateTo.FittingPage : NavigateTo.FitSettingsScreen;

            // The null check lets the close run without subscribers; the navigation target is
            // already stored before any handler runs.
            if(CloseCommandExecuted != null)
            {
                CloseCommandExecuted(this, new CloseCommandEventArgs(isCanceled));
            }
        }
        #endregion  //Commands

        #region Select command
        /// <summary>
        /// The parameter must be a boxed Side, or the unboxing cast throws. Settings are resolved
        /// before the close event, so handlers see the instruments already synchronized, and the
        /// non-canceled close routes to the fit settings screen.
        /// </summary>
        private void ExecuteSelect(object parameter)
        {
            SelectMaster((Side)parameter);
            FireCloseCommandExecuted(false);
        }

        /// <summary>
        /// Order matters: preliminary actions run first, conflicts are then recomputed from the
        /// instruments' current state rather than reusing those from RefreshViewModel, and the
        /// result goes to ResolveDifferences.
        /// </summary>
        private void SelectMaster(Side side)
        {
            var otherSide = side == Side.Right ? Side.Left : Side.Right;
            //We need to run any of these actions specifically created because of our E2E system.
            //These are run based on the side we wish to be master. We need to use the opposite side as the "master" because the sides are flipped in the E2E master dialog.
            var mods = (side == Side.Right ? RightCategoryList : LeftCategoryList).SelectMany(cat => cat.ItemList.Where(cai => cai.PreliminaryAction != null));
            foreach(var mod in mods)
            {
                // Chosen instrument first, other side second, which is the argument order the
                // self-learning action relies on.
                mod.PreliminaryAction(GetInstrument(side).Instrument, GetInstrument(otherSide).Instrument);
            }
            var conflictsPairs = E2ESynchronizer.GetPairingConflicts(GetAudiologyInstrument(Side.Right), GetAudiologyInstrument(Side.Left));
            //Overwrite the side that was not picked based on the side that was picked
            E2ESynchronizer.ResolveDifferences(GetInstrument(side).Instrument, GetInstrument(otherSide).Instrument, true, conflictsPairs);
        }

        /// <summary>
        /// Created on first access and cached, like the cancel command.
        /// </summary>
        private ICommand _SelectCommand;

        public ICommand SelectCommand
        {
            get { return _SelectCommand ?? (_SelectCommand = new DelegateCommand(ExecuteSelect)); }
        }
        #endregion  //Select Command
    }
}
