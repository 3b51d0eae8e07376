/*
 * Event data for a voice indicator download: the side as a string, the index in the memory block
 * and the byte array. All three are read-only, and the array is stored as passed, not copied.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public class RemoteFittingVoiceIndicatorDownloadEventArgs : EventArgs
    {
        public RemoteFittingVoiceIndicatorDownloadEventArgs(string side, int indexInMemoryBlock, byte[] voiceDataBytes)
        {
            this.Side = side;
            this.IndexInMemoryBlock = indexInMemoryBlock;
            this.VoiceDataBytes = voiceDataBytes;
        }

        public string Side { get; }

        public int IndexInMemoryBlock { get; }

        public byte[] VoiceDataBytes { get; }
    }
}
