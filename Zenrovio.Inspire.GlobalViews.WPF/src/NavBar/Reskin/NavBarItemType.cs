/*
 * Maps each navigation bar item to a fixed integer, with Undefined at -1 sitting below the 1 to 72
 * range that every other member uses. Every value is written out, so moving or inserting members
 * shifts no number, while editing a number changes which member a stored or compared integer maps
 * back to. Most members carry a System.ComponentModel Description attribute with a display string.
 * Those without one have no such attribute to read, so any text for them must come from elsewhere,
 * such as the member name.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin
{
    /// <summary>
    /// The member names keep their exact spelling, so these StyleCop naming rules are switched off
    /// rather than anything being renamed. A rename would change the text that Enum.ToString
    /// produces and Enum.Parse accepts.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1306:FieldNamesMustBeginWithLowerCaseLetter",
        Justification = "Must match basic XML. Scripting must be redone for a standard to be used.")]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore",
        Justification = "Must match basic XML. Scripting must be redone for a standard to be used.")]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1303:ConstFieldNamesMustBeginWithUpperCaseLetter",
        Justification = "Need to keep same structure until scripting is redone")]
    public enum NavBarItemType
    {
        // Base Types
        Undefined = -1,
        Accessories = 1,
        Audiometer = 2,
        Acclimatization = 3,
        Band = 4,
        Channel = 5,
        Compression = 6,

        [Description("Data Logging")]
        DataLogging = 7,

        /// <summary>
        /// The data logging sub-screens, 8 through 17, all end their description with a _Subscreen
        /// suffix, which sets them apart from the plain Data Logging text at 7.
        /// </summary>
        [Description("AudioScape_Subscreen")]
        DataLoggingAudioScape = 8,

        [Description("Directional_Subscreen")]
        DataLoggingDirectionality = 9,

        [Description("Machine Noise_Subscreen")]
        DataLoggingMachineNoise = 10,

        [Description("Noise_Subscreen")]
        DataLoggingNoise = 11,

        [Description("Other Sounds_Subscreen")]
        DataLoggingOtherSounds = 12,

        [Description("Quiet_Subscreen")]
        DataLoggingQuiet = 13,

        [Description("Summary View_Subscreen")]
        DataLoggingSummary = 14,

        [Description("Self Check_Subscreen")]
        DataLoggingSelfCheck = 15,

        [Description("Self Learning_Subscreen")]
        DataLoggingSelfLearning = 16,

        [Description("Wind_Subscreen")]
        DataLoggingWindNoise = 17,

        [Description("Expert Assistant")]
        ExpertAssistant = 18,

        [Description("Expert Assistant Advanced")]
        ExpertAssistantAdvanced = 19,

        [Description("Expert Assistant Standard")]
        ExpertAssistantStandard = 20,

        Features = 21,
        FeatureValidation = 22,

        [Description("Fine Tuning")]
        FineTuning = 23,

        /// <summary>
        /// This member shares the text Fine Tuning with FineTuning at 23, so a lookup from
        /// description back to member cannot tell the two apart. HASelection at 33 and
        /// SelectProducts at 44 likewise both read Simulate Products.
        /// </summary>
        [Description("Fine Tuning")]
        FineTuningTablesView = 24,

        [Description("Slider View")]
        FineTuningSliderView = 25,

        [Description("Volume Control")]
        FineTuningVolumeControl = 26,
        Fitting = 27,

        [Description("Fitting Summary")]
        FittingSummary = 28,

        [Description("Spectral iQ")]
        FrequencyTranslation = 29,
        Gain = 30,

        /// <summary>
        /// A description need not echo its member name: GettingStarted shows Connect Devices and
        /// FrequencyTranslation shows Spectral iQ.
        /// </summary>
        [Description("Connect Devices")]
        GettingStarted = 31,

        [Description("H/A Options")]
        HAOptions = 32,

        [Description("Simulate Products")]
        HASelection = 33,

        [Description("Hearing Aid Test")]
        HearingAidTest = 34,

        [Description("Hearing Loss Simulator")]
        HearingLossSimulator = 35,
        Indicators = 36,
        MaxOutput = 37,
        Memories = 38,

        [Description("Memories Advanced")]
        MemoriesAdvanced = 39,

        [Description("Memories Standard")]
        MemoriesStandard = 40,

        [Description("Order Information")]
        OrderInformation = 41,

        [Description("Product Services")]
        ProductServices = 42,

        [Description("QuickFit")]
        QuickFit = 43,

        [Description("Simulate Products")]
        SelectProducts = 44,

        [Description("Speech Mapping")]
        SpeechMapping = 45,
        Tinnitus = 46,

        [Description("Level Control")]
        TinnitusLevelControl = 47,

        [Description("Table View")]
        TinnitusTableView = 48,

        [Description("User Controls")]
        UserControls = 49,
        [Description("User Control Syncing")]
        UserControlSyncing = 50,

        [Description("Verify Comfort")]
        VerifyComfort = 51,
        VolumeControl = 52,
        Wireless = 53,
        [Description("Fit Devices")]
        FitDevices = 54,
        [Description("SoundPoint")]
        SoundPoint = 55,
        [Description("Feedback Canceller")]
        FeedbackCanceller = 56,
        [Description("CrosBiCros")]
        CrosBiCros = 57,

        // note 58 is skipped
        FittingSection = 59,

        AdvancedSection = 60,

        /// <summary>
        /// Channel1 and Channel2, at 61 and 62, are members separate from Channel at 5, and each
        /// has its own description.
        /// </summary>
        [Description("Channel 1")]
        Channel1 = 61,

        [Description("Channel 2")]
        Channel2 = 62,

        [Description("Environment Manager")]
        EnvironmentManager = 63,

        [Description("Noise Control")]
        NoiseControl = 64,
        /// <summary>
        /// The placeholders at 65 and 66 pair with FittingSection and AdvancedSection at 59 and 60,
        /// and like them carry no description.
        /// </summary>
        FittingSectionPlaceholder = 65,
        AdvancedSectionPlaceholder = 66,


        // "67" is reserved
        [Description("Cloud Session")]
        CloudSession = 68,


        // "69" is reserved.
        [Description("Patient Tools")]
        PatientTools = 70,

        // "71" is reserved.
        [Description("TeleHear")]
        TeleHear = 72
    }
}
