/*
 * Handler signature that takes a sender and AdjustmentPositionChangeAttemptingEventArgs.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
  public delegate void AdjustmentPositionChangeAttemptingEventHandler(
    object sender,
    AdjustmentPositionChangeAttemptingEventArgs e);
}
