/*
 * Defines the fixed strings used for usage tracking, grouped by name prefix and by the existing
 * section comments. FEATURE__ constants name events, KEY__ constants name the entries recorded
 * under an event, and VALUE__ constants give canned entry values. The XML_ constants hold
 * one-letter element names and an XML declaration. Nearly every member is a const string, so the
 * C# compiler copies its text into each assembly that references it, and an edited value reaches a
 * dependent assembly only after that assembly is rebuilt. The class has no methods or instance
 * state, so no call order is involved.
 */
namespace Zenrovio.DataTracking
{
    /// <summary>
    /// Members are public and are read through the type name, for example
    /// DataTrackingConstants.FEATURE__UNDO. C# consts are implicitly static, so no instance is
    /// needed to read them. Renaming an identifier only affects source that names it, and those
    /// callers fail to compile until they are updated. Changing the quoted text changes the string
    /// that every caller passes on.
    /// </summary>
    public class DataTrackingConstants
    {
        /// <summary>
        /// Start and End differ only after the shared "Fitting Session - " prefix. Telling them
        /// apart needs a full string comparison, because a StartsWith test on that prefix matches
        /// both.
        /// </summary>
        public const string FEATURE__FITTING_SESSION_START = "Fitting Session - Start";
        public const string FEATURE__FITTING_SESSION_END = "Fitting Session - End";
        /// <summary>
        /// Both lifestyle feature names share the "Lifestyle Solutions - " prefix. The action,
        /// product and style keys and the VALUE__LIFESTYLE_SOLUTIONS_ACTION_* texts further down
        /// carry the same stem in their C# names.
        /// </summary>
        public const string FEATURE__LIFESTYLE_SOLUTIONS_ACTION_TAKEN = "Lifestyle Solutions - Action Taken";
        public const string FEATURE__LIFESTYLE_SOLUTIONS_SHOW_SUMMARY = "Lifestyle Solutions - Show Summary";
        /// <summary>
        /// This text equals KEY__SCREEN_VISITED, and the dialog name below equals
        /// KEY__DIALOG_VISITED. A string alone therefore does not show whether it served as a
        /// feature name or as a key, so a lookup must also know which role it expects.
        /// </summary>
        public const string FEATURE__SCREEN_VISITED = "Screen Visited";
        public const string FEATURE__DIALOG_VISITED = "Dialog Visited";
        /// <summary>
        /// Same text as KEY__QUICKFIT_CONTROL_CLICKED. The VALUE__QUICK_FIT_CONTROL_* strings
        /// (Experience Manager, AFI, Self Check and so on) share the stem, though their C# names
        /// spell it QUICK_FIT.
        /// </summary>
        public const string FEATURE__QUICKFIT_CONTROL_CLICKED = "QuickFit Control Clicked";
        /// <summary>
        /// Standard and Advanced differ only in their last word. KEY__EXPERT_ASSISTANT_ADVANCED
        /// repeats the Advanced text exactly. The standard form instead has two separate keys,
        /// whose texts end in Response and Begin.
        /// </summary>
        public const string FEATURE__EXPERT_ASSISTANT_STANDARD = "Expert Assistant Standard";
        public const string FEATURE__EXPERT_ASSISTANT_ADVANCED = "Expert Assistant Advanced";
        /// <summary>
        /// This is the first of four speech mapping names. The configuration keys in the key
        /// section shorten the stem to "Sp Map Config Data - ", so a text search for "Speech
        /// Mapping" does not find them.
        /// </summary>
        public const string FEATURE__SPEECH_MAPPING_CONFIGURATION = "Speech Mapping Configuration";
        public const string FEATURE__SPEECH_MAPPING_VIEW_CHANGED = "Speech Mapping View Changed";
        public const string FEATURE__SPEECH_MAPPING_TURNED_ON = "Speech Mapping Turned On";
        /// <summary>
        /// Its capture type key is paired by name with exactly two value strings in the values
        /// section, Snapshot and Over Time.
        /// </summary>
        public const string FEATURE__SPEECH_MAPPING_REAL_TIME_CURVES_CAPTURED = "Speech Mapping Real Time Curves Captured";
        /// <summary>
        /// The features ending in " - Step" are integrated speech mapping, integrated real ear,
        /// advanced real ear and auto path. Each has a key whose text drops the " - " separator,
        /// such as "Auto Path Step" and "Integrated Real Ear Step Description".
        /// </summary>
        public const string FEATURE__INTEGRATED_SPEECH_MAPPING_STEP = "Integrated Speech Mapping - Step";
        public const string FEATURE__GRAPH_VIEW_CHANGED = "Graph View Changed";
        public const string FEATURE__INTEGRATED_REAL_EAR_STEP = "Integrated Real Ear - Step";
        public const string FEATURE__ADVANCED_REAL_EAR_STEP = "Advanced Real Ear - Step";
        /// <summary>
        /// This name sits beside the advanced real ear step name. By C# name it pairs with
        /// KEY__ADVANCED_REAL_EAR_MEASURE_TYPE, not with the step description key.
        /// </summary>
        public const string FEATURE__ADVANCED_REAL_EAR_COMMAND_EXECUTED = "Advanced Real Ear - Command Executed";
        public const string FEATURE__AUTO_PATH_STEP = "Auto Path - Step";
        public const string FEATURE__AUTO_PATH_SPEECH_MAPPING_CLICKED = "Auto Path - Speech Mapping Clicked";
        /// <summary>
        /// The feature text says "pop-ups" while KEY__FEATURES_SCREEN_GAIN_REDUCTION_POPUP_NAME
        /// says "Popup Name". Neither text can be derived from the other by changing case or
        /// punctuation.
        /// </summary>
        public const string FEATURE__FEATURES_SCREEN_GAIN_REDUCTION_POPUP_NAME = "Features Screen - Gain Reduction pop-ups"; 
        /// <summary>
        /// Undo and Redo are single words here. The toolbar values later split each into Single,
        /// History Dropdown and Multiple variants. The menu shortcut values hold the shortcut in
        /// their own text, "(ctrl+Z)" and "(ctrl+Y)".
        /// </summary>
        public const string FEATURE__UNDO = "Undo";
        public const string FEATURE__REDO = "Redo";
        /// <summary>
        /// By name this groups the KEY__INDICATOR_* keys. These come as global and per-indicator
        /// forms of reset, level increased and level decreased, plus keys for tone played, tone
        /// demoed and voice language.
        /// </summary>
        public const string FEATURE__INDICATORS_SCREEN_ACTION = "Indicators Screen Action";
        /// <summary>
        /// Mute and Unmute each have a side key. VALUE__SIDE_RIGHT, VALUE__SIDE_LEFT and
        /// VALUE__SIDE_BINAURAL are the side strings declared in this class.
        /// </summary>
        public const string FEATURE__MUTE_CLICKED = "Mute Clicked";
        public const string FEATURE__UNMUTE_CLICKED = "Unmute Clicked";
        /// <summary>
        /// Named to go with KEY__MEMORIES_ADVANCED_ACTION and its two value strings, Copy and Move.
        /// </summary>
        public const string FEATURE__MEMORIES_ADVANCED_ACTION_TAKEN = "Memories Advanced Action Taken";
        /// <summary>
        /// The two-way link and unlink names have keys with identical text, KEY__MEMORY_LINKED and
        /// KEY__MEMORY_UNLINKED. The one-way pair below has no keys in this class.
        /// VALUE__MEMORY_ALL supplies the text "All".
        /// </summary>
        public const string FEATURE__MEMORY_LINKED = "Memory Linked";
        public const string FEATURE__MEMORY_UNLINKED = "Memory Unlinked";
        public const string FEATURE__ONEWAYMEMORY_LINKED = "One-Way Memory Linked";
        public const string FEATURE__ONEWAYMEMORY_UNLINKED = "One-Way Memory Unlinked";
        /// <summary>
        /// Menu, toolbar and nav bar item clicks each have a key with the same text. The
        /// VALUE__TOOLBAR_ITEM_* strings and the two nav bar action values, Expanded and Collapsed,
        /// are named to go with them.
        /// </summary>
        public const string FEATURE__MENU_ITEM_CLICKED = "Menu Item Clicked";
        public const string FEATURE__TOOLBAR_ITEM_CLICKED = "Toolbar Item Clicked";
        public const string FEATURE__NAV_BAR_ITEM_CLICKED = "Nav Bar Item Clicked";
        public const string FEATURE__NAV_BAR_ACTION_TAKEN = "Nav Bar Action Taken";
        /// <summary>
        /// Paired by name with KEY__DATA_LOG_ACTION and its three values: Apply Recommendations,
        /// Reset Right and Reset Left.
        /// </summary>
        public const string FEATURE__DATA_LOG_ACTION_TAKEN = "Data Log Action Taken";
        /// <summary>
        /// The ear icon key adds the word Side, so its text differs from this feature name. Many
        /// other features reuse their key text exactly.
        /// </summary>
        public const string FEATURE__EAR_ICON_CLICKED = "Ear Icon Clicked";
        public const string FEATURE__RECEIVER_CHANGED = "Receiver Changed";
        /// <summary>
        /// Identical to KEY__REPORT_PRINTED_OR_PREVIEWED. The print dialog has its own feature name
        /// and keys further down.
        /// </summary>
        public const string FEATURE__REPORT_PRINTED_OR_PREVIEWED = "Report Printed or Previewed";
        /// <summary>
        /// These are four cloud and remote programming names. Only the token name has a key here,
        /// KEY__REMOTE_PROGRAMMING_TOKEN_PATIENT_ASSOCIATED, whose text shortens the stem to "RP
        /// Token".
        /// </summary>
        public const string FEATURE__CLOUD_PROGRAMMING_SHOWN = "Cloud Programming Shown";
        public const string FEATURE__REMOTE_PROGRAMMING_SHOWN = "Remote Programming Shown";
        public const string FEATURE__REMOTE_PROGRAMMING_PRINTED = "Remote Programming Printed";
        public const string FEATURE__REMOTE_PROGRAMMING_TOKEN_GENERATED = "Remote Programming Token Generated";
        /// <summary>
        /// The first two HLS names are repeated exactly by their keys, while the action key reads
        /// "HLS - Action" without "Taken". The VALUE__HLS_* strings cover 2D and 3D views, overlay
        /// clicks, audiogram choices, display toggles and drawing tools.
        /// </summary>
        public const string FEATURE__HLS_AUDIOGRAM_VIEW_CHANGED = "HLS - Audiogram View Changed";
        public const string FEATURE__HLS_AUDIOGRAM_PRESET_CHANGED = "HLS - Audiogram Preset Changed";
        public const string FEATURE__HLS_ACTION_TAKEN = "HLS - Action Taken";
        /// <summary>
        /// Every KEY__GENERAL_STATS_DATA_* text begins with "General Stats - ", so a prefix test on
        /// that text finds the whole group. The system data keys further down share no such prefix.
        /// </summary>
        public const string FEATURE__GENERAL_STATS = "General Stats";
        /// <summary>
        /// Macro and scene have keys with identical text. Hot spot activation has no key in this
        /// class.
        /// </summary>
        public const string FEATURE__SURROUND_TOWN_HOT_SPOT_ACTIVATION = "Surround Town - Hot Spot Activation";
        public const string FEATURE__SURROUND_TOWN_MACRO_CLICKED = "Surround Town - Macro Clicked";
        public const string FEATURE__SURROUND_TOWN_SCENE_CLICKED = "Surround Town - Scene Clicked";
        /// <summary>
        /// Toast Action Taken goes with KEY__TOAST_ACTION. Its values are Client Toast, Audiogram
        /// Toast, Quick Connect, Session Connect, Auto Path, Firmware Upgrade and Fitting Test. The
        /// plain Toast feature has its own keys for discovered devices and displayed programmers.
        /// </summary>
        public const string FEATURE__TOAST_ACTION_TAKEN = "Toast Action Taken";
        /// <summary>
        /// Every reset key text starts with "Reset To Factory - ". The values give a result,
        /// Success or Fail, and a source, From Within Fitting or From Get Started.
        /// </summary>
        public const string FEATURE__RESET_TO_FACTORY = "Reset To Factory";
        public const string FEATURE__HELP_LAUNCHED_ONLINE = "Help Launched Online";
        public const string FEATURE__HEARING_AID_TEST_SCREEN_TEST_MODE_CLICKED = "Hearing Aid Test Screen - Test Mode Clicked";
        public const string FEATURE__BEST_FIT_CLICKED = "Best Fit Clicked";
        /// <summary>
        /// Named with two keys: the exception message, and whether it was displayed to the user.
        /// The second key's text, "Displayed To User", has no exception prefix.
        /// </summary>
        public const string FEATURE__UNHANDLED_EXCEPTION_OCCURRED = "Unhandled Exception Occurred";
        /// <summary>
        /// KEY__WIZARD_NAME goes with VALUE__WIZARD_NAME_AUTO_PATH or
        /// VALUE__WIZARD_NAME_INTEGRATED_SPEECH_MAPPING. The first of these has the same text,
        /// "Auto Path", as VALUE__TOAST_ACTION_AUTO_PATH.
        /// </summary>
        public const string FEATURE__WIZARD_FINISHED = "Wizard Finished";
        /// <summary>
        /// The feature text spells out "Wireless Link Quality Assessment" while its C# name says
        /// LQA. KEY__WIRELESS_LQA_DATA follows the same pattern.
        /// </summary>
        public const string FEATURE__WIRELESS_LQA_CAPTURED = "Wireless Link Quality Assessment Captured";
        /// <summary>
        /// Two keys go with this name by C# name: one for the log file name and one for the file
        /// itself.
        /// </summary>
        public const string FEATURE__SHARC_FIRMWARE_LOG_FILE_CAPTURED = "Sharc Firmware Log File Captured";
        /// <summary>
        /// The SoundSpace keys share the "SoundSpace - " prefix. They cover percent of squares
        /// visited, pin count, iPad use, the chosen XY point, memory environment and memory index.
        /// </summary>
        public const string FEATURE__SOUNDSPACE = "SoundSpace";
        public const string FEATURE__TINNITUS_SOUNDSPACE = "Tinnitus SoundSpace";
        /// <summary>
        /// The diagnostics keys cover a run and the quality of the discovery and programming
        /// channels. The dialog names WirelessDiagnostics and WirelessQualityAssesment appear
        /// separately among the dialog visited values.
        /// </summary>
        public const string FEATURE__WIRELESS_DIAGNOSTICS = "Wireless Diagnostics";
        /// <summary>
        /// The text reads "Media Player Played". The media player keys record the track and where
        /// it was played from. VALUE__MEDIA_PLAYER_CUSTOM_TRACK is written in capitals, "CUSTOM",
        /// while the other two media player values are mixed case.
        /// </summary>
        public const string FEATURE__DULLUTH_MEDIA_PLAYER_PLAYED = "Media Player Played";
        public const string FEATURE__MEDIA_PLAYER = "Media Player";
        /// <summary>
        /// Swap Fit Launched pairs by name with KEY__SWAPFIT_LAUCHED_FROM and the two launch
        /// values, Toast and Menu. A grid of source and destination keys describes each side.
        /// </summary>
        public const string FEATURE__SWAPFIT = "Swap Fit";
        public const string FEATURE__SWAPFIT_LAUNCHED = "Swap Fit Launched";
        /// <summary>
        /// The fine tuning view values are Advanced and Standard. By name, the table keys pair with
        /// MPO or CR for the radio button, Increase or Decrease for direction, and Max, High, Mid
        /// or Low for a cell.
        /// </summary>
        public const string FEATURE__FINE_TUNING_VIEW = "Fine Tuning View";
        public const string FEATURE__FINE_TUNING_TABLE_VIEW_ADJUSTMENT = "Fine Tuning - Table View Adjustment";
        public const string FEATURE__FINE_TUNING_TABLE_VIEW_MODE = "Fine Tuning - Table View Mode";
        /// <summary>
        /// The five "User Controls - " names below cover the tutorial and the information button.
        /// The dialog response key's text, "User Controls Dialog Response", has no dash.
        /// </summary>
        public const string FEATURE__USER_CONTROLS = "User Controls";
        public const string FEATURE__TOAST = "Toast";
        /// <summary>
        /// By the VALUE__SELFCHECK_* strings, the routines are Set Baseline or Run Diagnostic,
        /// launched from Dialog, Patient Tools or Autopath.
        /// </summary>
        public const string FEATURE__SELFCHECK_RUN = "Self Check Run";
        /// <summary>
        /// These four feature texts spell out Feedback Canceller, but the matching key texts start
        /// with "FBC" or "FBC Parameters - ". A text search for one form misses the other.
        /// </summary>
        public const string FEATURE__FBC_SCREEN = "Feedback Canceller Screen";
        public const string FEATURE__FBC_PARAMETERS = "Feedback Canceller Parameter Data";
        public const string FEATURE__FBC_INITIALIZED_STATE = "Feedback Canceller Initialized State";
        public const string FEATURE__FBC_FITTING_END = "Feedback Canceller Fitting End";
        /// <summary>
        /// Both self learning names share the KEY__SELF_LEARNING_* keys by name. Two of those keys
        /// are composite format strings rather than fixed text.
        /// </summary>
        public const string FEATURE__SELF_LEARNING = "Self Learning";
        public const string FEATURE__SELF_LEARNING_APPLIED = "Self Learning Applied Per Memory";
        /// <summary>
        /// The feature text is "Inspire Launch" and its key text is "Inspire Launch Method". The
        /// six VALUE__INSPIRE_LAUNCHED_* strings name launch paths, and the two standalone ones use
        /// a lower-case "launched".
        /// </summary>
        public const string FEATURE__INSPIRE_LAUNCH_METHOD = "Inspire Launch";
        /// <summary>
        /// The keys cover auto-enabled, eligible, and enabled with an unqualified audiogram. The
        /// eligibility values are Not Eligible, Borderline Candidate and Normal Candidate.
        /// </summary>
        public const string FEATURE__FREQUENCY_TRANSLATION = "Frequency Translation";
        /// <summary>
        /// Unlike FEATURE__UNHANDLED_EXCEPTION_OCCURRED, this text is mostly lower case. A
        /// case-sensitive search for "Exception Occurred" does not match it.
        /// </summary>
        public const string FEATURE__IOINTEGRITY_EXCEPTION_OCCURRED = "IOIntegrity exception occurred";
        public const string FEATURE__APPLICATION_CLOSED = "Application Closed";
        public const string FEATURE__APPLICATION_OPENED = "Application Opened";
        /// <summary>
        /// The lock code keys track the fitting protection checkbox and a button click. The values
        /// are Checked or Unchecked for the box, and OK, Cancel or "Reset to Full-on Gain" for the
        /// button.
        /// </summary>
        public const string FEATURE__HEARING_AID_LOCK_CODE = "Hearing Aid Lock Code";
        public const string FEATURE__HEARING_AID_LOCK_CODE_DISPLAYED = "Hearing Aid Lock Code - Dialog Displayed";
        /// <summary>
        /// Named with a chosen-environment key and a changed-by key. The changed-by key's two
        /// values are Memory screens and Environment Baloons.
        /// </summary>
        public const string FEATURE__MEMORY_ENVIRONMENT_CHANGED = "Memory Environment Changed";
        /// <summary>
        /// The override dialog has its own dialog visited value, SerialNumberOverride, written
        /// without spaces. The entered code uses the key text "Code Entered".
        /// </summary>
        public const string FEATURE__SERIAL_NUMBER_OVERRIDE = "Serial Number Override";
        /// <summary>
        /// The order form keys record the form type (Hearing Aid, Earmold or Repair) and where the
        /// form was launched (Product Selection or Product Services).
        /// </summary>
        public const string FEATURE__ONLINE_ORDER_FORM = "Online Order Form";
        /// <summary>
        /// No key in this class has a C# name tied to this feature.
        /// </summary>
        public const string FEATURE__DISK_2_REQUESTED = "Disk 2 Requested";
        /// <summary>
        /// Identical text to KEY__BLANK_PRODUCTLINE, including the single word ProductLine.
        /// </summary>
        public const string FEATURE__BLANK_PRODUCTLINE = "Blank ProductLine";
        /// <summary>
        /// Besides KEY__DEVICE_READ_RULE_CHECKBOX, two longer keys declared among the values extend
        /// that text with " - Restricted" and " - Normal".
        /// </summary>
        public const string FEATURE__DEVICE_READ_RULE = "Device Read Rule";
        /// <summary>
        /// The battery removal prompt key belongs here by name, and its text starts with
        /// "Rechargeable Battery - ".
        /// </summary>
        public const string FEATURE__RECHARGEABLE_BATTERY = "Rechargeable Battery";
        /// <summary>
        /// The FFU keys record upgrade type, from and to versions, side, success or failure,
        /// product family, style, duration, programmer, serial number, and source and destination
        /// tiers.
        /// </summary>
        public const string FEATURE__FFU = "FFU";
        public const string FEATURE__SIDE_CHANGED = "Side Changed";
        /// <summary>
        /// The graph grab keys pair by name with three handle values: all, multiple or one grab
        /// handle selected.
        /// </summary>
        public const string FEATURE__GRAPHICAL_ADJUSTMENTS = "Graphical Adjustments";
        /// <summary>
        /// Both launches also appear as toolbar item values, "Audiology On Demand" and "TeleHear",
        /// whose text drops the word Launched.
        /// </summary>
        public const string FEATURE__AUDIOLOGY_ON_DEMAND_LAUNCHED = "Audiology On Demand Launched";
        public const string FEATURE__TELEHEAR_LAUNCHED = "TeleHear Launched";
        public const string FEATURE__COUNSELING_TOOLS_INSTALLED = "Counseling Tools Installed On Demand";
        public const string FEATURE__EXPERT_ASSISTANT_UNDO = "Expert Assistant Undo";
        /// <summary>
        /// Same text as KEY__PATIENTHASH, "Patient Hash".
        /// </summary>
        public const string FEATURE__PATIENTHASH = "Patient Hash";
        /// <summary>
        /// The keys for this name are KEY__TIER_UPDATE_*, but their texts start with "Product
        /// Upgrade - ". No key text contains "Tier Update".
        /// </summary>
        public const string FEATURE__TIER_UPDATE = "Tier Update";
        /// <summary>
        /// The keys cover enable, start setting and sync. The graph hyperlink for this feature
        /// shortens its name to "Auto Acc".
        /// </summary>
        public const string FEATURE__AUTO_ACCLIMATIZATION = "Auto Acclimatization";
        public const string FEATURE__TINNITUS_SOUNDSPACE_COPY_TO_ALL = "Tinnitus SoundSpace Copy to All";
        /// <summary>
        /// Identical text to KEY__PAIRADDRESS_SET_DURING_SESSION_CONNECT. The unpair reminder below
        /// likewise equals its key.
        /// </summary>
        public const string FEATURE__PAIRADDRESS_SET_DURING_SESSION_CONNECT = "Session Connect - Pair Address copied from session to aid";
        public const string FEATURE__UNPAIR_BLUETOOTH_REMINDER = "Unpair Bluetooth Reminder";
        /// <summary>
        /// The four target curve keys use the prefix "Target Curve: " and name the levels Soft,
        /// Moderate, Loud and UCL. Their C# names say SOFT, MID, LOUD and MAX.
        /// </summary>
        public const string FEATURE__TARGET_CURVES = "Target Curves";
        public const string FEATURE__TARGET_CURVES_STARTFITTING = "Target Curves Start";
        public const string FEATURE__TARGET_CURVES_ENDFITTING = "Target Curves End";
        /// <summary>
        /// The conflict keys pair a before and an after value for each side. A fifth key marks
        /// manual resolution.
        /// </summary>
        public const string FEATURE__FITTING_FORMULA_CONFLICT = "Fitting Formula Conflict";
        public const string FEATURE__EDITAUDIOGRAM_CLICKED = "Edit Audiogram";
        public const string FEATURE__USE_ESTIMATED_AUDIOGRAM_DATA_CLICKED = "Use Estimated Audiogram Data clicked";
        /// <summary>
        /// These two names cover moving between the soundpoint and tinnitus screens. The text
        /// writes "Soundpoint" in one and "soundpoint" in the other, so matching must be exact.
        /// </summary>
        public const string FEATURE__SOUNDSPACE_GO_TO_TINNITUS_CLICKED = "Soundpoint - Go to tinnitus clicked";
        public const string FEATURE__TINNITUS_GO_TO_SOUNDPOINT_CLICKED = "Tinnitus - Go to soundpoint clicked";
        public const string FEATURE__TINNITUS_VIEW = "Tinnitus View";
        /// <summary>
        /// Same text as KEY__LEFT_PANE_COLLAPSED.
        /// </summary>
        public const string FEATURE__LEFT_PANE_COLLAPSED = "Left Pane Collapsed";
        /// <summary>
        /// All five share the "User Controls - " prefix, and each suffix names a separate tutorial
        /// or information action.
        /// </summary>
        public const string FEATURE__USERCONTROLS_DONT_SHOW_INFORMATION_CHECKBOX_CLICKED = "User Controls - Don't show information checkbox clicked";
        public const string FEATURE__USERCONTROLS_SHOW_TUTORIAL_CLICKED = "User Controls - Show tutorial clicked";
        public const string FEATURE__USERCONTROLS_INFORMATION_BUTTON_CLICKED = "User Controls - Information button clicked";
        public const string FEATURE__USERCONTROLS_REPLAY_TUTORIAL_CLICKED = "User Controls - Replay tutorial clicked";
        public const string FEATURE__USERCONTROLS_TUTORIAL_EXITED_BEFORE_COMPLETION = "User Controls - Tutorial exited before completion";
        /// <summary>
        /// RID receiver used equals KEY__RID_RECEIVER_USED, and the missed read name equals
        /// KEY__RID_MISSED_READ. The name for use at the start has no key.
        /// </summary>
        public const string FEATURE__RID_RECEIVER_USED = "RID receiver used";
        public const string FEATURE__RID_RECEIVER_AT_START = "RID receiver used at filling start";
        public const string FEATURE__RID_MISSED_READ = "Resistive ID Missed Read";
        /// <summary>
        /// The acoustic option keys are bare words such as Connector, Matrix and Vent, with no
        /// "Acoustic Options" prefix. They identify their option only when read together with this
        /// feature.
        /// </summary>
        public const string FEATURE__ACOUSTIC_OPTIONS = "Acoustic Options";
        /// <summary>
        /// The print dialog keys cover the selected report, the report options and the button
        /// clicked. Most report values end in "report", and most option values begin with
        /// "Include".
        /// </summary>
        public const string FEATURE__PRINT_DIALOG = "Print Dialog";
        /// <summary>
        /// Both warning dialog names equal their VALUE__DIALOG_VISITED_NAME_* counterparts. By
        /// name, the response keys go with VALUE__RESPONSE_CANCEL or VALUE__RESPONSE_CONTINUE.
        /// </summary>
        public const string FEATURE__FREQUENCY_RESPONSE_WARNING_DIALOG = "Frequency Response Warning Dialog";
        public const string FEATURE__TINNITUS_RESPONSE_WARNING_DIALOG = "Tinnitus Response Warning Dialog";
        /// <summary>
        /// Written without spaces and equal to KEY__AID_SIDE_SWITCHED.
        /// VALUE__AID_SIDE_SWITCHED_BINAURAL is the only value named for it.
        /// </summary>
        public const string FEATURE__AID_SIDE_SWITCHED = "AidSideSwitched";
        /// <summary>
        /// Paired by name with KEY__NON_SUITE_BRANDED_DEVICE_SERIAL_NUMBER.
        /// </summary>
        public const string FEATURE__NON_SUITE_BRANDED_DEVICE_IN_FITTING = "Started fitting with device not branded by Mfg Suite";
        public const string FEATURE__WIRELESS_END_FITTING_BUTTON = "Wireless end fitting clicked";
        public const string FEATURE__AUDIOGRAM_EDITOR_PRINT_BUTTON = "Audiogram Editor print button clicked";
        /// <summary>
        /// Same text as KEY__AUDIOGRAM_EDITOR_NOTES_WITH_REPORT, so this feature and key cannot be
        /// told apart by text.
        /// </summary>
        public const string FEATURE__AUDIOGRAM_EDITOR_NOTES_WITH_REPORT = "Notes included with Audiogram Report";
        /// <summary>
        /// The button click and the completed copy are separate names, so a click with no copy
        /// after it yields only the first.
        /// </summary>
        public const string FEATURE__COPY_TINNITUS_BUTTON_CLICKED = "Copy Tinnitus button clicked";
        public const string FEATURE__COPY_TINNITUS_PERFORMED = "Copy Tinnitus";
        public const string FEATURE__HALF_BAKED_AID_DETECTED = "Half-Baked aid was selected";
        /// <summary>
        /// The initial fit level values are Zenrovio, Power, Minimal and Other.
        /// VALUE__EXP_LEVEL_AUTO, "Auto", is declared beside them without INITIAL_FIT in its name.
        /// </summary>
        public const string FEATURE__INITIAL_FIT_EXPERINCE_LEVEL = "Initial Fit Experience Level";
        public const string FEATURE__APPLY_INITIAL_FIT_CLICKED = "Apply Initial Fit Clicked";
        public const string FEATURE__EXPERIENCE_LEVEL_CHANGED = "Experience Level Changed";
        public const string FEATURE__WIRELESS_PROGRAMMER_RESET_COMMAND_FAILED = "Wireless Programmer Reset Command Failed";
        /// <summary>
        /// The spatial hearing keys keep manual enabling for candidates and non-candidates apart
        /// from automatic enabling.
        /// </summary>
        public const string FEATURE__SPATIAL_HEARING_CHANGED = "Spatial Hearing Feature Changed";
        public const string FEATURE__PREFERENCESCLEARED = "Preferences Cleared";
        /// <summary>
        /// All five share "Graph Hyperlink - ". Each suffix names one feature: Fixed Directional,
        /// Tinnitus, Experience Level, Auto Acc or Spatial Hearing.
        /// </summary>
        public const string FEATURE__GRAPHHYPERLINK_FIXEDDIRECTIONAL_CLICKED = "Graph Hyperlink - Fixed Directional";
        public const string FEATURE__GRAPHHYPERLINK_TINNITUS_CLICKED = "Graph Hyperlink - Tinnitus";
        public const string FEATURE__GRAPHHYPERLINK_EXPERIENCELEVEL_CLICKED = "Graph Hyperlink - Experience Level";
        public const string FEATURE__GRAPHHYPERLINK_AUTOACCLIMITIZATION_CLICKED = "Graph Hyperlink - Auto Acc";
        public const string FEATURE__GRAPHHYPERLINK_SPATIALHEARING_CLICKED = "Graph Hyperlink - Spatial Hearing";
        public const string FEATURE__PATIENTINDICATORS_CLICKED = "Patient Indicators";
        /// <summary>
        /// The two conflict keys say which of BNR and frequency translation was being enabled while
        /// the other was on. The values BNR Chosen and Frequency Translation Chosen name the two
        /// choices.
        /// </summary>
        public const string FEATURE__BNR_FREQUENCY_TRANSLATION_CONFLICT = "BNR and FrequencyLowering Conflict Dialog";
        /// <summary>
        /// Paired and deleted each have a side key and an accessory key, and their texts repeat the
        /// feature name before " - ".
        /// </summary>
        public const string FEATURE__ACCESSORY_PAIRED = "Accessory Paired";
        public const string FEATURE__ACCESSORY_DELETED = "Accessory Deleted";
        /// <summary>
        /// Cloud fitting launch names come in two families. These use the plain names, and the
        /// standalone ones below add a "Standalone - " prefix.
        /// </summary>
        public const string FEATURE__INSPIRE_CLOUD_FITTING_LAUNCHED = "Cloud Fitting Launched";
        public const string FEATURE__INSPIRE_SYNCHRONOUS_CLOUD_FITTING_LAUNCHED = "Synchronous Cloud Fitting Launched";
        public const string FEATURE__CLOUD_SESSION_PATIENT_SELECTION = "Cloud Session Patient Selection";
        public const string FEATURE__SURVEYKEY = "SurveyKey";
        /// <summary>
        /// The answer values are Yes, No and Not answered. A separate dialog visited value holds
        /// the text "Fall Management".
        /// </summary>
        public const string FEATURE__FALL_DETECTION_QUESTIONNAIRE = "Fall Detection Questionnaire Answers";
        /// <summary>
        /// Every auto real ear name after this one starts with "Auto Real Ear - ".
        /// KEY__AUTOREM_ELIGIBLE goes with Eligible or Not Eligible, and Not Eligible has the same
        /// text as VALUE__FREQUENCY_TRANSLATION_INELIGIBLE.
        /// </summary>
        public const string FEATURE__AUTOREM = "Auto Real Ear";
        public const string FEATURE__AUTOREM_MEASUREMENTMODULE_LAUNCHED = "Auto Real Ear - Measurement Module Launched";
        public const string FEATURE__AUTOREM_PROBETUBECALIBRATION_STARTED = "Auto Real Ear - Probe Tube Calibration Started";
        public const string FEATURE__AUTOREM_UNAIDEDMEASUREMENT_STARTED = "Auto Real Ear - Unaided Measurement Started"; 
        public const string FEATURE__AUTOREM_AIDEDMEASUREMENT_STARTED = "Auto Real Ear - Aided Measurement Started";
        public const string FEATURE__AUTOREM_CANCEL_CLICKED = "Auto Real Ear - Cancel Clicked";
        public const string FEATURE__AUTOREM_OK_CLICKED = "Auto Real Ear - Ok Clicked";
        public const string FEATURE__AUTOREM_CLEAR_OK_CLICKED = "Auto Real Ear - Clear Ok Clicked";
        /// <summary>
        /// The wizard action names share "Tinnitus Wizard - ". The left and right could-not-test
        /// names differ only in one word, as do the increase and decrease stimulus names.
        /// </summary>
        public const string FEATURE__TINNITUSWIZARD_INFORMATION_BUTTON_CLICKED = "Tinnitus Wizard - Information button clicked";
        public const string FEATURE__TINNITUSWIZARD_CANCEL_BUTTON_CLICKED = "Tinnitus Wizard - Cancel button clicked";
        public const string FEATURE__TINNITUSWIZARD_COULDNOTTESTLEFT_BUTTON_CLICKED = "Tinnitus Wizard - Left Could Not Test button clicked";
        public const string FEATURE__TINNITUSWIZARD_COULDNOTTESTRIGHT_BUTTON_CLICKED = "Tinnitus Wizard - Right Could Not Test button clicked";
        public const string FEATURE__TINNITUSWIZARD_MDLTEST_COMPLETED = "Tinnitus Wizard - Completed MDL Test";
        public const string FEATURE__TINNITUSWIZARD_MMLTEST_COMPLETED = "Tinnitus Wizard - Completed MML Test";
        public const string FEATURE__TINNITUSWIZARD_TINNITUSOUTPUT_INCREASE = "Tinnitus Wizard - Increase stimulus level";
        public const string FEATURE__TINNITUSWIZARD_TINNITUSOUTPUT_DECREASE = "Tinnitus Wizard - Decrease stimulus level";
        /// <summary>
        /// The target match band levels form a grid of four names: left or right, default or final.
        /// Each name states its unit, 2cc Coupler dB SPL, inside the text, so a change of unit
        /// means a change of name.
        /// </summary>
        public const string FEATURE__TINNITUS = "Tinnitus";
        public const string FEATURE__TINNITUS_TARGETMATCH = "Tinnitus Target Match";
        public const string FEATURE__TINNITUS_TARGETMATCH_DEFAULTBANDLEVELSLEFT = "Left Tinnitus Target Match - Default Band Levels (in 2cc Coupler dB SPL)";
        public const string FEATURE__TINNITUS_TARGETMATCH_DEFAULTBANDLEVELSRIGHT = "Right Tinnitus Target Match - Default Band Levels (in 2cc Coupler dB SPL)";
        public const string FEATURE__TINNITUS_TARGETMATCH_FINALBANDLEVELSLEFT = "Left Tinnitus Target Match - Final Adjusted Band Levels (in 2cc Coupler dB SPL)";
        public const string FEATURE__TINNITUS_TARGETMATCH_FINALBANDLEVELSRIGHT = "Right Tinnitus Target Match - Final Adjusted Band Levels (in 2cc Coupler dB SPL)";
        /// <summary>
        /// The parentheses in this text are plain characters, not format syntax.
        /// </summary>
        public const string FEATURE__TINNITUS_WIZARD_BUTTON_CLICKED = "Tinnitus Stimulus Personalization (wizard) button clicked"; 
        /// <summary>
        /// This text has no braces, so string.Format returns it unchanged. Its ending is fixed
        /// text, not a placeholder to be filled.
        /// </summary>
        public const string FEATURE__TINNITUS_WIZARD_FREQUENCYGROUPINGS = "Tinnitus Wizard Frequency Group Start Indexes - Low:0";
        /// <summary>
        /// By name, the frequency group values are Low, Mid and High Frequency Group.
        /// </summary>
        public const string FEATURE__TINNITUSWIZARD_SELECTEDFREQUENCYGROUP_INCREASE = "Tinnitus Wizard - Increase frequency group";
        public const string FEATURE__TINNITUSWIZARD_SELECTEDFREQUENCYGROUP_DECREASE = "Tinnitus Wizard - Decrease frequency group";
        /// <summary>
        /// Eight wizard level names cover the MDL and MML tests, each with starting levels and
        /// results for left and right, all in 2cc Coupler dB SPL.
        /// </summary>
        public const string FEATURE__TINNITUS_WIZARD_MDLTEST_STARTBANDLEVELSLEFT = "Tinnitus Wizard Left - MDL Test Starting Band Levels (in 2cc Coupler dB SPL)";
        public const string FEATURE__TINNITUS_WIZARD_MDLTEST_STARTBANDLEVELSRIGHT = "Tinnitus Wizard Right - MDL Test Starting Band Levels (in 2cc Coupler dB SPL)";
        public const string FEATURE__TINNITUS_WIZARD_MMLTEST_STARTBANDLEVELSLEFT = "Tinnitus Wizard Left - MML Test Starting Band Levels (in 2cc Coupler dB SPL)";
        public const string FEATURE__TINNITUS_WIZARD_MMLTEST_STARTBANDLEVELSRIGHT = "Tinnitus Wizard Right - MML Test Starting Band Levels (in 2cc Coupler dB SPL)";
        public const string FEATURE__TINNITUS_WIZARD_MMLTEST_MEASUREDLEVELSLEFT = "Tinnitus Wizard Left - MML Test Results (in 2cc Coupler dB SPL)";
        public const string FEATURE__TINNITUS_WIZARD_MMLTEST_MEASUREDLEVELSRIGHT = "Tinnitus Wizard Right - MML Test Results (in 2cc Coupler dB SPL)";
        public const string FEATURE__TINNITUS_WIZARD_MDLTEST_MEASUREDLEVELSLEFT = "Tinnitus Wizard Left - MDL Test Results (in 2cc Coupler dB SPL)";
        public const string FEATURE__TINNITUS_WIZARD_MDLTEST_MEASUREDLEVELSRIGHT = "Tinnitus Wizard Right - MDL Test Results (in 2cc Coupler dB SPL)";
        /// <summary>
        /// The installer names go with the KEY_INST_* keys. Those keys use a single underscore
        /// after KEY, unlike every other key here.
        /// </summary>
        public const string FEATURE__INSTALLER_TRACKING = "Install Tracking";
        public const string FEATURE__INSTALLER_ERROR = "Install Error";
        /// <summary>
        /// The six standalone names share "Standalone - ". Two of them repeat the cloud fitting
        /// launch names above with that prefix added.
        /// </summary>
        public const string FEATURE__STANDALONE_SCREEN_REFRESH = "Standalone - Screen Refresh";
        public const string FEATURE__STANDALONE_REQUEST_DELETED = "Standalone - Request Deleted";
        public const string FEATURE__STANDALONE_CLOUD_FITTING_LAUNCHED = "Standalone - Cloud Fitting Launched";
        public const string FEATURE__STANDALONE_SYNCHRONOUS_CLOUD_FITTING_LAUNCHED = "Standalone - Synchronous Cloud Fitting Launched";
        public const string FEATURE__STANDALONE_CLOUD_APP_OPENED = "Standalone - Cloud App Opened";
        public const string FEATURE__STANDALONE_CLOUD_APP_CLOSED = "Standalone - Cloud App Closed";
        
