using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection
{
    /// <summary>
    /// The View Model associated with the configuration section
    /// </summary>
    public interface IGestureViewModel
    {
        #region Properties

        /// <summary>
        /// The gesture type associated with the given gesture
        /// </summary>
        UserControlGesture GestureType { get; }

        /// <summary>
        /// The currently selected side
        /// </summary>
        Side CurrentSide { get; }

        /// <summary>
        /// Contains the list of functions that are enabled for the given instrument
        /// </summary>
        List<UserControlFunction> EnabledFunctions { get; }

        /// <summary>
        /// Whether the gesture has any function or sub-function selected
        /// </summary>
        bool IsAnyFunctionSelected { get; }

        /// <summary>
        /// Whether the E2E setting is enabled
        /// </summary>
        bool IsE2EEnabled { get; }

        /// <summary>
        /// Whether the E2E setting is selected
        /// </summary>
        bool IsE2ESelected { get; set; }

        /// <summary>
        /// Whether the E2E setting is supported by the gesture
        /// </summary>
        bool IsE2ESupported { get; }

        /// <summary>
        /// Returns the name of the gesture
        /// </summary>
        string Name { get; }

        /// <summary>
        /// the left or right side attribute
        /// </summary>
        Side Side { get; }

        /// <summary>
        /// returns the selected function to the given view
        /// </summary>
        FunctionViewModel SelectedFunctionViewModel { get; set; }

        /// <summary>
        /// returns the selected function
        /// </summary>
        UserControlFunction SelectedFunction { get; set; }

        /// <summary>
        /// Whether the true wireless functionality exists
        /// </summary>
        bool IsWireless { get; }

        /// <summary>
        /// Returns whether the view has a function or not
        /// </summary>
        bool HasFunction { get; }

        /// <summary>
        /// returns the remove or delete command
        /// </summary>
        ICommand ClearCommand { get; }

        /// <summary>
        /// return the gesture click command
        /// </summary>
        ICommand GestureClickCommand { get; }

        /// <summary>
        /// Returns the correct Z height for the given user control view
        /// </summary>
        int ZIndex { get; }

        /// <summary>
        /// Whether the view should be visible or not
        /// </summary>
        bool IsVisible { get; }

        /// <summary>
        /// returns whether the drop target is default, allowed or not allowed
        /// </summary>
        DropTargetState DropTargetState { get; }

        /// <summary>
        /// Returns whether or not the user control is being dragged
        /// </summary>
        bool IsDragOver { get; }

        /// <summary>
        /// Returns whether the item can be deleted
        /// </summary>
        bool CanDelete { get; }

        /// <summary>
        /// The user control category associated with the currently selected function
        /// </summary>
        string SelectedFunctionName { get; }

        /// <summary>
        /// Whether or not to show the sub-options for the currently selected function
        /// </summary>
        bool IsShowingSubOptions { get; }

        /// <summary>
        /// The currently displayed sub options
        /// </summary>
        ObservableCollection<UserControlFunctionWrapper> SubOptions { get; }

        /// <summary>
        /// Whether the Right R2D2 and Left R2D2 options are supported or if one of the R2D2 variations are supported
        /// </summary>
        bool SupportsEarPhoneEarFunctionality { get; }

        /// <summary>
        /// Whether or not any help text exists for info popup
        /// </summary>
        bool HasTextForInfoPopup { get; }

        /// <summary>
        /// Whether the help popup is being shown
        /// </summary>
        bool ShowInfoPopup { get; set; }

        /// <summary>
        /// Text to display in info popup
        /// </summary>
        string InfoPopupText { get; }

        /// <summary>
        /// Command used to toggle info popup being shown
        /// </summary>
        ICommand ShowInfoPopupCommand { get; }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Helper method to update the drop target state
        /// </summary>
        /// <param name="functionsBeingDragged"></param>
        /// <param name="isSelected"></param>
        void UpdateCurrentDropState(IEnumerable<UserControlFunctionWrapper> functionsBeingDragged, bool isSelected);

        /// <summary>
        /// Helper method to set the selected function, including adjustments
        /// </summary>
        /// <param name="function"></param>
        /// <param name="updateAdjustment"></param>
        void SetSelectedFunction(UserControlFunction function, bool updateAdjustment);

        /// <summary>
        /// Helper method to reset the drop target state
        /// </summary>
        void ResetCurrentDropState();

        /// <summary>
        /// Helper method to refresh the drop target state
        /// </summary>
        void RefreshCurrentDropTargetState();

        /// <summary>
        /// Method to clear the subOptions
        /// </summary>
        void ClearSubOptions();
        #endregion // Methods

        #region Event Handlers

        /// <summary>
        /// event handler that initiates an animation for the user control for the given instrument
        /// </summary>
        event EventHandler Animate;

        /// <summary>
        /// Event handler for when showing sub options has changed
        /// </summary>
        event EventHandler IsShowingSubOptionsChanged;

        #endregion // Event Handlers
    }

    /// <summary>
    /// defines category for a control on screen
    /// </summary>
    public enum UserControlCategory
    {
        /// <summary>
        /// user control should be alone or is being deleted.
        /// </summary>
        Disabled,
        /// <summary>
        /// Volume
        /// </summary>
        Volume,
        /// <summary>
        /// Memory
        /// </summary>
        Memory,
        /// <summary>
        /// Tinnitus
        /// </summary>
        Tinnitus,
        /// <summary>
        /// Balance
        /// </summary>
        Balance,
        /// <summary>
        /// Mute
        /// </summary>
        Mute,
        /// <summary>
        /// Power Off
        /// </summary>
        PowerOff,
        /// <summary>
        /// Accessory Stream
        /// </summary>
        AccessoryStream,
        /// <summary>
        /// Accessory Volume
        /// </summary>
        AccessoryVolume,
        /// <summary>
        /// Manual Alert
        /// </summary>
        ManualAlert,
        /// <summary>
        /// Personal Voice Assistant
        /// </summary>
        PersonalVoiceAssistant,
        /// <summary>
        /// Hearing Aid Tuning Assistant
        /// </summary>
        TuningAssistant,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        None
    }

    /// <summary>
    /// defines the possible states a function list box can be in.
    /// </summary>
    public enum FunctionType
    {
        /// <summary>
        /// increase up, decrease down
        /// </summary>
        LeftRaiseRightLower,
        /// <summary>
        /// decrease up, increase down
        /// </summary>
        RightRaiseLeftLower,
        /// <summary>
        /// down moves selection down, up moves selection up
        /// </summary>
        DownUp,
        /// <summary>
        /// up moves selection down, down moves selection up
        /// </summary>
        UpDown,
        /// <summary>
        /// on right side, back is overridden to increase balance, and off is overridden to decrease balance.
        /// </summary>
        SprinklerIncrease,
        /// <summary>
        /// on left side, back is overridden to decrease balance, and off is overridden to increase balance.
        /// </summary>
        SprinklerDecrease,
        /// <summary>
        /// decrease up, increase down, zip around all of balance.
        /// </summary>
        SprinklerDecreaseBalance,
        /// <summary>
        /// Not applicable
        /// </summary>
        NA,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Others
    }
}
