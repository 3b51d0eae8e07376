#region Imports

using System.Reflection;

#endregion Imports

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// Zenrovio themed button theme chooser
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum RoundButtonTheme
    {
        /// <summary>
        /// Primary button look
        /// </summary>
        PrimaryButton,

        /// <summary>
        /// InnerButton look
        /// </summary>
        SecondaryButton,
        // Names that Zenrovio.Inspire.Main uses.
        Action,
        Blue,
        ButtonBlue,
        ButtonPanel,
        CoralButton_SmallMargin,
        Custom0ControlPanelButton,
        Default,
        DialogButton,
        DialogButtonNonFlipped,
        DialogLightButton,
        EnabledWhiteRoundButton,
        InSitu,
        Large,
        LeftCornerWideBottomLeftRounded_GoldenrodFont12,
        LightBlue,
        Main,
        Memory,
        Normal,
        Primary,
        PrimaryAction,
        RoundButton,
        SmallRoundButtonTheme,
        Standard,
        Teal,
    }
}
