namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Adjustments
{
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

    /// <summary>
    /// The feedback cancellation step of the mute-mic reconcile.
    /// It follows the HIA base's telecoil rule for a muted microphone: feedback cancellation is
    /// turned off (position 0) and disabled while the mic is muted, and re-enabled, at least at
    /// position 1 (moderate), once it is unmuted. A direct audio input at a CROS position keeps
    /// feedback cancellation as the CROS setup left it.
    /// </summary>
    public partial class HIATinnitusMuteMicEnabledAdjustment
    {
        private void ChangeFeedbackCancellationAdjustment(bool isMicMuted)
        {
            var adjustment = ParentMemory.Adjustments["FeedbackCancellation"] as HIAFeedbackCancellationAdjustment;

            if (adjustment == null || IsCros(ParentMemory.Adjustments["DirectAudioInput"]))
            {
                return;
            }

            if (isMicMuted)
            {
                adjustment.SetPositionInternally(0);
                adjustment.SetEnabledInternal(false);
            }
            else
            {
                if (adjustment.Position == 0)
                {
                    adjustment.SetPositionInternally(1);
                }

                adjustment.SetEnabledInternal(true);
            }
        }
    }
}
