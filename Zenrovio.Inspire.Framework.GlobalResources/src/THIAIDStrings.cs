namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// Keys of the hearing-aid test screen's tooltips, handed to the tooltip translator as converter
    /// parameters. Each value is the member's own name, the key looked up in the translation data.
    /// </summary>
    public static class THIAIDStrings
    {
        public const string Mode_ReturnUserSettingsButton_ToolTip = nameof(Mode_ReturnUserSettingsButton_ToolTip);
        public const string TestMode_FullGain_Button_ToolTip = nameof(TestMode_FullGain_Button_ToolTip);
        public const string TestMode_ReferenceTestGain_Button_ToolTip = nameof(TestMode_ReferenceTestGain_Button_ToolTip);
        public const string TestMode_UserGain_Button_ToolTip = nameof(TestMode_UserGain_Button_ToolTip);
    }
}
