/*
 * Names the report kinds. Members take default values counting up from 0, so DeviceGuide and the
 * members after it are numbered after AudiogramReport.
 */
namespace Zenrovio.Hia.Fitting.Reports
{
    public enum Report
    {
        OrderReport,
        FittingReport,
        DataLogReport,
        VerificationReport,
        HearingLossSimulatorReport,
        LifestyleReport,
        PatientAdjustmentReport,
        AudiogramReport,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        DeviceGuide,
        HearingLossSummary,
        InSituVerification,
    }
}
