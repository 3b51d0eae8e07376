/*
 * Empty internal implementation of the matrix change marker, created by its broadcast extension.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    internal class InstrumentMatrixChangedNotification : IInstrumentMatrixChangedNotification
    { }
}
