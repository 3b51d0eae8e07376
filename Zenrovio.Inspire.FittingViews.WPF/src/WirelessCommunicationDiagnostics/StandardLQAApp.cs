namespace Zenrovio.Inspire.FittingViews.WPF.WirelessCommunicationDiagnostics
{
    /// <summary>
    /// Keys of the wireless link quality assessment (LQA) strings that are looked up by name (Zenrovio.Inspire.GlobalViews.WPF's LQA
    /// view names them). Each value is the member's own name, which is the key looked up in the
    /// translation data.
    /// </summary>
    public static class StandardLQAApp
    {
        public const string AppName = nameof(AppName);
        public const string CsvTimestampHeader = nameof(CsvTimestampHeader);
        public const string ExportFilesTab = nameof(ExportFilesTab);
        public const string LQAPartOneText = nameof(LQAPartOneText);
        public const string LQAPartTwoText = nameof(LQAPartTwoText);
        public const string LQAPartThreeText = nameof(LQAPartThreeText);
        public const string LQAPartFourText = nameof(LQAPartFourText);
        public const string ScaleTight = nameof(ScaleTight);
        public const string ScaleWide = nameof(ScaleWide);
        public const string ScaleLandmark = nameof(ScaleLandmark);
        public const string SubmitLQATitle = nameof(SubmitLQATitle);
    }
}
