/*
 * Renewal code rejection reasons; the zero default is InvalidCode, not None.
 */
namespace Zenrovio.Inspire.GlobalViews.WPF.RenewalCode {
    public enum InvalidState {
        InvalidCode,
        AccountDoesNotMatch,
        Expired,
        None
    }
}
