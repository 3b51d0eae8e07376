/*
 * Groups the tracked acoustic choices for one fitting, one per component. Each entry holds the
 * chosen option and whether it was the recommended one.
 */
namespace Zenrovio.DataTracking.DataTrackingObjects
{
    public class AcousticOptionsAndRecommendationsData
    {
        public SingleAcousticOptionDataTrackingUnit ReceiverType { get; set; }
        public SingleAcousticOptionDataTrackingUnit ReceiverMatrix { get; set; }
        public SingleAcousticOptionDataTrackingUnit Connector { get; set; }
        public SingleAcousticOptionDataTrackingUnit TubeSize { get; set; }
        public SingleAcousticOptionDataTrackingUnit EarpieceType { get; set; }
        public SingleAcousticOptionDataTrackingUnit Earbud { get; set; }
        public SingleAcousticOptionDataTrackingUnit Vent { get; set; }
    }
}
