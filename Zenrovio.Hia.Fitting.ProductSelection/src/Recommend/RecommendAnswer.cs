/*
 * Holds one answer option to a recommendation question as immutable data: its display name, a
 * numeric value, whether it is the default choice, and the ID of the question it belongs to.
 */
namespace Zenrovio.Hia.Fitting.ProductSelection.Recommend
{
    public class RecommendAnswer
    {
        #region Fields (5)
        private readonly int _id;
        private readonly string _name;
        /// <summary>
        /// Plain int with no range check, so it can hold numbers outside the RecommendAnswerValue
        /// levels.
        /// </summary>
        private readonly int _value;
        private readonly bool _default;
        private readonly int _questionID;
        #endregion

        #region Constructor (1)
        public RecommendAnswer(int id, string name, int value, bool isDefault, int questionID)
        {
            _id = id;
            _name = name;
            _value = value;
            _default = isDefault;
            _questionID = questionID;
        }
        #endregion

        #region Properties (5)
        public int ID
        {
            get { return _id; }
        }

        public string Name
        {
            get { return _name; }
        }

        public int Value
        {
            get { return _value; }
        }

        public bool Default
        {
            get { return _default; }
        }

        public int QuestionID
        {
            get { return _questionID; }
        }
        #endregion

        /// <summary>
        /// Frequency levels from 1 (rarely or never) to 4 (very often); zero has no name here, so a
        /// default int Value maps to no level.
        /// </summary>
        public enum RecommendAnswerValue
        {
            RarelyNever = 1,
            Occasionally = 2,
            Often = 3,
            VeryOften = 4
        }
    }
}
