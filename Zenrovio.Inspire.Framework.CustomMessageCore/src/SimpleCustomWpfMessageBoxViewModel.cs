/*
 * Holds what a SimpleCustomWpfMessageBox shows: header, message, button set, icon, custom button
 * labels and default flags, automation id, and a skin flag. Each setter stores the value and then
 * calls RaisePropertyChanged with that property, without comparing it to the old value. The static
 * label strings are read once from UITranslator when the type is first used. They can be replaced
 * later through SimpleCustomWpfMessageBox.Initialize.
 */
using System;
using System.Text;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Framework.CustomMessageCore
{
    // For Custom Buttons, we can hide either button
    public enum CustomMessageBoxButtons
    {
        /// <summary>
        /// These values are negative so they never equal a defined MessageBoxButtons value, all of
        /// which are zero or above. They are cast into MessageBoxButtons and recognized by
        /// MessageBoxButtonsToVisibilityConverter.
        /// </summary>
        Custom1 = -1,
        Custom1Custom2 = -2
    }

    class SimpleCustomWpfMessageBoxViewModel : PropertyChangedViewModel
    {
        private string _headerMessage;
        private string _message;
        private MessageBoxButtons _buttons;
        private CustomMessageBoxIcon _icon;
        private string _customButton1Label;
        private string _customButton2Label;
        private bool _customButton1IsDefault;
        private bool _customButton2IsDefault;
        /// <summary>
        /// Starts as an empty string rather than null, unlike the other string fields.
        /// </summary>
        private string _automationId = string.Empty;
        private bool _loadSkinResources;

        /// <summary>
        /// Internal, so view models are created only within this assembly;
        /// SimpleCustomWpfMessageBox creates one for every dialog.
        /// </summary>
        internal SimpleCustomWpfMessageBoxViewModel()
        {
        }

        /// <summary>
        /// Header Message - Automatically Formats and Displays as Bold
        /// </summary>
        public string HeaderMessage
        {
            get { return _headerMessage; }
            set
            {
                _headerMessage = value;
                RaisePropertyChanged(() => HeaderMessage);
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                RaisePropertyChanged(() => Message);
            }
        }

        /// <summary>
        /// For simplicity, right now we're using the win-forms buttons.
        /// </summary>
        public MessageBoxButtons Buttons
        {
            // Can also hold the negative CustomMessageBoxButtons values after a cast, so the
            // number may lie outside MessageBoxButtons.
            get { return _buttons; }
            set
            {
                _buttons = value;
                RaisePropertyChanged(() => Buttons);
            }
        }

        public CustomMessageBoxIcon Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                RaisePropertyChanged(() => Icon);
            }
        }

        public string AutomationId
        {
            get { return _automationId; }
            set
            {
                _automationId = value;
                RaisePropertyChanged(() => AutomationId);
            }
        }

        #region Custom Button properties

        public string CustomButton1Label
        {
            get { return _customButton1Label; }
            set
            {
                _customButton1Label = value;
                RaisePropertyChanged(() => CustomButton1Label);
            }
        }

        public string CustomButton2Label
        {
            get { return _customButton2Label; }
            set
            {
                _customButton2Label = value;
                RaisePropertyChanged(() => CustomButton2Label);
            }
        }

        public bool CustomButton1IsDefault
        {
            get { return _customButton1IsDefault; }
            set
            {
                _customButton1IsDefault = value;
                RaisePropertyChanged(() => CustomButton1IsDefault);
            }
        }

        public bool CustomButton2IsDefault
        {
            get { return _customButton2IsDefault; }
            set
            {
                _customButton2IsDefault = value;
                RaisePropertyChanged(() => CustomButton2IsDefault);
            }
        }

        #endregion

        public bool LoadSkinResources
        {
            get { return _loadSkinResources; }
            set
            {
                _loadSkinResources = value;
                RaisePropertyChanged(() => LoadSkinResources);
            }
        }

        #region Custom Button Text defaults

        /// <summary>
        /// Returns null instead of throwing when the translator lookup fails. These calls run from
        /// static initializers, where an exception would make the whole type unusable through a
        /// TypeInitializationException.
        /// </summary>
        private static string GetDefaultString(InspireStringKeys stringKey)
        {
            try
            {
                return Inspire.Framework.GlobalResources.UITranslator.GetString(stringKey);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Initialized once, in declaration order, when the type is first used. A label stays null
        /// if its lookup failed, until Initialize sets it.
        /// </summary>
        public static string OKString { get; set; } = GetDefaultString(InspireStringKeys.OK);
        public static string CancelString { get; set; } = GetDefaultString(InspireStringKeys.Cancel);
        public static string AbortString { get; set; } = GetDefaultString(InspireStringKeys.Abort);
        public static string RetryString { get; set; } = GetDefaultString(InspireStringKeys.Retry);
        public static string IgnoreString { get; set; } = GetDefaultString(InspireStringKeys.Ignore);
        public static string YesString { get; set; } = GetDefaultString(InspireStringKeys.Yes);
        public static string NoString { get; set; } = GetDefaultString(InspireStringKeys.No);
        #endregion
    }
}
