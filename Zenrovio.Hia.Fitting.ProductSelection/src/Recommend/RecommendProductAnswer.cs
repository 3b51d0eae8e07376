namespace Zenrovio.Hia.Fitting.ProductSelection.Recommend
{
    /// <summary>
    /// Product answer class.
    /// </summary>
    public class RecommendProductAnswer
    {
        #region Member Variables
        /// <summary>
        /// Links one answer to one product with a weight; RecommendProduct keys these by AnswerID.
        /// </summary>
        private readonly int _id;
        /// <summary>
        /// Added as-is into RecommendProduct's matrix score, so a negative weight lowers the score.
        /// </summary>
        private readonly double _answerWeight;
        private readonly int _answerID;
        private readonly int _productID;
        #endregion

        #region Constructor(s)

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">ID.</param>
        /// <param name="answerWeight">Answer weight.</param>
        /// <param name="answerID">Answer ID.</param>
        /// <param name="productID">ProductID ID.</param>
        public RecommendProductAnswer( int id, double answerWeight, int answerID, int productID )
        {
            _id = id;
            _answerWeight = answerWeight;
            _answerID = answerID;
            _productID = productID;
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
        /// Answer weight.
        /// </summary>
        public double AnswerWeight
        {
            get { return _answerWeight; }
        }

        /// <summary>
        /// Answer ID.
        /// </summary>
        public int AnswerID
        {
            get { return _answerID; }
        }

        /// <summary>
        /// Product ID.
        /// </summary>
        public int ProductID
        {
            get { return _productID; }
        }
        #endregion
    }
}
