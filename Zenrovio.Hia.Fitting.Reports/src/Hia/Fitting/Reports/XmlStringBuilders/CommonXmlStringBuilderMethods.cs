/*
 * Turns an instrument's user-control settings into labelled report cells for push button, rocker
 * switch, transmitter rocker switch and cap switch configuration. Each public method first checks
 * the physical volume control type and builds a MediumInfoCell. The cell's type comes from
 * FittingReportData.GetConfigurationName, and its value is a translated string; otherwise the
 * method returns null. Instruments for which IsTeslaOrNewer holds have their push button and
 * rocker switch read through the gesture model: each relevant gesture in
 * UserControlManager.GestureAdjustments becomes a label through GetRockerSwitchStringFromGesture,
 * and the labels are joined. Older instruments and cap switches are read from the
 * GestureShortPress, GestureExtendedPress and GestureCapacativeSweep position adjustments, whose
 * position pairs are looked up in static two-key tables. The class keeps no mutable state, and the
 * shown code only reads those tables.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Reports.Data;
using Zenrovio.Hia.Fitting.Reports.Schemas;

namespace Zenrovio.Hia.Fitting.Reports.XmlStringBuilders
{
    /// <summary>
    /// Static helpers only. The two-key tables below take a GestureShortPress position first and a
    /// second position, from GestureExtendedPress or GestureCapacativeSweep, second. Most lookups
    /// are preceded by ContainsKey, so a position pair that is absent from a table leaves the value
    /// unset instead of throwing.
    /// </summary>
    public static class CommonXmlStringBuilderMethods
    {
        /// <summary>
        /// The disabled user control string
        /// </summary>
        private const string DISABLEDUSERCONTROLSTRING = "---";

    /// <summary>
    /// The dictionary containing the areas in Tesla/Opal with the gestures possible with user controls.
    /// </summary>
    private static readonly Dictionary<int, AudiologyStringKeys> TeslaPushButtonStringKeys = new Dictionary<int, AudiologyStringKeys> {
            { 9, AudiologyStringKeys.AdjustmentsTransmitterGesturePreviousMemoryLabel },
            { 10,AudiologyStringKeys.AdjustmentsTransmitterGestureNextMemoryLabel },
            { 2, AudiologyStringKeys.AdjustmentsUiGestureFunctionOffLabel },
            { 0, AudiologyStringKeys.AdjustmentsUiGestureVolumeToggleLabel },
            { 6, AudiologyStringKeys.AdjustmentsUiGestureRemoteMicVolumeToggleLabel },
            { 4, AudiologyStringKeys.AdjustmentsUiGestureToggleLabel },
            { 7, AudiologyStringKeys.AdjustmentsUiGestureRemoteMicDecrementVolumeLabel },
            { 8, AudiologyStringKeys.AdjustmentsUiGestureAccessoryVolumeToggleLabel },
            { 5, AudiologyStringKeys.AdjustmentsUiGestureRemoteMicIncrementVolumeLablel },
            { 3, AudiologyStringKeys.AdjustmentsUiGestureVolumeExtendedPressLabel },
            { 1, AudiologyStringKeys.AdjustmentsUiGestureVolumeLabel },
        };
        /// <summary>
        /// Contains the String Keys for the Push Button/Cap Switch Configuration
        /// The first Key is the current setting of GestureShortPress - and the second key is the current setting of GestureCapacativeSweep
        /// </summary>
        private static readonly TwoKeyDictionary<int, int, AudiologyStringKeys> CapSwitchModeToUserControlFunctionStringKeys = new TwoKeyDictionary<int, int, AudiologyStringKeys>
        {
            {3,0,AudiologyStringKeys.AdjustmentsUiGestureIncrementVolumeLabel},
            {4,0,AudiologyStringKeys.AdjustmentsUiGestureDecrementVolumeLabel},
            {0,2,AudiologyStringKeys.UcfBalanceUpRight},
            {1,0,AudiologyStringKeys.UcfBalanceUp},
            {1,2,AudiologyStringKeys.UcfBalanceUpLeft},
            {0,0,AudiologyStringKeys.UcfBalanceDown},
        };

        /// <summary>
        /// Contains the String Keys for the Push Button Configuration
        /// The first Key is the current setting of GestureShortPress.  The second is the current setting of GestureExtendedPress
        /// </summary>
        private static readonly TwoKeyDictionary<int, int, AudiologyStringKeys> PushButtonModeToUserControlFunctionStringKeys = new TwoKeyDictionary<int, int, AudiologyStringKeys>
        {
            {1, 0, AudiologyStringKeys.AdjustmentsUiGestureVolumeToggleLabel},
            {3, 0, AudiologyStringKeys.AdjustmentsUiGestureVolumeLabel},
            {4, 0, AudiologyStringKeys.AdjustmentsUiGestureVolumeLabel},
            {6, 0, AudiologyStringKeys.AdjustmentsUiGestureVolumeLabel},
            {5, 0, AudiologyStringKeys.AdjustmentsUiGestureVolumeLabel},
            {2, 0, AudiologyStringKeys.AdjustmentsUiGestureVolumeLabel},
            {0, 0, AudiologyStringKeys.AdjustmentsUiGestureFunctionOffLabel},
            {3, 1, AudiologyStringKeys.AdjustmentsUiGestureBalanceToggleLabel},
            {4, 1, AudiologyStringKeys.AdjustmentsUiGestureBalanceToggleLabel},
            {6, 1, AudiologyStringKeys.AdjustmentsUiGestureBalanceToggleLabel},
            {5, 1, AudiologyStringKeys.AdjustmentsUiGestureBalanceToggleLabel},
            {2, 1, AudiologyStringKeys.AdjustmentsUiGestureBalanceToggleLabel},
        };

        /// <summary>
        /// Contains the String Keys for the Push Button Configuration Legacy
        /// </summary>
        private static readonly TwoKeyDictionary<int, int, AudiologyStringKeys> TinnitusPushButtonModeToUserControlFunctionStringKeys = new TwoKeyDictionary<int, int, AudiologyStringKeys>
        {
            //Potentiometer
            {1, 0, AudiologyStringKeys.AdjustmentsUiTinnitusSoundOnLabel},
            {3, 0, AudiologyStringKeys.AdjustmentsUiGestureIncrementVolumeLabel},
            {4, 0, AudiologyStringKeys.AdjustmentsUiGestureDecrementVolumeLabel},
            {6, 0, AudiologyStringKeys.AdjustmentsUiGestureIncrementVolumeLabel},
            {5, 0, AudiologyStringKeys.AdjustmentsUiGestureDecrementVolumeLabel},
            {0, 0, AudiologyStringKeys.AdjustmentsUiTinnitusSoundOffLabel},
            //Tinnitus
            {10, 0, AudiologyStringKeys.UcfIncrementTinnitus},
            {11, 0, AudiologyStringKeys.UcfDecrementTinnitus},
            {13, 0, AudiologyStringKeys.UcfIncrementTinnitus},
            {12, 0, AudiologyStringKeys.UcfDecrementTinnitus},
            //With EP
            {3, 10, AudiologyStringKeys.AdjustmentsUiGestureTinnitusIncrementVolumeExtendedPressLabel},
            {4, 11, AudiologyStringKeys.AdjustmentsUiGestureTinnitusDecrementVolumeExtendedPressLabel},
            {6, 13, AudiologyStringKeys.AdjustmentsUiGestureTinnitusIncrementVolumeExtendedPressLabel},
            {5, 12, AudiologyStringKeys.AdjustmentsUiGestureTinnitusDecrementVolumeExtendedPressLabel},
            {1, 10, AudiologyStringKeys.AdjustmentsUiGestureTinnitusLowLabel},
            {1, 11, AudiologyStringKeys.AdjustmentsUiGestureTinnitusHighLabel},
            {1, 13, AudiologyStringKeys.AdjustmentsUiGestureTinnitusLowLabel},
            {1, 12, AudiologyStringKeys.AdjustmentsUiGestureTinnitusHighLabel},
        };

        /// <summary>
        /// Contains the String Keys for the Tesla Push Button Configuration
        /// The first Key is the current setting of GestureShortPress.  The second is the current setting of GestureExtendedPress
        /// </summary>
        private static readonly TwoKeyDictionary<int, int, AudiologyStringKeys> TeslaPushButtonModeToUserControlFunctionStringKeys = new TwoKeyDictionary<int, int, AudiologyStringKeys>
        {
            {1, 0, AudiologyStringKeys.AdjustmentsUiGestureVolumeToggleLabel},
            {1, 1, AudiologyStringKeys.AdjustmentsUiGestureVolumeToggleLabel},
            {3, 0, AudiologyStringKeys.AdjustmentsUiGestureVolumeLabel},
            {4, 0, AudiologyStringKeys.AdjustmentsUiGestureVolumeLabel},
            {6, 0, AudiologyStringKeys.AdjustmentsUiGestureVolumeLabel},
            {5, 0, AudiologyStringKeys.AdjustmentsUiGestureVolumeLabel},
            {7, 7, AudiologyStringKeys.AdjustmentsUiGestureVolumeLabel},
            {3, 1, AudiologyStringKeys.AdjustmentsUiGestureAccessoryIncrementVolumeLabel},
            {4, 1, AudiologyStringKeys.AdjustmentsUiGestureAccessoryIncrementVolumeLabel},
            {6, 1, AudiologyStringKeys.AdjustmentsUiGestureAccessoryIncrementVolumeLabel},
            {5, 1, AudiologyStringKeys.AdjustmentsUiGestureAccessoryIncrementVolumeLabel},
            {1, 3, AudiologyStringKeys.AdjustmentsUiLedBehaviorRockerSwitchUpGestureLabel},
            {1, 4, AudiologyStringKeys.AdjustmentsUiLedBehaviorRockerSwitchUpGestureLabel},
            {1, 6, AudiologyStringKeys.AdjustmentsUiLedBehaviorRockerSwitchUpGestureLabel},
            {1, 5, AudiologyStringKeys.AdjustmentsUiLedBehaviorRockerSwitchUpGestureLabel},
            {0, 0, AudiologyStringKeys.AdjustmentsUiGestureFunctionOffLabel},
            {3, 10, AudiologyStringKeys.AdjustmentsUiGestureVolumeExtendedPressLabel},// LONG,
            {4, 11, AudiologyStringKeys.AdjustmentsUiGestureVolumeExtendedPressLabel},
            {6, 13, AudiologyStringKeys.AdjustmentsUiGestureVolumeExtendedPressLabel},
            {5, 12, AudiologyStringKeys.AdjustmentsUiGestureVolumeExtendedPressLabel},
            {1, 10, AudiologyStringKeys.AdjustmentsUiGestureToggleLabel},
            {1, 11, AudiologyStringKeys.AdjustmentsUiGestureToggleLabel},
            {1, 13, AudiologyStringKeys.AdjustmentsUiGestureToggleLabel},
            {1, 12, AudiologyStringKeys.AdjustmentsUiGestureToggleLabel},
            {3, 20, AudiologyStringKeys.AdjustmentsUiGestureRemoteMicIncrementVolumeLablel},
            {4, 20, AudiologyStringKeys.AdjustmentsUiGestureRemoteMicIncrementVolumeLablel},
            {6,20, AudiologyStringKeys.AdjustmentsUiGestureRemoteMicIncrementVolumeLablel },
            {5, 20, AudiologyStringKeys.AdjustmentsUiGestureRemoteMicIncrementVolumeLablel},
            {1, 20, AudiologyStringKeys.AdjustmentsUiGestureRemoteMicVolumeToggleLabel},
            {0, 20, AudiologyStringKeys.AdjustmentsUiGestureRemoteMicDecrementVolumeLabel},
            {10, 0, AudiologyStringKeys.AdjustmentsUiGestureAccessoryVolumeToggleLabel},//Long
            {11, 0, AudiologyStringKeys.AdjustmentsUiGestureAccessoryVolumeToggleLabel},
            {13, 0, AudiologyStringKeys.AdjustmentsUiGestureAccessoryVolumeToggleLabel},
            {12, 0, AudiologyStringKeys.AdjustmentsUiGestureAccessoryVolumeToggleLabel},
            {10, 20, AudiologyStringKeys.AdjustmentsUiGestureRemoteMicToggleLabel}, //Long
            {11, 20, AudiologyStringKeys.AdjustmentsUiGestureRemoteMicToggleLabel},
            {13, 20, AudiologyStringKeys.AdjustmentsUiGestureRemoteMicToggleLabel},
            {12, 20, AudiologyStringKeys.AdjustmentsUiGestureRemoteMicToggleLabel} ,
            {17, 0, AudiologyStringKeys.AdjustmentsTransmitterGesturePreviousMemoryLabel},
            {18, 0, AudiologyStringKeys.AdjustmentsTransmitterGesturePreviousMemoryLabel},
            {17, 20, AudiologyStringKeys.AdjustmentsTransmitterGestureNextMemoryLabel},
            {18,  20, AudiologyStringKeys.AdjustmentsTransmitterGestureNextMemoryLabel},
            {14, 14, AudiologyStringKeys.AdjustmentsProgrammingPushButtonAutoTuningDefaultText },
        };
        /// <summary>
        /// Chooses one of three paths. Gesture-model instruments with a push button go to
        /// GetTeslaPushButtonConfiguration. Push button instruments, and BTE shells whose product
        /// family passes IsJaguarProductFamily, are read from position adjustments. Everything else
        /// falls into the final branch. Only the gesture path can return null for a push button
        /// instrument; the legacy path returns a cell even when no label was found.
        /// useShortVolumeControlString matters only in the legacy branch and only when IsOpal
        /// holds.
        /// </summary>
        public static MediumInfoCell GetPushButtonConfiguration(IAudiologyInstrument instrument, bool useShortVolumeControlString = false)
        {
            // Stays null unless a branch builds a cell, so callers get null for instruments that
            // match none of the handled control arrangements.
            MediumInfoCell pushButtonConfigurationCell = null;

            //Button presses are extremely complicated.  We use the following rules.  First we look at the push button mode.
            //If it is push button mode then we look at the Configuration name and display based on which name is set.  Then
            //For each instrument we check to see if there is a push button or whether it is activated in software.
            //If the Daedalus Array is enabled, we go through each possibility of short and long presses.
            //Else we just look at the ones allowed with legacy user controls.
            if (instrument.IsTeslaOrNewer() && instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.PushButton)
            {
                // This returns null when the joined area labels are blank, and that null is passed
                // straight to the caller.
                return GetTeslaPushButtonConfiguration(instrument);
            }
            //Legacy
            else if (instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.PushButton ||
                instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsJaguarProductFamily() && instrument.Definition.AudiologyInstrumentConfig.ShellCode == Zenrovio.Hia.Audiology.Definition.ShellCode.BTE)
            {
                // The cell is created before any adjustment is checked. This branch therefore
                // returns a cell with a type but a null value when GestureShortPress is missing or
                // its position pair is not in the table.
                pushButtonConfigurationCell = new MediumInfoCell
                {
                    type = FittingReportData.GetConfigurationName(FittingReportConfiguration.PushButtonConfiguration)
                };
                // A null entry from Adjustments means the instrument has no short-press setting,
                // so nothing further is filled in.
                if (instrument.Adjustments["GestureShortPress"] != null)
                {
                    // The short press alone decides the label only when the extended-press
                    // position is zero. Any other extended-press position, or a missing
                    // GestureExtendedPress, falls through to the table lookup below.
                    if (instrument.Adjustments["GestureExtendedPress"] != null
                         && ((IPositionAdjustment)instrument.Adjustments["GestureExtendedPress"]).Position == 0)
                    {
                        // The four volume-step short-press modes are reported as a single up or
                        // down label here instead of through the table. This branch always returns
                        // before the lookup.
                        if (((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position == (int)UserControlGestureShortPressPushButtonMode.IncrementVolume
                        || ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position == (int)UserControlGestureShortPressPushButtonMode.DecrementVolume
                        || ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position == (int)UserControlGestureShortPressPushButtonMode.IncrementVolumeWhenExtremeLongPress
                        || ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position == (int)UserControlGestureShortPressPushButtonMode.DecrementVolumeWhenExtremeLongPress)
                        {
                            // When the short string is requested and IsOpal holds, one combined
                            // label is used whatever the step direction.
                            if (useShortVolumeControlString && instrument.IsOpal())
                            {
                                pushButtonConfigurationCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.SettingsReportOpalPrimaryGestureBothAreasShortPressLabelDefaultText);
                            }
                            else if (((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position == (int)UserControlGestureShortPressPushButtonMode.DecrementVolume
                                || ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position == (int)UserControlGestureShortPressPushButtonMode.DecrementVolumeWhenExtremeLongPress)
                            {
                                // Both decrement variants, including the one tied to an extreme
                                // long press, share the plain decrement label.
                                pushButtonConfigurationCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.AdjustmentsUiGestureDecrementVolumeLabel);
                            }
                            else
                            {
                                // Only IncrementVolume and IncrementVolumeWhenExtremeLongPress
                                // reach here, since the enclosing test admits just four modes;
                                // both get the increment label.
                                pushButtonConfigurationCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.AdjustmentsUiGestureIncrementVolumeLabel);
                            }
                            // Returning here keeps the table lookup below from replacing the
                            // volume label.
                            return pushButtonConfigurationCell;
                        }
                    }

                    //Push button per spec if all else is disabled
                    int gestureExtendedPressPosition;
                    // A missing GestureExtendedPress counts as position 0, so the lookup uses the
                    // pair (short press, 0). For example, short press 1 with no extended press
                    // finds the volume-toggle entry.
                    if (((IPositionAdjustment)instrument.Adjustments["GestureExtendedPress"]) != null)
                    {
                        gestureExtendedPressPosition = ((IPositionAdjustment)instrument.Adjustments["GestureExtendedPress"]).Position;
                    }
                    else
                    {
                        gestureExtendedPressPosition = 0;
                    }
                    // This legacy branch reads TeslaPushButtonModeToUserControlFunctionStringKeys.
                    // Short press 3 with extended press 10 gives the extended-press volume label,
                    // and 17 with 20 gives the next-memory label. A pair such as (3, 2) is not
                    // listed, so the value stays null.
                    if (TeslaPushButtonModeToUserControlFunctionStringKeys.ContainsKey(
                        ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position, gestureExtendedPressPosition))
                    {
                        // Both positions are read again from Adjustments here, and they form the
                        // same pair that the ContainsKey test just accepted.
                        pushButtonConfigurationCell.value = AudiologyTranslator.GetString(TeslaPushButtonModeToUserControlFunctionStringKeys[
                            ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position, gestureExtendedPressPosition]);
                    }
                }
            }
            //legacy dev, This is for transmitters.  It is the only place where transmitter instruments are mapped
            else
            {
                // Potentiometer or digital volume control instruments that support the
                // PushButtonMute circuit feature but not PushButton get a fixed volume-toggle
                // label.
                if ((instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.Potentiometer || instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.DigitalVolumeControl) &&
                    instrument.Definition.SupportsCircuitFeature(CircuitFeatures.PushButtonMute) &&
                    !instrument.Definition.SupportsCircuitFeature(CircuitFeatures.PushButton))
                {
                    pushButtonConfigurationCell = new MediumInfoCell
                    {
                        type = FittingReportData.GetConfigurationName(FittingReportConfiguration.PushButtonConfiguration),
                        value = AudiologyTranslator.GetString(AudiologyStringKeys.AdjustmentsUiGestureVolumeToggleLabel)
                    };
                }

                // This check runs after the one above, and its new cell replaces the earlier one
                // when both match. It reports volume toggle for a VolumeToggle short press on any
                // control type except array, rocker switch and cap switch.
                // GetRockerSwitchConfiguration and GetCapSwitchMode cover those three types.
                if (instrument.Adjustments["GestureShortPress"] != null &&
                    ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position == (int)UserControlGestureShortPressPushButtonMode.VolumeToggle &&
                    instrument.VolumeControlManager.VolumeControlType != PhysicalVolumeControlType.DaedalusArray &&
                    instrument.VolumeControlManager.VolumeControlType != PhysicalVolumeControlType.RockerSwitch &&
                    instrument.VolumeControlManager.VolumeControlType != PhysicalVolumeControlType.CapSwitch)
                {
                    pushButtonConfigurationCell = new MediumInfoCell
                    {
                        type = FittingReportData.GetConfigurationName(FittingReportConfiguration.PushButtonConfiguration),
                        value = AudiologyTranslator.GetString(AudiologyStringKeys.AdjustmentsUiGestureVolumeToggleLabel)
                    };
                }
            }
            // Null means no branch matched. Note that the legacy push-button branch can also
            // return a cell whose value is null.
            return pushButtonConfigurationCell;
        }

        /// <summary>
        /// Get the Tesla push button configuration.
        /// </summary>
        /// <param name="instrument">IAudiologyInstrument</param>
        /// <returns>MediumInfoCell</returns>
        private static MediumInfoCell GetTeslaPushButtonConfiguration(IAudiologyInstrument instrument)
        {
            // The cell is built first and thrown away below if the gesture lookup yields nothing
            // printable.
            var pushButtonConfigurationCell = new MediumInfoCell
            {
                type = FittingReportData.GetConfigurationName(FittingReportConfiguration.PushButtonConfiguration)
            };

            // GetPushButtonConfigurationValue combines the front, both and rear long-press
            // gestures into one string.
            pushButtonConfigurationCell.value = GetPushButtonConfigurationValue(instrument);

            // When no front, both or rear long-press gesture exists, every area string stays empty
            // and the result is blank. The report then gets no push button cell at all.
            if (string.IsNullOrWhiteSpace(pushButtonConfigurationCell.value))
            {
                return null;
            }

            return pushButtonConfigurationCell;
        }

        /// <summary>
        /// Get the Push Button Configuration value from the instrument.
        /// </summary>
        /// <param name="instrument">IAudiologyInstrument</param>
        /// <returns>String for the Push Button Configuration Item or empty string.</returns>
        private static string GetPushButtonConfigurationValue(IAudiologyInstrument instrument)
        {
            // Front Area
            string frontAreaSettings = string.Empty;
            // FirstOrDefault takes the first gesture of each type, so only the first of several
            // adjustments with the same type is reported. When none exists the area keeps its
            // empty string.
            IGestureAdjustment gestureAdjustment =
                instrument.UserControlManager.GestureAdjustments.FirstOrDefault(
                    adj => adj.GestureType == UserControlGesture.LongPressFront);
            if (gestureAdjustment != null)
            {
                // A gesture that is present but disabled yields "---" rather than an empty string,
                // so it still shows in the joined text.
                frontAreaSettings = GetPushButtonStringFromGesture(gestureAdjustment);
            }

            // Both Area
            string bothAreaSettings = string.Empty;
            // The both-area lookup reuses the same variable, which matters for the rear test
            // further down.
            gestureAdjustment =
                instrument.UserControlManager.GestureAdjustments.FirstOrDefault(
                    adj => adj.GestureType == UserControlGesture.LongPressBoth);
            if (gestureAdjustment != null)
            {
                bothAreaSettings = GetPushButtonStringFromGesture(gestureAdjustment);
            }

            // Rear Area
            string rearAreaSettings = string.Empty;
            // After this assignment gestureAdjustment refers only to the rear-area gesture.
            gestureAdjustment =
                instrument.UserControlManager.GestureAdjustments.FirstOrDefault(
                    adj => adj.GestureType == UserControlGesture.LongPressRear);
            if (gestureAdjustment != null)
            {
                rearAreaSettings = GetPushButtonStringFromGesture(gestureAdjustment);
            }

            // This test concerns the rear area only. A missing, blank or Disabled rear gesture
            // drops the three-part form. Otherwise the labels are joined in front/both/rear order
            // with plain slashes, for example "A/---/C" when the both area is disabled but
            // present.
            if (gestureAdjustment == null ||
                string.IsNullOrWhiteSpace(rearAreaSettings) ||
                gestureAdjustment.PositionAsUserControlFunction == UserControlFunction.Disabled)
            {
                // With no both-area text, only the front string is returned, and it may itself be
                // empty or "---". The two-part layout passes front first and both second to the
                // translated format string.
                if (string.IsNullOrWhiteSpace(bothAreaSettings))
                {
                    return frontAreaSettings;
                }
                else
                {
                    //this is the format for one area and both area.
                    return string.Format(
                        CultureInfo.CurrentCulture,
                        AudiologyTranslator.GetString(AudiologyStringKeys.InspireStringTwoSpaceLineBreakKey),
                        frontAreaSettings,
                        bothAreaSettings);
                }
            }

            //this is the format for all three areas.
            return string.Format(CultureInfo.CurrentCulture, "{0}/{1}/{2}", frontAreaSettings, bothAreaSettings, rearAreaSettings);

        }

        /// <summary>
        /// Get the string for given gestureAdjustment.
        /// </summary>
        /// <param name="gestureAdjustment">IGestureAdjustment</param>
        /// <returns>String for Switch mode or "---" for disabled user controls.</returns>
        private static string GetPushButtonStringFromGesture(IGestureAdjustment gestureAdjustment)
        {
            // Push button areas use the same function-to-label mapping as rocker switch gestures,
            // so a change to GetRockerSwitchStringFromGesture changes both reports.
            return GetRockerSwitchStringFromGesture(gestureAdjustment);
        }

        /// <summary>
        /// Get the Rocker Switch Configuration for given instrument.
        /// </summary>
        /// <param name="instrument">IAudiologyInstrument</param>
        /// <param name="useShortVolumeControlString">short form is used both with and while on IICs</param>
        /// <returns>MediumInfoCell</returns>
        public static MediumInfoCell GetRockerSwitchConfiguration(IAudiologyInstrument instrument, bool useShortVolumeControlString = false)
        {
            /* Gustave and Sable instruments ONLY use default values for rockers as they are fixed hardware function. The ability to change them via this gesture has been removed.
             * Opal and Tesla instruments use the gesture model.
             */

            MediumInfoCell rockerSwitchCell = null;
            // Only rocker switch instruments get a cell; every other control type returns null.
            // useShortVolumeControlString does not affect the result.
            if (instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.RockerSwitch)
            {
                rockerSwitchCell = new MediumInfoCell
                {
                    type = FittingReportData.GetConfigurationName(FittingReportConfiguration.RockerSwitch)
                };
                // Gesture-model instruments are read from the up, down and rear long-press
                // gestures. Older ones are read from the GestureShortPress and
                // GestureExtendedPress pair through PushButtonModeToUserControlFunctionStringKeys.
                if (instrument.IsTeslaOrNewer())
                {
                    rockerSwitchCell.value = GetRockerSwitchConfigurationValue(instrument);
                }
                else
                {
                    rockerSwitchCell.value = GetLegacyRockerSwitchConfigurationValue(instrument);
                }

                // A blank value from either path discards the cell, for example when the legacy
                // pair is not in its table.
                if (string.IsNullOrWhiteSpace(rockerSwitchCell.value))
                {
                    return null;
                }
            }

            // Either null, or a cell with a non-blank value.
            return rockerSwitchCell;
        }

        /// <summary>
        /// Get the Transmitter Rocker Switch Configuration for given instrument.
        /// </summary>
        /// <param name="instrument">IAudiologyInstrument</param>
        /// <returns>MediumInfoCell</returns>
        public static MediumInfoCell GetTransmitterRockerSwitchConfiguration(IAudiologyInstrument instrument)
        {
            MediumInfoCell rockerSwitchCell = null;
            // Gated on the same RockerSwitch type as GetRockerSwitchConfiguration, but it always
            // uses the transmitter gestures and has no IsTeslaOrNewer split.
            if (instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.RockerSwitch)
            {
                rockerSwitchCell = new MediumInfoCell
                {
                    type = FittingReportData.GetConfigurationName(FittingReportConfiguration.RockerSwitch)
                };
                // The transmitter value can be two-part or three-part, exactly as in
                // GetTransmitterRockerSwitchConfigurationValue.
                rockerSwitchCell.value = GetTransmitterRockerSwitchConfigurationValue(instrument);

                // A blank value means no transmitter gestures produced text, so the caller gets
                // null instead of an empty cell.
                if (string.IsNullOrWhiteSpace(rockerSwitchCell.value))
                {
                    return null;
                }
            }

            return rockerSwitchCell;
        }

        /// <summary>
        /// Get the configuration value from the rocker switch for given instrument.
        /// </summary>
        /// <param name="instrument">IAudiologyInstrument</param>
        /// <returns>String for the Rocker Switch Configuration Item or empty string.</returns>
        private static string GetRockerSwitchConfigurationValue(IAudiologyInstrument instrument)
        {
            /* Gustave and Sable instruments ONLY use default values for rockers as they are fixed hardware function.
             * The ability to change them via this gesture has been removed.
             * Opal and Tesla instruments use the gesture model.
             */

            // Volume Up
            string rockerSwitchUpSettings = string.Empty;
            // Same shape as GetPushButtonConfigurationValue: three gestures are looked up in turn,
            // and each missing one leaves its part empty.
            IGestureAdjustment gestureAdjustment =
                instrument.UserControlManager.GestureAdjustments.FirstOrDefault(
                    adj => adj.GestureType == UserControlGesture.UpSwitch);
            if (gestureAdjustment != null)
            {
                rockerSwitchUpSettings = GetRockerSwitchStringFromGesture(gestureAdjustment);
            }

            // Volume Down
            string rockerSwitchDownSettings = string.Empty;
            // The down-switch label becomes the second part and decides between the one-part and
            // two-part results.
            gestureAdjustment =
                instrument.UserControlManager.GestureAdjustments.FirstOrDefault(
                    adj => adj.GestureType == UserControlGesture.DownSwitch);
            if (gestureAdjustment != null)
            {
                rockerSwitchDownSettings = GetRockerSwitchStringFromGesture(gestureAdjustment);
            }

            // Push Button
            string pushButtonSettings = string.Empty;
            // The third part comes from LongPressRear, the same gesture the push button report
            // shows as its rear area.
            gestureAdjustment =
                instrument.UserControlManager.GestureAdjustments.FirstOrDefault(
                    adj => adj.GestureType == UserControlGesture.LongPressRear);
            if (gestureAdjustment != null)
            {
                pushButtonSettings = GetRockerSwitchStringFromGesture(gestureAdjustment);
            }

            // gestureAdjustment now holds the LongPressRear lookup. A missing, blank or Disabled
            // rear gesture leaves only up and down. Otherwise the result is "up/down/rear" with
            // plain slashes.
            if (gestureAdjustment == null ||
                string.IsNullOrWhiteSpace(pushButtonSettings) ||
                gestureAdjustment.PositionAsUserControlFunction == UserControlFunction.Disabled)
            {
                // With an empty down part, the up part is returned alone. It is empty when the up
                // gesture is also missing, which makes the caller drop the cell.
                if (string.IsNullOrWhiteSpace(rockerSwitchDownSettings))
                {
                    return rockerSwitchUpSettings;
                }
                else
                {
                    //this is the format for one area and both area.
                    return string.Format(
                        CultureInfo.CurrentCulture,
                        AudiologyTranslator.GetString(AudiologyStringKeys.InspireStringTwoSpaceLineBreakKey),
                        rockerSwitchUpSettings,
                        rockerSwitchDownSettings);
                }
            }

            //this is the format for all three areas.
            return string.Format(CultureInfo.CurrentCulture, "{0}/{1}/{2}", rockerSwitchUpSettings, rockerSwitchDownSettings, pushButtonSettings);
        }

        /// <summary>
        /// Get the configuration value from the transmitter rocker switch for given instrument.
        /// </summary>
        /// <param name="instrument">IAudiologyInstrument</param>
        /// <returns>String for the Transmitter Rocker Switch Configuration Item or empty string.</returns>
        private static string GetTransmitterRockerSwitchConfigurationValue(IAudiologyInstrument instrument)
        {
            // Volume Up
            string rockerSwitchUpSettings = string.Empty;
            // TransmitterUpSwitch, TransmitterDownSwitch and TransmitterModeToggle fill the three
            // parts, in that order.
            var gestureAdjustment =
                instrument.UserControlManager.GestureAdjustments.FirstOrDefault(
                    adj => adj.GestureType == UserControlGesture.TransmitterUpSwitch);
            if (gestureAdjustment != null)
            {
                rockerSwitchUpSettings = GetRockerSwitchStringFromGesture(gestureAdjustment);
            }

            // Volume Down
            string rockerSwitchDownSettings = string.Empty;
            gestureAdjustment =
                instrument.UserControlManager.GestureAdjustments.FirstOrDefault(
                    adj => adj.GestureType == UserControlGesture.TransmitterDownSwitch);
            if (gestureAdjustment != null)
            {
                rockerSwitchDownSettings = GetRockerSwitchStringFromGesture(gestureAdjustment);
            }

            // Push Button
            string pushButtonSettings = string.Empty;
            // The mode-toggle gesture is kept in gestureAdjustment for the test below.
            gestureAdjustment =
                instrument.UserControlManager.GestureAdjustments.FirstOrDefault(
                    adj => adj.GestureType == UserControlGesture.TransmitterModeToggle);
            if (gestureAdjustment != null)
            {
                pushButtonSettings = GetRockerSwitchStringFromGesture(gestureAdjustment);
            }

            // Up and down are joined on their own when the mode toggle is missing, blank or
            // Disabled. For example, up volume, down volume and a Disabled toggle give the
            // two-part translated format, not "volume/volume/---".
            if (gestureAdjustment == null ||
                string.IsNullOrWhiteSpace(pushButtonSettings) ||
                gestureAdjustment.PositionAsUserControlFunction == UserControlFunction.Disabled)
            {
                // If the down gesture is missing, the up label is returned alone, or an empty
                // string if up is missing too.
                if (string.IsNullOrWhiteSpace(rockerSwitchDownSettings))
                {
                    return rockerSwitchUpSettings;
                }
                else
                {
                    //this is the format for one area and both area.
                    return string.Format(
                        CultureInfo.CurrentCulture,
                        AudiologyTranslator.GetString(AudiologyStringKeys.InspireStringTwoSpaceLineBreakKey),
                        rockerSwitchUpSettings,
                        rockerSwitchDownSettings);
                }
            }

            //this is the format for all three areas.
            return string.Format(CultureInfo.CurrentCulture, "{0}/{1}/{2}", rockerSwitchUpSettings, rockerSwitchDownSettings, pushButtonSettings);
        }

        /// <summary>
        /// Get the string for given gestureAdjustment.
        /// </summary>
        /// <param name="gestureAdjustment">IGestureAdjustment</param>
        /// <returns>String for Switch mode or "---" for disabled user controls.</returns>
        private static string GetRockerSwitchStringFromGesture(IGestureAdjustment gestureAdjustment)
        {
            // The result starts as "---". It stays "---" for a disabled function and for an
            // enabled function that matches none of the checks below.
            string rockerSwitchConfiguration = DISABLEDUSERCONTROLSTRING;
            // The function is read once and tested in a fixed order. The first predicate that
            // matches picks the label, so moving a check can change the label for a function that
            // several predicates accept.
            var userControlFunction = gestureAdjustment.PositionAsUserControlFunction;
            if (userControlFunction.IsDisabled() == false)
            {
                // Memory change is tested before volume, so it wins if a function counts as both.
                if (userControlFunction.IsMemoryChange())
                {
                    rockerSwitchConfiguration = AudiologyTranslator.GetString(AudiologyStringKeys.SettingsReportOpalPrimaryGestureRockerSwitchAreaMemoryChangeLabelDefaultText);
                }
                else if (userControlFunction.IsVolumeControl())
                {
                    rockerSwitchConfiguration = AudiologyTranslator.GetString(AudiologyStringKeys.SettingsReportOpalPrimaryGestureRockerSwitchAreaVolumeLabelDefaultText);
                }
                else if (userControlFunction.IsTinnitusLevelControl())
                {
                    // Tinnitus level control uses the short tinnitus report string rather than a
                    // rocker-specific label.
                    rockerSwitchConfiguration = AudiologyTranslator.GetString(AudiologyStringKeys.UcfReportTinnitus);
                }
                else if (userControlFunction.IsBalanceControl())
                {
                    rockerSwitchConfiguration = AudiologyTranslator.GetString(AudiologyStringKeys.SettingsReportOpalPrimaryGestureRockerSwitchAreaBalanceLabelDefaultText);
                }
                else if (userControlFunction.IsMuteToggle())
                {
                    rockerSwitchConfiguration = AudiologyTranslator.GetString(AudiologyStringKeys.SettingsReportOpalPrimaryGestureRockerSwitcchAreaMuteLabelDefaultText);
                }
                // New 700-Series Sable functions
                else if (userControlFunction.IsAccessoryStream())
                {
                    // Accessory streaming and accessory volume have separate labels, and both are
                    // checked after the mute toggle.
                    rockerSwitchConfiguration = AudiologyTranslator.GetString(AudiologyStringKeys.SettingsReportAccessoryToggleDefaultString);
                }
                else if (userControlFunction.IsAccessoryVolumeControl())
                {
                    rockerSwitchConfiguration = AudiologyTranslator.GetString(AudiologyStringKeys.SettingsReportAccessoryVolumeDefaultString);
                }
                // New 800-Series functions
                else if (userControlFunction.IsPowerOff())
                {
                    // Power off, voice assistant, tuning assistant and manual alert come last, so
                    // the earlier categories take precedence over them.
                    rockerSwitchConfiguration = AudiologyTranslator.GetString(AudiologyStringKeys.SettingsReportPowerOffGestureString);
                }
                else if (userControlFunction.IsPersonalVoiceAssistant())
                {
                    rockerSwitchConfiguration = AudiologyTranslator.GetString(AudiologyStringKeys.UserControlFunctionPersonalVoiceAssistant);
                }
                else if (userControlFunction.IsTuningAssistant())
                {
                    rockerSwitchConfiguration = AudiologyTranslator.GetString(AudiologyStringKeys.InspireArrayGesturesTuningAssistantString);
                }
                else if (userControlFunction.IsManualAlert())
                {
                    rockerSwitchConfiguration = AudiologyTranslator.GetString(AudiologyStringKeys.GesturesAppliedManualAlertFunctionString);
                }
            }
            // A present gesture always yields a label here, "---" included. A Disabled third part
            // is dropped only by the callers' own Disabled test.
            return rockerSwitchConfiguration;
        }

        /// <summary>
        /// Get the configuration value from the legacy rocker switch for given instrument.
        /// </summary>
        /// <param name="instrument">IAudiologyInstrument</param>
        /// <returns>String for the Legacy Rocker Switch Configuration Item or empty string.</returns>
        private static string GetLegacyRockerSwitchConfigurationValue(IAudiologyInstrument instrument)
        {
            // Uses PushButtonModeToUserControlFunctionStringKeys. A missing GestureExtendedPress
            // is read as 0 through the null-conditional and null-coalescing operators.
            if (instrument.Adjustments["GestureShortPress"] != null)
            {
                int gestureExtendedPressPosition =
                    ((IPositionAdjustment)instrument.Adjustments["GestureExtendedPress"])?.Position ?? 0;
                // Short press 3 with extended press 1 gives the balance-toggle label, 3 with 0
                // gives the volume label, and 0 with 0 gives function off. A pair such as (7, 0)
                // is not listed, so the method returns an empty string.
                if (PushButtonModeToUserControlFunctionStringKeys.ContainsKey(
                    ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position, gestureExtendedPressPosition))
                {
                    return AudiologyTranslator.GetString(PushButtonModeToUserControlFunctionStringKeys[
                        ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position, gestureExtendedPressPosition]);
                }
            }

            // The empty string makes GetRockerSwitchConfiguration return null instead of a cell.
            return string.Empty;
        }

        /// <summary>
        /// Gets the cap switch string
        /// </summary>
        /// <param name="instrument">IAudiologyInstrument</param>
        /// <param name="useShortVolumeControlString">Whether the short volume control string is used on Opal instruments</param>
        /// <returns>MediumInfoCell</returns>
        public static MediumInfoCell GetCapSwitchMode(IAudiologyInstrument instrument, bool useShortVolumeControlString = false)
        {
            //Button presses are extremely complicated.  We use the following rules.  First we look at the push button mode.
            //If it is push button mode then we look at the Configuration name and display based on which name is set.  Then
            //For each instrument we check to see if there is a push button or whether it is activated in software.
            //If the Daedalus Array is enabled, we go through each possibility of short and long presses.
            //Else we just look at the ones allowed with legacy user controls.

            MediumInfoCell capSwitchModeCell = null;
            // Cap switch and array controls share this method; other control types return null.
            if (instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.CapSwitch ||
                instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.DaedalusArray)
            {
                // The cell is returned even when no branch below sets its value, so callers can
                // get a cell with a null value.
                capSwitchModeCell = new MediumInfoCell
                {
                    type = FittingReportData.GetConfigurationName(FittingReportConfiguration.CapSwitchMode)
                };
                // The increment and decrement short presses are handled before the tinnitus check,
                // so a tinnitus-capable instrument with either one still gets a volume label.
                // Unlike the push button path, the extreme-long-press variants are not included
                // here.
                if (instrument.Adjustments["GestureShortPress"] != null &&
                    (((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position == (int)UserControlGestureShortPressPushButtonMode.IncrementVolume ||
                     ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position == (int)UserControlGestureShortPressPushButtonMode.DecrementVolume))
                {
                    // The combined short label applies only to IsOpal instruments with the array
                    // control type, not to cap switches.
                    if (useShortVolumeControlString && instrument.IsOpal() && instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.DaedalusArray)
                    {
                        capSwitchModeCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.SettingsReportOpalPrimaryGestureBothAreasShortPressLabelDefaultText);
                    }
                    else if (instrument.Adjustments["GestureCapacativeSweep"] != null &&
                            CapSwitchModeToUserControlFunctionStringKeys.ContainsKey(
                                ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position,
                                ((IPositionAdjustment)instrument.Adjustments["GestureCapacativeSweep"]).Position))
                    {
                        // The sweep position selects from
                        // CapSwitchModeToUserControlFunctionStringKeys. For example, short press 3
                        // with sweep 0 gives the increment volume label, and 4 with sweep 0 gives
                        // the decrement label.
                        capSwitchModeCell.value = AudiologyTranslator.GetString(CapSwitchModeToUserControlFunctionStringKeys[
                                ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position,
                                ((IPositionAdjustment)instrument.Adjustments["GestureCapacativeSweep"]).Position]);
                    }
                    else
                    {
                        // With no sweep adjustment or no matching pair, the step direction alone
                        // picks the decrement or increment label.
                        capSwitchModeCell.value =
                          ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position == (int)UserControlGestureShortPressPushButtonMode.DecrementVolume
                          ? AudiologyTranslator.GetString(AudiologyStringKeys.AdjustmentsUiGestureDecrementVolumeLabel)
                          : AudiologyTranslator.GetString(AudiologyStringKeys.AdjustmentsUiGestureIncrementVolumeLabel);
                    }
                }
                //Daedalos, Benbow and Legacy 64
                else if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Tinnitus))
                {
                    if (instrument.Adjustments["GestureShortPress"] != null)
                    {
                        // As in the legacy rocker path, a missing GestureExtendedPress counts as
                        // 0.
                        int gestureExtendedPressPosition =
                            ((IPositionAdjustment)instrument.Adjustments["GestureExtendedPress"])?.Position ?? 0;
                        // Tinnitus-capable instruments use
                        // TinnitusPushButtonModeToUserControlFunctionStringKeys. For example, (1,
                        // 0) gives the tinnitus sound-on label and (3, 10) gives the
                        // extended-press tinnitus increment label. An unlisted pair such as (2, 0)
                        // leaves the value null.
                        if (TinnitusPushButtonModeToUserControlFunctionStringKeys.ContainsKey(
                                ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position, gestureExtendedPressPosition))
                        {
                            capSwitchModeCell.value = AudiologyTranslator.GetString(TinnitusPushButtonModeToUserControlFunctionStringKeys[
                                ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position, gestureExtendedPressPosition]);
                        }
                    }
                }
                else
                {
                    if (instrument.Adjustments["GestureShortPress"] != null && instrument.Adjustments["GestureCapacativeSweep"] != null &&
                        (((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position != (int)UserControlGestureShortPressPushButtonMode.IncrementVolume ||
                        ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position != (int)UserControlGestureShortPressPushButtonMode.DecrementVolume))
                    {
                        // The label comes from CapSwitchModeToUserControlFunctionStringKeys, keyed
                        // by the short-press and sweep positions. A pair that is not in the table
                        // leaves the value null.
                        if (CapSwitchModeToUserControlFunctionStringKeys.ContainsKey(
                            ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position,
                            ((IPositionAdjustment)instrument.Adjustments["GestureCapacativeSweep"]).Position))
                        {
                            capSwitchModeCell.value = AudiologyTranslator.GetString(CapSwitchModeToUserControlFunctionStringKeys[
                                ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position,
                                ((IPositionAdjustment)instrument.Adjustments["GestureCapacativeSweep"]).Position]);
                        }
                    }
                    else if (instrument.Adjustments["GestureShortPress"] != null && instrument.Adjustments["GestureExtendedPress"] != null)
                    {
                        // Reached when the previous condition fails, including when
                        // GestureCapacativeSweep is missing. A zero extended press with one of the
                        // five volume short-press modes reads its label from
                        // PushButtonModeToUserControlFunctionStringKeys. Every other combination
                        // falls through to the sound-off label set below.
                        if (((IPositionAdjustment)instrument.Adjustments["GestureExtendedPress"]).Position == 0)
                        {
                            if (((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position == (int)UserControlGestureShortPressPushButtonMode.VolumeToggle ||
                                ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position == (int)UserControlGestureShortPressPushButtonMode.IncrementVolume ||
                                ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position == (int)UserControlGestureShortPressPushButtonMode.DecrementVolume ||
                                ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position == (int)UserControlGestureShortPressPushButtonMode.IncrementVolumeWhenExtremeLongPress ||
                                ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position == (int)UserControlGestureShortPressPushButtonMode.DecrementVolumeWhenExtremeLongPress)
                            {
                                capSwitchModeCell.value = AudiologyTranslator.GetString(PushButtonModeToUserControlFunctionStringKeys[
                                    ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position, ((IPositionAdjustment)instrument.Adjustments["GestureExtendedPress"]).Position]);
                                // Returning here keeps the sound-off fallback from replacing the
                                // table label.
                                return capSwitchModeCell;
                            }
                        }

                        //push button per spec
                        capSwitchModeCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.AdjustmentsUiTinnitusSoundOffLabel);
                    }
                    else if (instrument.Adjustments["GestureShortPress"] != null &&
                        ((IPositionAdjustment)instrument.Adjustments["GestureShortPress"]).Position != (int)UserControlGestureShortPressPushButtonMode.Mute &&
                        instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.DaedalusArray)
                    {
                        // With no sweep or extended-press adjustment to read, an array control
                        // whose short press is anything but Mute is reported as volume toggle.
                        capSwitchModeCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.AdjustmentsUiGestureVolumeToggleLabel);
                    }
                    else
                    {
                        // All remaining cases get the sound-off label, including a missing
                        // GestureShortPress and a Mute short press.
                        capSwitchModeCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.AdjustmentsUiTinnitusSoundOffLabel);
                    }
                }
            }
            // Null only for control types other than cap switch and array.
            return capSwitchModeCell;
        }
    }
}
