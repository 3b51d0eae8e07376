using System.Diagnostics.CodeAnalysis;

namespace Zenrovio.Inspire.OfficeSystem.Interfaces
{
  /// <summary>
  /// Noah4Module Categories as defined in Noah4 spec, page 138, 
  /// InstallMode field, https://noah4.com/portals/5/pdfs/N_4_IMP_H_EDI.pdf
  /// </summary>
  [SuppressMessage("ReSharper", "InconsistentNaming")]
  public enum Noah4ModuleCategory
  {
    /// <summary>
    /// Unknown shouldn't really exist, but anomalous cases here and there exist, 
    /// still being tracked down...
    /// </summary>
    Unknown = -1,

    /// <summary>
    /// Products that develop a Hearing systems, i.e. Inspire
    /// </summary>
    Fitting = 0,

    /// <summary>
    /// Products that perform some measurements
    /// </summary>
    Measurement,

    /// <summary>
    /// Products that do not perform a measurements, or make a fitting
    /// </summary>
    Other
  }
}
