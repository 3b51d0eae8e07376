/*
 * Builds the WPF main menu tree and routes both menu clicks and submenu openings to the integer
 * commands of CommandManager. The constructor creates every item, then arranges them in one of two
 * layouts, chosen by the host office system name: a first layout with a separate mnuZenrovio root
 * and a nested Help submenu, and a second layout that folds those items into File and Help. Each
 * child gets a Tag equal to its index in a per-root list of MenuItemEnum values, which
 * CreateMenuItemMapTable builds afterwards. A click maps the item's parent to a list key and runs
 * the command at the item's Tag. Opening a submenu asks CommandStatus for each child's text,
 * enablement, check state and visibility.
 */
namespace Zenrovio.Inspire.Main
{
    using System;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.OfficeSystem;

    /// <summary>
    /// Class to manage the main frame menu system
    /// </summary>
    public class MenuManager
    {
        /// <summary>
        /// Main Menu File category.
        /// </summary>
        private MenuItem mnuFile;

        /// <summary>
        /// Main Menu close item.
        /// </summary>
        private MenuItem mnuItemClose;

        /// <summary>
        /// Main menu Zenrovio category.
        /// </summary>
        private MenuItem mnuZenrovio;

        /// <summary>
        /// Main menu New item.
        /// </summary>
        private MenuItem mnuItemNew;

        /// <summary>
        /// Main menu Retrieve item.
        /// </summary>
        private MenuItem mnuItemRetrieve;

        /// <summary>
        /// Main menu Save item.
        /// </summary>
        private MenuItem mnuItemSave;

        /// <summary>
        /// Main menu Save As item.
        /// </summary>
        private MenuItem mnuItemSaveAs;

        /// <summary>
        /// Main menu Print item.
        /// </summary>
        private MenuItem mnuItemPrint;

        /// <summary>
        /// Main menu print preview item.
        /// </summary>
        private MenuItem mnuItemPrintPreview;

        /// <summary>
        /// Main menu Edit category.
        /// </summary>
        private MenuItem mnuEdit;

        /// <summary>
        /// Main menu Preferences category.
        /// </summary>
        private MenuItem mnuPreferences;

        /// <summary>
        /// Main menu Tools category.
        /// </summary>
        private MenuItem mnuTools;

        /// <summary>
        /// Main menu Display category.
        /// </summary>
        private MenuItem mnuDisplay;

        /// <summary>
        /// Main menu Window category.
        /// </summary>
        private MenuItem mnuWindow;

        /// <summary>
        /// Main menu Help category.
        /// </summary>
        private MenuItem mnuHelp;

        /// <summary>
        /// Edit menu Undo item.
        /// </summary>
        private MenuItem mnuItemUndo;

        /// <summary>
        /// Edit menu Redo item.
        /// </summary>
        private MenuItem mnuItemRedo;

        /// <summary>
        /// Edit menu Copy Left To Right item.
        /// </summary>
        private MenuItem mnuItemCopyLTR;

        /// <summary>
        /// Edit menu Copy Right to Left item.
        /// </summary>
        private MenuItem mnuItemCopyRTL;

        /// <summary>
        /// Preferences menu General item.
        /// </summary>
        private MenuItem mnuItemGeneral;

        /// <summary>
        /// Preferences menu Target item.
        /// </summary>
        private MenuItem mnuItemTarget;

        /// <summary>
        /// Preferences menu Auto Read item.
        /// </summary>
        private MenuItem mnuItemAutoRead;

        /// <summary>
        /// Preferences menu Shipping item.
        /// </summary>
        private MenuItem mnuItemShipping;

        /// <summary>
        /// Preferences menu Reports item.
        /// </summary>
        private MenuItem mnuItemReports;

        /// <summary>
        /// Preferences menu renewal code item.
        /// </summary>
        private MenuItem mnuItemPreferencesRenewalCode;

        /// <summary>
        /// Preferences menu Wireless item.
        /// </summary>
        private MenuItem mnuItemPreferencesWireless;

        /// <summary>
        /// Preferences menu Subjective Space item.
        /// </summary>
        private MenuItem mnuItemPreferencesSubjectiveSpace;

        /// <summary>
        /// Preferences menu Configuration item.
        /// </summary>
        private MenuItem mnuItemConfiguration;

        /// <summary>
        /// Preferences menu Cloud Environment item.
        /// </summary>
        private MenuItem mnuItemCloudEnvironment;

        /// <summary>
        /// Preferences menu Order Options item.
        /// </summary>
        private MenuItem mnuItemOrderOptions;

        /// <summary>
        /// Tools menu Audio File Management item.
        /// </summary>
        private MenuItem mnuItemAudioFileManagement;

        /// <summary>
        /// Preferences menu updates item.
        /// </summary>
        private MenuItem mnuItemPreferencesUpdates;

        /// <summary>
        /// Tools menu Communications item.
        /// </summary>
        private MenuItem mnuItemCommunications;

        /// <summary>
        /// Tools menu Media Player item.
        /// </summary>
        private MenuItem mnuItemMediaPlayer;

        /// <summary>
        /// Tools menu Reset Data Log item.
        /// </summary>
        private MenuItem mnuItemResetDataLog;

        /// <summary>
        /// Tools menu Sound Calibration item.
        /// </summary>
        private MenuItem mnuItemSoundCalibration;

        /// <summary>
        /// Display menu 2Cc Gain item.
        /// </summary>
        private MenuItem mnuItem2CouplerGain;

        /// <summary>
        /// Display menu 2Cc SPL item.
        /// </summary>
        private MenuItem mnuItem2CouplerSPL;

        /// <summary>
        /// Display menu Simulated Insertion Gain item.
        /// </summary>
        private MenuItem mnuItemSimulatedInsertionGain;

        /// <summary>
        /// Display menu Simulated RealEar item.
        /// </summary>
        private MenuItem mnuItemSimulatedRealEar;

        /// <summary>
        /// Display menu Device Gain item.
        /// </summary>
        private MenuItem mnuItemDisplayDeviceGain;

        /// <summary>
        /// Display menu RealEar/Multicurve Separator.
        /// </summary>
        private Separator separatorRealEarMulticurveSeparator;

        /// <summary>
        /// Display menu Multicurve item.
        /// </summary>
        private MenuItem mnuItemMultiCurve;

        /// <summary>
        /// Display menu RealTM item.
        /// </summary>
        private MenuItem mnuItemRealTM;

        /// <summary>
        /// Display menu Multicurve/InputType Separator.
        /// </summary>
        private Separator separatorMulticurveInputTypeSeparator;

        /// <summary>
        /// Display menu Speech item.
        /// </summary>
        private MenuItem mnuItemSpeech;

        /// <summary>
        /// Display menu Sinusoid item.
        /// </summary>
        private MenuItem mnuItemSinusoid;

        /// <summary>
        /// Display menu InputType?DiplayInput Separator.
        /// </summary>
        private Separator separatorInputTypeDisplayInputSeparator;

        /// <summary>
        /// Display menu Input item.
        /// </summary>
        private MenuItem mnuItemDisplayInput;

        /// <summary>
        /// Display menu Technical Toolbox item.
        /// </summary>
        private MenuItem mnuItemDisplayTechnicalToolbox;

        /// <summary>
        /// Display menu Model Data Export item.
        /// </summary>
        private MenuItem mnuItemDisplayModelDataExport;

        /// <summary>
        /// Help menu Zenrovio PFS Help item.
        /// </summary>
        private MenuItem mnuZenrovioPFSHelp;

        /// <summary>
        /// Help menu PFS.NET item.
        /// </summary>
        private MenuItem mnuItemHelpPFSNET;

        /// <summary>
        /// Help menu Zenrovio Online item.
        /// </summary>
        private MenuItem mnuItemZenrovioOnline;

        /// <summary>
        /// Help menu StarLink item.
        /// </summary>
        private MenuItem mnuItemZenrovioLink;

        /// <summary>
        /// Help menu About PFS item.
        /// </summary>
        private MenuItem mnuItemAboutPFS;

        /// <summary>
        /// Help menu Cables and Connectors item.
        /// </summary>
        private MenuItem mnuItemCablesAndConnectors;

        /// <summary>
        /// Help menu Email Support item.
        /// </summary>
        private MenuItem mnuItemHelpEMailSupport;

        /// <summary>
        /// Help menu Email Support Audiology item.
        /// </summary>
        private MenuItem mnuItemHelpEMailSupportAudiology;

        /// <summary>
        /// Help menu Report a Problem item.
        /// </summary>
        private MenuItem mnuItemHelpReportAProblem;

        /// <summary>
        /// Help menu Previous Problem Submissions item.
        /// </summary>
        private MenuItem mnuItemHelpPreviousProblemSubmissions;

        /// <summary>
        /// Help menu separator.
        /// </summary>
        private Separator mnuItemHelpSeparator;

        /// <summary>
        /// File menu separator.
        /// </summary>
        private Separator mnuItemSeparator;

        /// <summary>
        /// File menu second separator.
        /// </summary>
        private Separator mnuItemSeparator2;

        /// <summary>
        /// Help menu updater check for updates item.
        /// </summary>
        private MenuItem mnuItemHelpUpdaterCheckForUpdates;

        /// <summary>
        /// Help menu updater separator.
        /// </summary>
        private Separator mnuItemHelpUpdaterSeparator;

        /// <summary>
        /// Main Menu Manager Tools Automatic fit wizard menu item.
        /// </summary>
        private MenuItem mnuItemToolsAutomaticFitWizard;

        /// <summary>
        /// Main Menu Manager Help About DSLv5.i menu item.
        /// </summary>
        private MenuItem mnuItemAboutDSLv5;

        /// <summary>
        /// Main Menu Manager Tools Upgrade Firmware menu item.
        /// </summary>
        private MenuItem mnuItemUpgradeFirmware;

        /// <summary>
        /// Main menu Tools Pediatric AutoPath item.
        /// </summary>
        private MenuItem mnuItemToolsPediatricAutoPath;

        /// <summary>
        /// Main menu Tools Set To Ship Settings item.
        /// </summary>
        private MenuItem mnuItemToolsSetToShipSettings;

        /// <summary>
        /// Main menu Tools ShipMode item.
        /// </summary>
        private MenuItem mnuItemToolsShipMode;

        /// <summary>
        /// Main menu tools wireless diagnostics item.
        /// </summary>
        private MenuItem mnuItemToolsWirelessDiagnostics;

        /// <summary>
        /// Main menu tools start Remote Programmer item.
        /// </summary>
        private MenuItem mnuItemToolsStartRemoteProgrammer;

        /// <summary>
        /// Main menu tools live style guide item.
        /// </summary>
        private MenuItem mnuItemToolsLiveStyleGuide;

        /// <summary>
        /// Tools menu swap fit item.
        /// </summary>
        private MenuItem mnuItemToolsSwapFit;

        /// <summary>
        /// Main menu tools show translations item.
        /// </summary>
        private MenuItem mnuItemToolsShowTranslations;

        /// <summary>
        /// Main menu tools Device Access Settings item.
        /// </summary>
        private MenuItem mnuItemToolsDeviceAccessSettings;

        /// <summary>
        /// Main menu T2 Remote Programming Instructions item.
        /// </summary>
        private MenuItem mnuItemHelpT2RemoteProgramming;

        /// <summary>
        /// Main menu tools serial number override item.
        /// </summary>
        private MenuItem mnuItemToolsSerialNumberOverride;

        /// <summary>
        /// Main Menu Manager Tools Feedback Manager menu item.
        /// </summary>
        private MenuItem mnuItemToolsFeedbackManager;

        /// <summary>
        /// Main menu debug open Custom UI Test Screen item.
        /// </summary>
        private MenuItem mnuItemToolsOpenCustomUITestScreen;

        /// <summary>
        /// Main Menu Manager Help End User License Agreement menu item.
        /// </summary>
        private MenuItem mnuItemHelpEndUserLicenseAgreement;

        /// <summary>
        /// Main Menu Manager Help Cloud Programming Patient Agreement menu item.
        /// </summary>
        private MenuItem mnuItemHelpCloudProgrammingPatientConsent;

        /// <summary>
        /// Main menu Tools Clear Real Ear Measurement item.
        /// </summary>
        private MenuItem mnuItemToolsClearRealEarMeasurement;

        /// <summary>
        /// Main menu Preferences Auto Real Ear item.
        /// </summary>
        private MenuItem mnuItemPreferencesAutoRealEar;