        /// <summary>
        /// These two are static fields, not consts, so callers read the field's current value at
        /// run time and code with access can assign a new one. Both start with the same text, but
        /// they are separate fields, so reassigning one leaves the other unchanged. A static field
        /// also cannot be used where C# requires a constant, such as a case label or an attribute
        /// argument.
        /// </summary>
        public static string FEATURE__GO_LIVE_CLICKED = "GoLive! Clicked";
        public static string KEY__GO_LIVE_CLICKED = "GoLive! Clicked";

        //Keys
        public const string KEY__FITTING_DATA_RIGHT_INSTRUMENT = "Fitting Data - Right Instrument";
        /// <summary>
        /// The fitting data keys come in right and left sets: instrument, data log, serial number,
        /// hashed serial number, product family name and paired accessories. The remaining fitting
        /// data keys carry no side.
        /// </summary>
        public const string KEY__FITTING_DATA_RIGHT_DATA_LOG = "Fitting Data - Right Data Log";
        public const string KEY__FITTING_DATA_RIGHT_SERIAL_NUMBER = "Fitting Data - Right Serial Number";
        /// <summary>
        /// Each side has a hashed serial number key next to the plain one, so the two forms have
        /// separate key texts.
        /// </summary>
        public const string KEY__FITTING_DATA_RIGHT_HASHED_SERIAL_NUMBER = "Fitting Data - Right Hashed Serial Number";
        public const string KEY__FITTING_DATA_LEFT_INSTRUMENT = "Fitting Data - Left Instrument";
        public const string KEY__FITTING_DATA_LEFT_DATA_LOG = "Fitting Data - Left Data Log";
        public const string KEY__FITTING_DATA_LEFT_SERIAL_NUMBER = "Fitting Data - Left Serial Number";
        public const string KEY__FITTING_DATA_LEFT_HASHED_SERIAL_NUMBER = "Fitting Data - Left Hashed Serial Number";
        public const string KEY__FITTING_DATA_RIGHT_PRODUCT_FAMILY_NAME = "Fitting Data - Right Product Family Name";
        public const string KEY__FITTING_DATA_LEFT_PRODUCT_FAMILY_NAME = "Fitting Data - Left Product Family Name";
        public const string KEY__FITTING_DATA_RIGHT_PAIRED_ACCESSORIES = "Fitting Data - Right Paired Accessories";
        public const string KEY__FITTING_DATA_LEFT_PAIRED_ACCESSORIES = "Fitting Data - Left Paired Accessories";
        public const string KEY__FITTING_DATA_PEDIATRIC_GROUP = "Fitting Data - Pediatric Group";
        public const string KEY__FITTING_DATA_FITTING_INSTRUMENT_SOURCE = "Fitting Data - Fitting Instrument Source";
        public const string KEY__FITTING_DATA_PROGRAMMER_NAME = "Fitting Data - Programmer Name";
        public const string KEY__FITTING_DATA_ID = "Fitting Data - ID";
        public const string KEY__FITTING_DATA_PROGRAMMER_FIRMWARE = "Fitting Data - Programmer Firmware";
        /// <summary>
        /// The summary product and style keys drop the word Summary, reading "Lifestyle Solutions
        /// Product" and "Lifestyle Solutions Style".
        /// </summary>
        public const string KEY__LIFESTYLE_SOLUTIONS_ACTION = "Lifestyle Solutions Action";
        public const string KEY__LIFESTYLE_SOLUTIONS_SUMMARY_PRODUCT = "Lifestyle Solutions Product";
        public const string KEY__LIFESTYLE_SOLUTIONS_SUMMARY_STYLE = "Lifestyle Solutions Style";
        public const string KEY__SCREEN_VISITED = "Screen Visited";
        public const string KEY__DIALOG_VISITED = "Dialog Visited";
        /// <summary>
        /// The duration key extends the dialog visited text with " Duration", so a prefix match on
        /// "Dialog Visited" hits both.
        /// </summary>
        public const string KEY__DIALOG_VISITED_DURATION = "Dialog Visited Duration";
        public const string KEY__QUICKFIT_CONTROL_CLICKED = "QuickFit Control Clicked";
        public const string KEY__EXPERT_ASSISTANT_STANDARD_RESPONSE = "Expert Assistant Standard Response";
        public const string KEY__EXPERT_ASSISTANT_STANDARD_BEGIN = "Expert Assistant Standard Begin";
        public const string KEY__EXPERT_ASSISTANT_ADVANCED = "Expert Assistant Advanced";
        /// <summary>
        /// The seven configuration keys share "Sp Map Config Data - ". Three of them contain
        /// "&amp;", which must appear as &amp;amp; in XML text. An XML writer escapes it; plain
        /// string concatenation does not.
        /// </summary>
        public const string KEY__SPEECH_MAPPING_CONFIG_DATA_VIEW_MODE = "Sp Map Config Data - View Mode";
        public const string KEY__SPEECH_MAPPING_CONFIG_DATA_DISPLAY_STYLE = "Sp Map Config Data - Display Style";
        public const string KEY__SPEECH_MAPPING_CONFIG_DATA_SHOW_AUD_CURVES = "Sp Map Config Data - Show Audio Threshold Curves";
        public const string KEY__SPEECH_MAPPING_CONFIG_DATA_SHOW_SOFT_CURVES = "Sp Map Config Data - Show Soft Tar & Resp Curves";
        public const string KEY__SPEECH_MAPPING_CONFIG_DATA_SHOW_AVG_CURVES = "Sp Map Config Data - Show Avg Tar & Resp Curves";
        public const string KEY__SPEECH_MAPPING_CONFIG_DATA_SHOW_LOUD_CURVES = "Sp Map Config Data - Show Loud Tar & Resp Curves";
        public const string KEY__SPEECH_MAPPING_CONFIG_DATA_SHOW_MAX_CURVES = "Sp Map Config Data - Show Max Output Curves";
        public const string KEY__SPEECH_MAPPING_TURNED_ON_CURRENT_SCREEN = "Speech Mapping Turned On Current Screen";
        public const string KEY__SPEECH_MAPPING_REAL_TIME_CAPTURE_TYPE = "Speech Mapping Real Time Capture Type";
        public const string KEY__INTEGRATED_SPEECH_MAPPING_STEP = "Integrated Speech Mapping Step";
        public const string KEY__GRAPH_VIEW_CHANGED = "Graph View Changed";
        public const string KEY__INTEGRATED_REAL_EAR_STEP_DESCRIPTION = "Integrated Real Ear Step Description";
        public const string KEY__ADVANCED_REAL_EAR_STEP_DESCRIPTION = "Advanced Real Ear Step Description";
        public const string KEY__ADVANCED_REAL_EAR_MEASURE_TYPE = "Advanced Real Ear Measure Type";
        public const string KEY__AUTO_PATH_STEP = "Auto Path Step"; 
        public const string KEY__FEATURES_SCREEN_GAIN_REDUCTION_POPUP_NAME = "Features Screen Gain Reduction Popup Name";
        /// <summary>
        /// The indicator keys split into global and per-indicator forms of reset, level increased
        /// and level decreased. The global indicator type values are PureTone and Voice.
        /// </summary>
        public const string KEY__INDICATORS_AUDIOGRAM_VIEW_CHANGED = "Indicators Audiogram View Changed";
        public const string KEY__INDICATOR_TONE_PLAYED = "Indicator Tone Played";
        public const string KEY__INDICATOR_VOICE_LANGUAGE_SELECTED = "Indicator Voice Language Selected";
        public const string KEY__INDICATOR_TONE_DEMOED = "Indicator Tone Demo Played";
        public const string KEY__INDICATOR_GLOBAL_RESET_CLICKED = "Indicator Global Reset Clicked";
        public const string KEY__INDICATOR_GLOBAL_LEVEL_INCREASED = "Indicator Global Level Increased";
        public const string KEY__INDICATOR_GLOBAL_LEVEL_DECREASED = "Indicator Global Level Decreased";
        public const string KEY__INDICATOR_RESET_CLICKED = "Indicator Reset Clicked";
        public const string KEY__INDICATOR_LEVEL_INCREASED = "Indicator Level Increased";
        public const string KEY__INDICATOR_LEVEL_DECREASED = "Indicator Level Decreased";
        /// <summary>
        /// The mute and unmute side keys add "Side" to the feature text and go with the
        /// VALUE__SIDE_* strings by name.
        /// </summary>
        public const string KEY__MUTE_SIDE_CLICKED = "Mute Side Clicked";
        public const string KEY__UNMUTE_SIDE_CLICKED = "Unmute Side Clicked";
        public const string KEY__MEMORIES_ADVANCED_ACTION = "Memories Advanced Action";
        public const string KEY__MEMORY_LINKED = "Memory Linked";
        public const string KEY__MEMORY_UNLINKED = "Memory Unlinked";
        public const string KEY__MENU_ITEM_CLICKED = "Menu Item Clicked";
        public const string KEY__TOOLBAR_ITEM_CLICKED = "Toolbar Item Clicked";
        public const string KEY__NAV_BAR_ITEM_CLICKED = "Nav Bar Item Clicked";
        public const string KEY__NAV_BAR_ACTION = "Nav Bar Action";
        public const string KEY__DATA_LOG_ACTION = "Data Log Action";
        public const string KEY__EAR_ICON_SIDE_CLICKED = "Ear Icon Side Clicked";
        public const string KEY__REPORT_PRINTED_OR_PREVIEWED = "Report Printed or Previewed";
        public const string KEY__HLS_AUDIOGRAM_VIEW_CHANGED = "HLS - Audiogram View Changed";
        public const string KEY__HLS_AUDIOGRAM_PRESET_CHANGED = "HLS - Audiogram Preset Changed";
        public const string KEY__HLS_ACTION = "HLS - Action";
        public const string KEY__GENERAL_STATS_DATA_INSPIRE_VERSION = "General Stats - Inspire Version";
        public const string KEY__GENERAL_STATS_DATA_IS_UPDATER_INSTALLED = "General Stats - Is Updater Installed";
        public const string KEY__GENERAL_STATS_DATA_IS_UPDATER_ON = "General Stats - Is Updater On";
        /// <summary>
        /// Updater GUID appears twice in this class: here with the General Stats prefix, and later
        /// as KEY__SYSTEM_DATA_UPDATER_GUID with the plain text "Updater GUID". The programmer name
        /// likewise has keys both here and among the fitting data keys.
        /// </summary>
        public const string KEY__GENERAL_STATS_DATA_UPDATER_GUID = "General Stats - Updater GUID";
        public const string KEY__GENERAL_STATS_DATA_USER_PREFERENCES = "General Stats - User Preferences";
        public const string KEY__GENERAL_STATS_DATA_MACHINE_NAME = "General Stats - Machine Name";
        public const string KEY__GENERAL_STATS_DATA_CPU_SPEEDS = "General Stats - CPU Speeds";
        public const string KEY__GENERAL_STATS_DATA_CPU_NAME = "General Stats - CPU Name";
        public const string KEY__GENERAL_STATS_DATA_VIDEO_CARDS = "General Stats - Video Cards";
        public const string KEY__GENERAL_STATS_DATA_CHASSIS_TYPES = "General Stats - Chassis Types";
        public const string KEY__GENERAL_STATS_DATA_SCREEN_COUNT = "General Stats - Screen Count";
        /// <summary>
        /// The primary screen's width and height are separate keys rather than one resolution
        /// string.
        /// </summary>
        public const string KEY__GENERAL_STATS_DATA_PRIMARY_SCREEN_RES_WIDTH = "General Stats - Primary Screen Resolution Width";
        public const string KEY__GENERAL_STATS_DATA_PRIMARY_SCREEN_RES_HEIGHT = "General Stats - Primary Screen Resolution Height"; 
        public const string KEY__GENERAL_STATS_DATA_SUPPORT_TOUCH = "General Stats - Touch Screen Supported";
        public const string KEY__GENERAL_STATS_DATA_OS_BIT_WIDTH = "General Stats - OS Bit Width";
        public const string KEY__GENERAL_STATS_DATA_OFFICE_SYSTEM = "General Stats - Office System";
        public const string KEY__GENERAL_STATS_DATA_ACTIVE_OFFICE_SYSTEM = "General Stats - Active Office System";
        public const string KEY__GENERAL_STATS_DATA_PROGRAMMER_NAME = "General Stats - Programmer Name";
        public const string KEY__GENERAL_STATS_DATA_HIGHEST_DOTNET_VERSION = "General Stats - Highest DotNet Version";
        public const string KEY__GENERAL_STATS_DATA_GRAPHICS_TIER = "General Stats - Graphics Tier";
        public const string KEY__GENERAL_STATS_DATA_FONT_SIZE = "General Stats - Font Size";
        public const string KEY__GENERAL_STATS_DATA_DEFAULT_BROWSER_NAME = "General Stats - Default Browser Name";
        public const string KEY__GENERAL_STATS_DATA_DEFAULT_BROWSER_VERSION = "General Stats - Default Browser Version";
        public const string KEY__GENERAL_STATS_DATA_INSTALLED_MODULES = "General Stats - Installed Modules";
        public const string KEY__GENERAL_STATS_DATA_INSTALLED_COMPONENTS = "General Stats - Installed Components";
        public const string KEY__SURROUND_TOWN_MACRO_CLICKED = "Surround Town - Macro Clicked";
        public const string KEY__SURROUND_TOWN_SCENE_CLICKED = "Surround Town - Scene Clicked";
        public const string KEY__TOAST_ACTION = "Toast Action";
        public const string KEY__REMOTE_PROGRAMMING_TOKEN_PATIENT_ASSOCIATED = "RP Token - Is Patient Associated";
        public const string KEY__HEARING_AID_TEST_CLICKED = "Hearing Aid Test Clicked";
        public const string KEY__BEST_FIT_CLICKED = "Best Fit Clicked";
        public const string KEY__EXCEPTION_MESSAGE = "Exception Message";
        public const string KEY__EXCEPTION_DISPLAYED_TO_USER = "Displayed To User";
        public const string KEY__WIZARD_NAME = "Wizard Name";
        public const string KEY__WIRELESS_LQA_DATA = "Wireless Link Quality Assessment Data";
        public const string KEY__SHARC_FIRMWARE_LOG_FILE_NAME = "Sharc Firmware Log File Name";
        public const string KEY__SHARC_FIRMWARE_LOG_FILE = "Sharc Firmware Log File";
        public const string KEY__SOUNDSPACE_DATA_PERCENT_VISITED = "SoundSpace - Percent Of Squares Visited";
        public const string KEY__SOUNDSPACE_DATA_NUMBER_OF_PINS = "SoundSpace - Number Of Pins Used";
        public const string KEY__SOUNDSPACE_DATA_iPAD_USED = "SoundSpace - iPad Used";
        public const string KEY__SOUNDSPACE_DATA_POINT_CHOSEN = "SoundSpace - Chosen XY Point";
        public const string KEY__SOUNDSPACE_DATA_MEMORY_ENVIRONMENT = "SoundSpace - Memory Environment";
        public const string KEY__SOUNDSPACE_DATA_MEMORY_INDEX = "SoundSpace - Memory Index";
        public const string KEY__WIRELESSDIAGNOSTICS_RUN = "Wireless Diagnostics - Run";
        public const string KEY__WIRELESSDIAGNOSTICS_DISCOVERY_CHANNEL_QUALITY = "Wireless Diagnostics - Discovery Channel Quality";
        public const string KEY__WIRELESSDIAGNOSTICS_PROGRAMMING_CHANNEL_QUALITY = "Wireless Diagnostics - Programming Channel Quality";
        public const string KEY__MEDIA_PLAYER_TRACK_PLAYED = "Media Player - Track Played";
        public const string KEY__MEDIA_PLAYER_PLAYED_FROM = "Media Player - Played From";
        public const string KEY__SWAPFIT_LAUCHED_FROM = "Swap Fit - Launched From";
        public const string KEY__SWAPFIT_START_CLICKED = "Swap Fit - Start Clicked";
        /// <summary>
        /// These 24 keys form a grid: left or right side, source or destination device, and six
        /// attributes each (product family, style, matrix, design group, circuit feature package
        /// and FWConfig version). Adding an attribute needs four keys to keep the grid complete.
        /// </summary>
        public const string KEY__SWAPFIT_LEFT_SOURCE_PRODUCT_FAMILY = "Swap Fit - Left Source Device Product Family";
        public const string KEY__SWAPFIT_LEFT_SOURCE_STYLE = "Swap Fit - Left Source Style";
        public const string KEY__SWAPFIT_LEFT_SOURCE_MATRIX = "Swap Fit - Left Source Reciever Matrix";
        public const string KEY__SWAPFIT_LEFT_SOURCE_DESIGN_GROUP = "Swap Fit - Left Source Design Group";
        public const string KEY__SWAPFIT_LEFT_SOURCE_CIRCUIT_FEATURE_PACKAGE = "Swap Fit - Left Source Circuit Feature Package";
        public const string KEY__SWAPFIT_LEFT_SOURCE_FWCONFIG = "Swap Fit - Left Source FWConfig Version";
        public const string KEY__SWAPFIT_LEFT_DEST_PRODUCT_FAMILY = "Swap Fit - Left Dest Device Product Family";
        public const string KEY__SWAPFIT_LEFT_DEST_STYLE = "Swap Fit - Left Dest Style";
        public const string KEY__SWAPFIT_LEFT_DEST_MATRIX = "Swap Fit - Left Dest Reciever Matrix";
        public const string KEY__SWAPFIT_LEFT_DEST_DESIGN_GROUP = "Swap Fit - Left Dest Design Group";
        public const string KEY__SWAPFIT_LEFT_DEST_CIRCUIT_FEATURE_PACKAGE = "Swap Fit - Left Dest Circuit Feature Package";
        public const string KEY__SWAPFIT_LEFT_DEST_FWCONFIG = "Swap Fit - Left Dest FWConfig Version";
        public const string KEY__SWAPFIT_RIGHT_SOURCE_PRODUCT_FAMILY = "Swap Fit - Right Source Device Product Family";
        public const string KEY__SWAPFIT_RIGHT_SOURCE_STYLE = "Swap Fit - Right Source Style";
        public const string KEY__SWAPFIT_RIGHT_SOURCE_MATRIX = "Swap Fit - Right Source Reciever Matrix";
        public const string KEY__SWAPFIT_RIGHT_SOURCE_DESIGN_GROUP = "Swap Fit - Right Source Design Group";
        public const string KEY__SWAPFIT_RIGHT_SOURCE_CIRCUIT_FEATURE_PACKAGE = "Swap Fit - Right Source Circuit Feature Package";
        public const string KEY__SWAPFIT_RIGHT_SOURCE_FWCONFIG = "Swap Fit - Right Source FWConfig Version";
        public const string KEY__SWAPFIT_RIGHT_DEST_PRODUCT_FAMILY = "Swap Fit - Right Dest Device Product Family";
        public const string KEY__SWAPFIT_RIGHT_DEST_STYLE = "Swap Fit - Right Dest Style";
        public const string KEY__SWAPFIT_RIGHT_DEST_MATRIX = "Swap Fit - Right Dest Reciever Matrix";
        public const string KEY__SWAPFIT_RIGHT_DEST_DESIGN_GROUP = "Swap Fit - Right Dest Design Group";
        public const string KEY__SWAPFIT_RIGHT_DEST_CIRCUIT_FEATURE_PACKAGE = "Swap Fit - Right Dest Circuit Feature Package";
        public const string KEY__SWAPFIT_RIGHT_DEST_FWCONFIG = "Swap Fit - Right Dest FWConfig Version";
        /// <summary>
        /// Same text as FEATURE__FINE_TUNING_VIEW.
        /// </summary>
        public const string KEY__FINE_TUNING_VIEW = "Fine Tuning View";
        public const string KEY__FINE_TUNING_TABLE_RADIO_BUTTON = "Fine Tuning Table - Radio Button Selected";
        public const string KEY__FINE_TUNING_TABLE_ADJUSTMENT_DIRECTON = "Fine Tuning Table - Adjustment Direction";
        public const string KEY__FINE_TUNING_TABLE_ADJUSTMENT_LEFT_CELL = "Fine Tuning Table - Left Cell";
        public const string KEY__FINE_TUNING_TABLE_ADJUSTMENT_RIGHT_CELL = "Fine Tuning Table - Right Cell";
        /// <summary>
        /// Slider adjustments have a single key. VALUE__FINE_TUNING_VIEW_SLIDERS and
        /// VALUE__FINE_TUNING_VIEW_TABLES name the two view styles that go with
        /// KEY__FINE_TUNING_VIEW_TOGGLED.
        /// </summary>
        public const string KEY__FINE_TUNING_VIEW_SLIDER_ADJUSTED = "Fine Tuning View - Slider Adjusted";
        public const string KEY__USER_CONTROLS_FIRST_RUN_RESULT = "User Controls Dialog Response";
        public const string KEY__TOAST_DISCOVERED_DEVICES = "Toast - Devices Discovered";
        public const string KEY__TOAST_DISPLAYED_PROGRAMMERS = "Toast - Programmers Displayed";
        public const string KEY__SELFCHECK_ROUTINE = "Self Check Routine";
        public const string KEY__SELFCHECK_LAUNCHED_FROM = "Self Check Launched From";
        /// <summary>
        /// The FBC screen keys record whether auto gain adjust was enabled or clicked. The
        /// parameter keys hold per-side XML, digital gain and bulk delay.
        /// </summary>
        public const string KEY__FBC_SCREEN_AUTO_GAIN_ADJUST_ENABLED = "FBC - Auto Gain Adjust Enabled";
        public const string KEY__FBC_SCREEN_AUTO_GAIN_ADJUST_CLICKED = "FBC - Auto Gain Adjust Clicked";
        /// <summary>
        /// These keys hold XML text as a value. If that value is written inside the XML built from
        /// the XML_* names, its angle brackets must be escaped or wrapped in CDATA to keep the
        /// outer document well formed.
        /// </summary>
        public const string KEY__FBC_LEFT_PARAMETER_XML = "FBC Parameters - Left XML";
        public const string KEY__FBC_RIGHT_PARAMETER_XML = "FBC Parameters - Right XML";
        public const string KEY__FBC_DIGITALGAIN_LEFT = "FBC - Left Digital Gain";
        public const string KEY__FBC_DIGITALGAIN_RIGHT = "FBC - Right Digital Gain";
        public const string KEY__FBC_INITIALIZED_FOR_SIDE = "FBC Parameters - InitializedSide";
        public const string KEY__FBC_BULKDELAY_LEFT_VALUE = "FBC - Left BulkDelay";
        public const string KEY__FBC_BULKDELAY_RIGHT_VALUE = "FBC - Right BulkDelay";
        /// <summary>
        /// The initialized state keys cover before and after for each side, four keys in all.
        /// VALUE__FBC_IFBD_NO_VALUE is the text for when no such data exists.
        /// </summary>
        public const string KEY__FBC_INITIALIZED_STATE_LEFT_BEFORE = "FBC - Initialized State Left Before";
        public const string KEY__FBC_INITIALIZED_STATE_LEFT_AFTER = "FBC - Initialized State Left After";
        public const string KEY__FBC_INITIALIZED_STATE_RIGHT_BEFORE = "FBC - Initialized State Right Before";
        public const string KEY__FBC_INITIALIZED_STATE_RIGHT_AFTER = "FBC - Initialized State Right After";
        public const string KEY__FBC_MEMORY_ENVIRONMENTS_LEFT = "FBC - Left Memory Environments";
        public const string KEY__FBC_MEMORY_ENVIRONMENTS_RIGHT = "FBC - Right Memory Environments";
        /// <summary>
        /// The nav bar alert state pairs by name with three values: never displayed, displayed but
        /// not resolved, and displayed and resolved.
        /// </summary>
        public const string KEY__FBC_NAVBAR_ALERT_STATE = "FBC - Nav Bar Alert State";
        public const string KEY__SELF_LEARNING_UNDO_LEARNING = "Self Learning - Undo Self Learning";
        public const string KEY__SELF_LEARNING_QUICK_FIT_ALERT_SHOWN = "Self Learning - Quick Fit Alert Shown";
        public const string KEY__SELF_LEARNING_QUICK_FIT_BUTTON_CLICKED = "Self Learning - Quick Fit Button Clicked";
        /// <summary>
        /// Both memory keys are composite format strings with no space before the placeholder. For
        /// example, string.Format(KEY__SELF_LEARNING_LEFT_MEMORY, 3) gives "Self Learning - Left
        /// Memory3". Used without formatting, the literal "{0}" stays in the text.
        /// </summary>
        public const string KEY__SELF_LEARNING_RIGHT_MEMORY = "Self Learning - Right Memory{0}";
        public const string KEY__SELF_LEARNING_LEFT_MEMORY = "Self Learning - Left Memory{0}";
        public const string KEY__SELF_LEARNING_OCCURRED = "Self Learning - Self Learning Occurred";
        public const string KEY__SELF_LEARNING_ENABLED = "Self Learning - Self Learning Enabled";
        public const string KEY__INSPIRE_LAUNCH_METHOD = "Inspire Launch Method";
        public const string KEY__FREQUENCY_TRANSLATION_AUTO_ENABLED = "Frequency Translation Auto Enabled";
        public const string KEY__FREQUENCY_TRANSLATION_ELIGIBLE = "Frequency Translation Eligible";
        public const string KEY__FREQUENCY_TRANSLATION_UNQUALIFIED_USER_ENABLED = "Frequency Translation Enabled Unqualified Audiogram";
        public const string KEY__HEARING_AID_LOCK_CODE_CHECKBOX = "Hearing Aid Lock Code-Fitting Protection Checkbox";
        public const string KEY__HEARING_AID_LOCK_CODE_BUTTON_CLICKED = "Hearing Aid Lock Code-Button Clicked";
        /// <summary>
        /// The system data keys share no prefix and have short texts such as "OS Name" and ".NET
        /// Version", so only their exact text separates them from other keys.
        /// </summary>
        public const string KEY__SYSTEM_DATA_IS_ZENROVIO_MACHINE = "Is Zenrovio Machine";
        public const string KEY__SYSTEM_DATA_COMPUTER_MANUFACTURER = "Computer Manufacturer";
        public const string KEY__SYSTEM_DATA_COMPUTER_PROCESSOR_COUNT = "Computer Number Of Processors";
        public const string KEY__SYSTEM_DATA_COMPUTER_TOTAL_PHYSICAL_MEMORY = "Computer Total Memory";
        public const string KEY__SYSTEM_DATA_COMPUTER_MODEL = "Computer Model";
        public const string KEY__SYSTEM_DATA_OS_NAME = "OS Name";
        public const string KEY__SYSTEM_DATA_OS_LANGUAGE = "OS Language";
        public const string KEY__SYSTEM_DATA_OS_LOCALE = "OS Locale";
        public const string KEY__SYSTEM_DATA_OS_PRODUCT_ID = "OS Product";
        public const string KEY__SYSTEM_DATA_OS_SERVICE_PACK_MAJOR_VERSION = "OS Service Pack Major Version";
        public const string KEY__SYSTEM_DATA_OS_SERVICE_PACK_MINOR_VERSION = "OS Service Pack Minor Version";
        public const string KEY__SYSTEM_DATA_OS_DOTNET_VERSION = ".NET Version";
        public const string KEY__SYSTEM_DATA_IP_ADDRESS_INTERNAL = "Internal IP Address";
        public const string KEY__SYSTEM_DATA_TIMEZONE = "Current Time Zone";
        public const string KEY__SYSTEM_DATA_DAYLIGHT_SAVINGS = "Daylight Savings In Effect";
        public const string KEY__SYSTEM_DATA_APPLICATION_NAME = "Application Name";
        public const string KEY__SYSTEM_DATA_APPLICATION_VERSION = "Application Version";
        public const string KEY__SYSTEM_DATA_DATATRACKING_VERSION = "DataTracking Version";
        public const string KEY__SYSTEM_DATA_UPDATER_GUID = "Updater GUID";
        public const string KEY__SYSTEM_DATA_TARGET_AUDIENCE = "Target Audience";
        public const string KEY__SYSTEM_DATA_INSPIRE_LOCALE = "Inspire Locale";
        public const string KEY__MEMORY_ENVIRONMENT_CHOSEN = "Chosen Environment";
        public const string KEY__MEMORY_ENVIRONMENT_CHANGED_BY = "Changed by";
        public const string KEY__SERIAL_NUMBER_OVERRIDE_CODE_ENTERED = "Code Entered";
        public const string KEY__ONLINE_ORDER_FORM_TYPE = "Online Order Form Type";
        public const string KEY__ONLINE_ORDER_FORM_LOCATION = "Online Order Form Launched From";
        public const string KEY__BLANK_PRODUCTLINE = "Blank ProductLine";
        public const string KEY__DEVICE_READ_RULE_CHECKBOX = "Device Read Rule Checkbox";
        public const string KEY__RECHARGEABLE_BATTERY_PROMPT = "Rechargeable Battery - Battery Removal Prompt";
        public const string KEY__FFU_UPGRADE_TYPE = "FFU - Upgrade Type";
        public const string KEY__FFU_UPGRADE_FROM_VERSION = "FFU - Upgrade From Version";
        public const string KEY__FFU_UPGRADE_TO_VERSION = "FFU - Upgrade To Version";
        public const string KEY__FFU_SIDE = "FFU - Side";
        public const string KEY__FFU_SUCCEEDED = "FFU - Succeeded";
        public const string KEY__FFU_FAILED = "FFU - Failed";
        public const string KEY__FFU_PRODUCT_FAMILY_ID = "FFU – ProductFamilyID";        
        public const string KEY__FFU_STYLE_ID = "FFU – StyleID";
        public const string KEY__FFU_DURATION = "FFU – FFU Duration";
        public const string KEY__FFU_PROGRAMMER_USED = "FFU – Programmer Used";
        public const string KEY__FFU_SERIAL_NUMBER = "FFU – SerialNumber";
        public const string KEY__FFU_SOURCE_TIER = "FFU - SourceTier";
        public const string KEY__FFU_DEST_TIER = "FFU - DestTier";
        public const string KEY__SIDE_CHANGED = "Side Changed";
        public const string KEY__GRAPH_GRAB_CURVE = "Graph Grab Curve";
        public const string KEY__GRAPH_GRAB_HANDLES = "Graph Grab Handles";
        public const string KEY__PATIENTHASH = "Patient Hash";
        /// <summary>
        /// These keys mirror the FFU tier keys with a source and destination tier, but write names
        /// like SourceProductFamilyID without spaces.
        /// </summary>
        public const string KEY__TIER_UPDATE_SIDE = "Product Upgrade - Side";
        public const string KEY__TIER_UPDATE_SERIALNUMBER = "Product Upgrade - SerialNumber";
        public const string KEY__TIER_UPDATE_SOURCEPRODUCTFAMILYID = "Product Upgrade - SourceProductFamilyID";
        public const string KEY__TIER_UPDATE_SOURCETIER = "Product Upgrade - SourceTier";
        public const string KEY__TIER_UPDATE_DESTTIER = "Product Upgrade - DestTier";
        public const string KEY__TIER_UPDATE_STYLE = "Product Upgrade - Style";
        public const string KEY__AUTO_ACCLIMATIZATION_ENABLE = "Auto Acclimatization Enable";
        public const string KEY__AUTO_ACCLIMATIZATION_STARTSETTING = "Auto Acclimatization Start Setting";
        public const string KEY__AUTO_ACCLIMATIZATION_SYNC ="Auto Acclimatization Sync";
        public const string KEY__PAIRADDRESS_SET_DURING_SESSION_CONNECT = "Session Connect - Pair Address copied from session to aid";    
        public const string KEY__UNPAIR_BLUETOOTH_REMINDER = "Unpair Bluetooth Reminder";
        public const string KEY__TARGET_CURVES_SOFT = "Target Curve: Soft";
        public const string KEY__TARGET_CURVES_MID = "Target Curve: Moderate";
        public const string KEY__TARGET_CURVES_LOUD = "Target Curve: Loud";
        public const string KEY__TARGET_CURVES_MAX = "Target Curve: UCL";
        public const string KEY__FITTING_FORMULA_CONFLICT_LEFT_BEFORE = "Fitting Formula Conflict: Left Side Before";
        public const string KEY__FITTING_FORMULA_CONFLICT_LEFT_AFTER = "Fitting Formula Conflict: Left Side After";
        public const string KEY__FITTING_FORMULA_CONFLICT_RIGHT_BEFORE = "Fitting Formula Conflict: Right Side Before";
        public const string KEY__FITTING_FORMULA_CONFLICT_RIGHT_AFTER = "Fitting Formula Conflict: Right Side After";
        /// <summary>
        /// This text ends in a colon with no trailing space. KEY__AUDIOGRAM_INITIAL_STATE, by
        /// contrast, ends in a colon and a space.
        /// </summary>
        public const string KEY__FITTING_FORMULA_CONFLICT_RESOLUTION_MANUAL = "Fitting Formula Conflict: Resolved Manually:";
        /// <summary>
        /// The toggle key pairs by name with VALUE__QUICKFIT and VALUE__FINE_TUNING. The expander
        /// keys pair with Expanded or Collapsed and with the section names Low, Mid, High and
        /// Ultra.
        /// </summary>
        public const string KEY__QUICKFIT_FINETUNING_TOGGLE = "Quick Fit / Fine Tuning Toggle Clicked";
        public const string KEY__FINE_TUNING_TABLE_EXPANDER_CLICKED = "Fine Tuning - Expander clicked";
        public const string KEY__FINE_TUNING_VIEW_TOGGLED = "Fine Tuning - View style toggled";
        public const string KEY__TINNITUS_TABLE_EXPANDER_CLICKED = "Tinnitus - Expander clicked";
        public const string KEY__LEFT_PANE_COLLAPSED = "Left Pane Collapsed";
        public const string KEY__RID_RECEIVER_USED = "RID receiver used";
        public const string KEY__RID_MISSED_READ = "Resistive ID Missed Read";
        public const string KEY__ACOUSTICOPTIONS_CONNECTOR = "Connector";
        public const string KEY__ACOUSTICOPTIONS_TUBESIZE = "Tube Size";
        public const string KEY__ACOUSTICOPTIONS_MATRIX = "Matrix";
        public const string KEY__ACOUSTICOPTIONS_RECEIVERTYPE = "Receiver Type";
        public const string KEY__ACOUSTICOPTIONS_EARPIECE_TYPE = "Earpiece Type";
        public const string KEY__ACOUSTICOPTIONS_EARBUD = "Earbud";
        public const string KEY__ACOUSTICOPTIONS_VENT = "Vent";
        public const string KEY__PRINT_REPORT = "Print Dialog - Selected Report";
        public const string KEY__PRINT_REPORT_OPTIONS = "Print Dialog - Report Option";
        public const string KEY__PRINT_BUTTONCLICKED = "Print Dialog - Button Clicked";
        public const string KEY__FREQUENCY_RESPONSE_WARNING_DIALOG_RESPONSE = "Frequency Response Warning Dialog - User Response";
        public const string KEY__TINNITUS_RESPONSE_WARNING_DIALOG_RESPONSE = "Tinnitus Response Warning Dialog - User Response";
        public const string KEY__AID_SIDE_SWITCHED = "AidSideSwitched";
        /// <summary>
        /// Both experience level keys repeat their feature texts exactly: "Experience Level
        /// Changed" and "Initial Fit Experience Level".
        /// </summary>
        public const string KEY__EXPERIENCE_LEVEL_CHANGED = "Experience Level Changed";
        public const string KEY__INITIAL_FIT_EXPERIENCE_LEVEL = "Initial Fit Experience Level";
        public const string KEY__SPATIAL_HEARING_NON_CANDIDATE_MANUALLY_ENABLED = "Spatial Hearing - Non-Candidate - Manual Enable";
        public const string KEY__SPATIAL_HEARING_CANDIDATE_MANUALLY_ENABLED = "Spatial Hearing - Candidate - Manual Enable";
        public const string KEY__SPATIAL_HEARING_AUTOMATICALLY_ENABLED = "Spatial Hearing - Auto Enable";
        public const string KEY__NON_SUITE_BRANDED_DEVICE_SERIAL_NUMBER = "Non-Suite Branded Serial Number"; 
        /// <summary>
        /// Ends with a colon and a space, so appending a value reads as a phrase.
        /// KEY__AUDIOGRAM_INITIAL_STATE + VALUE__AUDIOGRAM_PARTIAL_DATA gives "Initial audiogram
        /// had: Partial data".
        /// </summary>
        public const string KEY__AUDIOGRAM_INITIAL_STATE = "Initial audiogram had: ";
        public const string KEY__AUDIOGRAM_EDITOR_NOTES_WITH_REPORT = "Notes included with Audiogram Report";
        /// <summary>
        /// Named for the rechargeable battery, but its text begins with "Toast - ", which groups it
        /// by text with the toast keys.
        /// </summary>
        public const string KEY__RECHARGEABLE_BATTERY_LOW_AT_FITTING_START = "Toast - Rechargeable battery is low";
        public const string KEY__BNR_ENABLED_FREQUENCY_TRANSLATION_CONFLICT = "BNR Enable attempted while Frequency Translation is enabled";
        public const string KEY__FREQUENCY_TRANSLATION_ENABLED_BNR_CONFLICT = "Frequency Translation Enable attempted while BNR is enabled";
        public const string KEY__CLOUD_SESSION_PATIENT_SELECTION_Succeeded = "Cloud Session Patient Selection - Selection Succeeded";
        public const string KEY__ACCESSORY_PAIRED_SIDE = "Accessory Paired - Side";
        public const string KEY__ACCESSORY_DELETED_SIDE = "Accessory Deleted - Side";
        public const string KEY__ACCESSORY_PAIRED_ACCESSORY = "Accessory Paired - Accessory";
        public const string KEY__ACCESSORY_DELETED_ACCESSORY = "Accessory Deleted - Accessory";
        public const string KEY__AUTOREM_ELIGIBLE = "Auto Real Ear Eligible";
        /// <summary>
        /// The left and right stimulus shape keys pair by name with Flat, Audiogram-Shaped and
        /// Custom.
        /// </summary>
        public const string KEY__TINNITUS_STIMULUSSHAPESELECTEDLEFT = "Left Tinnitus Stimulus Shape Selected";
        public const string KEY__TINNITUS_STIMULUSSHAPESELECTEDRIGHT = "Right Tinnitus Stimulus Shape Selected";
        /// <summary>
        /// No feature name in this class matches this key's text or stem.
        /// </summary>
        public const string KEY__AUDIOMETER_PRESENTATION_STARTED = "Audiometer Presentation Started";
        public const string KEY__RESET_TO_FACTORY_SOURCE = "Reset To Factory - Source";
        public const string KEY__RESET_TO_FACTORY_RESULT = "Reset To Factory - Result";
        public const string KEY__RESET_TO_FACTORY_SERIAL_NUMBER = "Reset To Factory - Serial Number";
        public const string KEY__RESET_TO_FACTORY_PRODUCT_FAMILY_ID = "Reset To Factory - Product Family ID";
        public const string KEY__RESET_TO_FACTORY_STYLE = "Reset To Factory - Style";
        public const string KEY__RESET_TO_FACTORY_MATRIX = "Reset To Factory - Matrix";
        public const string KEY__RESET_TO_FACTORY_FIRMWARE_VERSION = "Reset To Factory - Firmware Version";
        public const string KEY__RESET_TO_FACTORY_SIDE = "Reset To Factory - Side";
        public const string KEY__RESET_TO_FACTORY_BLE_NVM_CORRUPTION = "Reset To Factory - BLE_NVM Corruption";
        /// <summary>
        /// Several installer keys use a colon form such as "Machine: CPU" and "Installer: Version"
        /// instead of the dash form of most keys. The last two start with "InspireInstall".
        /// </summary>
        public const string KEY_INST_MACHINE_CPU = "Machine: CPU";
        public const string KEY_INST_MACHINE_RAM = "Machine: RAM";
        public const string KEY_INST_MACHINE_HW_EXCEL = "Machine: HW-Excel";
        public const string KEY_INST_MACHINE_OperatingSystem = "Machine: Operating System";
        public const string KEY_INST_MACHINE_OS_SERVICEPACK = "Machine: OS SP";
        public const string KEY_INST_INSPIRE_VERSION = "Installer: Version";
        public const string KEY_INST_INSPIRE_PREVIOUSVERSION = "Installer: Previous Version";
        public const string KEY_INST_INSTALLED_FEATURES = "Installed Features";
        public const string KEY_INST_INSTALL_SUCCESSFUL = "Install Successful";
        public const string KEY_INST_INSTALL_FAILED_REASON = "Install Failed Reason";
        public const string KEY_INST_INSTALL_DURATION = "Install Duration";
        public const string KEY_INST_INSTALL_CACHED = "Install Cached";
        public const string KEY_INST_INSTALL_ERROR = "InspireInstall Error";
        public const string KEY_INST_INSTALL_SOURCE = "InspireInstall Source";


