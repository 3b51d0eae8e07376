using System;

namespace Zenrovio.Hia.Audiology.BestFit
{
    /// <summary>
    /// Delegate to diagnostic event while calculating instrument gain and adjustment values.
    /// </summary>
    /// <param name="sender">The service that raised the event.</param>
    /// <param name="e">Diagnostic event interface that will be used to acquire BestFit formula specific diagnostic data.</param>
    public delegate void BestFitDiagnosticEvent(object sender, EventArgs e);
}
