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

        // Named by Zenrovio.Inspire.Controls.General (125); looked up by name in the theme resources like the others.
        AlertCheckBox = 22,
        ComboBoxText = 23,
        ControlText = 24,
        ControlTextSmall = 25,
        FormComboBox = 26,
        FormControl = 27,
        // Named by the fitting logic (033) of another version of the program; no file gives their numbers.
        InspireTooltipText = 28,
        InspireTooltipTitle = 29
    }
}
