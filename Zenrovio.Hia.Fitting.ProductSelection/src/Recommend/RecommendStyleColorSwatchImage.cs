using System;
using System.ComponentModel;
using System.Drawing;

namespace Zenrovio.Hia.Fitting.ProductSelection.Recommend
{
    /// <summary>
    /// Style's color swatch images class.
    /// </summary>
    public class RecommendStyleColorSwatchImage : IDisposable, INotifyPropertyChanged
    {
        #region Member Variables
        private readonly int _id;
        private readonly String _name;
        /// <summary>
        /// Kept as given; nothing here checks it against the style that holds the swatch.
        /// </summary>
        private readonly int _styleID;
        private readonly Image _image;
        private readonly Image _smallImage;
        /// <summary>
        /// The split point is 100: RecommendStyle's list constructor puts SortOrder 100 and below
        /// in group 1 and above 100 in group 2.
        /// </summary>
        private readonly int _sortOrder;

        private bool _disposed;
        /// <summary>
        /// Not part of the copy: a copy starts unselected.
        /// </summary>
        private bool _selected;
        #endregion

        #region Constructor(s)

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">ID.</param>
        /// <param name="name">Name.</param>
        /// <param name="styleID">Style ID.</param>
        /// <param name="image">Image.</param>
        /// <param name="smallImage">Small Image.</param>
        /// <param name="sortOrder">Sort order.</param>
        public RecommendStyleColorSwatchImage( int id, String name, int styleID, Image image, Image smallImage, int sortOrder )
        {
            _id = id;
            _name = name;
            _styleID = styleID;
            _image = image;
            _smallImage = smallImage;
            _sortOrder = sortOrder;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="previous">Previous recommend style color swatch image.</param>
        protected RecommendStyleColorSwatchImage(RecommendStyleColorSwatchImage previous)
        {
            _id = previous._id;
            _name = previous._name;
            _styleID = previous._styleID;

            // Both images must be non-null to be copied; the clones give the copy its own
            // resources.
            _image = previous._image.Clone() as Image;
            _smallImage = previous._smallImage.Clone() as Image;

            _sortOrder = previous._sortOrder;
        }
        #endregion

        /// <summary>
        /// Selected.
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                RaisePropertyChanged( "Selected" );
            }
        }

        #region Public Properties

        /// <summary>
        /// ID.
        /// </summary>
        public int ID
        {
            get { return _id; }
        }

        /// <summary>
        /// Name.
        /// </summary>
        public String Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Style ID.
        /// </summary>
        public int StyleID
        {
            get { return _styleID; }
        }

        /// <summary>
        /// Image.
        /// </summary>
        public Image Image
        {
            get { return _image; }
        }

        /// <summary>
        /// Small image.
        /// </summary>
        public Image SmallImage
        {
            get { return _smallImage; }
        }

        /// <summary>
        /// Sort order.
        /// </summary>
        public int SortOrder
        {
            get { return _sortOrder; }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Copy this object.
        /// </summary>
        /// <returns>RecommendStyleColorSwatchImage object copy of this object.</returns>
        public virtual RecommendStyleColorSwatchImage Copy()
        {
            return new RecommendStyleColorSwatchImage( this );
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            if ( !_disposed )
            {
                // Only the large image is released here; the small image is left as it is.
                if ( _image != null )
                {
                    _image.Dispose();
                }

                _disposed = true;
            }
        }
        #endregion

        /// <summary>
        /// Property changed event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged( string propertyName )
        {
            if ( PropertyChanged != null )
            {
                PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
            }
        }
    }
}