        //Values
        public const string VALUE__LIFESTYLE_SOLUTIONS_ACTION_SHOW_RECOMMENDATIONS = "Show Recommendations";
        public const string VALUE__LIFESTYLE_SOLUTIONS_ACTION_SHOW_ALL = "Show All";
        public const string VALUE__LIFESTYLE_SOLUTIONS_ACTION_SHOW_STYLES = "Show Styles";
        public const string VALUE__LIFESTYLE_SOLUTIONS_ACTION_HOVER_POPUP_QUESTIONS = "Hover Popup for Questions";
        public const string VALUE__LIFESTYLE_SOLUTIONS_ACTION_HOVER_POPUP_PRODUCT_FEATURES_PRODUCTS_SCREEN = "Hover Popup for Product Features (Products screen)";
        public const string VALUE__LIFESTYLE_SOLUTIONS_ACTION_HOVER_POPUP_PRODUCT_FEATURES_SUMMARY_SCREEN = "Hover Popup for Product Features (Summary screen)";
        public const string VALUE__LIFESTYLE_SOLUTIONS_ACTION_HOVER_POPUP_PRODUCT_ENVIRONMENTS_SUMMARY_SCREEN = "Hover Popup for Product Environments (Summary screen)";
        /// <summary>
        /// Ends with a period, so appending a sub-view name builds a dotted path. Appending
        /// Products, for example, gives "CounselingToolsViewType.RecommendedSolutions.Products".
        /// </summary>
        public const string VALUE__LIFESTYLE_SOLUTIONS_BASE_SUB_VIEW_NAME = "CounselingToolsViewType.RecommendedSolutions.";
        /// <summary>
        /// The dialog names mix dotted paths, such as the four "FittingViewType.TopazFeatures."
        /// entries, with plain window names, so comparisons must use the exact form.
        /// </summary>
        public const string VALUE__DIALOG_VISITED_NAME_DIRECTIONAL_SYSTEM = "FittingViewType.TopazFeatures.DirectionalSystem";
        public const string VALUE__DIALOG_VISITED_NAME_ROLL_OFF = "FittingViewType.TopazFeatures.RollOff";
        public const string VALUE__DIALOG_VISITED_NAME_TIME_CONSTANTS = "FittingViewType.TopazFeatures.TimeConstants";
        public const string VALUE__DIALOG_VISITED_NAME_COMFORT_CONTROL = "FittingViewType.TopazFeatures.ComfortControl";
        public const string VALUE__DIALOG_VISITED_NAME_WIRELESS_RECOVERY = "WirelessRecoveryWindow";
        public const string VALUE__DIALOG_VISITED_NAME_TOAST_BALLOON = "ToastWindow";
        public const string VALUE__DIALOG_VISITED_NAME_WIRELESS_DIAGNOSTICS = "WirelessDiagnostics";
        public const string VALUE__DIALOG_VISITED_NAME_WIRELESS_QUALITY_ASSESMENT = "WirelessQualityAssesment";
        public const string VALUE__DIALOG_VISITED_NAME_SERIAL_NUMBER_OVERRIDE = "SerialNumberOverride";
        public const string VALUE__DIALOG_VISITED_NAME_PROGRAMMER_SELECTION = "ProgrammerSelection";
        public const string VALUE__DIALOG_VISITED_NAME_PRINT = "Print";
        public const string VALUE__DIALOG_VISITED_NAME_FREQUENCY_RESPONSE_WARNING = "Frequency Response Warning Dialog";
        public const string VALUE__DIALOG_VISITED_NAME_TINNITUS_RESPONSE_WARNING = "Tinnitus Response Warning Dialog";
        public const string VALUE__DIALOG_VISITED_NAME_FALLMANAGEMENT = "Fall Management";
        public const string VALUE__QUICK_FIT_CONTROL_EXPERIENCE_MGR = "Experience Manager";
        public const string VALUE__QUICK_FIT_CONTROL_AFI = "AFI";
        public const string VALUE__QUICK_FIT_CONTROL_SELF_CHECK = "Self Check";
        public const string VALUE__QUICK_FIT_CONTROL_EXPERT_ASSISTANT = "Expert Assistant";
        public const string VALUE__QUICK_FIT_CONTROL_SELF_LEARNING = "Self Learning";
        public const string VALUE__QUICK_FIT_CONTROL_SOUNDPOINT = "SoundPoint";
        public const string VALUE__QUICK_FIT_CONTROL_USER_CONTROLS = "User Controls";
        public const string VALUE__SPEECH_MAPPING_REAL_TIME_CAPTURE_TYPE_SNAPSHOT = "Snapshot";
        public const string VALUE__SPEECH_MAPPING_REAL_TIME_CAPTURE_TYPE_OVER_TIME = "Over Time";
        /// <summary>
        /// Shown and Hidden are the two audiogram view values for the indicators screen. PureTone
        /// and Voice are the global indicator types.
        /// </summary>
        public const string VALUE__INDICATORS_AUDIOGRAM_VIEW_SHOWN = "Audiogram View Shown";
        public const string VALUE__INDICATORS_AUDIOGRAM_VIEW_HIDDEN = "Audiogram View Hidden";
        public const string VALUE__INDICATORS_GLOBAL_INDICATOR_TYPE_PURETONE = "PureTone";
        public const string VALUE__INDICATORS_GLOBAL_INDICATOR_TYPE_VOICE = "Voice";
        public const string VALUE__MEMORIES_ADVANCED_ACTION_COPY = "Copy";
        public const string VALUE__MEMORIES_ADVANCED_ACTION_MOVE = "Move";
        /// <summary>
        /// The text is "All" in mixed case, while VALUE__SELF_LEARNING_UNDO_ALL is "ALL". An
        /// ordinal comparison treats them as different.
        /// </summary>
        public const string VALUE__MEMORY_ALL = "All";
        /// <summary>
        /// The toolbar values run to the end of this block. Undo and redo each have single, history
        /// dropdown and multiple variants, and the media player and fitting formula entries put
        /// their sub-action in parentheses.
        /// </summary>
        public const string VALUE__TOOLBAR_ITEM_CLIENT = "Client";
        public const string VALUE__TOOLBAR_ITEM_AUDIOGRAM = "Audiogram";
        public const string VALUE__TOOLBAR_ITEM_VIEWAUDIOGRAM = "View Audiogram";
        public const string VALUE__TOOLBAR_ITEM_NEW_SESSION = "New Session";
        public const string VALUE__TOOLBAR_ITEM_OPEN_SESSION = "Open Session";
        public const string VALUE__TOOLBAR_ITEM_SAVE_SESSION = "Save Session";
        public const string VALUE__TOOLBAR_ITEM_PRINT = "Print";
        public const string VALUE__TOOLBAR_ITEM_UNDO_SINGLE = "Undo (Single)";
        public const string VALUE__TOOLBAR_ITEM_UNDO_HISTORY_DROPDOWN = "Undo (History Dropdown)";
        public const string VALUE__TOOLBAR_ITEM_UNDO_MULTIPLE = "Undo (Multiple)";
        public const string VALUE__TOOLBAR_ITEM_REDO_SINGLE = "Redo (Single)";
        public const string VALUE__TOOLBAR_ITEM_REDO_HISTORY_DROPDOWN = "Redo (History Dropdown)";
        public const string VALUE__TOOLBAR_ITEM_REDO_MULTIPLE = "Redo (Multiple)";
        public const string VALUE__TOOLBAR_ITEM_SURROUND_TOWN = "Surround Town";
        public const string VALUE__TOOLBAR_ITEM_MEDIA_PLAYER = "Media Player";
        public const string VALUE__TOOLBAR_ITEM_MEDIA_PLAYER_RECORD = "Media Player (Record)";
        public const string VALUE__TOOLBAR_ITEM_MEDIA_PLAYER_STOP = "Media Player (Stop)";
        /// <summary>
        /// These two are named as menu entries but hold text that describes a keyboard shortcut.
        /// </summary>
        public const string VALUE__MENU_SHORTCUT_UNDO = "Shortcut - Undo (ctrl+Z)";
        public const string VALUE__MENU_SHORTCUT_REDO = "Shortcut - Redo (ctrl+Y)";
        public const string VALUE__TOOLBAR_ITEM_MEDIA_PLAYER_PLAY_PAUSE = "Media Player (Play/Pause)";
        public const string VALUE__TOOLBAR_ITEM_MEDIA_PLAYER_AUDIO_FILE_DROPDOWN = "Media Player (Audio File Dropdown)";
        public const string VALUE__TOOLBAR_ITEM_MEDIA_PLAYER_AUDIO_FILE_CHANGED = "Media Player (Audio File Changed)";
        public const string VALUE__TOOLBAR_ITEM_FITTING_FORMULA_DROPDOWN = "Fitting Formula (Dropdown)";
        public const string VALUE__TOOLBAR_ITEM_FITTING_FORMULA_CHANGED = "Fitting Formula (Changed)";
        public const string VALUE__TOOLBAR_ITEM_FITTING_FORMULA_OPTIONS = "Fitting Formula Options";
        public const string VALUE__TOOLBAR_ITEM_AUDIOLOGY_ON_DEMAND = "Audiology On Demand";
        public const string VALUE__TOOLBAR_ITEM_TELEHEAR = "TeleHear";
        public const string VALUE__TOOLBAR_ITEM_HELP = "Help";
        /// <summary>
        /// Expanded and Collapsed here have the same text as VALUE__TABLE_SECTION_EXPANDED and
        /// VALUE__TABLE_SECTION_COLLAPSED.
        /// </summary>
        public const string VALUE__NAV_BAR_ACTION_EXPANDED = "Expanded";
        public const string VALUE__NAV_BAR_ACTION_COLLAPSED = "Collapsed";
        public const string VALUE__DATA_LOG_ACTION_APPLY_RECOMMENDATIONS = "Apply Recommendations";
        public const string VALUE__DATA_LOG_ACTION_RESET_RIGHT = "Reset Right";
        public const string VALUE__DATA_LOG_ACTION_RESET_LEFT = "Reset Left";
        /// <summary>
        /// The HLS values cover two audiogram views, eight overlay clicks with the object in
        /// parentheses, three audiogram choices, display and stop toggles, mute, and drawing tool
        /// clicks.
        /// </summary>
        public const string VALUE__HLS_AUDIOGRAM_VIEW_2D = "Audiogram View 2D";
        public const string VALUE__HLS_AUDIOGRAM_VIEW_3D = "Audiogram View 3D";
        public const string VALUE__HLS_ACTION_OVERLAY_CLICKED_FAUCET = "Overlay Clicked (Faucet)";
        public const string VALUE__HLS_ACTION_OVERLAY_CLICKED_MAN = "Overlay Clicked (Man)";
        public const string VALUE__HLS_ACTION_OVERLAY_CLICKED_WOMAN = "Overlay Clicked (Woman)";
        public const string VALUE__HLS_ACTION_OVERLAY_CLICKED_CHILD = "Overlay Clicked (Child)";
        public const string VALUE__HLS_ACTION_OVERLAY_CLICKED_TREE = "Overlay Clicked (Tree)";
        public const string VALUE__HLS_ACTION_OVERLAY_CLICKED_CELL_PHONE = "Overlay Clicked (Cell Phone)";
        public const string VALUE__HLS_ACTION_OVERLAY_CLICKED_TAXI = "Overlay Clicked (Taxi)";
        public const string VALUE__HLS_ACTION_OVERLAY_CLICKED_LAWN_MOWER = "Overlay Clicked (Lawn Mower)";
        public const string VALUE__HLS_ACTION_PATIENT_AUDIOGRAM_CLICKED = "Patient Audiogram Clicked";
        public const string VALUE__HLS_ACTION_NORMAL_AUDIOGRAM_CLICKED = "Normal Audiogram Clicked";
        public const string VALUE__HLS_ACTION_PRESET_AUDIOGRAM_CLICKED = "Preset Audiogram Clicked";
        public const string VALUE__HLS_ACTION_DISPLAY_COMMON_SOUNDS_CLICKED = "Display Common Sounds Clicked";
        public const string VALUE__HLS_ACTION_DISPLAY_SPEECH_SOUNDS_CLICKED = "Display Speech Sounds Clicked";
        public const string VALUE__HLS_ACTION_DISPLAY_SPEECH_SPECTRUM_CLICKED = "Display Speech Spectrum Clicked";
        public const string VALUE__HLS_ACTION_STOP_SOUNDS_CLICKED = "Stop Sounds Clicked";
        public const string VALUE__HLS_ACTION_DISPLAY_ARTICULATION_INDEX_CLICKED = "Display Articulation Index Clicked";
        public const string VALUE__HLS_ACTION_DISPLAY_SEVERITY_OF_LOSS_CLICKED = "Display Severity of Loss Clicked";
        public const string VALUE__HLS_ACTION_MUTE_CLICKED = "Mute Clicked";
        /// <summary>
        /// Every drawing tool click value follows the form "Drawing Tools Clicked (X)". The final
        /// Drawing Tools Used value has no parentheses and does not fit that form.
        /// </summary>
        public const string VALUE__HLS_ACTION_DRAWING_TOOLS_CLICKED_FREEHAND = "Drawing Tools Clicked (Freehand)";
        public const string VALUE__HLS_ACTION_DRAWING_TOOLS_CLICKED_ELLIPSE = "Drawing Tools Clicked (Ellipse)";
        public const string VALUE__HLS_ACTION_DRAWING_TOOLS_CLICKED_RECTANGLE = "Drawing Tools Clicked (Rectangle)";
        public const string VALUE__HLS_ACTION_DRAWING_TOOLS_CLICKED_LINE = "Drawing Tools Clicked (Line)";
        public const string VALUE__HLS_ACTION_DRAWING_TOOLS_CLICKED_ARROW = "Drawing Tools Clicked (Arrow)";
        public const string VALUE__HLS_ACTION_DRAWING_TOOLS_CLICKED_UNDO = "Drawing Tools Clicked (Undo)";
        public const string VALUE__HLS_ACTION_DRAWING_TOOLS_CLICKED_CLEAR = "Drawing Tools Clicked (Clear)";
        public const string VALUE__HLS_ACTION_DRAWING_TOOLS_CLICKED_COLOR = "Drawing Tools Clicked (Color)";
        public const string VALUE__HLS_ACTION_DRAWING_TOOLS_CLICKED_SHOW_HIDE = "Drawing Tools Clicked (Show/Hide)";
        public const string VALUE__HLS_ACTION_DRAWING_TOOLS_USED = "Drawing Tools Used";
        public const string VALUE__TOAST_ACTION_CLIENT = "Client Toast";
        public const string VALUE__TOAST_ACTION_AUDIOGRAM = "Audiogram Toast";
        public const string VALUE__TOAST_ACTION_QUICK_CONNECT = "Quick Connect";
        public const string VALUE__TOAST_ACTION_SESSION_CONNECT = "Session Connect";
        public const string VALUE__TOAST_ACTION_AUTO_PATH = "Auto Path";
        public const string VALUE__TOAST_ACTION_UPGRADE = "Firmware Upgrade";
        public const string VALUE__TOAST_ACTION_FITTING_TEST = "Fitting Test";
        public const string VALUE__RESET_TO_FACTORY_SUCCESS = "Success";
        public const string VALUE__RESET_TO_FACTORY_FAIL = "Fail";
        public const string VALUE__RESET_TO_FACTORY_WITHINFITTING = "From Within Fitting";
        public const string VALUE__RESET_TO_FACTORY_GETSTARTED = "From Get Started";
        public const string VALUE__WIZARD_NAME_AUTO_PATH = "Auto Path";
        public const string VALUE__WIZARD_NAME_INTEGRATED_SPEECH_MAPPING = "Integrated Speech Mapping";
        /// <summary>
        /// By name these say where the media player was played from. The Dialog text equals
        /// VALUE__SELFCHECK_LAUNCH_DIALOG.
        /// </summary>
        public const string VALUE__MEDIA_PLAYER_SOUNDPOINT = "SoundPoint";
        public const string VALUE__MEDIA_PLAYER_DIALOG = "Dialog";
        public const string VALUE__MEDIA_PLAYER_CUSTOM_TRACK = "CUSTOM";
        public const string VALUE__SWAPFIT_LAUCH_TOAST = "Toast";
        public const string VALUE__SWAPFIT_LAUCH_MENU = "Menu";
        public const string VALUE__FINE_TUNING_VIEW_ADVANCED = "Advanced";
        public const string VALUE__FINE_TUNING_VIEW_STANDARD = "Standard";
        public const string VALUE__FINE_TUNING_TABLE_RADIO_MPO = "MPO";
        public const string VALUE__FINE_TUNING_TABLE_RADIO_CR = "CR";
        public const string VALUE__FINE_TUNING_ADJUSTMENT_INCREASE = "Increase";
        public const string VALUE__FINE_TUNING_ADJUSTMENT_DECREASE = "Decrease";
        public const string VALUE__FINE_TUNING_ADJUSTMENT_CELL_MAX = "Max";
        public const string VALUE__FINE_TUNING_ADJUSTMENT_CELL_HIGH = "High";
        public const string VALUE__FINE_TUNING_ADJUSTMENT_CELL_MID = "Mid";
        public const string VALUE__FINE_TUNING_ADJUSTMENT_CELL_LOW = "Low";
        /// <summary>
        /// OK and Cancel here equal VALUE__HEARING_AID_LOCK_CODE_OK and
        /// VALUE__HEARING_AID_LOCK_CODE_CANCEL, and Cancel also equals VALUE__RESPONSE_CANCEL.
        /// </summary>
        public const string VALUE__USER_CONTROLS_DIALOG_RESULT_OK = "OK";
        public const string VALUE__USER_CONTROLS_DIALOG_RESULT_CANCEL = "Cancel";  
        public const string VALUE__SELFCHECK_ROUTINE_BASELINE = "Set Baseline";
        public const string VALUE__SELFCHECK_ROUTINE_DIAGNOSTIC = "Run Diagnostic";
        public const string VALUE__SELFCHECK_LAUNCH_DIALOG = "Dialog";
        public const string VALUE__SELFCHECK_LAUNCH_PATIENTTOOLS = "Patient Tools";
        public const string VALUE__SELFCHECK_LAUNCH_AUTOPATH = "Autopath";
        public const string VALUE__SELF_LEARNING_UNDO_ALL = "ALL";
        /// <summary>
        /// Each launch value starts with "Inspire Launched - " or "Inspire launched - ". The
        /// disconnected PatientBase value adds a comma and a qualifier to the PatientBase text.
        /// </summary>
        public const string VALUE__INSPIRE_LAUNCHED_NOAH4 = "Inspire Launched - Noah4";
        public const string VALUE__INSPIRE_LAUNCHED_NOAH_ES = "Inspire Launched - NoahES";
        public const string VALUE__INSPIRE_LAUNCHED_PATIENTBASE = "Inspire Launched - PatientBase";
        public const string VALUE__INSPIRE_LAUNCHED_PATIENTBASE_DISCONNECTED = "Inspire Launched - PatientBase, disconnected";
        public const string VALUE__INSPIRE_LAUNCHED_STANDALONE_ONLY = "Inspire launched - Standalone only";
        public const string VALUE__INSPIRE_LAUNCHED_STANDALONE_CONNECTED = "Inspire launched - Standalone then connected to Noah4";
        public const string VALUE__HEARING_AID_LOCK_CODE_RESET = "Reset to Full-on Gain";
        public const string VALUE__HEARING_AID_LOCK_CODE_OK = "OK";
        public const string VALUE__HEARING_AID_LOCK_CODE_CANCEL = "Cancel";
        public const string VALUE__HEARING_AID_LOCK_CODE_CHECKED = "Checked";
        public const string VALUE__HEARING_AID_LOCK_CODE_UNCHECKED = "Unchecked";
        public const string VALUE__MEMORY_CHANGED_MEMORY_SCREENS = "Memory screens";
        public const string VALUE__MEMORY_CHANGED_ENVIRONMENT_BALOONS = "Environment Baloons";
        public const string VALUE__FREQUENCY_TRANSLATION_INELIGIBLE = "Not Eligible";
        public const string VALUE__FREQUENCY_TRANSLATION_BORDERLINE = "Borderline Candidate";
        public const string VALUE__FREQUENCY_TRANSLATION_NORMAL = "Normal Candidate";
        public const string VALUE__ONLINE_ORDER_FORM_LAUNCHED_PRODUCT_SELECTION = "Product Selection";
        public const string VALUE__ONLINE_ORDER_FORM_LAUNCHED_PRODUCT_SERVICES = "Product Services";
        public const string VALUE__ONLINE_ORDER_FORM_TYPE_HEARING_AID = "Hearing Aid";
        public const string VALUE__ONLINE_ORDER_FORM_TYPE_EARMOLD = "Earmold";
        public const string VALUE__ONLINE_ORDER_FORM_TYPE_REPAIR = "Repair";
        /// <summary>
        /// Right, Left and Binaural are the only side strings here. "Binaural pair swapped" is a
        /// separate value.
        /// </summary>
        public const string VALUE__SIDE_RIGHT = "Right";
        public const string VALUE__SIDE_LEFT = "Left";
        public const string VALUE__SIDE_BINAURAL = "Binaural";
        /// <summary>
        /// Declared among the values but named as keys. Both extend the text of
        /// KEY__DEVICE_READ_RULE_CHECKBOX with a " - " suffix.
        /// </summary>
        public const string KEY__DEVICE_READ_RULE_CHECKBOX_UNRESTRICTED = "Device Read Rule Checkbox - Restricted";
        public const string KEY__DEVICE_READ_RULE_CHECKBOX_NORMAL = "Device Read Rule Checkbox - Normal";
        public const string VALUE__GRAPH_GRAB_HANDLES_ALL = "All Grab Handles Selected";
        public const string VALUE__GRAPH_GRAB_HANDLES_MULTIPLE = "Multiple Grab Handles Selected";
        public const string VALUE__GRAPH_GRAB_HANDLES_ONE = "One Grab Handle Selected";
        /// <summary>
        /// VALUE__FBC_IFBD_NO_VALUE stands apart from the three alert states that follow, which
        /// form the full set named for KEY__FBC_NAVBAR_ALERT_STATE.
        /// </summary>
        public const string VALUE__FBC_IFBD_NO_VALUE = "No FBCi data availiable";
        public const string VALUE__FBC_FEEDBACK_ALERT_NEVER_DISPLAYED = "Feedback Alert Never Displayed";
        public const string VALUE__FBC_FEEDBACK_ALERT_DISPLAYED = "Feedback Alert Displayed But Not Resolved";
        public const string VALUE__FBC_FEEDBACK_ALERT_RESOLVED = "Feedback Alert Displayed And Resolved";
        public const string VALUE__QUICKFIT = "Quick Fit";
        public const string VALUE__FINE_TUNING = "Fine Tuning";
        public const string VALUE__TABLE_SECTION_EXPANDED = "Expanded";
        public const string VALUE__FINE_TUNING_VIEW_TABLES = "Table View";
        public const string VALUE__FINE_TUNING_VIEW_SLIDERS = "Slider View";
        public const string VALUE__TABLE_SECTION_COLLAPSED = "Collapsed";
        public const string VALUE__TABLE_SECTION_LOW = "Low";
        public const string VALUE__TABLE_SECTION_MID = "Mid";
        public const string VALUE__TABLE_SECTION_HIGH = "High";
        public const string VALUE__TABLE_SECTION_ULTRA = "Ultra";
        /// <summary>
        /// Print and Print Preview are the button values. The report values run from Device Guide
        /// to Audiogram report, and Unknown report closes the set.
        /// </summary>
        public const string VALUE__PRINT_PRINTBUTTON = "Print";
        public const string VALUE__PRINT_PRINTPREVIEWBUTTON = "Print Preview";
        public const string VALUE__PRINT_DEVICEGUIDE = "Device Guide";
        public const string VALUE__PRINT_FITTINGREPORT = "Fitting report";
        public const string VALUE__PRINT_DATALOG = "Data Log report";
        public const string VALUE__PRINT_VERIFICATION = "Verification report";
        public const string VALUE__PRINT_LIFESTYLE = "LifeStyle report";
        public const string VALUE__PRINT_HLS = "Hearing loss simulator report";
        public const string VALUE__PRINT_ORDER = "Order report";
        public const string VALUE__PRINT_AUDIOGRAM = "Audiogram report";
        public const string VALUE__PRINT_UNKNOWN = "Unknown report";
        /// <summary>
        /// Every option value starts with "Include" except Print Language.
        /// VALUE__PRINT_OPTIONS_ACCESSORIES_NUANCE is declared later, apart from this block.
        /// </summary>
        public const string VALUE__PRINT_OPTIONS_ACCESSORIES_MFA = "Include MFA";
        public const string VALUE__PRINT_OPTIONS_ACCESSORIES_MINIREMOTEMIC = "Include Mini Remote Mic";
        public const string VALUE__PRINT_OPTIONS_ACCESSORIES_REMOTE = "Include remote control";
        public const string VALUE__PRINT_OPTIONS_ACCESSORIES_REMOTE2 = "Include remote control 2.0";
        public const string VALUE__PRINT_OPTIONS_ACCESSORIES_TVS = "Include TV Streamer";
        public const string VALUE__PRINT_OPTIONS_COMMENTS = "Include fitting comments";
        public const string VALUE__PRINT_OPTIONS_NUMERIC = "Include numeric info";
        public const string VALUE__PRINT_OPTIONS_GAINADAPTATION = "Include Gain Adaptation data";
        public const string VALUE__PRINT_OPTIONS_GRAPHS = "Include graphs";
        public const string VALUE__PRINT_OPTIONS_AUTOREALEAR_GRAPHS = "Include REM Target Match Graphs";
        public const string VALUE__PRINT_OPTIONS_TIPS = "Include tips for success";
        public const string VALUE__PRINT_OPTIONS_LANGUAGE = "Print Language";
        public const string VALUE__RESPONSE_CANCEL = "Cancel";
        public const string VALUE__RESPONSE_CONTINUE = "Continue";
        public const string VALUE__AID_SIDE_SWITCHED_BINAURAL = "Binaural pair swapped";
        public const string VALUE__INITIAL_FIT_EXP_LEVEL_ZENROVIO = "Zenrovio";
        public const string VALUE__INITIAL_FIT_EXP_LEVEL_POWER = "Power";
        public const string VALUE__INITIAL_FIT_EXP_LEVEL_MINIMAL = "Minimal";
        public const string VALUE__INITIAL_FIT_EXP_LEVEL_OTHER = "Other";
        public const string VALUE__EXP_LEVEL_AUTO = "Auto";
        public const string VALUE__AUDIOGRAM_EMPTY = "No data";
        public const string VALUE__AUDIOGRAM_PARTIAL_DATA = "Partial data";
        /// <summary>
        /// Generic Enabled and Disabled strings, not tied by name to any one key.
        /// </summary>
        public const string VALUE__COMMON_ENABLED = "Enabled";
        public const string VALUE__COMMON_DISABLED = "Disabled";
        public const string VALUE__BNR_CHOSEN = "BNR Chosen";
        public const string VALUE__FREQUENCY_TRANSLATION_CHOSEN = "Frequency Translation Chosen";
        public const string VALUE__QUESTIONNAIRE_ANSWER_YES = "Yes";
        public const string VALUE__QUESTIONNAIRE_ANSWER_NO = "No";
        public const string VALUE__QUESTIONNAIRE_ANSWER_NOT_ANSWERED = "Not answered";
        public const string VALUE__PRINT_OPTIONS_ACCESSORIES_NUANCE = "Include Nuance";
        public const string VALUE__AUTOREM_ELIGIBLE = "Eligible";
        public const string VALUE__AUTOREM_INELIGIBLE = "Not Eligible";
        public const string VALUE__TINNITUSWIZARD_LOWFREQUENCYGROUP = "Low Frequency Group";
        public const string VALUE__TINNITUSWIZARD_MIDFREQUENCYGROUP = "Mid Frequency Group";
        public const string VALUE__TINNITUSWIZARD_HIGHFREQUENCYGROUP = "High Frequency Group";
        public const string VALUE__TINNITUSSTIMULUSSHAPE_FLAT = "Flat";
        public const string VALUE__TINNITUSSTIMULUSSHAPE_AUDIOGRAMSHAPED = "Audiogram-Shaped";
        public const string VALUE__TINNITUSSTIMULUSSHAPE_CUSTOM = "Custom";

        //XML
        public const string XML_ROOT = "R";
        public const string XML_FEATURE = "F";
        public const string XML_TIMESTAMP = "T";
        public const string XML_NAME = "N";
        public const string XML_DATA = "D";
        public const string XML_KEY = "K";
        public const string XML_VALUE = "V";
        /// <summary>
        /// Once the escaped quotes are resolved, this is &lt;?xml version="1.0"
        /// standalone="yes"?&gt;. XML 1.0 requires the declaration at the very start of a document,
        /// so nothing may come before it. It declares no encoding, which leaves a parser to detect
        /// UTF-8 or UTF-16 from the bytes.
        /// </summary>
        public const string XML_HEADER = "<?xml version=\"1.0\" standalone=\"yes\"?>";
    }
}
