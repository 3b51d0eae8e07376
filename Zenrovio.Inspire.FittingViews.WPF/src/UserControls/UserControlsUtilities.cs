/*
 * Turns the configuration panel's gesture view models into report rows. GetUserControlsByFeature
 * groups gestures by name into one model per name, holding a function and E2E flags for each ear.
 * GetUserControlsByGesture converts those models into serializable rows with translated labels and
 * can append an on/off row. The additional gestures go through GetSecondaryUserControlsByFeature
 * and come out as rows holding "true", "false" or "n/a" per side. Every method is static and reads
 * the panel only when called, keeping no state between calls.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireKeys = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls
{
    public static class UserControlsUtilities
    {
        /// <summary>
        /// These three values are fixed literals, unlike the gesture labels, which go through
        /// UITranslator, so the report shows them the same way in every UI language.
        /// </summary>
        public static readonly string TrueValue = "true";
        public static readonly string FalseValue = "false";
        public static readonly string NotAvailableValue = "n/a";

        /// <summary>
        /// Merges gestures of the selected sides by name into one model per name. Right is added
        /// before left. A gesture with an empty or whitespace name is dropped. A repeated name on
        /// the same side overwrites the earlier one, so the last one wins.
        /// </summary>
        public static IEnumerable<FeatureBasedUserControlModel> GetUserControlsByFeature(ConfigurationPanelViewModel configurationPanelViewModel, Side side = Side.Both)
        {
            // The dictionary uses the default string comparer, which is case-sensitive, so "Push"
            // and "push" become two separate rows.
            var uniqueNameDictionary = new Dictionary<string, FeatureBasedUserControlModel>();
            var sideHelper = new SideHelper(side);

            List<IGestureViewModel> gestures = new List<IGestureViewModel>();

            // With side set to Right, only RightGestures is read, so each model's left slot keeps
            // the constructor's Disabled function and its fresh, all-false E2E data.
            if (sideHelper.IsSideIncluded(Side.Right))
            {
                gestures.AddRange(configurationPanelViewModel.RightGestures);
            }
            if (sideHelper.IsSideIncluded(Side.Left))
            {
                gestures.AddRange(configurationPanelViewModel.LeftGestures);
            }

            foreach (var configurationGestureViewModel in gestures.Where(x => x != null))
            {
                if (string.IsNullOrWhiteSpace(configurationGestureViewModel.Name))
                {
                    continue;
                } 

                FeatureBasedUserControlModel gesturesModel;
                if (!uniqueNameDictionary.TryGetValue(configurationGestureViewModel.Name, out gesturesModel))
                {
                    gesturesModel = new FeatureBasedUserControlModel(configurationGestureViewModel.Name);
                    uniqueNameDictionary.Add(configurationGestureViewModel.Name, gesturesModel);
                }
                // The slot is chosen by the gesture's own Side property, not by the list it came
                // from. For example, "Push" on the right set to volume and "Push" on the left set
                // to memory change fill both slots of one model.
                gesturesModel.Gestures.SetValue(configurationGestureViewModel.Side, configurationGestureViewModel.SelectedFunction);

                // The E2E object is mutated in place, so a change here reaches the model held in
                // the pair.
                UserControlEarToEarData earToEarData = gesturesModel.EarToEarData.GetValue(configurationGestureViewModel.Side);

                earToEarData.IsE2EEnabled = configurationGestureViewModel.IsE2EEnabled;
                earToEarData.IsE2ESelected = configurationGestureViewModel.IsE2ESelected;
                earToEarData.IsE2ESupported = configurationGestureViewModel.IsE2ESupported;
            }

            // ToList copies only the list of references, so the caller gets the same model objects
            // that were built above.
            return uniqueNameDictionary.Values.ToList();
        }

        /// <summary>
        /// Null maps to "false" but a disabled adjustment maps to "n/a", so a missing control and
        /// an unavailable control read differently.
        /// </summary>
        private static string GetStringValueForBooleanAdjustmentViewModel(IBooleanAdjustmentViewModel booleanViewModel)
        {
            if (booleanViewModel == null)
            {
                return FalseValue;
            }
            if (!booleanViewModel.IsEnabled)
            {
                return NotAvailableValue;
            }
            if (booleanViewModel.IsSelected)
            {
                return TrueValue;
            }
            return FalseValue;
        }

        public static IEnumerable<SecondaryUserControlModel> GetSecondaryUserControlsByFeature(ConfigurationPanelViewModel configurationPanelViewModel)
        {
            // This is deferred: the panel is read each time the result is enumerated, not when the
            // method is called.
            return configurationPanelViewModel.AdditionalGestures.Select(booleanModel =>
            {
                // A null adjustment from GetAdjustment is mapped by the helper to "false" rather
                // than failing, but ActiveAdjustment is dereferenced directly.
                var secondaryModel = new SecondaryUserControlModel(booleanModel.ActiveAdjustment.Name);
                foreach (var supportedSide in SideHelper.GenericBinauralSingleSideIterator)
                {
                    // Both sides are written for every additional gesture, whichever side the
                    // caller is interested in.
                    secondaryModel.Values.SetValue(supportedSide, GetStringValueForBooleanAdjustmentViewModel(booleanModel.GetAdjustment(supportedSide)));
                }
                return secondaryModel;
            });
        }

        public static IEnumerable<GestureBasedUserControlModel> GetUserControlsByGesture(ConfigurationPanelViewModel configurationPanelViewModel, Side side = Side.Both)
        {
            // The E2E objects are passed by reference into the row's side models, so each row
            // shares them with the feature model built in this call. The row's side is chosen by
            // the side filter passed in, so a left-only call gives right slots showing the
            // Disabled label.
            var result = GetUserControlsByFeature(configurationPanelViewModel, side).Select(gesturesModel => new GestureBasedUserControlModel
            {
                GestureName = gesturesModel.Name,
                RightEarToEarData = gesturesModel.EarToEarData.GetValue(Side.Right),
                LeftEarToEarData = gesturesModel.EarToEarData.GetValue(Side.Left),
                RightGesture = ConvertUserControlFunctionToString(gesturesModel.Gestures.GetValue(Side.Right)),
                LeftGesture = ConvertUserControlFunctionToString(gesturesModel.Gestures.GetValue(Side.Left)),
            }).ToList();

            // An extra on/off row is added after the gesture rows when either side supports it.
            // E2E is marked unsupported for that row.
            if (configurationPanelViewModel.EitherT2Supported)
            {
                // The row name is translated, so it changes with the UI language, while its side
                // values stay literal.
                result.Add(new GestureBasedUserControlModel
                {
                    GestureName = UITranslator.GetString(InspireKeys.Fitting_ConfigurationSection_Created_OnOff),
                    RightGesture = GetAdditionalUserControlOptionText(configurationPanelViewModel.RightT2Supported, configurationPanelViewModel.RightT2Enabled, configurationPanelViewModel.RightT2Checked),
                    LeftGesture = GetAdditionalUserControlOptionText(configurationPanelViewModel.LeftT2Supported, configurationPanelViewModel.LeftT2Enabled, configurationPanelViewModel.LeftT2Checked),
                    RightEarToEarData = new UserControlEarToEarData() { IsE2ESupported = false },
                    LeftEarToEarData = new UserControlEarToEarData() { IsE2ESupported = false }
                });
            }

            return result;
        }

        /// <summary>
        /// A side that is unsupported or disabled reads "n/a" even if it is checked.
        /// </summary>
        private static string GetAdditionalUserControlOptionText(bool isSupported, bool isEnabled, bool isChecked)
        {
            // For example, supported true, enabled false and checked true gives "n/a". Only
            // supported, enabled and checked together give "true".
            if (!isSupported || !isEnabled)
            {
                return NotAvailableValue;
            }
            if (isChecked)
            {
                return TrueValue;
            }
            return FalseValue;
        }

        public static IEnumerable<GestureBasedUserControlModel> GetSecondaryUserControlsByGesture(ConfigurationPanelViewModel configurationPanelViewModel)
        {
            // ToList runs the deferred query at this point, so the panel is read now. No E2E data
            // is set here, so these rows keep the side model's unassigned UserControlEarToEarData.
            return GetSecondaryUserControlsByFeature(configurationPanelViewModel).Select(secondaryModel => new GestureBasedUserControlModel
            {
                GestureName = secondaryModel.Name,
                RightGesture = secondaryModel.Values.GetValue(Side.Right),
                LeftGesture = secondaryModel.Values.GetValue(Side.Left)
            }).ToList();
        }

        public static string ConvertUserControlFunctionToString(UserControlFunction function)
        {
            // This is the public entry point for the label lookup, and it adds no behaviour of its
            // own.
            return GetBaseString(function);
        }

        /// <summary>
        /// The checks run in order and the first match wins, so an order change could alter the
        /// label of a function that matches more than one check. Disabled shows "---", and an
        /// unmatched function gives an empty string.
        /// </summary>
        private static string GetBaseString(UserControlFunction function)
        {
            // For example, a function for which both IsBalanceControl and IsDisabled are true
            // would get the balance label, not "---".
            if (function.IsBalanceControl())
            {
                return UITranslator.GetString(InspireKeys.Fitting_UserControls_BalanceControlText);
            }
            else if (function.IsDisabled())
            {
                return "---";
            }
            else if (function.IsMemoryChange())
            {
                return UITranslator.GetString(InspireKeys.Fitting_UserControls_MemoryChangeText);
            }
            else if (function.IsMuteToggle())
            {
                return UITranslator.GetString(InspireKeys.Fitting_UserControls_MuteToggleText);
            }
            else if (function.IsTinnitusLevelControl())
            {
                return UITranslator.GetString(InspireKeys.Fitting_UserControls_TinnitusLevelControlText);
            }
            else if (function.IsVolumeControl())
            {
                return UITranslator.GetString(InspireKeys.Fitting_UserControls_VolumeControlText);
            }
            else if (function.IsPowerOff())
            {
                return UITranslator.GetString(InspireKeys.Fitting_UserControls_PowerOffText);
            }
            else if (function.IsAccessoryStream())
            {
                return UITranslator.GetString(InspireKeys.Fitting_UserControls_AccessoryStreamingText);
            }
            else if (function.IsAccessoryVolumeControl())
            {
                return UITranslator.GetString(InspireKeys.Fitting_UserControls_AccessoryVolumeControl);
            }
            else if (function.IsManualAlert())
            {
                return UITranslator.GetString(InspireKeys.Fitting_UserControls_ManualAlert);
            }
            else if (function.IsPersonalVoiceAssistant())
            {
                return UITranslator.GetString(InspireKeys.Fitting_UserControls_PersonalVoiceAssistant);
            }
            else if (function.IsTuningAssistant())
            {
                return UITranslator.GetString(InspireKeys.Fitting_UserControls_AITuningAssistant);
            }
            else
            {
                // The empty string is returned unchanged, so a function matched by no check shows
                // up as a blank cell in the report.
                return string.Empty;
            }
        }
    }
}
