using Zenrovio.Inspire.FittingViews.WPF;

namespace Zenrovio.Inspire.Main.MediaPlayer
{
    /// <summary>
    /// represents an item in the Base Audio File Selection or the Aided Audio File Selection
    /// in the MediaPlayerFooter class
    /// </summary>
    public class MediaPlayerAudioFileDisplayItem : IMediaPlayerAudioFileDisplayItem
    {
        #region IMediaPlayerAudioFileDisplayItem members

        public string DisplayName
        {
            get;
            set;
        }
        private string _audioFileID;
        public string AudioFileID
        {
            get { return _audioFileID; }
            set { _audioFileID = value; }
        }
        /// <summary>
        /// Items are equal when their file IDs match; display name and separator flag are ignored.
        /// A null item throws.
        /// </summary>
        public bool Equals(IMediaPlayerAudioFileDisplayItem item)
        {
            return item.AudioFileID == _audioFileID;
        }

        public bool Separator
        {
            get;
            set;
        }
        #endregion

    }
}
