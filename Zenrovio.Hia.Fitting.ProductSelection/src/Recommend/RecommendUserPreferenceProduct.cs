namespace Zenrovio.Hia.Fitting.ProductSelection.Recommend
{
    /// <summary>
    /// User preference product class.
    /// </summary>
    public class RecommendUserPreferenceProduct
    {
        #region Member Variables
        private readonly int _productID;
        private readonly string _notes; 
        #endregion

        #region Constructor(s)

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="productID">Product ID.</param>
        /// <param name="notes">Notes.</param>
        public RecommendUserPreferenceProduct( int productID, string notes )
        {
            _productID = productID;
            // Null notes are stored as an empty string, matching
            // RecommendProduct.UserPreferenceNotes.
            _notes = ( notes == null ? string.Empty : notes );
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Product ID.
        /// </summary>
        public int ProductID
        {
            get { return _productID; }
        }

        /// <summary>
        /// Notes.
        /// </summary>
        public string Notes
        {
            get { return _notes; }
        } 
        #endregion
    }
}
