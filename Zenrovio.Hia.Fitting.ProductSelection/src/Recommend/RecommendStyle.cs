using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace Zenrovio.Hia.Fitting.ProductSelection.Recommend
{
    /// <summary>
    /// Style class.
    /// </summary>
    public class RecommendStyle : INotifyPropertyChanged, IDisposable
    {
        #region Enumerations

        /// <summary>
        /// Recommend style ID.
        /// </summary>
        public enum RecommendStyleID
        {
            /// <summary>
            /// RIC 312.
            /// </summary>
            RIC312 = 1,

            /// <summary>
            /// ITE.
            /// </summary>
            ITE = 2,

            /// <summary>
            /// HS.
            /// </summary>
            HS = 3,

            /// <summary>
            /// ITC.
            /// </summary>
            ITC = 4,

            /// <summary>
            /// CIC.
            /// </summary>
            CIC = 5,

            /// <summary>
            /// BTE.
            /// </summary>
            BTE = 6,

            /// <summary>
            /// Mini BTE.
            /// </summary>
            MiniBTE = 7,

            /// <summary>
            /// IIC.
            /// </summary>
            IIC = 9,

            /// <summary>
            /// RIC 10.
            /// </summary>
            RIC10 = 10,

            /// <summary>
            /// RIC 13.
            /// </summary>
            RIC13 = 11,

            /// <summary>
            /// Power BTE.
            /// </summary>
            PowerBTE = 12
        }
        #endregion

        #region Member Variables
        private readonly int _id;
        private readonly String _name;
        private readonly String _description;

        private bool _selected;

        /// <summary>
        /// Images and swatches are owned here and released by Dispose; Copy gives the copy its own
        /// cloned images so both can be disposed separately.
        /// </summary>
        private readonly Image _defaultImage;
        private readonly Image _inTheEarImage;
        private readonly List<RecommendStyleColorSwatchImage> _colorSwatchImagesGroup1;
        private readonly List<RecommendStyleColorSwatchImage> _colorSwatchImagesGroup2;

        private bool _disposed; 
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">ID.</param>
        /// <param name="name">Name.</param>
        /// <param name="description">Description.</param>
        /// <param name="defaultImage">Default instrument image.</param>
        /// <param name="inTheEarImage">In-The-Ear instrument image.</param>
        /// <param name="colorSwatchImages">Swatch images (includes both groups 1 and 2).</param>
        public RecommendStyle( int id, String name, String description, Image defaultImage, Image inTheEarImage, List<RecommendStyleColorSwatchImage> colorSwatchImages )
            : this( id, name, description, false, defaultImage, inTheEarImage, colorSwatchImages.Where( img => img.SortOrder <= 100 ).ToList(), colorSwatchImages.Where( img => img.SortOrder > 100 ).ToList() )
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">ID.</param>
        /// <param name="name">Name.</param>
        /// <param name="description">Description.</param>
        /// <param name="selected">Selected.</param>
        /// <param name="defaultImage">Default instrument image.</param>
        /// <param name="inTheEarImage">In-The-Ear instrument image.</param>
        /// <param name="colorSwatchImagesGroup1">Color swatch group 1 images.</param>
        /// <param name="colorSwatchImagesGroup2">Color swatch group 2 images.</param>
        public RecommendStyle( int id, String name, String description, bool selected, Image defaultImage, Image inTheEarImage, List<RecommendStyleColorSwatchImage> colorSwatchImagesGroup1, List<RecommendStyleColorSwatchImage> colorSwatchImagesGroup2 )
        {
            _id = id;
            _name = name;
            _description = description;
            _selected = selected;
            _defaultImage = defaultImage;
            _inTheEarImage = inTheEarImage;
            // The lists are stored as given, not copied, so the caller and this style share them.
            // Null is allowed here, but Copy would then throw.
            _colorSwatchImagesGroup1 = colorSwatchImagesGroup1;
            _colorSwatchImagesGroup2 = colorSwatchImagesGroup2;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">ID.</param>
        /// <param name="name">Name.</param>
        /// <param name="description">Description.</param>
        /// <param name="selected">Selected.</param>
        /// <param name="defaultImage">Default instrument image.</param>
        /// <param name="inTheEarImage">In-The-Ear instrument image.</param>
        /// <param name="colorSwatchImages">Swatch images (includes both groups 1 and 2).</param>
        public RecommendStyle( int id, String name, String description, bool selected, Image defaultImage, Image inTheEarImage, List<RecommendStyleColorSwatchImage> colorSwatchImages )
            : this( id, name, description, defaultImage, inTheEarImage, colorSwatchImages )
        {
            // The chained constructor always starts with false, so the given value is applied
            // afterwards.
            _selected = selected;
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        /// <param name="previous">Previous recommend style to clone.</param>
        protected RecommendStyle(RecommendStyle previous)
        {
            _id = previous._id;
            _name = previous._name;
            _description = previous._description;
            _selected = previous._selected;

            // Clones rather than shares the images, so disposing either style leaves the other
            // intact. Both images must be non-null here.
            _defaultImage = previous._defaultImage.Clone() as Image;
            _inTheEarImage = previous._inTheEarImage.Clone() as Image;
            // Each swatch is copied in depth with its own image clones, so the two styles share no
            // swatch.
            _colorSwatchImagesGroup1 = previous._colorSwatchImagesGroup1.Select(swatch => swatch.Copy()).ToList();
            _colorSwatchImagesGroup2 = previous._colorSwatchImagesGroup2.Select(swatch => swatch.Copy()).ToList();
        }

        #endregion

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
        /// Description.
        /// </summary>
        public String Description
        {
            get { return _description; }
        }

        /// <summary>
        /// Selected.
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                OnNotifyPropertyChanged( "Selected" );
            }
        }

        /// <summary>
        /// Default instrument image.
        /// </summary>
        public Image DefaultImage
        {
            get { return _defaultImage; }
        }

        /// <summary>
        /// In-The-Ear instrument image.
        /// </summary>
        public Image InTheEarImage
        {
            get { return _inTheEarImage; }
        }

        /// <summary>
        /// Color swatch images group 1 (top).
        /// </summary>
        public List<RecommendStyleColorSwatchImage> ColorSwatchImagesGroup1
        {
            get { return _colorSwatchImagesGroup1; }
        }

        /// <summary>
        /// Color swatch images group 2 (bottom).
        /// </summary>
        public List<RecommendStyleColorSwatchImage> ColorSwatchImagesGroup2
        {
            get { return _colorSwatchImagesGroup2; }
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fire Notify Property changed
        /// </summary>
        /// <param name="propertyName">The String value name of the property.</param>
        private void OnNotifyPropertyChanged( string propertyName )
        {
            if ( PropertyChanged != null )
            {
                PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Clone.
        /// </summary>
        /// <returns>New RecommendStye</returns>
        public virtual RecommendStyle Copy()
        {
            // Virtual so that subclasses can return their own type through their protected copy
            // constructor.
            return new RecommendStyle( this );
        }

        /// <summary>
        /// Copy a list of recommend styles.
        /// </summary>
        /// <param name="listToCopy">The list of recommend styles to copy.</param>
        /// <returns>A copy of the list.</returns>
        public static IList<RecommendStyle> CopyList(IList<RecommendStyle> listToCopy)
        {
            // Builds a new list of independent copies; each copy must be disposed separately.
            return listToCopy.Select(item => item.Copy()).ToList();
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            if ( !_disposed )
            {
                if ( _defaultImage != null )
                {
                    _defaultImage.Dispose();
                }

                if ( _inTheEarImage != null )
                {
                    _inTheEarImage.Dispose();
                }

                if ( _colorSwatchImagesGroup1 != null )
                {
                    // The swatches are disposed together with the style, so no other owner should
                    // keep using them afterwards.
                    _colorSwatchImagesGroup1.ForEach( image => image.Dispose() );
                }

                if ( _colorSwatchImagesGroup2 != null )
                {
                    _colorSwatchImagesGroup2.ForEach( image => image.Dispose() );
                }

                _disposed = true;
            }
        }
        #endregion
    }
}
