/*
 * Turns the hearing-aid user-control enums (functions, categories and gestures) into translated
 * tooltip and label text, grid positions, sort ranks, paired gestures and tracking ids.
 * GetFunctionType is the shared classifier: GetColumn and GetRow both call it, so one grouping
 * decides where a function sits in a three-row, two-column layout. GetCategory and
 * IncludesFunction rely on the same set of Is* predicates, one searching for the first match and
 * the other testing a single category. No state is stored; every method is a static lookup that
 * only reads its arguments and the translator. Values no switch lists fall back to an empty
 * string, FunctionType.NA, UserControlCategory.Disabled or double.MaxValue, depending on the
 * method.
 */
using System.Globalization;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection
{
    /// <summary>
    /// Stateless extension methods, so callers can write expressions such as function.GetRow() or
    /// category.GetOrderRank() in any order.
    /// </summary>
    public static class UserControlExtensions
    {
        /// <summary>
        /// Builds the tooltip for a function on one side. The side label fills placeholder {0} of
        /// the translated template, and gestureName fills {1}, but only for the sprinkler increase
        /// and decrease entries. The cross-ear and balance entries return the translated string as
        /// it is, so side and gestureName have no effect for them. Functions not listed here, such
        /// as Volume, Mute or MemoryIncrease, get an empty string.
        /// </summary>
        public static string GetTooltip(this UserControlFunction function, Side side, string gestureName)
        {
            // The label is computed on every call, even for branches that never use it. Only
            // Side.Left gets the left label; Right or any other value gets the right label.
            string assignedSideConstraint = side == Side.Left ? UITranslator.GetString(InspireStringKeys.LeftHearingAid) : UITranslator.GetString(InspireStringKeys.RightHearingAid);

            switch (function)
            {
                // Sprinkler templates get two arguments, the side label and the gesture name. If a
                // translated template refers to an index above {1}, string.Format throws a
                // FormatException.
                case UserControlFunction.VolumeSprinklerDecrease:
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.Fitting_AccordionConfiguration_Function_Sprinkler_VolumeDown), assignedSideConstraint, gestureName);

                case UserControlFunction.VolumeSprinklerIncrease:
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.Fitting_AccordionConfiguration_Function_Sprinkler_VolumeUp), assignedSideConstraint, gestureName);

                // A cross-ear function describes both ears at once, so no side label is inserted.
                case UserControlFunction.VolumeLeftRaiseRightLower:
                    return UITranslator.GetString(InspireStringKeys.Fitting_AccordionConfiguration_Function_LeftVolume);

                case UserControlFunction.VolumeRightRaiseLeftLower:
                    return UITranslator.GetString(InspireStringKeys.Fitting_AccordionConfiguration_Function_RightVolume); 

                // Single-side up/down functions insert only the side label; gestureName is not
                // passed.
                case UserControlFunction.VolumeDown:
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.Fitting_AccordionConfiguration_Function_VolumeDown), assignedSideConstraint);

                case UserControlFunction.VolumeUp:
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.Fitting_AccordionConfiguration_Function_VolumeUp), assignedSideConstraint);

                case UserControlFunction.TinnitusLevelSprinklerDecrease:
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.Fitting_AccordionConfiguration_Function_Sprinkler_TinnitusDown), assignedSideConstraint, gestureName);

                case UserControlFunction.TinnitusLevelSprinklerIncrease:
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.Fitting_AccordionConfiguration_Function_Sprinkler_TinnitusUp), assignedSideConstraint, gestureName);

                case UserControlFunction.TinnitusLeftRaiseRightLower:
                    return UITranslator.GetString(InspireStringKeys.Fitting_AccordionConfiguration_Function_LeftTinnitus);

                case UserControlFunction.TinnitusRightRaiseLeftLower:
                    return UITranslator.GetString(InspireStringKeys.Fitting_AccordionConfiguration_Function_RightTinnitus);

                // For these pair functions, the key follows the first direction in the enum name:
                // TinnitusDownUp uses the TinnitusDown template and TinnitusUpDown uses the
                // TinnitusUp template.
                case UserControlFunction.TinnitusDownUp:
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.Fitting_AccordionConfiguration_Function_TinnitusDown), assignedSideConstraint);

                case UserControlFunction.TinnitusUpDown:
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.Fitting_AccordionConfiguration_Function_TinnitusUp), assignedSideConstraint);

                // Accessory volume mirrors the volume and tinnitus groups: the sprinkler entries
                // take both arguments, the cross-ear entries take none, and the pair entries take
                // only the side label.
                case UserControlFunction.AccessoryVolumeSprinklerDecrease:
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.Sprinkler_AccessoryVolumeDown_Tooltip), assignedSideConstraint, gestureName);
                    
                case UserControlFunction.AccessoryVolumeSprinklerIncrease:
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.Sprinkler_AccessoryVolumeUp_Tooltip), assignedSideConstraint, gestureName);

                case UserControlFunction.AccessoryVolumeLeftRaiseRightLower:
                    return UITranslator.GetString(InspireStringKeys.Sprinkler_LeftAccessoryVolume_Tooltip);

                case UserControlFunction.AccessoryVolumeRightRaiseLeftLower:
                    return UITranslator.GetString(InspireStringKeys.Sprinkler_RightAccessoryVolume_Tooltip);

                case UserControlFunction.AccessoryVolumeDownUp:
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.Sprinkler_AccessoryVolumeDownUp_Tooltip), assignedSideConstraint);

                case UserControlFunction.AccessoryVolumeUpDown:
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.Sprinkler_AccessoryVolumeUpDown_Tooltip), assignedSideConstraint);

                // Unlike the other sprinkler entries, the balance decrease tooltip is returned
                // without formatting, so it ignores the side and the gesture name.
                case UserControlFunction.BalanceSprinklerDecrease:
                    return UITranslator.GetString(InspireStringKeys.Accordion_Ctrl_Function_DecreaseBalance);

                // Both balance placeholder values share one tooltip.
                case UserControlFunction.Balance_NotAssigned:
                case UserControlFunction.Balance_NA:
                    return UITranslator.GetString(InspireStringKeys.Fitting_AccordionConfiguration_Function_Balance);

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns the short label for a function as seen on one side and gesture. Only the
        /// cross-ear functions read side, and only the UpDown/DownUp-style functions read
        /// gestureType; every other case returns a fixed string. For example,
        /// VolumeLeftRaiseRightLower gives the "volume up" label on Side.Left and the "volume down"
        /// label on Side.Right.
        /// </summary>
        public static string GetDisplayName(this UserControlFunction function, Side side, UserControlGesture gestureType)
        {
            switch (function)
            {
                case UserControlFunction.Balance:
                    return UITranslator.GetString(InspireStringKeys.Language_Ctrl_Balance);

                case UserControlFunction.BalanceSprinklerDecrease:
                    return UITranslator.GetString(InspireStringKeys.Sprinkler_Balance_Title);

                case UserControlFunction.Disabled:
                    return UITranslator.GetString(InspireStringKeys.Language_Ctrl_Disabled);

                case UserControlFunction.MemoryIncrease:
                    return UITranslator.GetString(InspireStringKeys.Accordion_Ctrl_Function_Memory);

                case UserControlFunction.Mute:
                    return UITranslator.GetString(InspireStringKeys.Language_Ctrl_Mute);

                case UserControlFunction.TinnitusLevel:
                    return UITranslator.GetString(InspireStringKeys.Language_Ctrl_Tinnitus);

                // Increase and decrease sprinkler entries share one title, because the direction
                // is shown elsewhere.
                case UserControlFunction.TinnitusLevelSprinklerDecrease:
                case UserControlFunction.TinnitusLevelSprinklerIncrease:
                    return UITranslator.GetString(InspireStringKeys.Sprinkler_Tinnitus_Title);

                case UserControlFunction.Volume:
                    return UITranslator.GetString(InspireStringKeys.Language_Ctrl_Volume);

                case UserControlFunction.VolumeSprinklerDecrease:
                case UserControlFunction.VolumeSprinklerIncrease:
                    return UITranslator.GetString(InspireStringKeys.Sprinkler_Volume_Title);

                case UserControlFunction.AccessoryVolumeSprinklerDecrease:
                case UserControlFunction.AccessoryVolumeSprinklerIncrease:
                    return UITranslator.GetString(InspireStringKeys.Sprinkler_Accessory_AudioVolume_Title);
                
                case UserControlFunction.PowerOff:
                    return UITranslator.GetString(InspireStringKeys.Sprinkler_PowerOff_Name);
                
                case UserControlFunction.AccessoryStream:
                    return UITranslator.GetString(InspireStringKeys.Sprinkler_AccessoryStreaming_Name);

                case UserControlFunction.AccessoryVolume:
                    return UITranslator.GetString(InspireStringKeys.Sprinkler_AccessoryVolume_Name);
                
                case UserControlFunction.ManualAlert:
                    return UITranslator.GetString(InspireStringKeys.Sprinkler_Manual_Alert_Title);
                
                case UserControlFunction.PersonalVoiceAssistant:
                    return UITranslator.GetString(InspireStringKeys.Sprinkler_PersonalVoice_Title);
                
                case UserControlFunction.TuningAssistant:
                    return UITranslator.GetString(InspireStringKeys.Sprinkler_TuningAssistant_Title);

                // The ear named before "Raise" gets the Up label. Any side other than Left counts
                // as right, so TinnitusRightRaiseLeftLower shows Down on Left and Up on Right.
                case UserControlFunction.TinnitusRightRaiseLeftLower:
                    if (side == Side.Left)
                    {
                        return UITranslator.GetString(InspireStringKeys.Language_Ctrl_TinnitusDown);
                    }
                    else
                    {
                        return UITranslator.GetString(InspireStringKeys.Language_Ctrl_TinnitusUp);
                    }

                case UserControlFunction.TinnitusLeftRaiseRightLower:
                    if (side == Side.Left)
                    {
                        return UITranslator.GetString(InspireStringKeys.Language_Ctrl_TinnitusUp);
                    }
                    else
                    {
                        return UITranslator.GetString(InspireStringKeys.Language_Ctrl_TinnitusDown);
                    }

                case UserControlFunction.VolumeRightRaiseLeftLower:
                    if (side == Side.Left)
                    {
                        return UITranslator.GetString(InspireStringKeys.Language_Ctrl_VolumeDown);
                    }
                    else
                    {
                        return UITranslator.GetString(InspireStringKeys.Language_Ctrl_VolumeUp); 
                    }

                case UserControlFunction.VolumeLeftRaiseRightLower:
                    if (side == Side.Left)
                    {
                        return UITranslator.GetString(InspireStringKeys.Language_Ctrl_VolumeUp);
                    }
                    else
                    {
                        return UITranslator.GetString(InspireStringKeys.Language_Ctrl_VolumeDown); 
                    }

                // Accessory volume uses the same side rule as volume and tinnitus, but with the
                // accessory audio title keys.
                case UserControlFunction.AccessoryVolumeRightRaiseLeftLower:
                    if (side == Side.Left)
                    {
                        return UITranslator.GetString(InspireStringKeys.Sprinkler_Accessory_AudioVolumeDown_Title);
                    }
                    else
                    {
                        return UITranslator.GetString(InspireStringKeys.Sprinkler_Accessory_AudioVolumeUp_Title);
                    }

                case UserControlFunction.AccessoryVolumeLeftRaiseRightLower:
                    if (side == Side.Left)
                    {
                        return UITranslator.GetString(InspireStringKeys.Sprinkler_Accessory_AudioVolumeUp_Title);
                    }
                    else
                    {
                        return UITranslator.GetString(InspireStringKeys.Sprinkler_Accessory_AudioVolumeDown_Title);
                    }

                // Both balance placeholders show the plain balance label, the same label as
                // Balance.
                case UserControlFunction.Balance_NotAssigned:
                case UserControlFunction.Balance_NA:
                    return UITranslator.GetString(InspireStringKeys.Language_Ctrl_Balance);

                // A short press shows the direction named first in the enum name; any other
                // gesture, long or extended, shows the opposite. For example, TinnitusUpDown gives
                // TinnitusUp for a short press and TinnitusDown otherwise.
                case UserControlFunction.TinnitusUpDown:
                    if (gestureType.IsShortPress())
                    {
                        return UITranslator.GetString(InspireStringKeys.Language_Ctrl_TinnitusUp);
                    }
                    else
                    {
                        return UITranslator.GetString(InspireStringKeys.Language_Ctrl_TinnitusDown); 
                    }

                case UserControlFunction.TinnitusDownUp:
                    if (gestureType.IsShortPress())
                    {
                        return UITranslator.GetString(InspireStringKeys.Language_Ctrl_TinnitusDown);
                    }
                    else
                    {
                        return UITranslator.GetString(InspireStringKeys.Language_Ctrl_TinnitusUp); 
                    }

                // VolumeUp and VolumeDown act as up/down pairs here: VolumeDown with a non-short
                // gesture is labelled Volume Up.
                case UserControlFunction.VolumeUp:
                    if (gestureType.IsShortPress())
                    {
                        return UITranslator.GetString(InspireStringKeys.Language_Ctrl_VolumeUp); 
                    }
                    else
                    {
                        return UITranslator.GetString(InspireStringKeys.Language_Ctrl_VolumeDown);
                    }

                case UserControlFunction.VolumeDown:
                    if (gestureType.IsShortPress())
                    {
                        return UITranslator.GetString(InspireStringKeys.Language_Ctrl_VolumeDown); 
                    }
                    else
                    {
                        return UITranslator.GetString(InspireStringKeys.Language_Ctrl_VolumeUp);
                    }

                case UserControlFunction.AccessoryVolumeUpDown:
                    if (gestureType.IsShortPress())
                    {
                        return UITranslator.GetString(InspireStringKeys.Sprinkler_Accessory_AudioVolumeUp_Title);
                    }
                    else
                    {
                        return UITranslator.GetString(InspireStringKeys.Sprinkler_Accessory_AudioVolumeDown_Title);
                    }

                case UserControlFunction.AccessoryVolumeDownUp:
                    if (gestureType.IsShortPress())
                    {
                        return UITranslator.GetString(InspireStringKeys.Sprinkler_Accessory_AudioVolumeDown_Title);
                    }
                    else
                    {
                        return UITranslator.GetString(InspireStringKeys.Sprinkler_Accessory_AudioVolumeUp_Title);
                    }

                // Any function not listed above, including future enum values, gets an empty
                // label.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Groups functions by layout shape across the volume, tinnitus and accessory volume
        /// families, so that GetColumn and GetRow can place them without knowing the family.
        /// Balance_NotAssigned shares the RightRaiseLeftLower group. Balance_NA and every unlisted
        /// function map to NA.
        /// </summary>
        public static FunctionType GetFunctionType(this UserControlFunction function)
        {
            switch (function)
            {
                case UserControlFunction.BalanceSprinklerDecrease:
                    return FunctionType.SprinklerDecreaseBalance;

                case UserControlFunction.VolumeRightRaiseLeftLower:
                case UserControlFunction.TinnitusRightRaiseLeftLower:
                case UserControlFunction.Balance_NotAssigned:
                case UserControlFunction.AccessoryVolumeRightRaiseLeftLower:
                    return FunctionType.RightRaiseLeftLower;

                case UserControlFunction.VolumeLeftRaiseRightLower:
                case UserControlFunction.TinnitusLeftRaiseRightLower:
                case UserControlFunction.AccessoryVolumeLeftRaiseRightLower:
                    return FunctionType.LeftRaiseRightLower;

                // VolumeUp is grouped with the UpDown pairs and VolumeDown with the DownUp pairs,
                // which matches how GetDisplayName treats them.
                case UserControlFunction.VolumeUp:
                case UserControlFunction.TinnitusUpDown:
                case UserControlFunction.AccessoryVolumeUpDown:
                    return FunctionType.UpDown;

                case UserControlFunction.VolumeDown:
                case UserControlFunction.TinnitusDownUp:
                case UserControlFunction.AccessoryVolumeDownUp:
                    return FunctionType.DownUp;

                case UserControlFunction.VolumeSprinklerIncrease:
                case UserControlFunction.TinnitusLevelSprinklerIncrease:
                case UserControlFunction.AccessoryVolumeSprinklerIncrease:
                    return FunctionType.SprinklerIncrease;

                case UserControlFunction.VolumeSprinklerDecrease:
                case UserControlFunction.TinnitusLevelSprinklerDecrease:
                case UserControlFunction.AccessoryVolumeSprinklerDecrease:
                    return FunctionType.SprinklerDecrease;

                // Listing Balance_NA next to default makes no difference to the result; it maps to
                // NA like any unlisted value.
                case UserControlFunction.Balance_NA:
                default:
                    return FunctionType.NA;
            }
        }

        /// <summary>
        /// Column 1 holds the second member of each row pair: LeftRaiseRightLower, DownUp and
        /// SprinklerIncrease. Everything else, NA included, goes to column 0. For example,
        /// VolumeDown maps to DownUp, which gives column 1 (and row 1 from GetRow).
        /// </summary>
        public static int GetColumn(this UserControlFunction function)
        {
            var functionType = GetFunctionType(function);

            switch (functionType)
            {
                case FunctionType.LeftRaiseRightLower:
                case FunctionType.DownUp:
                case FunctionType.SprinklerIncrease:
                    return 1;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Row 0 holds the cross-ear pair, row 1 the up/down pair and row 2 the sprinkler entries.
        /// Because the default also returns 2, NA functions land in row 2, column 0, the same cell
        /// as SprinklerDecrease and SprinklerDecreaseBalance.
        /// </summary>
        public static int GetRow(this UserControlFunction function)
        {
            var functionType = GetFunctionType(function);

            switch (functionType)
            {
                case FunctionType.RightRaiseLeftLower:
                case FunctionType.LeftRaiseRightLower:
                    return 0;

                case FunctionType.UpDown:
                case FunctionType.DownUp:
                    return 1;

                case FunctionType.SprinklerDecrease:
                case FunctionType.SprinklerDecreaseBalance:
                case FunctionType.SprinklerIncrease:
                    return 2;

                default:
                    return 2;
            }
        }

        /// <summary>
        /// Tries the predicates in a fixed order and returns the first category that matches, so if
        /// a function satisfied two predicates, the earlier one here would win. A function matching
        /// none is reported as Disabled, the same as one for which IsDisabled is true.
        /// </summary>
        public static UserControlCategory GetCategory(this UserControlFunction function)
        {
            // Balance is tested first, ahead of volume and tinnitus.
            if (function.IsBalanceControl())
            {
                return UserControlCategory.Balance;
            }
            else if (function.IsMemoryChange())
            {
                return UserControlCategory.Memory;
            }
            else if (function.IsMuteToggle())
            {
                return UserControlCategory.Mute;
            }
            else if (function.IsTinnitusLevelControl())
            {
                return UserControlCategory.Tinnitus;
            }
            else if (function.IsVolumeControl())
            {
                return UserControlCategory.Volume;
            }
            else if (function.IsDisabled())
            {
                return UserControlCategory.Disabled;
            }
            else if (function.IsPowerOff())
            {
                return UserControlCategory.PowerOff;
            }
            else if (function.IsAccessoryStream())
            {
                return UserControlCategory.AccessoryStream;
            }
            else if (function.IsAccessoryVolumeControl())
            {
                return UserControlCategory.AccessoryVolume;
            }
            else if (function.IsManualAlert())
            {
                return UserControlCategory.ManualAlert;
            }
            else if (function.IsPersonalVoiceAssistant())
            {
                return UserControlCategory.PersonalVoiceAssistant;
            }
            else if (function.IsTuningAssistant())
            {
                return UserControlCategory.TuningAssistant;
            }
            else
            {
                return UserControlCategory.Disabled;
            }
        }

        /// <summary>
        /// True when this side or gesture raises hearing-aid volume. Cross-ear functions decide by
        /// side: VolumeRightRaiseLeftLower is true only on Right. VolumeUp is true only for a short
        /// press, and VolumeDown only for an extended press. For VolumeUp or VolumeDown with a
        /// gesture that is neither short nor extended, this method and its decrease counterpart
        /// both return false. Tinnitus, accessory and other functions always return false.
        /// </summary>
        public static bool IsVolumeIncreaseOnGestureSide(this UserControlFunction function, UserControlGesture gesture, Side side)
        {
            if (side == Side.Right && function == UserControlFunction.VolumeRightRaiseLeftLower)
            {
                return true;
            }
            else if (side == Side.Left && function == UserControlFunction.VolumeLeftRaiseRightLower)
            {
                return true;
            }
            else if (gesture.IsShortPress() && function == UserControlFunction.VolumeUp)
            {
                return true;
            }
            else if (gesture.IsExtendedPress() && function == UserControlFunction.VolumeDown)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Mirror of the increase check. For example, VolumeLeftRaiseRightLower on Side.Right
        /// returns true here and false there, and on Side.Left the reverse. A short press on
        /// VolumeDown counts as a decrease, and so does an extended press on VolumeUp.
        /// </summary>
        public static bool IsVolumeDecreaseOnGestureSide(this UserControlFunction function, UserControlGesture gesture, Side side)
        {
            if (side == Side.Right && function == UserControlFunction.VolumeLeftRaiseRightLower)
            {
                return true;
            }
            else if (side == Side.Left && function == UserControlFunction.VolumeRightRaiseLeftLower)
            {
                return true;
            }
            else if (gesture.IsShortPress() && function == UserControlFunction.VolumeDown)
            {
                return true;
            }
            else if (gesture.IsExtendedPress() && function == UserControlFunction.VolumeUp)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Category headings come from the accordion and sprinkler key sets. Some titles use the
        /// same keys as GetDisplayName for functions: ManualAlert, PersonalVoiceAssistant and
        /// TuningAssistant. Unlisted categories give an empty string.
        /// </summary>
        public static string GetDisplayName(this UserControlCategory category)
        {
            switch (category)
            {
                case UserControlCategory.Disabled:
                    return UITranslator.GetString(InspireStringKeys.Accordion_Ctrl_Function_Disabled);

                case UserControlCategory.Volume:
                    return UITranslator.GetString(InspireStringKeys.Accordion_Ctrl_Function_Volume);
                        
                case UserControlCategory.Memory:
                    return UITranslator.GetString(InspireStringKeys.Accordion_Ctrl_Function_Memory);
                        
                case UserControlCategory.Tinnitus:
                    return UITranslator.GetString(InspireStringKeys.Accordion_Ctrl_Function_Tinnitus);
                        
                case UserControlCategory.Balance:
                    return UITranslator.GetString(InspireStringKeys.Accordion_Ctrl_Function_Balance);
                        
                case UserControlCategory.Mute:
                    return UITranslator.GetString(InspireStringKeys.Accordion_Ctrl_Function_Mute);
                        
                case UserControlCategory.PowerOff:
                    return UITranslator.GetString(InspireStringKeys.Sprinkler_PowerOff_Title);
                        
                case UserControlCategory.AccessoryStream:
                    return UITranslator.GetString(InspireStringKeys.Sprinkler_AccessoryStreaming_Title);
                        
                case UserControlCategory.AccessoryVolume:
                    return UITranslator.GetString(InspireStringKeys.Sprinkler_AccessoryVolume_Title);

                case UserControlCategory.ManualAlert:
                    return UITranslator.GetString(InspireStringKeys.Sprinkler_Manual_Alert_Title);
                 
                case UserControlCategory.PersonalVoiceAssistant:
                    return UITranslator.GetString(InspireStringKeys.Sprinkler_PersonalVoice_Title);

                case UserControlCategory.TuningAssistant:
                    return UITranslator.GetString(InspireStringKeys.Sprinkler_TuningAssistant_Title);

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Tests one category against its own predicate, where GetCategory tests all predicates in
        /// order. Each category except Disabled therefore agrees with GetCategory as long as the
        /// predicates do not overlap. Disabled checks only IsDisabled, so a function that
        /// GetCategory assigns to Disabled only through its fallback is not included here.
        /// </summary>
        public static bool IncludesFunction(this UserControlCategory category, UserControlFunction function)
        {
            switch (category)
            {
                case UserControlCategory.Balance:
                    return function.IsBalanceControl();

                case UserControlCategory.Memory:
                    return function.IsMemoryChange();

                case UserControlCategory.Mute:
                    return function.IsMuteToggle();

                case UserControlCategory.Tinnitus:
                    return function.IsTinnitusLevelControl();

                case UserControlCategory.Volume:
                    return function.IsVolumeControl();

                case UserControlCategory.PowerOff:
                    return function.IsPowerOff();

                case UserControlCategory.AccessoryStream:
                    return function.IsAccessoryStream();

                case UserControlCategory.AccessoryVolume:
                    return function.IsAccessoryVolumeControl();

                case UserControlCategory.Disabled:
                    return function.IsDisabled();

                case UserControlCategory.ManualAlert:
                    return function.IsManualAlert();

                case UserControlCategory.PersonalVoiceAssistant:
                    return function.IsPersonalVoiceAssistant();

                case UserControlCategory.TuningAssistant:
                    return function.IsTuningAssistant();

                default:
                    return false;
            }
        }

        /// <summary>
        /// A double rank for sorting categories, from Disabled at 0 to TuningAssistant at 11.
        /// Unlisted categories get double.MaxValue, so an ascending sort places them last.
        /// </summary>
        public static double GetOrderRank(this UserControlCategory category)
        {
            switch (category)
            {
                case UserControlCategory.Disabled:
                    return 0;

                case UserControlCategory.Volume:
                    return 1;

                case UserControlCategory.Memory:
                    return 2;

                case UserControlCategory.Tinnitus:
                    return 3;

                case UserControlCategory.Mute:
                    return 4;

                case UserControlCategory.AccessoryStream:
                    return 5;

                case UserControlCategory.AccessoryVolume:
                    return 6;

                case UserControlCategory.ManualAlert:
                    return 7;

                case UserControlCategory.PowerOff:
                    return 8;

                case UserControlCategory.Balance:
                    return 9;

                case UserControlCategory.PersonalVoiceAssistant:
                    return 10;

                case UserControlCategory.TuningAssistant:
                    return 11;

                default:
                    return double.MaxValue;
            }
        }

        /// <summary>
        /// Gestures that share a rank, such as TapLeft and TapRight, tie, so their relative order
        /// depends on the sort the caller uses. Null ranks 6, after every listed gesture but before
        /// unlisted values at double.MaxValue.
        /// </summary>
        public static double GetOrderRank(this UserControlGesture gesture)
        {
            switch (gesture)
            {
                case UserControlGesture.TapLeft:
                case UserControlGesture.TapRight:
                    return 0;

                case UserControlGesture.LongShortRight:
                case UserControlGesture.LongShortLeft:
                case UserControlGesture.LongRight:
                case UserControlGesture.LongLeft:
                    return 1;

                case UserControlGesture.BothLong:
                case UserControlGesture.BothShort:
                    return 2;

                case UserControlGesture.ExtendedRight:
                case UserControlGesture.ExtendedLeft:
                case UserControlGesture.ShortLongRight:
                case UserControlGesture.ShortLongLeft:
                    return 3;

                case UserControlGesture.Twist:
                    return 4;

                case UserControlGesture.RotateForward:
                case UserControlGesture.RotateBackward:
                    return 5;

                case UserControlGesture.Null:
                    return 6;

                default:
                    return double.MaxValue;
            }
        }

        /// <summary>
        /// Returns the partner gesture in a two-way mapping: LongLeft with ExtendedLeft, LongRight
        /// with ExtendedRight, and LongShortLeft with ShortLongLeft. Applying it twice to any of
        /// these six gives back the original gesture. Every other gesture, including
        /// LongShortRight, ShortLongRight, taps and rotations, returns Null.
        /// </summary>
        public static UserControlGesture GetPairedGesture(this UserControlGesture gesture)
        {
            if (gesture == UserControlGesture.LongLeft)
            {
                return UserControlGesture.ExtendedLeft;
            }
            else if (gesture == UserControlGesture.LongRight)
            {
                return UserControlGesture.ExtendedRight;
            }
            else if (gesture == UserControlGesture.LongShortLeft)
            {
                return UserControlGesture.ShortLongLeft;
            }
            else if (gesture == UserControlGesture.ExtendedLeft)
            {
                return UserControlGesture.LongLeft;
            }
            else if (gesture == UserControlGesture.ExtendedRight)
            {
                return UserControlGesture.LongRight;
            }
            else if (gesture == UserControlGesture.ShortLongLeft)
            {
                return UserControlGesture.LongShortLeft;
            }

            return UserControlGesture.Null;
        }

        /// <summary>
        /// For each listed category, the id equals the enum member name, for example Volume gives
        /// "Volume". Unlisted values give an empty string instead of their ToString text.
        /// </summary>
        public static string GetDataTrackingId(this UserControlCategory category)
        {
            switch (category)
            {
                case UserControlCategory.Disabled:
                    return UserControlCategory.Disabled.ToString();

                case UserControlCategory.Volume:
                    return UserControlCategory.Volume.ToString();

                case UserControlCategory.Memory:
                    return UserControlCategory.Memory.ToString();

                case UserControlCategory.Tinnitus:
                    return UserControlCategory.Tinnitus.ToString();

                case UserControlCategory.Balance:
                    return UserControlCategory.Balance.ToString();

                case UserControlCategory.Mute:
                    return UserControlCategory.Mute.ToString();

                case UserControlCategory.PowerOff:
                    return UserControlCategory.PowerOff.ToString();

                case UserControlCategory.AccessoryStream:
                    return UserControlCategory.AccessoryStream.ToString();

                case UserControlCategory.AccessoryVolume:
                    return UserControlCategory.AccessoryVolume.ToString();

                case UserControlCategory.ManualAlert:
                    return UserControlCategory.ManualAlert.ToString();

                case UserControlCategory.PersonalVoiceAssistant:
                    return UserControlCategory.PersonalVoiceAssistant.ToString();

                case UserControlCategory.TuningAssistant:
                    return UserControlCategory.TuningAssistant.ToString();

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The first predicate that matches decides the id, so a gesture counted as both short and
        /// long would be tracked as "ShortPress". A gesture that matches none of them, such as Null
        /// unless a predicate accepts it, gives an empty string.
        /// </summary>
        public static string GetDataTrackingId(this UserControlGesture gesture)
        {
            string result = gesture.IsShortPress() ? "ShortPress" :
                gesture.IsLongPress() ? "LongPress" :
                gesture.IsExtendedPress() ? "PushAndHold" :
                gesture.IsRotate() ? "Rotate" :
                gesture.IsTap() ? "Tap" : string.Empty;

            // Debug.Assert runs only in builds that define DEBUG. In other builds an unmatched
            // gesture silently returns the empty string.
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(result), "Invalid user control gesture=" + gesture.ToString());

            return result;
        }
    }
}
