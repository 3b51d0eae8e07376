/*
 * Exposes one read-only data tracking string for print dialog code.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.CustomPrintDialog
{
    public interface IDataTrackingStringReporter
    {
        string DataTrackingString
        {
            get;
        }
    }
}
