/*
 * Carries one XML payload, plus flags for fitting start and side.
 */
namespace Zenrovio.DataTracking
{
    internal struct DataTrackingQueueInstrument
    {
        public string XML;
        public bool IsFittingStart;
        public bool IsLeftSide;
    }
}
