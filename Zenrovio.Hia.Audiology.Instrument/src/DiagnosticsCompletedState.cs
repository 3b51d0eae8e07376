namespace Zenrovio.Hia.Audiology.Instrument
{
  /// <summary>
  /// None means diagnostics have not completed. The other values name where the completed result
  /// came from.
  /// </summary>
  public enum DiagnosticsCompletedState {
    None,
    Default,
    Cached,
    Actual,
    // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
    Unknown = 4,
    NeverRan = 5,
    Completed = 6,
    CompletedButBaselineRunning = 7,
    CompletedNotPassed = 8,
    CompletedPassed = 9,
    // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
    Partial = 10,
    MicroControllerTestAndAmericanConfigurationPass = 11,
    NormalUsage = 12,
    SelfCheckResultsExpired = 13,
    ManualInitialTestFailed = 14,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        BaselineComplete = 15,
        DiagnosticResultsViewed = 16,
        DiagnosticsComplete = 17,
        NoBaseline = 18,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        AutomaticOnly = 19,
        BothAutomaticAndManual = 20,
        ManualOnly = 21,
        NeitherAutomaticNorManual = 22,
        // Names that Zenrovio.Inspire.Main uses.
        IncompleteMinArtifacts = 23,
        IncompleteNoArtifacts = 24,
        NonePerformed = 25,
    }
}
