/*
 * Pairs a Band with a feedback potential value, both held in public mutable fields set by the
 * constructor.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public class FeedbackBand
    {
        public Band Band;
        public double FeedbackPotential;

        public FeedbackBand(Band band, double feedbackPotential)
        {
            this.Band = band;
            this.FeedbackPotential = feedbackPotential;
        }
    }
}
