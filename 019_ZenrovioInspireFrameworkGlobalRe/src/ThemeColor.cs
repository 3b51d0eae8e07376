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

        // Named by Zenrovio.Inspire.Controls.General (125); looked up by name in the theme resources like the others.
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
        // Named by the fitting logic (033) of another version of the program; no file gives their numbers.
        LeftEarTreatmentColor = 110,
        RightEarTreatmentColor = 111
    }
}
