/*
 * Marker for an instrument matrix change; it carries no data at all.
 */
using Zenrovio.Hia.Audiology.FeatureNotification;

namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public interface IInstrumentMatrixChangedNotification : INotification
    { }
}