        /// <summary>
        /// HashTable to map Managed Main Frame Menu Commands to managed menu items.
        /// </summary>
        private System.Collections.Hashtable _AllMenuItems = new System.Collections.Hashtable(10);

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuManager" /> class.
        /// </summary>
        public MenuManager()
        {
            // Every item is created here, before the host check, so both layouts share the same
            // objects and differ only in parent, Tag and header. The AutomationId gives UI
            // Automation clients a fixed name for each item that does not change when the header
            // is translated.
            this.mnuFile = new MenuItem();
            this.mnuFile.SetValue(AutomationProperties.AutomationIdProperty, "File");
            this.mnuItemSave = new MenuItem();
            this.mnuItemSave.SetValue(AutomationProperties.AutomationIdProperty, "Save");
            this.mnuItemSaveAs = new MenuItem();
            this.mnuItemSaveAs.SetValue(AutomationProperties.AutomationIdProperty, "SaveAs");
            this.mnuItemNew = new MenuItem();
            this.mnuItemNew.SetValue(AutomationProperties.AutomationIdProperty, "New");
            this.mnuItemClose = new MenuItem();
            this.mnuItemClose.SetValue(AutomationProperties.AutomationIdProperty, "Close");
            this.mnuZenrovio = new MenuItem();
            this.mnuZenrovio.SetValue(AutomationProperties.AutomationIdProperty, "Zenrovio");
            this.mnuItemRetrieve = new MenuItem();
            this.mnuItemRetrieve.SetValue(AutomationProperties.AutomationIdProperty, "Retrieve");
            this.mnuItemPrint = new MenuItem();
            this.mnuItemPrint.SetValue(AutomationProperties.AutomationIdProperty, "Print");
            this.mnuItemPrintPreview = new MenuItem();
            this.mnuItemPrintPreview.SetValue(AutomationProperties.AutomationIdProperty, "PrintPreview");
            this.mnuEdit = new MenuItem();
            this.mnuEdit.SetValue(AutomationProperties.AutomationIdProperty, "Edit");
            this.mnuItemUndo = new MenuItem();
            this.mnuItemUndo.SetValue(AutomationProperties.AutomationIdProperty, "Undo");
            this.mnuItemRedo = new MenuItem();
            this.mnuItemRedo.SetValue(AutomationProperties.AutomationIdProperty, "Redo");
            this.mnuItemCopyLTR = new MenuItem();
            this.mnuItemCopyLTR.SetValue(AutomationProperties.AutomationIdProperty, "CopyLTR");
            this.mnuItemCopyRTL = new MenuItem();
            this.mnuItemCopyRTL.SetValue(AutomationProperties.AutomationIdProperty, "CopyRTL");
            this.mnuPreferences = new MenuItem();
            this.mnuPreferences.SetValue(AutomationProperties.AutomationIdProperty, "Preferences");
            this.mnuItemGeneral = new MenuItem();
            this.mnuItemGeneral.SetValue(AutomationProperties.AutomationIdProperty, "General");
            this.mnuItemTarget = new MenuItem();
            this.mnuItemTarget.SetValue(AutomationProperties.AutomationIdProperty, "Target");
            this.mnuItemPreferencesAutoRealEar = new MenuItem();
            this.mnuItemPreferencesAutoRealEar.SetValue(AutomationProperties.AutomationIdProperty, "AutoRealEar");
            this.mnuItemAutoRead = new MenuItem();
            this.mnuItemAutoRead.SetValue(AutomationProperties.AutomationIdProperty, "AutoRead");
            this.mnuItemShipping = new MenuItem();
            this.mnuItemShipping.SetValue(AutomationProperties.AutomationIdProperty, "Shipping");
            this.mnuItemReports = new MenuItem();
            this.mnuItemReports.SetValue(AutomationProperties.AutomationIdProperty, "Reports");
            this.mnuItemPreferencesRenewalCode = new MenuItem();
            this.mnuItemPreferencesRenewalCode.SetValue(AutomationProperties.AutomationIdProperty, "RenewalCode");
            this.mnuItemPreferencesWireless = new MenuItem();
            this.mnuItemPreferencesWireless.SetValue(AutomationProperties.AutomationIdProperty, "Wireless");
            this.mnuItemPreferencesSubjectiveSpace = new MenuItem();
            this.mnuItemPreferencesSubjectiveSpace.SetValue(AutomationProperties.AutomationIdProperty, "SubjectiveSpace");
            this.mnuItemConfiguration = new MenuItem();
            this.mnuItemConfiguration.SetValue(AutomationProperties.AutomationIdProperty, "Configuration");
            this.mnuItemCloudEnvironment = new MenuItem();
            this.mnuItemCloudEnvironment.SetValue(AutomationProperties.AutomationIdProperty, "CloudEnvironment");
            this.mnuItemOrderOptions = new MenuItem();
            this.mnuItemOrderOptions.SetValue(AutomationProperties.AutomationIdProperty, "OrderOptions");
            this.mnuTools = new MenuItem();
            this.mnuTools.SetValue(AutomationProperties.AutomationIdProperty, "Tools");
            this.mnuItemAudioFileManagement = new MenuItem();
            this.mnuItemAudioFileManagement.SetValue(AutomationProperties.AutomationIdProperty, "AudioFileManagement");
            this.mnuItemPreferencesUpdates = new MenuItem();
            this.mnuItemPreferencesUpdates.SetValue(AutomationProperties.AutomationIdProperty, "Updates");
            this.mnuItemCommunications = new MenuItem();
            this.mnuItemCommunications.SetValue(AutomationProperties.AutomationIdProperty, "Communications");
            this.mnuItemMediaPlayer = new MenuItem();
            this.mnuItemMediaPlayer.SetValue(AutomationProperties.AutomationIdProperty, "MediaPlayer");
            this.mnuItemResetDataLog = new MenuItem();
            this.mnuItemResetDataLog.SetValue(AutomationProperties.AutomationIdProperty, "DataLog");
            this.mnuItemSoundCalibration = new MenuItem();
            this.mnuItemSoundCalibration.SetValue(AutomationProperties.AutomationIdProperty, "SoundCalibration");
            this.mnuDisplay = new MenuItem();
            this.mnuDisplay.SetValue(AutomationProperties.AutomationIdProperty, "Display");
            this.mnuItem2CouplerGain = new MenuItem();
            this.mnuItem2CouplerGain.SetValue(AutomationProperties.AutomationIdProperty, "2CouplerGain");
            this.mnuItem2CouplerSPL = new MenuItem();
            this.mnuItem2CouplerSPL.SetValue(AutomationProperties.AutomationIdProperty, "2CouplerSPL");
            this.mnuItemSimulatedInsertionGain = new MenuItem();
            this.mnuItemSimulatedInsertionGain.SetValue(AutomationProperties.AutomationIdProperty, "SimulatedInsertionGain");
            this.mnuItemSimulatedRealEar = new MenuItem();
            this.mnuItemSimulatedRealEar.SetValue(AutomationProperties.AutomationIdProperty, "SimulatedRealEar");
            // Separators get no AutomationId, but each still gets a Tag further down.
            // SetChildMenuItemStates walks every child of a submenu, separators included, and
            // reads each Tag as an index into that root's list.
            this.separatorRealEarMulticurveSeparator = new Separator();
            this.mnuItemMultiCurve = new MenuItem();
            this.mnuItemMultiCurve.SetValue(AutomationProperties.AutomationIdProperty, "MultiCurve");
            this.separatorMulticurveInputTypeSeparator = new Separator();
            this.mnuItemRealTM = new MenuItem();
            this.mnuItemRealTM.SetValue(AutomationProperties.AutomationIdProperty, "RealTM");
            this.mnuItemSpeech = new MenuItem();
            this.mnuItemSpeech.SetValue(AutomationProperties.AutomationIdProperty, "Speech");
            this.mnuItemSinusoid = new MenuItem();
            this.mnuItemSinusoid.SetValue(AutomationProperties.AutomationIdProperty, "Sinusoid");
            this.separatorInputTypeDisplayInputSeparator = new Separator();
            this.mnuItemDisplayInput = new MenuItem();
            this.mnuItemDisplayInput.SetValue(AutomationProperties.AutomationIdProperty, "Input");
            this.mnuItemDisplayDeviceGain = new MenuItem();
            this.mnuItemDisplayDeviceGain.SetValue(AutomationProperties.AutomationIdProperty, "DeviceGain");
            this.mnuItemDisplayTechnicalToolbox = new MenuItem();
            this.mnuItemDisplayTechnicalToolbox.SetValue(AutomationProperties.AutomationIdProperty, "TechnicalToolbox");
            this.mnuItemDisplayModelDataExport = new MenuItem();
            this.mnuItemDisplayModelDataExport.SetValue(AutomationProperties.AutomationIdProperty, "DisplayModelDataExport");
            this.mnuWindow = new MenuItem();
            this.mnuWindow.SetValue(AutomationProperties.AutomationIdProperty, "Window");
            this.mnuHelp = new MenuItem();
            this.mnuHelp.SetValue(AutomationProperties.AutomationIdProperty, "Help");
            this.mnuZenrovioPFSHelp = new MenuItem();
            this.mnuZenrovioPFSHelp.SetValue(AutomationProperties.AutomationIdProperty, "PFSHelp");
            this.mnuItemHelpPFSNET = new MenuItem();
            this.mnuItemHelpPFSNET.SetValue(AutomationProperties.AutomationIdProperty, "PFSNET");
            this.mnuItemZenrovioOnline = new MenuItem();
            this.mnuItemZenrovioOnline.SetValue(AutomationProperties.AutomationIdProperty, "ZenrovioOnline");
            this.mnuItemZenrovioLink = new MenuItem();
            this.mnuItemZenrovioLink.SetValue(AutomationProperties.AutomationIdProperty, "ZenrovioLink");
            this.mnuItemAboutPFS = new MenuItem();
            this.mnuItemAboutPFS.SetValue(AutomationProperties.AutomationIdProperty, "AboutPFS");
            this.mnuItemCablesAndConnectors = new MenuItem();
            this.mnuItemCablesAndConnectors.SetValue(AutomationProperties.AutomationIdProperty, "CablesAndConnectors");
            this.mnuItemHelpEMailSupport = new MenuItem();
            this.mnuItemHelpEMailSupport.SetValue(AutomationProperties.AutomationIdProperty, "EMailSupport");
            this.mnuItemHelpEMailSupportAudiology = new MenuItem();
            this.mnuItemHelpEMailSupportAudiology.SetValue(AutomationProperties.AutomationIdProperty, "EmailSupportAudiology");
            this.mnuItemHelpReportAProblem = new MenuItem();
            this.mnuItemHelpReportAProblem.SetValue(AutomationProperties.AutomationIdProperty, "ReportAProblem");
            this.mnuItemHelpPreviousProblemSubmissions = new MenuItem();
            this.mnuItemHelpPreviousProblemSubmissions.SetValue(AutomationProperties.AutomationIdProperty, "PreviousProblemSubmissions");
            // These separators belong to File and Help. Their Tags are set per layout, and
            // mnuItemSeparator2 is placed only in the full-mode File menu of the second layout.
            this.mnuItemHelpSeparator = new Separator();
            this.mnuItemSeparator = new Separator();
            this.mnuItemSeparator2 = new Separator();
            this.mnuItemHelpUpdaterCheckForUpdates = new MenuItem();
            this.mnuItemHelpUpdaterCheckForUpdates.SetValue(AutomationProperties.AutomationIdProperty, "UpdaterCheckForUpdates");
            this.mnuItemHelpUpdaterSeparator = new Separator();
            this.mnuItemToolsAutomaticFitWizard = new MenuItem();
            this.mnuItemToolsAutomaticFitWizard.SetValue(AutomationProperties.AutomationIdProperty, "AutomaticFitWizard");
            this.mnuItemAboutDSLv5 = new MenuItem();
            this.mnuItemAboutDSLv5.SetValue(AutomationProperties.AutomationIdProperty, "AboutDSLv5");
            this.mnuItemUpgradeFirmware = new MenuItem();
            this.mnuItemUpgradeFirmware.SetValue(AutomationProperties.AutomationIdProperty, "UpgradeFirmware");
            this.mnuItemToolsPediatricAutoPath = new MenuItem();
            this.mnuItemToolsPediatricAutoPath.SetValue(AutomationProperties.AutomationIdProperty, "PediatricAutoPath");
            this.mnuItemToolsSetToShipSettings = new MenuItem();
            this.mnuItemToolsSetToShipSettings.SetValue(AutomationProperties.AutomationIdProperty, "SetToShipSettings");
            this.mnuItemToolsShipMode = new MenuItem();
            this.mnuItemToolsShipMode.SetValue(AutomationProperties.AutomationIdProperty, "ShipMode");
            this.mnuItemToolsWirelessDiagnostics = new MenuItem();
            this.mnuItemToolsWirelessDiagnostics.SetValue(AutomationProperties.AutomationIdProperty, "WirelessDiagnostics");
            this.mnuItemToolsStartRemoteProgrammer = new MenuItem();
            this.mnuItemToolsStartRemoteProgrammer.SetValue(AutomationProperties.AutomationIdProperty, "RemoteProgrammer");
            this.mnuItemToolsLiveStyleGuide = new MenuItem();
            this.mnuItemToolsLiveStyleGuide.SetValue(AutomationProperties.AutomationIdProperty, "LiveStyleGuide");
            this.mnuItemToolsSwapFit = new MenuItem();
            this.mnuItemToolsSwapFit.SetValue(AutomationProperties.AutomationIdProperty, "SwapFit");
            this.mnuItemToolsShowTranslations = new MenuItem();
            this.mnuItemToolsShowTranslations.SetValue(AutomationProperties.AutomationIdProperty, "ShowTranslations");
            this.mnuItemToolsDeviceAccessSettings = new MenuItem();
            this.mnuItemToolsDeviceAccessSettings.SetValue(AutomationProperties.AutomationIdProperty, "DeviceAccessSettings");
            this.mnuItemHelpT2RemoteProgramming = new MenuItem();
            this.mnuItemHelpT2RemoteProgramming.SetValue(AutomationProperties.AutomationIdProperty, "T2RemoteProgramming");
            this.mnuItemToolsSerialNumberOverride = new MenuItem();
            this.mnuItemToolsSerialNumberOverride.SetValue(AutomationProperties.AutomationIdProperty, "SerialNumberOverride");
            this.mnuItemToolsFeedbackManager = new MenuItem();
            this.mnuItemToolsFeedbackManager.SetValue(AutomationProperties.AutomationIdProperty, "FeedbackManager");
            this.mnuItemToolsOpenCustomUITestScreen = new MenuItem();
            this.mnuItemToolsOpenCustomUITestScreen.SetValue(AutomationProperties.AutomationIdProperty, "OpenCustomUITestScreen");
            this.mnuItemHelpEndUserLicenseAgreement = new MenuItem();
            this.mnuItemHelpEndUserLicenseAgreement.SetValue(AutomationProperties.AutomationIdProperty, "EndUserLicenseAgreement");
            this.mnuItemHelpCloudProgrammingPatientConsent = new MenuItem();
            this.mnuItemHelpCloudProgrammingPatientConsent.SetValue(AutomationProperties.AutomationIdProperty, "RemoteProgrammingPatientConsent");
            this.mnuItemToolsClearRealEarMeasurement = new MenuItem();
            // The AutomationId string here differs from the field name. Automation scripts find
            // the item by this string, not by the field.
            this.mnuItemToolsClearRealEarMeasurement.SetValue(AutomationProperties.AutomationIdProperty, "ClearRealEarMeasurement");
            // The host office system decides the layout. Under NOAH3 the Zenrovio items sit in
            // their own root menu, File holds only Close, and Help nests its items under a
            // submenu. Any other host puts the Zenrovio items in File, collapses the Zenrovio and
            // Window roots, and puts the Help items directly under Help.
            if (OfficeSystemRoot.Instance.OfficeSystemName == "NOAH3")
            {
                // Manage it in WPF
                // File
                this.mnuFile.Tag = 0;
                // In this layout File holds Close alone, so the File list has a single entry and
                // Close's Tag of 0 points straight at FileClose.
                this.mnuFile.Items.AddRange(new MenuItem[] { this.mnuItemClose });
                // GetMenuItemText converts ampersand accelerators in the translated string into
                // WPF underscores. Root headers such as this one stay as set here, because
                // SetMenuItemState only rewrites the headers of children.
                this.mnuFile.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Lbl_File);
                // The SubmenuOpened handler refreshes the children just before the submenu shows.
                // Enablement and text therefore follow the command state at the moment the menu
                // opens, not the state when the menu was built.
                this.mnuFile.SubmenuOpened += this.mnuFile_Popup;
                this.mnuItemClose.Tag = 0;
                this.mnuItemClose.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_FileClose);
                // Every leaf item shares MenuItemClicked. The handler tells items apart only by
                // their parent root and their Tag, so the Tag set on the line above is what
                // selects the command.
                this.mnuItemClose.Click += this.MenuItemClicked;
                // Zenrovio
                this.mnuZenrovio.Tag = 1;
                // This order must match the NOAH3 "Zenrovio" list in CreateMenuItemMapTable. Each
                // Tag below is the item's position in that list, and the separator at position 4
                // uses up one slot, so Print has Tag 5.
                this.mnuZenrovio.Items.AddRange(new object[] { this.mnuItemNew, this.mnuItemRetrieve, this.mnuItemSave, this.mnuItemSaveAs, this.mnuItemSeparator, this.mnuItemPrint });
                // This root's header comes from the plug-in name string rather than a fixed label,
                // and it holds the file commands that the second layout places under File.
                this.mnuZenrovio.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.ssPluginName);
                this.mnuZenrovio.SubmenuOpened += this.mnuZenrovio_Popup;
                this.mnuItemNew.Tag = 0;
                this.mnuItemNew.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Menu_ZenrovioNew);
                this.mnuItemNew.Click += this.MenuItemClicked;
                this.mnuItemRetrieve.Tag = 1;
                this.mnuItemRetrieve.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ZenrovioOpen);
                this.mnuItemRetrieve.Click += this.MenuItemClicked;
                this.mnuItemSave.Tag = 2;
                this.mnuItemSave.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Menu_ZenrovioSave);
                this.mnuItemSave.Click += this.MenuItemClicked;
                this.mnuItemSaveAs.Tag = 3;
                this.mnuItemSaveAs.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Menu_ZenrovioSaveAs);
                this.mnuItemSaveAs.Click += this.MenuItemClicked;
                // A Separator raises no Click, but its Tag still matters: when the submenu opens,
                // SetMenuItemState reads this 4 to find Zenrovio_PrintSeparator, and that
                // command's status decides whether the separator shows.
                this.mnuItemSeparator.Tag = 4;

                this.mnuItemPrint.Tag = 5;
                this.mnuItemPrint.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ZenrovioPrint);
                this.mnuItemPrint.Click += this.MenuItemClicked;
                // Edit
                this.mnuEdit.Tag = 2;
                // Edit holds the same four items with the same Tags in both layouts, and its list
                // is identical in both branches of CreateMenuItemMapTable. Undo, Redo and the two
                // copy items therefore keep Tags 0 to 3 either way.
                this.mnuEdit.Items.AddRange(new MenuItem[] { this.mnuItemUndo, this.mnuItemRedo, this.mnuItemCopyLTR, this.mnuItemCopyRTL });
                this.mnuEdit.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Lbl_Edit);
                this.mnuEdit.SubmenuOpened += this.mnuEdit_Popup;
                // Click is a bubbling routed event in WPF, so this handler also runs after any
                // Edit child is clicked, with mnuEdit as sender. mnuEdit's parent is the Menu
                // passed to CreateMenu, which matches none of the roots, so MenuItemClicked leaves
                // the name empty and runs nothing a second time.
                this.mnuEdit.Click += this.MenuItemClicked;
                this.mnuItemUndo.Tag = 0;
                this.mnuItemUndo.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_EditUndo);
                this.mnuItemUndo.Click += this.MenuItemClicked;
                this.mnuItemRedo.Tag = 1;
                this.mnuItemRedo.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_EditRedo);
                this.mnuItemRedo.Click += this.MenuItemClicked;
                this.mnuItemCopyLTR.Tag = 2;
                this.mnuItemCopyLTR.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_EditCopyLTOR);
                this.mnuItemCopyLTR.Click += this.MenuItemClicked;
                this.mnuItemCopyRTL.Tag = 3;
                this.mnuItemCopyRTL.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_EditCopyRTOL);
                this.mnuItemCopyRTL.Click += this.MenuItemClicked;
                // Preferences
                this.mnuPreferences.Tag = 3;
                // The Preferences list in CreateMenuItemMapTable holds eight entries in this same
                // order. mnuItemAudioFileManagement sits here at Tag 4 and reaches
                // Preferences_AudioFileMgmt.
                this.mnuPreferences.Items.AddRange(new MenuItem[] { this.mnuItemGeneral, this.mnuItemTarget, this.mnuItemPreferencesAutoRealEar, this.mnuItemShipping, this.mnuItemAudioFileManagement, this.mnuItemReports, this.mnuItemPreferencesWireless, this.mnuItemConfiguration });
                this.mnuPreferences.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Lbl_Preferences);
                this.mnuPreferences.SubmenuOpened += this.mnuPreferences_Popup;
                this.mnuItemGeneral.Tag = 0;
                this.mnuItemGeneral.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_PreferencesGeneral);
                this.mnuItemGeneral.Click += this.MenuItemClicked;
                this.mnuItemTarget.Tag = 1;
                this.mnuItemTarget.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_PreferencesTarget);
                this.mnuItemTarget.Click += this.MenuItemClicked;
                this.mnuItemPreferencesAutoRealEar.Tag = 2;
                this.mnuItemPreferencesAutoRealEar.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_PreferencesAutoRealEarMeasurements);
                this.mnuItemPreferencesAutoRealEar.Click += this.MenuItemClicked;
                this.mnuItemShipping.Tag = 3;
                this.mnuItemShipping.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_PreferencesShipping);
                this.mnuItemShipping.Click += this.MenuItemClicked;
                this.mnuItemAudioFileManagement.Tag = 4;
                this.mnuItemAudioFileManagement.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_PreferencesAudioFileMgmt);
                this.mnuItemAudioFileManagement.Click += this.MenuItemClicked;
                this.mnuItemReports.Tag = 5;
                // The trailing ellipsis shows only until Preferences first opens. SetMenuItemState
                // then replaces the header with the text returned by CommandStatus, passed through
                // the accelerator conversion.
                this.mnuItemReports.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_PreferencesReports) + "...";
                this.mnuItemReports.Click += this.MenuItemClicked;
                this.mnuItemPreferencesWireless.Tag = 6;
                // This header calls UITranslator.GetString directly, so any ampersand in it stays
                // as it is. The conversion to an underscore happens only later, when
                // SetMenuItemState rewrites the header from the CommandStatus text.
                this.mnuItemPreferencesWireless.Header = UITranslator.GetString(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_PreferencesWireless) + "...";
                this.mnuItemPreferencesWireless.Click += this.MenuItemClicked;
                this.mnuItemConfiguration.Tag = 7;
                this.mnuItemConfiguration.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Configuration);
                this.mnuItemConfiguration.Click += this.MenuItemClicked;
                // Tools
                this.mnuTools.Tag = 4;
                // The order of this array, the order of the Tag assignments below and the order of
                // the Tools list in CreateMenuItemMapTable must agree. A new Tools item goes at
                // the same position in all three places; inserting it in only one shifts every
                // later item onto a neighbour's command.
                this.mnuTools.Items.AddRange(new MenuItem[] { this.mnuItemToolsSetToShipSettings, this.mnuItemToolsShipMode, this.mnuItemToolsSwapFit, this.mnuItemCommunications, this.mnuItemMediaPlayer, this.mnuItemResetDataLog, this.mnuItemSoundCalibration, this.mnuItemToolsAutomaticFitWizard, this.mnuItemToolsPediatricAutoPath, this.mnuItemRealTM, this.mnuItemUpgradeFirmware, this.mnuItemToolsWirelessDiagnostics, this.mnuItemToolsStartRemoteProgrammer, this.mnuItemToolsSerialNumberOverride, this.mnuItemToolsFeedbackManager, this.mnuItemToolsLiveStyleGuide, this.mnuItemToolsShowTranslations, this.mnuItemToolsDeviceAccessSettings, this.mnuItemToolsOpenCustomUITestScreen, this.mnuItemToolsClearRealEarMeasurement, this.mnuItemCloudEnvironment });
                this.mnuTools.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Lbl_Tools);
                this.mnuTools.SubmenuOpened += this.mnuTools_Popup;
                // The running counter gives each Tools item its position in order: the first item
                // gets 0 and mnuItemCloudEnvironment, the twenty-first, gets 20. Post-increment
                // assigns the current value and then advances it, so the next line's item gets the
                // next number.
                int mnuToolsIndex = 0;
                this.mnuItemToolsSetToShipSettings.Tag = mnuToolsIndex++;
                this.mnuItemToolsSetToShipSettings.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Tools_ResetToShip);
                this.mnuItemToolsSetToShipSettings.Click += this.MenuItemClicked;
                this.mnuItemToolsShipMode.Tag = mnuToolsIndex++;
                this.mnuItemToolsShipMode.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Tools_ShipMode);
                this.mnuItemToolsShipMode.Click += this.MenuItemClicked;
                this.mnuItemToolsSwapFit.Tag = mnuToolsIndex++;
                this.mnuItemToolsSwapFit.Header = UITranslator.GetString(InspireStringEnums.InspireStringKeys.l_Mnu_Tools_SwapFit);
                this.mnuItemToolsSwapFit.Click += this.MenuItemClicked;
                this.mnuItemCommunications.Tag = mnuToolsIndex++;
                this.mnuItemCommunications.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Lbl_Comms);
                this.mnuItemCommunications.Click += this.MenuItemClicked;
                this.mnuItemMediaPlayer.Tag = mnuToolsIndex++;
                this.mnuItemMediaPlayer.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_MediaPlayer);
                this.mnuItemMediaPlayer.Click += this.MenuItemClicked;
                this.mnuItemResetDataLog.Tag = mnuToolsIndex++;
                this.mnuItemResetDataLog.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Data_Logging_Reset);
                this.mnuItemResetDataLog.Click += this.MenuItemClicked;
                this.mnuItemSoundCalibration.Tag = mnuToolsIndex++;
                this.mnuItemSoundCalibration.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ToolsSoundCalibration);
                this.mnuItemSoundCalibration.Click += this.MenuItemClicked;
                this.mnuItemToolsAutomaticFitWizard.Tag = mnuToolsIndex++;
                this.mnuItemToolsAutomaticFitWizard.Header = UITranslator.GetString(InspireStringEnums.InspireStringKeys.l_Mnu_Tools_AutomaticFitWizard);
                this.mnuItemToolsAutomaticFitWizard.Click += this.MenuItemClicked;
                this.mnuItemToolsPediatricAutoPath.Tag = mnuToolsIndex++;
                this.mnuItemToolsPediatricAutoPath.Header = UITranslator.GetString(InspireStringEnums.InspireStringKeys.l_Mnu_Tools_PediatricAutoPath);
                this.mnuItemToolsPediatricAutoPath.Click += this.MenuItemClicked;
                // mnuItemRealTM takes index 9 here, and the Tools list holds Display_GO_RTM at
                // index 9. This item therefore runs that command even though it sits under Tools.
                this.mnuItemRealTM.Tag = mnuToolsIndex++;
                this.mnuItemRealTM.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Lbl_RTM);
                this.mnuItemRealTM.Click += this.MenuItemClicked;
                this.mnuItemUpgradeFirmware.Tag = mnuToolsIndex++;
                this.mnuItemUpgradeFirmware.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_UpgradeFirmwareMenuItem);
                this.mnuItemUpgradeFirmware.Click += this.MenuItemClicked;
                this.mnuItemToolsWirelessDiagnostics.Tag = mnuToolsIndex++;
                this.mnuItemToolsWirelessDiagnostics.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Tools_WirelessDiagnostics);
                this.mnuItemToolsWirelessDiagnostics.Click += this.MenuItemClicked;
                this.mnuItemToolsStartRemoteProgrammer.Tag = mnuToolsIndex++;
                this.mnuItemToolsStartRemoteProgrammer.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Tools_StartRemoteProgrammer);
                this.mnuItemToolsStartRemoteProgrammer.Click += this.MenuItemClicked;
                this.mnuItemToolsSerialNumberOverride.Tag = mnuToolsIndex++;
                this.mnuItemToolsSerialNumberOverride.Header = UITranslator.GetString(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ToolsSerialNumberOverride);
                this.mnuItemToolsSerialNumberOverride.Click += this.MenuItemClicked;
                this.mnuItemToolsFeedbackManager.Tag = mnuToolsIndex++;
                this.mnuItemToolsFeedbackManager.Header = UITranslator.GetString(InspireStringEnums.InspireStringKeys.l_Menu_FeedbackManager);
                this.mnuItemToolsFeedbackManager.Click += this.MenuItemClicked;
                this.mnuItemToolsLiveStyleGuide.Tag = mnuToolsIndex++;
                // These literal headers skip translation. Like the others, they are replaced by
                // the CommandStatus text the first time Tools opens.
                this.mnuItemToolsLiveStyleGuide.Header = "Live Style Guide";
                this.mnuItemToolsLiveStyleGuide.Click += this.MenuItemClicked;
                this.mnuItemToolsShowTranslations.Tag = mnuToolsIndex++;
                this.mnuItemToolsShowTranslations.Header = "Show Translations";
                this.mnuItemToolsShowTranslations.Click += this.MenuItemClicked;
                this.mnuItemToolsDeviceAccessSettings.Tag = mnuToolsIndex++;
                this.mnuItemToolsDeviceAccessSettings.Header = UITranslator.GetString(InspireStringEnums.InspireStringKeys.l_Device_Access_Settings);
                this.mnuItemToolsDeviceAccessSettings.Click += this.MenuItemClicked;
                this.mnuItemToolsOpenCustomUITestScreen.Tag = mnuToolsIndex++;
                this.mnuItemToolsOpenCustomUITestScreen.Header = "Show Custon UI Test Screen";
                this.mnuItemToolsOpenCustomUITestScreen.Click += this.MenuItemClicked;
                this.mnuItemToolsClearRealEarMeasurement.Tag = mnuToolsIndex++;
                this.mnuItemToolsClearRealEarMeasurement.Header = "Real Ear Measurement";
                this.mnuItemToolsClearRealEarMeasurement.Click += this.MenuItemClicked;
                this.mnuItemCloudEnvironment.Tag = mnuToolsIndex++;
                this.mnuItemCloudEnvironment.Header = "Cloud Environment";
                this.mnuItemCloudEnvironment.Click += this.MenuItemClicked;
                // Display
                this.mnuDisplay.Tag = 5;
                // Display mixes items and three separators, so the array is typed object. The
                // separators sit at positions 4, 6 and 9, and the Display list has
                // MenuItemEnum.Separator at those same indices, so each separator's visibility
                // comes from that shared entry.
                this.mnuDisplay.Items.AddRange(new object[] { this.mnuItem2CouplerGain, this.mnuItem2CouplerSPL, this.mnuItemSimulatedInsertionGain, this.mnuItemSimulatedRealEar, this.separatorRealEarMulticurveSeparator, this.mnuItemMultiCurve, this.separatorMulticurveInputTypeSeparator, this.mnuItemSpeech, this.mnuItemSinusoid, this.separatorInputTypeDisplayInputSeparator, this.mnuItemDisplayInput, this.mnuItemDisplayDeviceGain, this.mnuItemDisplayTechnicalToolbox, this.mnuItemDisplayModelDataExport });
                this.mnuDisplay.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplay);
                this.mnuDisplay.SubmenuOpened += this.mnuDisplay_Popup;
                // As with Edit, this bubbling Click handler also sees clicks on Display children,
                // with mnuDisplay as sender. It finds no root for mnuDisplay's parent, the Menu,
                // and so runs nothing for them.
                this.mnuDisplay.Click += this.MenuItemClicked;
                this.mnuItem2CouplerGain.Tag = 0;
                this.mnuItem2CouplerGain.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplay_2CG);
                this.mnuItem2CouplerGain.Click += this.MenuItemClicked;
                this.mnuItem2CouplerSPL.Tag = 1;
                this.mnuItem2CouplerSPL.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplay_2CSPL);
                this.mnuItem2CouplerSPL.Click += this.MenuItemClicked;
                this.mnuItemSimulatedInsertionGain.Tag = 2;
                this.mnuItemSimulatedInsertionGain.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplay_SIG);
                this.mnuItemSimulatedInsertionGain.Click += this.MenuItemClicked;
                this.mnuItemSimulatedRealEar.Tag = 3;
                this.mnuItemSimulatedRealEar.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplay_SRESPL);
                this.mnuItemSimulatedRealEar.Click += this.MenuItemClicked;
                // Display Tags run straight from 0 to 13 across items and separators alike, one to
                // one with the fourteen Display list entries.
                this.separatorRealEarMulticurveSeparator.Tag = 4;
                this.mnuItemMultiCurve.Tag = 5;
                this.mnuItemMultiCurve.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplay_MultiCurve);
                this.mnuItemMultiCurve.Click += this.MenuItemClicked;
                this.separatorMulticurveInputTypeSeparator.Tag = 6;
                this.mnuItemSpeech.Tag = 7;
                this.mnuItemSpeech.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplay_Speech);
                this.mnuItemSpeech.Click += this.MenuItemClicked;
                this.mnuItemSinusoid.Tag = 8;
                this.mnuItemSinusoid.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplay_Speech);
                this.mnuItemSinusoid.Click += this.MenuItemClicked;
                this.separatorInputTypeDisplayInputSeparator.Tag = 9;
                this.mnuItemDisplayInput.Tag = 10;
                this.mnuItemDisplayInput.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Display_Input);
                this.mnuItemDisplayInput.Click += this.MenuItemClicked;
                this.mnuItemDisplayDeviceGain.Tag = 11;
                this.mnuItemDisplayDeviceGain.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplay_DeviceGain);
                this.mnuItemDisplayDeviceGain.Click += this.MenuItemClicked;
                this.mnuItemDisplayTechnicalToolbox.Tag = 12;
                this.mnuItemDisplayTechnicalToolbox.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplayTechnicalToolbox);
                this.mnuItemDisplayTechnicalToolbox.Click += this.MenuItemClicked;
                this.mnuItemDisplayModelDataExport.Tag = 13;
                this.mnuItemDisplayModelDataExport.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Display_ModelDataExport);
                this.mnuItemDisplayModelDataExport.Click += this.MenuItemClicked;
                // Window
                this.mnuWindow.Tag = 6;
                // Window gets a header and a popup handler but no items, and its list in
                // CreateMenuItemMapTable is empty. With no children, no click or refresh reads
                // from that list.
                this.mnuWindow.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Lbl_Window);
                this.mnuWindow.SubmenuOpened += this.mnuWindow_Popup;
                // Help
                this.mnuHelp.Tag = 7;
                // Help holds only the PFS Help submenu. Clicks on the items inside that submenu
                // find mnuZenrovioPFSHelp as their parent and run through the "PFSHelp" list.
                this.mnuHelp.Items.AddRange(new MenuItem[] { this.mnuZenrovioPFSHelp });
                this.mnuHelp.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_Help);
                // mnuHelp_Popup is empty, so opening Help does not refresh its only child. The
                // items inside are refreshed by mnuZenrovioPFSHelp_Popup when the submenu opens.
                this.mnuHelp.SubmenuOpened += this.mnuHelp_Popup;
                this.mnuZenrovioPFSHelp.Tag = 0;
                // In this layout About DSLv5 comes before About PFS, at Tags 3 and 4, matching
                // this branch's PFSHelp list. The second layout swaps their places and numbers, so
                // each Help Tag must be checked against the list of its own branch.
                this.mnuZenrovioPFSHelp.Items.AddRange(new object[] { this.mnuItemHelpPFSNET, this.mnuItemZenrovioOnline, this.mnuItemZenrovioLink, this.mnuItemAboutDSLv5, this.mnuItemAboutPFS, this.mnuItemHelpEndUserLicenseAgreement, this.mnuItemHelpCloudProgrammingPatientConsent, this.mnuItemCablesAndConnectors, this.mnuItemHelpT2RemoteProgramming, this.mnuItemHelpSeparator, this.mnuItemHelpEMailSupport, this.mnuItemHelpEMailSupportAudiology, this.mnuItemHelpReportAProblem, this.mnuItemHelpPreviousProblemSubmissions, this.mnuItemHelpUpdaterSeparator, this.mnuItemHelpUpdaterCheckForUpdates });
                this.mnuZenrovioPFSHelp.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_PFSHelp);
                this.mnuZenrovioPFSHelp.SubmenuOpened += this.mnuZenrovioPFSHelp_Popup;
                this.mnuItemHelpPFSNET.Tag = 0;
                this.mnuItemHelpPFSNET.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_Help_PFSNET);
                this.mnuItemHelpPFSNET.Click += this.MenuItemClicked;
                this.mnuItemZenrovioOnline.Tag = 1;
                this.mnuItemZenrovioOnline.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_Help_ZenrovioOnline);
                this.mnuItemZenrovioOnline.Click += this.MenuItemClicked;
                this.mnuItemZenrovioLink.Tag = 2;
                this.mnuItemZenrovioLink.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_Help_ZenrovioLink);
                this.mnuItemZenrovioLink.Click += this.MenuItemClicked;
                this.mnuItemAboutDSLv5.Tag = 3;
                this.mnuItemAboutDSLv5.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Help_AboutDSLv5);
                this.mnuItemAboutDSLv5.Click += this.MenuItemClicked;
                this.mnuItemAboutPFS.Tag = 4;
                this.mnuItemAboutPFS.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_Help_AboutPFS);
                this.mnuItemAboutPFS.Click += this.MenuItemClicked;
                this.mnuItemHelpEndUserLicenseAgreement.Tag = 5;
                this.mnuItemHelpEndUserLicenseAgreement.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_End_User_License_Agreement);
                this.mnuItemHelpEndUserLicenseAgreement.Click += this.MenuItemClicked;
                this.mnuItemHelpCloudProgrammingPatientConsent.Tag = 6;
                this.mnuItemHelpCloudProgrammingPatientConsent.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Cloud_Programming_Patient_Consent);
                this.mnuItemHelpCloudProgrammingPatientConsent.Click += this.MenuItemClicked;
                this.mnuItemCablesAndConnectors.Tag = 7;
                this.mnuItemCablesAndConnectors.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_Help_CablesAndConnectors);
                this.mnuItemCablesAndConnectors.Click += this.MenuItemClicked;
                this.mnuItemHelpT2RemoteProgramming.Tag = 8;
                this.mnuItemHelpT2RemoteProgramming.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Help_T2RemoteProgramming);
                this.mnuItemHelpT2RemoteProgramming.Click += this.MenuItemClicked;
                // The two Help separators take Tags 9 and 14 to line up with
                // Help_EmailSupport_Separator and Help_Updater_Separator in the list, so their
                // visibility follows the status of those commands.
                this.mnuItemHelpSeparator.Tag = 9;
                this.mnuItemHelpEMailSupport.Tag = 10;
                this.mnuItemHelpEMailSupport.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_Help_EmailSupport);
                this.mnuItemHelpEMailSupport.Click += this.MenuItemClicked;
                this.mnuItemHelpEMailSupportAudiology.Tag = 11;
                this.mnuItemHelpEMailSupportAudiology.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Help_EmailSupportAudiology);
                this.mnuItemHelpEMailSupportAudiology.Click += this.MenuItemClicked;
                this.mnuItemHelpReportAProblem.Tag = 12;
                this.mnuItemHelpReportAProblem.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Help_ReportAProblem);
                this.mnuItemHelpReportAProblem.Click += this.MenuItemClicked;
                this.mnuItemHelpPreviousProblemSubmissions.Tag = 13;
                this.mnuItemHelpPreviousProblemSubmissions.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Help_PreviousProblemSubmissions);
                this.mnuItemHelpPreviousProblemSubmissions.Click += this.MenuItemClicked;
                this.mnuItemHelpUpdaterSeparator.Tag = 14;
                this.mnuItemHelpUpdaterCheckForUpdates.Tag = 15;
                this.mnuItemHelpUpdaterCheckForUpdates.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_Updater_CheckForUpdates);
                this.mnuItemHelpUpdaterCheckForUpdates.Click += this.MenuItemClicked;
            }
            else
            {
                // File
                this.mnuFile.Tag = 0;

                // Full mode adds the two separators to File. The Tags below are set the same way
                // with or without the separators, because they index the File list and not the
                // visual position.
                if (Framework.MVC.AppController.Instance.InspireIsInFullMode)
                {
                    // In full mode File shows eight children, so each visual position 0 to 7
                    // equals the item's Tag and the matching index of the eight-entry File list.
                    this.mnuFile.Items.AddRange(new object[] { this.mnuItemNew, this.mnuItemRetrieve, this.mnuItemSave, this.mnuItemSaveAs, this.mnuItemSeparator, this.mnuItemPrint, this.mnuItemSeparator2, this.mnuItemClose });
                }
                else
                {
                    // we don't want the separator2 item
                    this.mnuFile.Items.AddRange(new object[] { this.mnuItemNew, this.mnuItemRetrieve, this.mnuItemSave, this.mnuItemSaveAs, this.mnuItemPrint, this.mnuItemClose });
                }
                
                // File here reuses the New, Retrieve, Save, Save As and Print items that the first
                // layout puts under mnuZenrovio. MenuItemClicked now finds mnuFile as their parent
                // and looks them up in the File list.
                this.mnuFile.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Lbl_File);
                this.mnuFile.SubmenuOpened += this.mnuFile_Popup;
                
                this.mnuItemNew.Tag = 0;
                this.mnuItemNew.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Menu_ZenrovioNew);
                this.mnuItemNew.Click += this.MenuItemClicked;
                
                this.mnuItemRetrieve.Tag = 1;
                this.mnuItemRetrieve.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ZenrovioOpen);
                this.mnuItemRetrieve.Click += this.MenuItemClicked;

                this.mnuItemSave.Tag = 2;
                this.mnuItemSave.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Menu_ZenrovioSave);
                this.mnuItemSave.Click += this.MenuItemClicked;

                this.mnuItemSaveAs.Tag = 3;
                this.mnuItemSaveAs.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Menu_ZenrovioSaveAs);
                this.mnuItemSaveAs.Click += this.MenuItemClicked;

                // mnuItemSeparator is tagged in both modes but is refreshed only when it is among
                // File's items, which happens in full mode.
                this.mnuItemSeparator.Tag = 4;

                // Worked case without the separators: File shows New, Retrieve, Save, Save As,
                // Print and Close at visual positions 0 to 5, with Tags 0, 1, 2, 3, 5 and 7. Print
                // at position 4 still reaches AFile[5], Zenrovio_Print, and Close at position 5
                // reaches AFile[7], FileClose.
                this.mnuItemPrint.Tag = 5;
                this.mnuItemPrint.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ZenrovioPrint);
                this.mnuItemPrint.Click += this.MenuItemClicked;

                // Tag 6 points at the plain MenuItemEnum.Separator entry in the File list, not at
                // Zenrovio_PrintSeparator, so the two File separators can show and hide
                // independently of each other.
                this.mnuItemSeparator2.Tag = 6;

                // Close ends File at Tag 7 in both modes, while in the first layout it sat alone
                // in File at Tag 0. The File list is built per layout to match: eight entries
                // here, one there.
                this.mnuItemClose.Tag = 7;
                this.mnuItemClose.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_FileClose);
                this.mnuItemClose.Click += this.MenuItemClicked;
                // Outside NOAH3 the Zenrovio root menu is still returned by ConstructMenuSystem,
                // but it is collapsed and empty, so the "Zenrovio" list stays empty.
                this.mnuZenrovio.Visibility = Visibility.Collapsed;
                // Edit
                this.mnuEdit.Tag = 1;
                this.mnuEdit.Items.AddRange(new MenuItem[] { this.mnuItemUndo, this.mnuItemRedo, this.mnuItemCopyLTR, this.mnuItemCopyRTL });
                this.mnuEdit.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Lbl_Edit);
                this.mnuEdit.SubmenuOpened += this.mnuEdit_Popup;
                this.mnuEdit.Click += this.MenuItemClicked;
                this.mnuItemUndo.Tag = 0;
                this.mnuItemUndo.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_EditUndo);
                this.mnuItemUndo.Click += this.MenuItemClicked;
                this.mnuItemRedo.Tag = 1;
                this.mnuItemRedo.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_EditRedo);
                this.mnuItemRedo.Click += this.MenuItemClicked;
                this.mnuItemCopyLTR.Tag = 2;
                this.mnuItemCopyLTR.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_EditCopyLTOR);
                this.mnuItemCopyLTR.Click += this.MenuItemClicked;
                this.mnuItemCopyRTL.Tag = 3;
                this.mnuItemCopyRTL.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_EditCopyRTOL);
                this.mnuItemCopyRTL.Click += this.MenuItemClicked;
                // Preferences
                this.mnuPreferences.Tag = 2;
                // Preferences, Tools and Display repeat the first layout's items, Tags and lists
                // exactly. Only the root Tags drop by one, because the mnuZenrovio root is
                // collapsed in this layout.
                this.mnuPreferences.Items.AddRange(new MenuItem[] { this.mnuItemGeneral, this.mnuItemTarget, this.mnuItemPreferencesAutoRealEar,this.mnuItemShipping, this.mnuItemAudioFileManagement, this.mnuItemReports, this.mnuItemPreferencesWireless, this.mnuItemConfiguration });
                this.mnuPreferences.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Lbl_Preferences);
                this.mnuPreferences.SubmenuOpened += this.mnuPreferences_Popup;
                this.mnuItemGeneral.Tag = 0;
                this.mnuItemGeneral.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_PreferencesGeneral);
                this.mnuItemGeneral.Click += this.MenuItemClicked;
                this.mnuItemTarget.Tag = 1;
                this.mnuItemTarget.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_PreferencesTarget);
                this.mnuItemTarget.Click += this.MenuItemClicked;
                this.mnuItemPreferencesAutoRealEar.Tag = 2;
                this.mnuItemPreferencesAutoRealEar.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_PreferencesAutoRealEarMeasurements);
                this.mnuItemPreferencesAutoRealEar.Click += this.MenuItemClicked;
                this.mnuItemShipping.Tag = 3;
                this.mnuItemShipping.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_PreferencesShipping);
                this.mnuItemShipping.Click += this.MenuItemClicked;
                this.mnuItemAudioFileManagement.Tag = 4;
                this.mnuItemAudioFileManagement.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_PreferencesAudioFileMgmt);
                this.mnuItemAudioFileManagement.Click += this.MenuItemClicked;
                this.mnuItemReports.Tag = 5;
                this.mnuItemReports.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_PreferencesReports) + "...";
                this.mnuItemReports.Click += this.MenuItemClicked;
                this.mnuItemPreferencesWireless.Tag = 6;
                this.mnuItemPreferencesWireless.Header = UITranslator.GetString(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_PreferencesWireless) + "...";
                this.mnuItemPreferencesWireless.Click += this.MenuItemClicked;
                this.mnuItemConfiguration.Tag = 7;
                // Unlike the first layout, this Configuration header skips GetMenuItemText, so an
                // ampersand in it stays unconverted until the CommandStatus text replaces it on
                // first open.
                this.mnuItemConfiguration.Header = UITranslator.GetString(InspireStringEnums.InspireStringKeys.l_Configuration);
                this.mnuItemConfiguration.Click += this.MenuItemClicked;
                // Tools
                this.mnuTools.Tag = 3;
                this.mnuTools.Items.AddRange(new MenuItem[] { this.mnuItemToolsSetToShipSettings, this.mnuItemToolsShipMode, this.mnuItemToolsSwapFit, this.mnuItemCommunications, this.mnuItemMediaPlayer, this.mnuItemResetDataLog, this.mnuItemSoundCalibration, this.mnuItemToolsAutomaticFitWizard, this.mnuItemToolsPediatricAutoPath, this.mnuItemRealTM, this.mnuItemUpgradeFirmware, this.mnuItemToolsWirelessDiagnostics, this.mnuItemToolsStartRemoteProgrammer, this.mnuItemToolsSerialNumberOverride, this.mnuItemToolsFeedbackManager, this.mnuItemToolsLiveStyleGuide, this.mnuItemToolsShowTranslations, this.mnuItemToolsDeviceAccessSettings, this.mnuItemToolsOpenCustomUITestScreen, this.mnuItemToolsClearRealEarMeasurement, this.mnuItemCloudEnvironment });
                this.mnuTools.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Lbl_Tools);
                this.mnuTools.SubmenuOpened += this.mnuTools_Popup;
                // This local has the same name as the counter in the first branch. Each branch is
                // its own scope, so both counts start at 0 and produce the same Tools Tags 0 to
                // 20.
                int mnuToolsIndex = 0;
                this.mnuItemToolsSetToShipSettings.Tag = mnuToolsIndex++;
                this.mnuItemToolsSetToShipSettings.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Tools_ResetToShip);
                this.mnuItemToolsSetToShipSettings.Click += this.MenuItemClicked;
                this.mnuItemToolsShipMode.Tag = mnuToolsIndex++;
                this.mnuItemToolsShipMode.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Tools_ShipMode);
                this.mnuItemToolsShipMode.Click += this.MenuItemClicked;
                this.mnuItemToolsSwapFit.Tag = mnuToolsIndex++;
                this.mnuItemToolsSwapFit.Header = UITranslator.GetString(InspireStringEnums.InspireStringKeys.l_Mnu_Tools_SwapFit);
                this.mnuItemToolsSwapFit.Click += this.MenuItemClicked;
                this.mnuItemCommunications.Tag = mnuToolsIndex++;
                this.mnuItemCommunications.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Lbl_Comms);
                this.mnuItemCommunications.Click += this.MenuItemClicked;
                this.mnuItemMediaPlayer.Tag = mnuToolsIndex++;
                this.mnuItemMediaPlayer.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_MediaPlayer);
                this.mnuItemMediaPlayer.Click += this.MenuItemClicked;
                this.mnuItemResetDataLog.Tag = mnuToolsIndex++;
                this.mnuItemResetDataLog.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Data_Logging_Reset);
                this.mnuItemResetDataLog.Click += this.MenuItemClicked;
                this.mnuItemSoundCalibration.Tag = mnuToolsIndex++;
                this.mnuItemSoundCalibration.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ToolsSoundCalibration);
                this.mnuItemSoundCalibration.Click += this.MenuItemClicked;
                this.mnuItemToolsAutomaticFitWizard.Tag = mnuToolsIndex++;
                this.mnuItemToolsAutomaticFitWizard.Header = UITranslator.GetString(InspireStringEnums.InspireStringKeys.l_Mnu_Tools_AutomaticFitWizard);
                this.mnuItemToolsAutomaticFitWizard.Click += this.MenuItemClicked;
                this.mnuItemToolsPediatricAutoPath.Tag = mnuToolsIndex++;
                this.mnuItemToolsPediatricAutoPath.Header = UITranslator.GetString(InspireStringEnums.InspireStringKeys.l_Mnu_Tools_PediatricAutoPath);
                this.mnuItemToolsPediatricAutoPath.Click += this.MenuItemClicked;
                this.mnuItemRealTM.Tag = mnuToolsIndex++;
                this.mnuItemRealTM.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Lbl_RTM);
                this.mnuItemRealTM.Click += this.MenuItemClicked;
                this.mnuItemUpgradeFirmware.Tag = mnuToolsIndex++;
                this.mnuItemUpgradeFirmware.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_UpgradeFirmwareMenuItem);
                this.mnuItemUpgradeFirmware.Click += this.MenuItemClicked;
                this.mnuItemToolsWirelessDiagnostics.Tag = mnuToolsIndex++;
                this.mnuItemToolsWirelessDiagnostics.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Tools_WirelessDiagnostics);
                this.mnuItemToolsWirelessDiagnostics.Click += this.MenuItemClicked;
                this.mnuItemToolsStartRemoteProgrammer.Tag = mnuToolsIndex++;
                this.mnuItemToolsStartRemoteProgrammer.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Tools_StartRemoteProgrammer);
                this.mnuItemToolsStartRemoteProgrammer.Click += this.MenuItemClicked;
                this.mnuItemToolsSerialNumberOverride.Tag = mnuToolsIndex++;
                this.mnuItemToolsSerialNumberOverride.Header = UITranslator.GetString(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ToolsSerialNumberOverride);
                this.mnuItemToolsSerialNumberOverride.Click += this.MenuItemClicked;
                this.mnuItemToolsFeedbackManager.Tag = mnuToolsIndex++;
                this.mnuItemToolsFeedbackManager.Header = UITranslator.GetString(InspireStringEnums.InspireStringKeys.l_Menu_FeedbackManager);
                this.mnuItemToolsFeedbackManager.Click += this.MenuItemClicked;
                this.mnuItemToolsLiveStyleGuide.Tag = mnuToolsIndex++;
                this.mnuItemToolsLiveStyleGuide.Header = "Live Style Guide";
                this.mnuItemToolsLiveStyleGuide.Click += this.MenuItemClicked;
                this.mnuItemToolsShowTranslations.Tag = mnuToolsIndex++;
                this.mnuItemToolsShowTranslations.Header = "Show Translations";
                this.mnuItemToolsShowTranslations.Click += this.MenuItemClicked;
                this.mnuItemToolsDeviceAccessSettings.Tag = mnuToolsIndex++;
                this.mnuItemToolsDeviceAccessSettings.Header = UITranslator.GetString(InspireStringEnums.InspireStringKeys.l_Device_Access_Settings);
                this.mnuItemToolsDeviceAccessSettings.Click += this.MenuItemClicked;
                this.mnuItemToolsOpenCustomUITestScreen.Tag = mnuToolsIndex++;
                this.mnuItemToolsOpenCustomUITestScreen.Header = "Show Custon UI Test Screen";
                this.mnuItemToolsOpenCustomUITestScreen.Click += this.MenuItemClicked;
                this.mnuItemToolsClearRealEarMeasurement.Tag = mnuToolsIndex++;
                this.mnuItemToolsClearRealEarMeasurement.Header = "Real Ear Measurement";
                this.mnuItemToolsClearRealEarMeasurement.Click += this.MenuItemClicked;
                this.mnuItemCloudEnvironment.Tag = mnuToolsIndex++;
                this.mnuItemCloudEnvironment.Header = "Cloud Environment";
                this.mnuItemCloudEnvironment.Click += this.MenuItemClicked;
                // Display
                this.mnuDisplay.Tag = 4;
                this.mnuDisplay.Items.AddRange(new object[] { this.mnuItem2CouplerGain, this.mnuItem2CouplerSPL, this.mnuItemSimulatedInsertionGain, this.mnuItemSimulatedRealEar, this.separatorRealEarMulticurveSeparator, this.mnuItemMultiCurve, this.separatorMulticurveInputTypeSeparator, this.mnuItemSpeech, this.mnuItemSinusoid, this.separatorInputTypeDisplayInputSeparator, this.mnuItemDisplayInput, this.mnuItemDisplayDeviceGain, this.mnuItemDisplayTechnicalToolbox, this.mnuItemDisplayModelDataExport });
                this.mnuDisplay.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplay);
                this.mnuDisplay.SubmenuOpened += this.mnuDisplay_Popup;
                this.mnuDisplay.Click += this.MenuItemClicked;
                this.mnuItem2CouplerGain.Tag = 0;
                this.mnuItem2CouplerGain.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplay_2CG);
                this.mnuItem2CouplerGain.Click += this.MenuItemClicked;
                this.mnuItem2CouplerSPL.Tag = 1;
                this.mnuItem2CouplerSPL.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplay_2CSPL);
                this.mnuItem2CouplerSPL.Click += this.MenuItemClicked;
                this.mnuItemSimulatedInsertionGain.Tag = 2;
                this.mnuItemSimulatedInsertionGain.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplay_SIG);
                this.mnuItemSimulatedInsertionGain.Click += this.MenuItemClicked;
                this.mnuItemSimulatedRealEar.Tag = 3;
                this.mnuItemSimulatedRealEar.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplay_SRESPL);
                this.mnuItemSimulatedRealEar.Click += this.MenuItemClicked;
                this.separatorRealEarMulticurveSeparator.Tag = 4;
                this.mnuItemMultiCurve.Tag = 5;
                this.mnuItemMultiCurve.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplay_MultiCurve);
                this.mnuItemMultiCurve.Click += this.MenuItemClicked;
                this.separatorMulticurveInputTypeSeparator.Tag = 6;
                this.mnuItemSpeech.Tag = 7;
                this.mnuItemSpeech.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplay_Speech);
                this.mnuItemSpeech.Click += this.MenuItemClicked;
                this.mnuItemSinusoid.Tag = 8;
                this.mnuItemSinusoid.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplay_Speech);
                this.mnuItemSinusoid.Click += this.MenuItemClicked;
                this.separatorInputTypeDisplayInputSeparator.Tag = 9;
                this.mnuItemDisplayInput.Tag = 10;
                this.mnuItemDisplayInput.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Display_Input);
                this.mnuItemDisplayInput.Click += this.MenuItemClicked;
                this.mnuItemDisplayDeviceGain.Tag = 11;
                this.mnuItemDisplayDeviceGain.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplay_DeviceGain);
                this.mnuItemDisplayDeviceGain.Click += this.MenuItemClicked;
                this.mnuItemDisplayTechnicalToolbox.Tag = 12;
                this.mnuItemDisplayTechnicalToolbox.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_ApplicationDisplayTechnicalToolbox);
                this.mnuItemDisplayTechnicalToolbox.Click += this.MenuItemClicked;
                this.mnuItemDisplayModelDataExport.Tag = 13;
                this.mnuItemDisplayModelDataExport.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Display_ModelDataExport);
                this.mnuItemDisplayModelDataExport.Click += this.MenuItemClicked;
                // Window is collapsed and holds no items. ConstructMenuSystem still returns it, so
                // the Menu contains it even though nothing of it shows.
                this.mnuWindow.Visibility = Visibility.Collapsed;
                // Help
                this.mnuHelp.Tag = 5;
                // Help holds its items directly in this layout. MenuItemClicked checks for mnuHelp
                // as parent and maps it to the same PFSHelp key that the submenu uses in the first
                // layout.
                this.mnuHelp.Items.AddRange(new object[] { this.mnuItemHelpPFSNET, this.mnuItemZenrovioOnline, this.mnuItemZenrovioLink, this.mnuItemAboutPFS, this.mnuItemHelpEndUserLicenseAgreement, this.mnuItemHelpCloudProgrammingPatientConsent, this.mnuItemAboutDSLv5, this.mnuItemCablesAndConnectors, this.mnuItemHelpT2RemoteProgramming, this.mnuItemHelpSeparator, this.mnuItemHelpEMailSupport, this.mnuItemHelpEMailSupportAudiology, this.mnuItemHelpReportAProblem, this.mnuItemHelpPreviousProblemSubmissions, this.mnuItemHelpUpdaterSeparator, this.mnuItemHelpUpdaterCheckForUpdates });
                this.mnuHelp.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_Help);
                // Here the PFSHelp refresh is attached to Help itself, with mnuHelp as sender, so
                // SetChildMenuItemStates walks Help's direct children. mnuHelp_Popup is not
                // attached in this layout.
                this.mnuHelp.SubmenuOpened += this.mnuZenrovioPFSHelp_Popup;
                this.mnuItemHelpPFSNET.Tag = 0;
                this.mnuItemHelpPFSNET.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_Help_PFSNET);
                this.mnuItemHelpPFSNET.Click += this.MenuItemClicked;
                this.mnuItemZenrovioOnline.Tag = 1;
                this.mnuItemZenrovioOnline.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_Help_ZenrovioOnline);
                this.mnuItemZenrovioOnline.Click += this.MenuItemClicked;
                this.mnuItemZenrovioLink.Tag = 2;
                this.mnuItemZenrovioLink.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_Help_ZenrovioLink);
                this.mnuItemZenrovioLink.Click += this.MenuItemClicked;
                // About PFS takes Tag 3 and About DSLv5 Tag 6 in this layout. They match this
                // branch's PFSHelp list, where Help_PFS_About is at index 3 and Help_DSLv5_About
                // at index 6.
                this.mnuItemAboutPFS.Tag = 3;
                this.mnuItemAboutPFS.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_Help_AboutPFS);
                this.mnuItemAboutPFS.Click += this.MenuItemClicked;
                this.mnuItemHelpEndUserLicenseAgreement.Tag = 4;
                this.mnuItemHelpEndUserLicenseAgreement.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_End_User_License_Agreement);
                this.mnuItemHelpEndUserLicenseAgreement.Click += this.MenuItemClicked;
                this.mnuItemHelpCloudProgrammingPatientConsent.Tag = 5;
                this.mnuItemHelpCloudProgrammingPatientConsent.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Cloud_Programming_Patient_Consent);
                this.mnuItemHelpCloudProgrammingPatientConsent.Click += this.MenuItemClicked;
                this.mnuItemAboutDSLv5.Tag = 6;
                this.mnuItemAboutDSLv5.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Help_AboutDSLv5);
                this.mnuItemAboutDSLv5.Click += this.MenuItemClicked;
                this.mnuItemCablesAndConnectors.Tag = 7;
                this.mnuItemCablesAndConnectors.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_Help_CablesAndConnectors);
                this.mnuItemCablesAndConnectors.Click += this.MenuItemClicked;
                this.mnuItemHelpT2RemoteProgramming.Tag = 8;
                this.mnuItemHelpT2RemoteProgramming.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Help_T2RemoteProgramming);
                this.mnuItemHelpT2RemoteProgramming.Click += this.MenuItemClicked;
                this.mnuItemHelpSeparator.Tag = 9;
                this.mnuItemHelpEMailSupport.Tag = 10;
                this.mnuItemHelpEMailSupport.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_Help_EmailSupport);
                this.mnuItemHelpEMailSupport.Click += this.MenuItemClicked;
                this.mnuItemHelpEMailSupportAudiology.Tag = 11;
                this.mnuItemHelpEMailSupportAudiology.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Help_EmailSupportAudiology);
                this.mnuItemHelpEMailSupportAudiology.Click += this.MenuItemClicked;
                this.mnuItemHelpReportAProblem.Tag = 12;
                this.mnuItemHelpReportAProblem.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Help_ReportAProblem);
                this.mnuItemHelpReportAProblem.Click += this.MenuItemClicked;
                this.mnuItemHelpPreviousProblemSubmissions.Tag = 13;
                this.mnuItemHelpPreviousProblemSubmissions.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_Mnu_Help_PreviousProblemSubmissions);
                this.mnuItemHelpPreviousProblemSubmissions.Click += this.MenuItemClicked;
                this.mnuItemHelpUpdaterSeparator.Tag = 14;
                this.mnuItemHelpUpdaterCheckForUpdates.Tag = 15;
                this.mnuItemHelpUpdaterCheckForUpdates.Header = this.GetMenuItemText(InspireStringEnums.InspireStringKeys.l_ComprehensiveMenu_Updater_CheckForUpdates);
                this.mnuItemHelpUpdaterCheckForUpdates.Click += this.MenuItemClicked;
            }
            // The map is built after every Tag is set, and it must pick the same branch as the
            // layout above. Both places read OfficeSystemName, so a value that changed in between
            // would leave Tags pointing into lists of the other layout.
            this.CreateMenuItemMapTable();
        }

        /// <summary>
        /// Translate strings
        /// </summary>
        /// <param name="s">String to translate</param>
        /// <returns>Translated string</returns>
        private string TranslateWinFormsAcceleratorToWPF(string s)
        {
            // Null or empty text comes back unchanged, so the Replace calls below never run on
            // null. Otherwise each doubled ampersand, the WinForms escape for a literal ampersand,
            // is parked as a marker, every remaining single ampersand becomes the WPF access-key
            // underscore, and the marker turns back into one ampersand. Example: "Save && E&xit"
            // becomes "Save !#%@$ E&xit", then "Save !#%@$ E_xit", then "Save & E_xit". Text that
            // already holds the marker also comes out as an ampersand.
            if (string.IsNullOrEmpty(s))
            {
                // Returning the same reference keeps null as null and empty as empty, so a Header
                // assigned from this result gets exactly what CommandStatus or the translator
                // gave.
                return s;
            }
            // Problem is that && should be an escaped &.
            // so lets get rid of &&
            s = s.Replace("&&", "!#%@$");

            // now replace the & with _

            s = s.Replace('&', '_');
            // returning && back to &
            return s.Replace("!#%@$", "&");
        }

        /// <summary>
        /// Get translated menu item text
        /// </summary>
        /// <param name="stringKey">String key</param>
        /// <returns>Translated string</returns>
        private string GetMenuItemText(InspireStringEnums.InspireStringKeys stringKey)
        {
            // Every constructor header that goes through here comes from UITranslator with
            // WinForms-style accelerators. SetMenuItemState applies the same conversion to
            // CommandStatus text on each refresh.
            return this.TranslateWinFormsAcceleratorToWPF(UITranslator.GetString(stringKey));
        }

        /// <summary>
        /// Create the menu item map table
        /// </summary>
        private void CreateMenuItemMapTable()
        {
            // Clear lets the table be rebuilt. Hashtable.Add throws when a key is already present,
            // so without Clear a second call would fail on "File".
            this._AllMenuItems.Clear();
            // Eight lists, one per root, each holding MenuItemEnum values in an ArrayList. A
            // child's Tag is its index into the list of its root, so each list's order must follow
            // the Tag numbers, separators included.
            System.Collections.ArrayList AFile;
            System.Collections.ArrayList AZenrovio;
            System.Collections.ArrayList AEdit;
            System.Collections.ArrayList APreferences;
            System.Collections.ArrayList ATools;
            System.Collections.ArrayList ADisplay;
            System.Collections.ArrayList AWindow;
            System.Collections.ArrayList AHelp;

            if (OfficeSystemRoot.Instance.OfficeSystemName == "NOAH3")
            {
                // The capacities equal the entry counts added below: 1, 6, 4, 8, 21, 14, 0 and 16.
                // They only size the starting buffer, and an ArrayList grows beyond its capacity
                // if more entries are added.
                AFile = new System.Collections.ArrayList(1);
                AZenrovio = new System.Collections.ArrayList(6);
                AEdit = new System.Collections.ArrayList(4);
                APreferences = new System.Collections.ArrayList(8);
                ATools = new System.Collections.ArrayList(21);
                ADisplay = new System.Collections.ArrayList(14);
                // Window gets an empty list so that the "Window" key still exists, because
                // ExecuteMenuItem and SetChildMenuItemStates look lists up by key.
                AWindow = new System.Collections.ArrayList(0);
                AHelp = new System.Collections.ArrayList(16);

                // FileClose at index 0 matches the Tag of 0 that mnuItemClose gets in this layout.
                AFile.Add(MenuItemEnum.FileClose);
                AZenrovio.Add(MenuItemEnum.Zenrovio_New);
                AZenrovio.Add(MenuItemEnum.Zenrovio_Open);
                AZenrovio.Add(MenuItemEnum.Zenrovio_Save);
                AZenrovio.Add(MenuItemEnum.Zenrovio_SaveAs);
                // This separator entry holds index 4, so that Print lands at index 5, which
                // matches its Tag and its position in the Zenrovio submenu.
                AZenrovio.Add(MenuItemEnum.Zenrovio_PrintSeparator);
                AZenrovio.Add(MenuItemEnum.Zenrovio_Print);
                AEdit.Add(MenuItemEnum.Edit_Undo);
                AEdit.Add(MenuItemEnum.Edit_Redo);
                AEdit.Add(MenuItemEnum.Edit_CopyLTOR);
                AEdit.Add(MenuItemEnum.Edit_CopyRTOL);
                APreferences.Add(MenuItemEnum.Preferences_General);
                APreferences.Add(MenuItemEnum.Preferences_Target);
                APreferences.Add(MenuItemEnum.Preferences_AutoRealEar);
                APreferences.Add(MenuItemEnum.Preferences_Shipping);
                APreferences.Add(MenuItemEnum.Preferences_AudioFileMgmt);
                APreferences.Add(MenuItemEnum.Preferences_Reports);
                APreferences.Add(MenuItemEnum.Preferences_Wireless);
                APreferences.Add(MenuItemEnum.Preferences_Configuration);
                // Tools_SetToShipSettings at index 0 pairs with the first item in mnuTools and the
                // first value of mnuToolsIndex.
                ATools.Add(MenuItemEnum.Tools_SetToShipSettings);
                ATools.Add(MenuItemEnum.Tools_ShipMode);
                ATools.Add(MenuItemEnum.Tools_SwapFit);
                ATools.Add(MenuItemEnum.Tools_Communications);
                ATools.Add(MenuItemEnum.Tools_MediaPlayer);
                ATools.Add(MenuItemEnum.Tools_ResetDataLog);
                ATools.Add(MenuItemEnum.Tools_SoundCalibration);
                ATools.Add(MenuItemEnum.Tools_AutomaticFitWizard);
                ATools.Add(MenuItemEnum.Tools_Pediatric_AutoPath);
                // A Display command placed in the Tools list at index 9, matching mnuItemRealTM's
                // Tag.
                ATools.Add(MenuItemEnum.Display_GO_RTM);
                ATools.Add(MenuItemEnum.Tools_UpgradeFirmware);
                ATools.Add(MenuItemEnum.Tools_WirelessDiagnostics);
                ATools.Add(MenuItemEnum.Tools_StartRemoteProgrammer);
                ATools.Add(MenuItemEnum.Tools_SerialNumberOverride);
                ATools.Add(MenuItemEnum.Tools_FeedbackManager);
                ATools.Add(MenuItemEnum.Tools_LiveStyleGuide);
                ATools.Add(MenuItemEnum.Tools_ShowTranslations);
                ATools.Add(MenuItemEnum.Tools_DeviceAccessSettings);
                ATools.Add(MenuItemEnum.Tools_OpenCustomUITestScreen);
                ATools.Add(MenuItemEnum.Tools_ClearRealEarMeasurement);
                ATools.Add(MenuItemEnum.Tools_CloudEnvironment);
                ADisplay.Add(MenuItemEnum.Display_GV_2CG);
                ADisplay.Add(MenuItemEnum.Display_GV_2CSPL);
                ADisplay.Add(MenuItemEnum.Display_GV_SIG);
                ADisplay.Add(MenuItemEnum.Display_GV_SRESPL);
                // Three Separator entries at indices 4, 6 and 9 keep Display positions aligned
                // with the Tags of the three Display separators. One MenuItemEnum.Separator value
                // serves all three, so CommandStatus gives them one state and they show or hide
                // together.
                ADisplay.Add(MenuItemEnum.Separator);
                ADisplay.Add(MenuItemEnum.Display_GV_Multicurve);
                ADisplay.Add(MenuItemEnum.Separator);
                ADisplay.Add(MenuItemEnum.Display_Speech);
                ADisplay.Add(MenuItemEnum.Display_Sinusoid);
                ADisplay.Add(MenuItemEnum.Separator);
                ADisplay.Add(MenuItemEnum.Display_Input);
                ADisplay.Add(MenuItemEnum.Display_DeviceGain);
                ADisplay.Add(MenuItemEnum.Display_TechnicalToolbox);
                ADisplay.Add(MenuItemEnum.Display_ModelDataExport);
                // This PFSHelp list serves the children of mnuZenrovioPFSHelp, both when the
                // submenu refreshes and when one of its items is clicked.
                AHelp.Add(MenuItemEnum.Help_PFS_PFS);
                AHelp.Add(MenuItemEnum.Help_PFS_ZenrovioOnline);
                AHelp.Add(MenuItemEnum.Help_PFS_StarLink);
                // In this branch Help_DSLv5_About sits at index 3 and Help_PFS_About at 4. The
                // other branch reverses them, matching the swapped Tags in the constructor.
                AHelp.Add(MenuItemEnum.Help_DSLv5_About);
                AHelp.Add(MenuItemEnum.Help_PFS_About);
                AHelp.Add(MenuItemEnum.Help_EndUserLicenseAgreement);
                AHelp.Add(MenuItemEnum.Help_CloudProgrammingPatientConsent);
                AHelp.Add(MenuItemEnum.Help_PFS_CablesAndConnectors);
                AHelp.Add(MenuItemEnum.Help_T2RemoteProgramming);
                // Index 9 and index 14 are separator entries that pair with mnuItemHelpSeparator
                // and mnuItemHelpUpdaterSeparator.
                AHelp.Add(MenuItemEnum.Help_EmailSupport_Separator);
                AHelp.Add(MenuItemEnum.Help_EMailSupport);
                AHelp.Add(MenuItemEnum.Help_EMailSupportAudiology);
                AHelp.Add(MenuItemEnum.Help_ReportAProblem);
                AHelp.Add(MenuItemEnum.Help_PreviousProblemSubmissions);
                AHelp.Add(MenuItemEnum.Help_Updater_Separator);
                AHelp.Add(MenuItemEnum.Help_Updater_CheckForUpdates);
            }
            else
            {
                // File has eight entries here because New through Print, both separators and Close
                // all sit in File in this layout.
                AFile = new System.Collections.ArrayList(8);
                // This list is empty because every Zenrovio item moves into File under this host.
                AZenrovio = new System.Collections.ArrayList(0);
                AEdit = new System.Collections.ArrayList(4);
                APreferences = new System.Collections.ArrayList(8);
                ATools = new System.Collections.ArrayList(21);
                ADisplay = new System.Collections.ArrayList(14);
                AWindow = new System.Collections.ArrayList(0);
                AHelp = new System.Collections.ArrayList(16);

                // Trace: Save has Tag 2 in this layout, and AFile[2] is Zenrovio_Save, the same
                // command that Save reaches through the Zenrovio list in the first layout.
                AFile.Add(MenuItemEnum.Zenrovio_New);
                AFile.Add(MenuItemEnum.Zenrovio_Open);
                AFile.Add(MenuItemEnum.Zenrovio_Save);
                AFile.Add(MenuItemEnum.Zenrovio_SaveAs);
                // Index 4 pairs with mnuItemSeparator and index 6 with mnuItemSeparator2. In the
                // mode without separators, the Tags 5 and 7 on Print and Close step over these two
                // entries.
                AFile.Add(MenuItemEnum.Zenrovio_PrintSeparator);
                AFile.Add(MenuItemEnum.Zenrovio_Print);
                AFile.Add(MenuItemEnum.Separator);
                AFile.Add(MenuItemEnum.FileClose);
                AEdit.Add(MenuItemEnum.Edit_Undo);
                AEdit.Add(MenuItemEnum.Edit_Redo);
                AEdit.Add(MenuItemEnum.Edit_CopyLTOR);
                AEdit.Add(MenuItemEnum.Edit_CopyRTOL);
                APreferences.Add(MenuItemEnum.Preferences_General);
                APreferences.Add(MenuItemEnum.Preferences_Target);
                APreferences.Add(MenuItemEnum.Preferences_AutoRealEar);
                APreferences.Add(MenuItemEnum.Preferences_Shipping);
                APreferences.Add(MenuItemEnum.Preferences_AudioFileMgmt);
                APreferences.Add(MenuItemEnum.Preferences_Reports);
                APreferences.Add(MenuItemEnum.Preferences_Wireless);
                APreferences.Add(MenuItemEnum.Preferences_Configuration);
                ATools.Add(MenuItemEnum.Tools_SetToShipSettings);
                ATools.Add(MenuItemEnum.Tools_ShipMode);
                ATools.Add(MenuItemEnum.Tools_SwapFit);
                ATools.Add(MenuItemEnum.Tools_Communications);
                ATools.Add(MenuItemEnum.Tools_MediaPlayer);
                ATools.Add(MenuItemEnum.Tools_ResetDataLog);
                ATools.Add(MenuItemEnum.Tools_SoundCalibration);
                ATools.Add(MenuItemEnum.Tools_AutomaticFitWizard);
                ATools.Add(MenuItemEnum.Tools_Pediatric_AutoPath);
                ATools.Add(MenuItemEnum.Display_GO_RTM);
                ATools.Add(MenuItemEnum.Tools_UpgradeFirmware);
                ATools.Add(MenuItemEnum.Tools_WirelessDiagnostics);
                ATools.Add(MenuItemEnum.Tools_StartRemoteProgrammer);
                ATools.Add(MenuItemEnum.Tools_SerialNumberOverride);
                ATools.Add(MenuItemEnum.Tools_FeedbackManager);
                ATools.Add(MenuItemEnum.Tools_LiveStyleGuide);
                ATools.Add(MenuItemEnum.Tools_ShowTranslations);
                ATools.Add(MenuItemEnum.Tools_DeviceAccessSettings);
                ATools.Add(MenuItemEnum.Tools_OpenCustomUITestScreen);
                ATools.Add(MenuItemEnum.Tools_ClearRealEarMeasurement);
                ATools.Add(MenuItemEnum.Tools_CloudEnvironment);
                ADisplay.Add(MenuItemEnum.Display_GV_2CG);
                ADisplay.Add(MenuItemEnum.Display_GV_2CSPL);
                ADisplay.Add(MenuItemEnum.Display_GV_SIG);
                ADisplay.Add(MenuItemEnum.Display_GV_SRESPL);
                ADisplay.Add(MenuItemEnum.Separator);
                ADisplay.Add(MenuItemEnum.Display_GV_Multicurve);
                ADisplay.Add(MenuItemEnum.Separator);
                ADisplay.Add(MenuItemEnum.Display_Speech);
                ADisplay.Add(MenuItemEnum.Display_Sinusoid);
                ADisplay.Add(MenuItemEnum.Separator);
                ADisplay.Add(MenuItemEnum.Display_Input);
                ADisplay.Add(MenuItemEnum.Display_DeviceGain);
                ADisplay.Add(MenuItemEnum.Display_TechnicalToolbox);
                ADisplay.Add(MenuItemEnum.Display_ModelDataExport);
                AHelp.Add(MenuItemEnum.Help_PFS_PFS);
                AHelp.Add(MenuItemEnum.Help_PFS_ZenrovioOnline);
                AHelp.Add(MenuItemEnum.Help_PFS_StarLink);
                // Help_PFS_About at index 3 here and Help_DSLv5_About at index 6 below match the
                // Tags the constructor gives these items in this layout.
                AHelp.Add(MenuItemEnum.Help_PFS_About);
                AHelp.Add(MenuItemEnum.Help_EndUserLicenseAgreement);
                AHelp.Add(MenuItemEnum.Help_CloudProgrammingPatientConsent);
                AHelp.Add(MenuItemEnum.Help_DSLv5_About);
                AHelp.Add(MenuItemEnum.Help_PFS_CablesAndConnectors);
                AHelp.Add(MenuItemEnum.Help_T2RemoteProgramming);
                AHelp.Add(MenuItemEnum.Help_EmailSupport_Separator);
                AHelp.Add(MenuItemEnum.Help_EMailSupport);
                AHelp.Add(MenuItemEnum.Help_EMailSupportAudiology);
                AHelp.Add(MenuItemEnum.Help_ReportAProblem);
                AHelp.Add(MenuItemEnum.Help_PreviousProblemSubmissions);
                AHelp.Add(MenuItemEnum.Help_Updater_Separator);
                AHelp.Add(MenuItemEnum.Help_Updater_CheckForUpdates);
            }

            // The keys must equal the strings that MenuItemClicked assigns and the popup handlers
            // pass. The Help submenu in the first layout and the Help root in the second both use
            // the "PFSHelp" key.
            this._AllMenuItems.Add("File", AFile);
            this._AllMenuItems.Add("Zenrovio", AZenrovio);
            this._AllMenuItems.Add("Edit", AEdit);
            this._AllMenuItems.Add("Preferences", APreferences);
            this._AllMenuItems.Add("Tools", ATools);
            this._AllMenuItems.Add("Display", ADisplay);
            this._AllMenuItems.Add("Window", AWindow);
            this._AllMenuItems.Add("PFSHelp", AHelp);
        }

        /// <summary>
        /// Execute the menu item selected by the user.
        /// </summary>
        /// <param name="rootMenuItemName">Name of the menu to execute.</param>
        /// <param name="index">Index of the menu to execute.</param>
        private void ExecuteMenuItem(string rootMenuItemName, int index)
        {
            // The root name selects the list and the Tag selects the entry, and the boxed
            // MenuItemEnum is cast to int for CommandManager. Example: Swap Fit has Tag 2 under
            // Tools, so ATools[2] gives Tools_SwapFit. A Tag past the list end makes ArrayList
            // throw ArgumentOutOfRangeException; an unknown name makes the Hashtable return null,
            // and indexing that null throws.
            int SelectedCommand = (int)((System.Collections.ArrayList)this._AllMenuItems[rootMenuItemName])[index];
            // Data Tracking
            Zenrovio.DataTracking.TrackData.MenuItemClicked(((Zenrovio.Inspire.Main.MenuItemEnum)SelectedCommand).ToString());

            // The command goes out as its integer value. The tracking call above logs the enum's
            // name, such as "Tools_SwapFit", before the command runs.
            CommandManager.ExecuteCommand(SelectedCommand);
        }

        /// <summary>
        /// Handle generic menu item selected events.
        /// </summary>
        /// <param name="sender">Button that fired the event.</param>
        /// <param name="e">Event args.</param>
        private void MenuItemClicked(object sender, EventArgs e)
        {
            // MenuName stays empty when the sender's parent matches no root, and the check at the
            // end then skips execution. This is the path taken by the bubbled Click on mnuEdit and
            // mnuDisplay.
            string MenuName = string.Empty;
            // The as cast gives null for a sender that is not a MenuItem. Every attachment of this
            // handler in the class is on a MenuItem, and the Parent access below depends on that.
            MenuItem SFMenuItem = sender as MenuItem;

            // Parent is the logical parent, the root whose Items holds the clicked item. Comparing
            // it against each root field turns the object back into the key string used in
            // _AllMenuItems.
            if (SFMenuItem.Parent.Equals((object)this.mnuFile))
            {
                // In the second layout this branch catches New through Close; in the first layout
                // only Close.
                MenuName = "File";
            }
            else if (SFMenuItem.Parent.Equals((object)this.mnuZenrovio))
            {
                // Reached only in the first layout; in the second, mnuZenrovio holds no items.
                MenuName = "Zenrovio";
            }
            else if (SFMenuItem.Parent.Equals((object)this.mnuEdit))
            {
                MenuName = "Edit";
            }
            else if (SFMenuItem.Parent.Equals((object)this.mnuPreferences))
            {
                MenuName = "Preferences";
            }
            else if (SFMenuItem.Parent.Equals((object)this.mnuTools))
            {
                MenuName = "Tools";
            }
            else if (SFMenuItem.Parent.Equals((object)this.mnuDisplay))
            {
                MenuName = "Display";
            }
            else if (SFMenuItem.Parent.Equals((object)this.mnuWindow))
            {
                MenuName = "Window";
            }
            else if (SFMenuItem.Parent.Equals((object)this.mnuZenrovioPFSHelp))
            {
                // Items nested under the Help submenu in the first layout.
                MenuName = "PFSHelp";
            }
            else if (SFMenuItem.Parent.Equals((object)this.mnuHelp))
            {
                // Items placed directly under Help in the second layout. Both cases share one
                // list, with Tags numbered to suit the layout in use.
                MenuName = "PFSHelp";
            }
            
            // The Tag is unboxed as int, so every clickable item must carry an int Tag. The
            // constructor sets one on each item it connects to this handler.
            if (!string.IsNullOrEmpty(MenuName))
            {
                // Execute the selected menu command on the main UI
                this.ExecuteMenuItem(MenuName, (int)SFMenuItem.Tag);
            }
        }

        /// <summary>
        /// Set the state of a user interface control.
        /// </summary>
        /// <param name="control">User interface control.</param>
        /// <param name="menuItemCommandMap">AllMenuItem index value.</param>
        private void SetMenuItemState(Control control, System.Collections.ArrayList menuItemCommandMap)
        {
            // These starting values are what the control gets for any value CommandStatus leaves
            // unchanged: empty header, disabled, unchecked and visible.
            string Text = "";
            int Enabled = 0;
            int Checked = 0;
            int Annotate = 0;
            int Visible = 0;

            // The control's Tag picks its command from its root's list. Separators go through here
            // too and take their entry, such as MenuItemEnum.Separator, from the same list.
            MenuItemEnum mnuEnum = (MenuItemEnum)menuItemCommandMap[(int)control.Tag];

            // CommandStatus fills all five values through ref parameters for the integer command.
            CommandManager.CommandStatus((int)mnuEnum, ref Text, ref Enabled, ref Checked, ref Annotate, ref Visible);

            // A Visible value of exactly 1 collapses the control; 0 or any other value shows it.
            // Collapsed rather than Hidden means the item takes no space in the open submenu.
            if (Visible == 1)
            {
                control.Visibility = Visibility.Collapsed;
            }
            else
            {
                control.Visibility = Visibility.Visible;
            }

            // Any nonzero Enabled enables the control, so 1, -1 and 2 all count as enabled.
            control.IsEnabled = Enabled != 0;

            // Separators are Controls but not MenuItems, so for them the method ends after
            // visibility and enablement. Header and check state apply to menu items only.
            MenuItem mi = control as MenuItem;
            if (mi != null)
            {
                // The header is replaced on every opening, which is why the headers set in the
                // constructor show only until their submenu first refreshes.
                mi.Header = this.TranslateWinFormsAcceleratorToWPF(Text);
                // Checked and Annotate both give a checkable, checked item, and Checked is tested
                // first. Example: Checked 0 with Annotate 3 still checks the item.
                if (Checked > 0)
                {
                    mi.IsCheckable = true;
                    mi.IsChecked = true;
                }
                else if (Annotate > 0)
                {
                    mi.IsCheckable = true;
                    mi.IsChecked = true;
                }
                else
                {
                    // When neither value is set, only the check mark is cleared. IsCheckable keeps
                    // whatever an earlier refresh set, so an item that was checked once stays
                    // checkable.
                    mi.IsChecked = false;
                }
            }
        }
      
        /// <summary>
        /// Set the states of a menu tree item and it's descendents.
        /// </summary>
        /// <param name="rootMenuItem">Current menu sub-tree.</param>
        /// <param name="rootMenuItemName">Descriptive text for the menu sub-tree.</param>
        private void SetChildMenuItemStates(object rootMenuItem, string rootMenuItemName)
        {
           // The sender is the root whose SubmenuOpened handler fired, cast back to a MenuItem. A
           // sender of another type makes MySender null, and the loop below then throws.
           MenuItem MySender = rootMenuItem as MenuItem;

            // The list is chosen by the name passed in, not by the sender, so the caller must pass
            // the name whose list order matches the sender's children.
            System.Collections.ArrayList CommandMap = (System.Collections.ArrayList)this._AllMenuItems[rootMenuItemName];

            // The foreach casts each child to Control. MenuItem and Separator both derive from
            // Control, which covers every kind of child the constructor adds. Each child uses only
            // its own Tag, so the order of the refresh does not change the result.
            foreach (Control control in MySender.Items)
            {
                this.SetMenuItemState(control, CommandMap);
            }
        }

        /// <summary>
        /// Set the states of the Main Menu File tree.
        /// </summary>
        /// <param name="sender">Menu tree root object.<example></example></param>
        /// <param name="e">Event args.</param>
        private void mnuFile_Popup(object sender, RoutedEventArgs e)
        {
            // File's children differ by layout and by full mode, but the File list was built to
            // match each case.
            this.SetChildMenuItemStates(sender, "File");
        }

        /// <summary>
        /// Set the states of the Main Menu Zenrovio tree.
        /// </summary>
        /// <param name="sender">Menu tree root object</param>
        /// <param name="e">Event args.</param>
        private void mnuZenrovio_Popup(object sender, RoutedEventArgs e)
        {
            // In the second layout mnuZenrovio is collapsed and holds no items, so this refresh
            // would find no children and read nothing from the empty list.
            this.SetChildMenuItemStates(sender, "Zenrovio");
        }

        /// <summary>
        /// Set the states of the Main Menu Edit tree.
        /// </summary>
        /// <param name="sender">Menu tree root object.</param>
        /// <param name="e">Event args.</param>
        private void mnuEdit_Popup(object sender, RoutedEventArgs e)
        {
            this.SetChildMenuItemStates(sender, "Edit");
        }

        /// <summary>
        /// Set the states of the Main Menu Preferences tree.
        /// </summary>
        /// <param name="sender">Menu tree root object.</param>
        /// <param name="e">Event args.</param>
        private void mnuPreferences_Popup(object sender, RoutedEventArgs e)
        {
            this.SetChildMenuItemStates(sender, "Preferences");
        }

        /// <summary>
        /// Set the states of the Main Menu Tools tree.
        /// </summary>
        /// <param name="sender">Menu tree root object.</param>
        /// <param name="e">Event args.</param>
        private void mnuTools_Popup(object sender, RoutedEventArgs e)
        {
            // Walks all 21 Tools items, making one CommandStatus call for each every time Tools
            // opens.
            this.SetChildMenuItemStates(sender, "Tools");
        }

        /// <summary>
        /// Set the states of the Main Menu Display tree.
        /// </summary>
        /// <param name="sender">Menu tree root object.</param>
        /// <param name="e">Event args.</param>
        private void mnuDisplay_Popup(object sender, RoutedEventArgs e)
        {
            // Fourteen children, three of them separators that share the Separator command's
            // status.
            this.SetChildMenuItemStates(sender, "Display");
        }

        /// <summary>
        /// Handles opening of the Main Menu Window tree.
        /// </summary>
        /// <param name="sender">Menu tree root object.</param>
        /// <param name="e">Event args.</param>
        private void mnuWindow_Popup(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles opening of the Main Menu Help tree.
        /// </summary>
        /// <param name="sender">Menu tree root object.</param>
        /// <param name="e">Event args.</param>
        private void mnuHelp_Popup(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Set the states of the Main Menu Zenrovio PFS Help tree.
        /// </summary>
        /// <param name="sender">Menu tree root object.</param>
        /// <param name="e">Event args.</param>
        private void mnuZenrovioPFSHelp_Popup(object sender, RoutedEventArgs e)
        {
            // Attached to mnuZenrovioPFSHelp in the first layout and to mnuHelp in the second, so
            // the sender is whichever menu directly holds the Help items. Both cases use the
            // PFSHelp list.
            this.SetChildMenuItemStates(sender, "PFSHelp");
        }

        /// <summary>
        /// Returns true if DSLio is available.
        /// </summary>
        /// <returns>true if DSLio is available.</returns>
        public static bool IsDSLioAvailable()
        {
            // Static, so it needs no MenuManager instance and reads only the bound fitting state.
            bool ret;
            Framework.MVC.FittingModel FittingModel = CurrentViewManager.Instance.BoundFittingState;
            // With no bound fitting model there is no formula to check, so the result is false.
            if (FittingModel == null)
            {
                ret = false;
            }
            else if ((FittingModel.LeftContext.IsValidContext && FittingModel.LeftContext.CurrentFittingFormula == FittingFormula.DSLio) || (FittingModel.RightContext.IsValidContext && FittingModel.RightContext.CurrentFittingFormula == FittingFormula.DSLio))
            {
                // Either side is enough: a valid left or right context using the checked formula
                // gives true. Example: left invalid, right valid with that formula gives true;
                // both valid with other formulas gives false.
                ret = true;
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Check if the on-demand audiology web application should be shown in this catalog.
        /// </summary>
        /// <returns>true if on-demand audiology will be shown; else false.</returns>
        public static bool ShouldShowAudiologyOnDemand()
        {
            // The first test reads a user preference: an OnDemandUrl equal to the sentinel
            // "DO_NOT_DISPLAY" hides the feature for every manufacturer and audience. A new facade
            // is created on each call.
            if (new Zenrovio.Inspire.Framework.UserPreferencesLogicCore.OnDemandUserPreferencesFacade().OnDemandUrl == "DO_NOT_DISPLAY")
            {
                return false;
            }
            
            // Check for that audiences we do not support on-demand audiology in
            if (ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer == Manufacturer.Zenrovio && UITranslator.Context.targetAudience == "Zenrovio Finland")
            {
                // The tests run in order and the first match returns false. Some pair a
                // manufacturer with a target audience string, some test a manufacturer alone and
                // one tests an audience alone. Each audience test is an exact, case-sensitive
                // string comparison.
                return false;
            }

            if (ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer == Manufacturer.Brarilio && UITranslator.Context.targetAudience == "Brarilio Poland")
            {
                return false;
            }

            if (ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer == Manufacturer.TaldaVan && UITranslator.Context.targetAudience == "TaldaVan International Portuguese")
            {
                return false;
            }

            if (ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer == Manufacturer.TaldaVan && UITranslator.Context.targetAudience == "TaldaVan Poland")
            {
                return false;
            }

            // A manufacturer-only test hides the feature for every audience of that manufacturer.
            if (ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer == Manufacturer.ViennaSound)
            {
                return false;
            }

            if (ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer == Manufacturer.AnhuiHeAo)
            {
                return false;
            }

            // An audience-only test applies whatever manufacturer is configured.
            if (UITranslator.Context.targetAudience == "Zenrovio Norway")
            {
                return false;
            }

            if (ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer == Manufacturer.Sonic)
            {
                return false;
            }

            // Reached only when none of the tests above matched.
            return true;
        }

        /// <summary>
        /// Create the Main Menu User Interface.
        /// </summary>
        /// <param name="menu">Main Menu</param>
        public void CreateMenu(Menu menu)
        {
            // The roots are added in the order ConstructMenuSystem returns, collapsed ones
            // included. WPF gives an element one logical parent, so one manager's roots can be
            // added to one Menu only.
            menu.Items.AddRange(this.ConstructMenuSystem());
        }

        /// <summary>
        /// Construct the Inspire Main Menu System.
        /// </summary>
        /// <returns>Root Menu Items.</returns>
        private MenuItem[] ConstructMenuSystem()
        {
            // All eight roots are returned in both layouts, and the collapsed ones keep their
            // place in the array. In the first layout the root Tags 0 to 7 equal these array
            // positions.
            MenuItem[] RootMenu = new MenuItem[] { this.mnuFile, this.mnuZenrovio, this.mnuEdit, this.mnuPreferences, this.mnuTools, this.mnuDisplay, this.mnuWindow, this.mnuHelp };
            return RootMenu;
        }
    }
}
