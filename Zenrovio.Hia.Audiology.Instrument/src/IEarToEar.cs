/*
 * Exposes a child adjustment's position and enabled state, a disable call, and a suppression flag.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IEarToEar
    {
        int ChildAdjustmentPosition();
        bool ChildAdjustmentEnabled();
        void Disable();
        bool SupressChildAdjustmentChanges { get; set; }
    }
}
