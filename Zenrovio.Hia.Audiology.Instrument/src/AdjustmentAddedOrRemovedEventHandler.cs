/*
 * Internal event handler signature, generic in T, taking a sender and typed arguments.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    internal delegate void AdjustmentAddedOrRemovedEventHandler<T>(object sender, AdjustmentAddedOrRemovedEventArgs<T> e);
}
