/*
 * Handler signature that takes a sender and AdjustmentPositionChangeAttemptedEventArgs.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
  public delegate void AdjustmentPositionChangeAttemptedEventHandler(
    object sender,
    AdjustmentPositionChangeAttemptedEventArgs e);
}
