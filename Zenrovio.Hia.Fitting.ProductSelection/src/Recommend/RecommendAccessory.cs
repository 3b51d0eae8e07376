/*
 * Holds one recommended accessory as read-only data (ID, names, description, two images, sort
 * order) plus a mutable Selected flag. Only Selected can change after construction, and each
 * change raises PropertyChanged so bound views can follow it. The object takes ownership of both
 * images: Dispose releases them once, and a flag makes later calls do nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace Zenrovio.Hia.Fitting.ProductSelection.Recommend
{
    public class RecommendAccessory : INotifyPropertyChanged, IDisposable
    {
        #region Fields (9)
        private readonly int _id;
        private readonly string _name;
        private readonly string _consumer_name;
        private readonly string _description;
        private readonly Image _thumbnailImage;
        private readonly Image _fullImage;
        private readonly int _sortOrder;
        /// <summary>
        /// Starts false, so an accessory built with the seven-argument constructor begins
        /// unselected.
        /// </summary>
        private bool _selected = false;
        /// <summary>
        /// Set by the first Dispose call so that the images are never disposed twice.
        /// </summary>
        private bool _disposed = false;
        #endregion

        #region Constructor (2)
        /// <summary>
        /// Both images are kept by reference and disposed by this object's Dispose, so callers must
        /// not pass an Image they still use elsewhere.
        /// </summary>
        public RecommendAccessory(int id, string name, string consumerName, string description, Image thumbnailImage, Image fullImage, int sortOrder)
        {
            _id = id;
            _name = name;
            _consumer_name = consumerName;
            _description = description;
            _thumbnailImage = thumbnailImage;
            _fullImage = fullImage;
            _sortOrder = sortOrder;
        }

        public RecommendAccessory(int id, string name, string consumerName, string description, Image thumbnailImage, Image fullImage, int sortOrder, bool selected)
        {
            _id = id;
            _name = name;
            _consumer_name = consumerName;
            _description = description;
            _thumbnailImage = thumbnailImage;
            _fullImage = fullImage;
            _sortOrder = sortOrder;
            _selected = selected;
        }
        #endregion

        #region Properties (7)
        public int ID
        {
            get { return _id; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string ConsumerName
        {
            get{ return _consumer_name;}
        }

        public string Description
        {
            get { return _description; }
        }

        public Image ThumbnailImage
        {
            get { return _thumbnailImage; }
        }

        public Image FullImage
        {
            get { return _fullImage; }
        }

        public int SortOrder
        {
            get { return _sortOrder; }
        }
        #endregion

        public bool Selected
        {
            get { return _selected;}
            set 
            { 
                _selected = value;
                // Raised on every set, even when the new value equals the old one.
                OnNotifyPropertyChanged("Selected");
            }
        }

        /// <summary>
        /// Values are explicit and skip 5, so casting an ID of 5 yields an unnamed enum value
        /// rather than an error.
        /// </summary>
        public enum RecommendAccessoryID
        {
            AdvancedRemote = 1,
            IntermediateRemote = 2,
            BasicRemote = 3,
            TVStreamer = 4,
            CellPhoneEntertainmentDevice = 6
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnNotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event field is null, so the check prevents a
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this,
                                new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The getters still return the same Image objects after this call, so nothing should draw
        /// or read them once the accessory is disposed.
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
            {
                if (_thumbnailImage != null)
                {
                    _thumbnailImage.Dispose();
                }
                if (_fullImage != null)
                {
                    _fullImage.Dispose();
                }
                // Set only after both images are released, so a second call skips the block
                // entirely.
                _disposed = true;
            }
        }
    }
}
