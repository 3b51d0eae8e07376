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
  }
}
