#region Imports

using System.Reflection;

#endregion Imports

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    //------------------------------------------------
    // Global Theme Font enumeration object
    /// <summary>
    /// This theme font enum contains a list of all available theme fonts in the application
    /// </summary>
    [Obfuscation(Exclude=true)]
    public enum ThemeFont
    {
        // Baselib fonts per user control library option Zero

        /// <summary>
        /// Nav Bar first level title font
        /// </summary>
        NavBarFirstLevel,
        /// <summary>
        /// Nav Bar second level title font
        /// </summary>
        NavBarSecondLevel,
        /// <summary>
        /// Nav Bar third level title font
        /// </summary>
        NavBarThirdLevel,
        /// <summary>
        /// Primary button font
        /// </summary>
        ButtonPrimary,
        /// <summary>
        /// Secondary button font
        /// </summary>
        ButtonSecondary,
        /// <summary>
        /// Primary page title font
        /// </summary>
        PageTitle,
        /// <summary>
        /// Group title such as GroupBox Titles font
        /// </summary>
        GroupTitle,
        /// <summary>
        /// Combo Box default font used almost everywhere aka "Normal" font
        /// </summary>
        DoubleComboBoxDefault,
        /// <summary>
        /// Default WIndows font used on controls such as checkbox and textboxes aka typically "System"
        /// </summary>
        WindowsControlDefault,
        /// <summary>
        /// Font used on the page info
        /// </summary>
        PageInfo,
        /// <summary>
        /// Font used on the page warning
        /// </summary>
        PageWarning,
        /// <summary>
        /// Normal font used on the graph labels, graph warnings, LCD displays, gain controls, etc.
        /// </summary>
        Normal,
        /// <summary>
        /// Normal bold font used on the graph labels, graph warnings, LCD displays, gain controls, etc.
        /// </summary>
        NormalBold,
        /// <summary>
        /// Normal small font used anywhere in applicaiton is small is required while maintaining normal readability
        /// </summary>
        NormalSmall,
        /// <summary>
        /// Normal small bold font used anywhere in applicaiton is small is required while maintaining normal readability
        /// </summary>
        NormalSmallBold,

        /// <summary>
        /// Band Channel Label Font
        /// </summary>
        BandChannelLabel,

        /// <summary>
        /// Font for the ProductGroupButton
        /// </summary>
        ProductGroupButton,

        /// <summary>
        /// Font used on the EarmoldGroup Buttons
        /// </summary>
        EarmoldGroupButton,

        /// <summary>
        /// Font used on the ProductGroup ComboBox
        /// </summary>
        ProductGroupComboBox,

        // Memory Balloon Fonts
        /// <summary>
        /// Memory control font
        /// </summary>
        MemoryBalloon,

        /// <summary>
        /// Font used on the ToolTip Balloon Title
        /// </summary>
        ToolTipBalloonTitle,

        /// <summary>
        /// Font used on the ToolTip Balloon Normal.
        /// </summary>
        ToolTipBalloonNormal,

        // Named by Zenrovio.Inspire.Controls.General; looked up by name in the theme resources like the others.
        AlertCheckBox = 22,
        ComboBoxText = 23,
        ControlText = 24,
        ControlTextSmall = 25,
        FormComboBox = 26,
        FormControl = 27,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        InspireTooltipText = 28,
        InspireTooltipTitle = 29,
        // Names that Zenrovio.Inspire.Main uses.
        ActivityDescriptionText = 30,
        ActivityHeaderText = 31,
        AdjustmentRowTitle = 32,
        Adjustments = 33,
        AdvancedVolumePanelCustom = 34,
        AdvancedVolumePanelStandard = 35,
        AntiAliasSerif11BoldFont = 36,
        AntiAliasSerif9Font = 37,
        ApplicationSmallColored = 38,
        Arial10Regular = 39,
        Arial11 = 40,
        Arial15 = 41,
        BalloonText = 42,
        BalloonTitle = 43,
        Body = 44,
        BodyMD = 45,
        BoldLabel = 46,
        ButtonPane = 47,
        CRLabel = 48,
        CaptionStyle_5 = 49,
        CheckBoxText = 50,
        ComboBox = 51,
        ComboBoxDropdown = 52,
        ContentAreaControl = 53,
        ControlLabel = 54,
        ControlSmall = 55,
        ControlSmaller = 56,
        Default = 57,
        Detail = 58,
        DialogRight = 59,
        FONT_GROUPBOX_HEADER = 60,
        FONT_WIZARD_INSTRUCTIONS = 61,
        FeatureButtons = 62,
        FeedbackInitilizedIndicator = 63,
        FittingControlTabLabelFont = 64,
        FittingForm_BodyRegularText_Font = 65,
        FittingGraphAdornments = 66,
        GeneralSmallBold = 67,
        GothamBookSmall = 68,
        Graph = 69,
        GraphGridLineLabel = 70,
        GraphLabelXAxisLabel = 71,
        GraphText = 72,
        GroupBoxContent = 73,
        GroupBoxHeader = 74,
        GroupHeader = 75,
        Heading3 = 76,
        IndicatorsTableLabelFont = 77,
        InformationHeading = 78,
        InspireBoldFont24 = 79,
        InspireBoldFont8 = 80,
        InspireBoldFont9 = 81,
        ItalicCalibri15 = 82,
        LARGE = 83,
        Label = 84,
        LabelText = 85,
        Large = 86,
        LegalReportLargeText = 87,
        LegalReportMediumText = 88,
        Legend = 89,
        ListItemRegular = 90,
        Main = 91,
        MainFeedbackMessage = 92,
        MainHeader = 93,
        MainSubTitle = 94,
        MainText = 95,
        MainTitle = 96,
        MediumBold = 97,
        MemoryButtonSmall = 98,
        Message = 99,
        MessageBoxText = 100,
        NarrowWindowConfirmationText = 101,
        P3 = 102,
        RadioButtonText = 103,
        Regular = 104,
        RegularFontBold = 105,
        SMALL = 106,
        ScreenSecondaryTitle = 107,
        SecondaryLinks = 108,
        Small = 109,
        SmallBold = 110,
        SmallContentTitle = 111,
        SmallSemiBold = 112,
        SmallWindowAdjustmentText = 113,
        Small_Content = 114,
        Smaller = 115,
        SpecificPanelTitle = 116,
        Standard = 117,
        StepHeader = 118,
        TabWidgetRoundButton = 119,
        TextFontBoldLarge = 120,
        TextFontLarge = 121,
        Theme80 = 122,
        ToolTip = 123,
        TooltipHeading = 124,
        UI_Button = 125,
        UI_Button_Small = 126,
        UI_GridControl = 127,
        UI_LabelBold_Small = 128,
        VeryLargeSizeFontBold = 129,
        WhiteLabel = 130,
        Window = 131,
        headerTitle = 132,
        infoMemoryTab = 133,
        Graphs_Audiogram_Title = 134,
        Graphs_GridLine_Label = 135,
        ScreenList = 136,
    }
}
