#region Imports

using System.Reflection;

#endregion Imports

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    //------------------------------------------------
    // Global theme color enumeration object
    /// <summary>
    /// This enumerator contains all of the themed colors available application wide
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum ThemeColor
    {
        // Logo colors of fill and border
        /// <summary>
        /// Logo Fill color
        /// </summary>
        LogoFillColor,
        /// <summary>
        /// Logo Border color
        /// </summary>
        LogoBorderColor,

        // These are all the baselib colors
        /// <summary>
        /// Top ToolBar Border color
        /// </summary>
        TopToolBarBorderColor,
        /// <summary>
        /// Top ToolBar Graident color beginning
        /// </summary>
        TopToolBarColorBegin,
        /// <summary>
        /// Top ToolBar Gradient color end
        /// </summary>
        TopToolBarColorEnd,
        /// <summary>
        /// Nav Bar Border color
        /// </summary>
        NavBarBorderColor,
        /// <summary>
        /// Nav Bar top/bottom margin gradient area color start
        /// </summary>
        NavBarTopBottomMarginColorBegin,
        /// <summary>
        /// Nav Bar top/bottom margin gradient area color end
        /// </summary>
        NavBarTopBottomMarginColorEnd,
        /// <summary>
        /// Nav Bar first level normal gradient color start
        /// </summary>
        NavBarFirstLevelNormalColorBegin,
        /// <summary>
        /// Nav Bar first level normal gradient color end
        /// </summary>
        NavBarFirstLevelNormalColorEnd,
        /// <summary>
        /// Nav Bar first level selected gradient color start
        /// </summary>
        NavBarFirstLevelSelectedColorBegin,
        /// <summary>
        /// Nav Bar first level selected gradient color end
        /// </summary>
        NavBarFirstLevelSelectedColorEnd,
        /// <summary>
        /// First level normal title color
        /// </summary>
        NavBarFirstLevelNormalTitleColor,
        /// <summary>
        /// Nav Bar First level normal rollover title color
        /// </summary>
        NavBarFirstLevelNormalTitleRolloverColor,
        /// <summary>
        /// Nav Bar first level selected title color
        /// </summary>
        NavBarFirstLevelSelectedTitleColor,
        /// <summary>
        /// Nav Bar first level selected rollover title color
        /// </summary>
        NavBarFirstLevelSelectedTitleRolloverColor,
        /// <summary>
        /// Nav Bar Second level normal gradient color start
        /// </summary>
        NavBarSecondLevelNormalColorBegin,
        /// <summary>
        /// Nav Bar Second level normal gradient color end
        /// </summary>
        NavBarSecondLevelNormalColorEnd,
        /// <summary>
        /// Nav Bar Second level title color
        /// </summary>
        NavBarSecondLevelTitleColor,
        /// <summary>
        /// Nav Bar Second level rollover title color
        /// </summary>
        NavBarSecondLevelTitleRolloverColor,
        /// <summary>
        /// Nav Bar Third level normal gradient color start
        /// </summary>
        NavBarThirdLevelNormalColorBegin,
        /// <summary>
        /// Nav Bar Third level normal gradient color end
        /// </summary>
        NavBarThirdLevelNormalColorEnd,
        /// <summary>
        /// Nav Bar Third level title color
        /// </summary>
        NavBarThirdLevelTitleColor,
        /// <summary>
        /// Nav Bar Third level rollover title color
        /// </summary>
        NavBarThirdLevelTitleRolloverColor,

        // All the Zenrovio colors
        /// <summary>
        /// Primary background color begin
        /// </summary>
        PrimaryBackgroundColorBegin,
        /// <summary>
        /// Primary background color end
        /// </summary>
        PrimaryBackgroundColorEnd,
        /// <summary>
        /// Graph selected color begin
        /// </summary>
        GraphSelectedColorBegin,
        /// <summary>
        /// Graph selected color end
        /// </summary>
        GraphSelectedColorEnd,
        /// <summary>
        /// Graph inactive color begin
        /// </summary>
        GraphInactiveColorBegin,
        /// <summary>
        /// Graph inactive color end
        /// </summary>
        GraphInactiveColorEnd,
        /// <summary>
        /// Primary panel background color begin
        /// </summary>
        PrimaryPanelBackgroundColorBegin,
        /// <summary>
        /// Primary panel background color end
        /// </summary>
        PrimaryPanelBackgroundColorEnd,
        /// <summary>
        /// Primary panel border color
        /// </summary>
        PrimaryPanelBorderColor,
        /// <summary>
        /// Bottom button light on dark color
        /// </summary>
        ButtonLightOnDarkBottomColor,
        /// <summary>
        /// Top button light on dark color
        /// </summary>
        ButtonLightOnDarkTopColor,
        /// <summary>
        /// Border of button light on dark
        /// </summary>
        ButtonLightOnDarkBorderColor,
        /// <summary>
        /// Border of top line on button light on dark
        /// </summary>
        ButtonLightOnDarkTopLineBorderColor,
        /// <summary>
        /// Bottom button dark on light color
        /// </summary>
        ButtonDarkOnLightBottomColor,
        /// <summary>
        /// Top button dark on light color
        /// </summary>
        ButtonDarkOnLightTopColor,
        /// <summary>
        /// Border of button dark on light
        /// </summary>
        ButtonDarkOnLightBorderColor,
        /// <summary>
        /// Border of top line on button dark on light
        /// </summary>
        ButtonDarkOnLightTopLineBorderColor,

        /// <summary>
        /// Color of the audiogram graph's right side
        /// </summary>
        RightSideColor,
        /// <summary>
        /// Color of the audiogram graph's left side
        /// </summary>
        LeftSideColor,
        /// <summary>
        /// Default audiogram button font color
        /// </summary>
        DefaultFontColor,
        /// <summary>
        /// Default audiogram button font color when disabled
        /// </summary>
        DisabledDefaultFontColor,

        // ---------------
        // Page text colors
        /// <summary>
        /// Color of the Page info icon
        /// </summary>
        PageInfoColor,
        /// <summary>
        /// Color of the Page Warning Icon
        /// </summary>
        PageWarningColor,

        // --------------
        // Legend window colors
        /// <summary>
        /// Legend Window Background Color begin
        /// </summary>
        LegendWindowBackgroundColorBegin,
        /// <summary>
        /// Legend Window Background Color end
        /// </summary>
        LegendWindowBackgroundColorEnd,
        /// <summary>
        /// Legend Window's Active TitleBar Color
        /// </summary>
        LegendWindowActiveTitleBarColor,
        /// <summary>
        /// Legend Window's Inactive Titlebar Color
        /// </summary>
        LegendWindowInactiveTitleBarColor,

        // --------------
        // Common User Control colors
        /// <summary>
        /// Color of the selected Tab Start Color
        /// </summary>
        TabSelectedStartColor,
        /// <summary>
        /// Color of the selected Tab End Color
        /// </summary>
        TabSelectedEndColor,
        /// <summary>
        /// Color of the unselected Tab Start Color
        /// </summary>
        TabUnselectedStartColor,       
        /// <summary>
        /// Color of the unselected Tab End Color
        /// </summary>
        TabUnselectedEndColor,       

        /// <summary>
        /// Color of the Normal text for the Product Group Button
        /// </summary>
        ProductGroupButtonNormalTextColor,
        /// <summary>
        /// Color of the MouseDown and MouseOver text for the Product Group Button
        /// </summary>
        ProductGroupButtonDownOverTextColor,
        /// <summary>
        /// Color of the Disabled text for the Product Group Button
        /// </summary>
        ProductGroupButtonDisabledTextColor,

        /// <summary>
        /// Color of the text for selected Item on the Product Group ComboBox
        /// </summary>
        ProductGroupComboBoxSelectedItemTextColor,
        /// <summary>
        /// Color of the Background for the selected Item within the Product Group ComboBox
        /// </summary>
        ProductGroupComboBoxSelectedItemBackgroundColor,
        /// <summary>
        /// Color of the text for unselected Items on the Product Group ComboBox
        /// </summary>
        ProductGroupComboBoxUnselectedItemTextColor,
        /// <summary>
        /// Color of the Background for the unselected Items within the Product Group ComboBox
        /// </summary>
        ProductGroupComboBoxUnselectedItemBackgroundColor,

        /// <summary>
        /// Fill color for the GridView's scroll box
        /// </summary>
        ProductGroupScrollPanelFillColor,

        // Memory Balloon
        /// <summary>
        /// Border color for the memory balloon
        /// </summary>
        MemoryBalloonBorderColor,
        /// <summary>
        /// Background color for the memory balloon
        /// </summary>
        MemoryBalloonBackgroundColor,
        /// <summary>
        /// Memory balloon item background color when selected
        /// </summary>
        MemoryBalloonSelectedItemBackgroundColor,
        /// <summary>
        /// Memory balloon item background color when in the navigation range
        /// </summary>
        MemoryBalloonNavigationItemBackgroundColor,
        /// <summary>
        /// Memory balloon item background color when in the navigation and selected
        /// </summary>
        MemoryBalloonNavigationAndSelectedItemBackgroundColor,

        // BinauralSlider
        /// <summary>
        /// The normal color of the left portion of the binaural slider
        /// </summary>
        BinauralSliderLeftGaugeNormalColor,
        /// <summary>
        /// The normal color of the right portion of the binaural slider
        /// </summary>
        BinauralSliderRightGaugeNormalColor,

        /// <summary>
        /// The gradient normal color for the slider
        /// </summary>
        MonauralSliderGaugeNormalColorBegin,
        /// <summary>
        /// The gradient normal color for the slider
        /// </summary>
        MonauralSliderGaugeNormalColorEnd,

        /// <summary>
        /// Gradient Background color start
        /// </summary>
        NexusBackgroundColorBegin,

        /// <summary>
        /// Gradient background color end
        /// </summary>
        NexusBackgroundColorEnd,

        /// <summary>
        /// Gradient background color begin
        /// </summary>
        BevelBorderColorBegin,

        /// <summary>
        /// Gradient background color end
        /// </summary>
        BevelBorderColorEnd,

        BandChannelFontColor,

        /// <summary>
        /// No summary is given for this member either. Like its neighbour, its numeric value is
        /// fixed only by its position in the list. Moving it, or adding a member before it, changes
        /// the values of HoverLinkColor and everything that follows. The members after this line
        /// mostly describe button gradients by state: mouse over, normal, disabled and down, with
        /// inner and outer parts. Only the down state has an outer gradient pair here; the other
        /// states list only inner pairs. Code that builds member names from a state name and
        /// "Outer" will find a match only for the down state. The three foreground colors that
        /// follow cover normal, mouse over and pressed. Note that the state is called "Down" for
        /// the gradients and "Pressed" for the foreground. A lookup that expects the same word for
        /// both will miss one of them. AutoPathTextPediatric is the last member and so has the
        /// highest value. Appending a new color after it leaves every existing value unchanged.
        /// </summary>
        AutoPathComboBoxLabelColor,

        /// <summary>
        /// Hover link color
        /// </summary>
        HoverLinkColor,

        /// <summary>
        /// Button mouse over inner gradient color beginning
        /// </summary>
        ButtonMouseOverInnerGradientStartColor,

        /// <summary>
        /// Button mouse over inner gradient color ending
        /// </summary>
        ButtonMouseOverInnerGradientEndColor,

        /// <summary>
        /// Button normal inner gradient color beginning
        /// </summary>
        ButtonNormalInnerGradientStartColor,

        /// <summary>
        /// Button normal inner gradient color ending
        /// </summary>
        ButtonNormalInnerGradientEndColor,

        /// <summary>
        /// Button disabled inner gradient color beginning
        /// </summary>
        ButtonDisabledInnerGradientStartColor,

        /// <summary>
        /// Button disabled inner gradient color ending
        /// </summary>
        ButtonDisabledInnerGradientEndColor,

        /// <summary>
        /// Button down outer gradient color beginning
        /// </summary>
        ButtonDownOuterGradientStartColor,

        /// <summary>
        /// Button down outer gradient color ending
        /// </summary>
        ButtonDownOuterGradientEndColor,

        /// <summary>
        /// Button down inner gradient color beginning
        /// </summary>
        ButtonDownInnerGradientStartColor,

        /// <summary>
        /// Button down inner gradient color ending
        /// </summary>
        ButtonDownInnerGradientEndColor,

        /// <summary>
        /// Highlight the primary dark of icons
        /// </summary>
        ButtonHighlightPrimaryDark,

        /// <summary>
        /// Highlight the primary light of icons
        /// </summary>
        ButtonHighlightPrimaryLight,

        /// <summary>
        /// Normal color of forground images
        /// </summary>
        ButtonNormalForegroundColor,

        /// <summary>
        /// Mouse over color of foreground images
        /// </summary>
        ButtonMouseOverForegroundColor,

        /// <summary>
        /// Pressed color of foreground images
        /// </summary>
        ButtonPressedForegroundColor,

        /// <summary>
        /// Indicators title bar color.
        /// </summary>
        IndicatorsTitleBarBackColor,

        /// <summary>
        /// Auto Path Pediatric Color.
        /// </summary>
        AutoPathTextPediatric,

        // Named by Zenrovio.Inspire.Controls.General; looked up by name in the theme resources like the others.
        BannerLink = 96,
        ControlGradientPanelBackColor = 97,
        ControlGradientPanelGradientColor = 98,
        ControlText = 99,
        ControlTextInactive = 100,
        DataSelected = 101,
        FormControlControlHighlightText = 102,
        FormControlDisabled = 103,
        Highlight = 104,
        IndicatorSelectionControlBackColor = 105,
        IndicatorSelectionControlGradientColor = 106,
        PrimaryBlue = 107,
        TrackBar_Colored_Gradient_Start = 108,
        TrackBar_Colored_Gradient_End = 109,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        LeftEarTreatmentColor = 110,
        RightEarTreatmentColor = 111,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        PresetOptionTextColor = 112,
        // Names that Zenrovio.Inspire.Main uses.
        ADD_TO_ORDER_PAGE_BOTTOM = 113,
        ADD_TO_ORDER_PAGE_TOP = 114,
        AFICanvasPanelForeColor = 115,
        ActivityMainBackgroundBottomColor = 116,
        ActivityMainBackgroundTopColor = 117,
        ApplicationSmallColoredText = 118,
        AssessmentBackgroundEnd = 119,
        AudiogramLayoutText = 120,
        AudiogramLeftEarLineColor = 121,
        AudiogramRightEarLineColor = 122,
        AudiometryInSituGraphLeftBorder = 123,
        AudiometryInSituGraphRightBorder = 124,
        BackBottom = 125,
        BackGrey = 126,
        BackTop = 127,
        BackdropDialog_Background_LowerColor = 128,
        BackdropDialog_Background_UpperColor = 129,
        Background = 130,
        BackgroundGlass = 131,
        BackgroundGradientDark = 132,
        BackgroundGradientEnd = 133,
        BackgroundGradientLight = 134,
        BackgroundGradientStart = 135,
        BackgroundHighlight = 136,
        BalloonLabelForeColor = 137,
        BalloonText = 138,
        BaseWhite = 139,
        Black = 140,
        BlueFont = 141,
        BodyContentBodyText = 142,
        BodyText = 143,
        BorderAccent1 = 144,
        BorderColorPageWhite = 145,
        ButtonBackgroundGradientBottom = 146,
        ButtonBackgroundGradientTop = 147,
        CC7 = 148,
        COLOR_COUNSELING_WIZARD_BACKGROUND = 149,
        COLOR_COUNSELING_WIZARD_BORDER = 150,
        COLOR_WIZARD_TEXT = 151,
        ColorPrimary = 152,
        Color_LightGray = 153,
        ControlBlue = 154,
        ControlDark = 155,
        ControlDarkDark = 156,
        ControlFontOnBrightBackground = 157,
        Crimson = 158,
        CursorFocus = 159,
        DLIULeftInstrument = 160,
        DLIURightInstrument = 161,
        DarkBlueText = 162,
        DarkenedText = 163,
        DataLogColorAmberBrush = 164,
        DataLogColorLeft = 165,
        DataLogColorRight = 166,
        DataLogLabelTextColor = 167,
        DataLogging_BackColor = 168,
        DataLogging_BackColor2 = 169,
        DataLogging_HeaderLabelForeColorLeft = 170,
        DataLogging_HeaderLabelForeColorRight = 171,
        DataLogging_LabelForeColor = 172,
        DataLogging_LabelForeColor2 = 173,
        DataLogging_PanelBorder = 174,
        DialogBottom = 175,
        DialogTop = 176,
        DisabledText = 177,
        Empty = 178,
        FDASummaryInnerBorder = 179,
        FDASummaryOuterBorderEnd = 180,
        FDASummaryOuterBorderStart = 181,
        FittingCanvasBorderColor = 182,
        FittingCanvasTitleColor = 183,
        FittingGraphAdornments = 184,
        FittingLowerToolAreaBottomColor = 185,
        FittingLowerToolAreaTopColor = 186,
        FittingSideBackGround = 187,
        FittingTextData = 188,
        Fitting_Left = 189,
        Fitting_Right = 190,
        FloatingPanelBottomColor = 191,
        FloatingPanelTopColor = 192,
        FontVeryVeryLightGray = 193,
        FormBackground = 194,
        FormControlText = 195,
        FrameworkBackground = 196,
        GraphAxis = 197,
        GraphAxisMajorGridLine = 198,
        GraphButtonDisabledEnd = 199,
        GraphButtonDisabledStart = 200,
        GraphButtonEnabledEnd = 201,
        GraphButtonEnabledStart = 202,
        GraphCompareGridLabelFont = 203,
        GraphControlBackground = 204,
        GraphControlCenterBackground = 205,
        GraphControlCenterSelectedBackground = 206,
        GraphControlSelectedBackground = 207,
        GraphLeftEarRealEar = 208,
        GraphRightEarRealEar = 209,
        Gray = 210,
        Gray23 = 211,
        Gray6 = 212,
        GrayColor = 213,
        GroupBoxDescription = 214,
        GroupBoxHeader__M_ = 215,
        HEADER = 216,
        HoverLinkText = 217,
        InactiveFittingPanel = 218,
        IndicatorBatteryLevelFailTheme = 219,
        IndicatorBatteryLevelPassTheme = 220,
        IndicatorsPanelLabelColor = 221,
        InfoPanel_BilateralHeader_Background = 222,
        InfoPanel_MonoSideHeader_Background = 223,
        Initialized = 224,
        Inspire_Gray_Gridlines = 225,
        LabelText = 226,
        LeftHearingAidColor = 227,
        LeftOrange = 228,
        LeftSide = 229,
        LeftSideBoundingColour = 230,
        Left_Pink = 231,
        LightForegroundNormalHighlight = 232,
        MainDisabledText = 233,
        MainFormGradientBottomRight = 234,
        MainFormGradientUpperLeft = 235,
        MainMesage = 236,
        MainTitle = 237,
        ManualSectionHeadingText = 238,
        MediumSlateBlue = 239,
        MenuItemButtonPressed = 240,
        MenuItemButtonSelect = 241,
        NavigationBarHeadingTextColor = 242,
        PRIMARY = 243,
        PRODUCTSELECTION2 = 244,
        PanelText = 245,
        PinnedTogglePanelArrowEffect = 246,
        PrimaryColorDarkText = 247,
        PrimaryPanelBackgroundBegin = 248,
        RadioButtonText = 249,
        RadioButtonTextDisabled = 250,
        RadioButtonText_disabled = 251,
        ReferenceGainCompressionRowBorder = 252,
        ReferenceGainCompressionRowBorderRight = 253,
        RightGreen = 254,
        RightHearingAidColor = 255,
        RightSide = 256,
        RightSideBoundingColour = 257,
        Right_Teal = 258,
        SecondaryAccent = 259,
        SecondaryDarkBlue = 260,
        SecondaryMenuSelectedColor = 261,
        SmallBlackText = 262,
        SmallWindowAdjustmentTheme = 263,
        StandardWhite = 264,
        StandardWhiteGradient = 265,
        SubTextColor = 266,
        TEXT_COLOR_WHITE = 267,
        TabActiveBlue = 268,
        TableText = 269,
        Text = 270,
        Text16 = 271,
        TextBackground = 272,
        TextBox = 273,
        TextForegroundDark = 274,
        Theme220 = 275,
        ToolboxModalDialogTextColor = 276,
        Trim_left = 277,
        Trim_right = 278,
        UiTextGridData = 279,
        ViewAudiogramBack1 = 280,
        ViewAudiogramBack2 = 281,
        WarningText = 282,
        graphingControlForeColor = 283,
        icon_hover_m = 284,
        leftSideTextLabel = 285,
        outlineGroupBoxText = 286,
        rightSideTextLabel = 287,
        Graphs_Label_Text = 288,
    }
}
