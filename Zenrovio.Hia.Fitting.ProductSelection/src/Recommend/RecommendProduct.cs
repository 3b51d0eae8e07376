using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.ProductSelection.Recommend
{
    /// <summary>
    /// Class to hold product information.
    /// </summary>
    public class RecommendProduct : INotifyPropertyChanged
    {
        #region Member Variables

        /// <summary>
        /// Identity, display data and answer weights are fixed at construction; only the selection,
        /// score, memory count and notes change afterwards.
        /// </summary>
        private readonly int _id;
        private readonly String _name;
        private readonly String _description;
        private readonly int _value;
        /// <summary>
        /// Drives the memory-count rules: the LatestWireless type always gets 4 memories and its
        /// text reads as "all" rather than "four".
        /// </summary>
        private readonly RecommendProductType.RecommendProductTypeID _productType;
        private readonly String[] _features;
        private readonly String[] _environments;

        private bool _selected;
        private double _matrixScore;
        private int _memoryDevicesRecommended;
        private String _userPreferenceNotes;

        /// <summary>
        /// Keyed by answer ID rather than question ID, so CalculateMatrixScore looks up each
        /// question's selected answer ID directly in this map.
        /// </summary>
        private readonly Dictionary<int, RecommendProductAnswer> _productAnswers;
        private readonly Image _instrumentImage; 
        #endregion

        #region Enumerations

        /// <summary>
        /// Recommend Product ID enumeration.
        /// </summary>
        public enum RecommendProductID
        {
            /// <summary>
            /// Value 10.
            /// </summary>
            Value10 = 8,

            /// <summary>
            /// Value 9.
            /// </summary>
            Value9 = 9,

            /// <summary>
            /// Value 8.
            /// </summary>
            Value8 = 10,

            /// <summary>
            /// Value 7.
            /// </summary>
            Value7 = 5,

            /// <summary>
            /// Value 6.
            /// </summary>
            Value6 = 6,

            /// <summary>
            /// Value 5.
            /// </summary>
            Value5 = 7,

            /// <summary>
            /// Value 4.
            /// </summary>
            Value4 = 1,

            /// <summary>
            /// Value 3.
            /// </summary>
            Value3 = 2,

            /// <summary>
            /// Value 2.
            /// </summary>
            Value2 = 3,

            /// <summary>
            /// Value 1.
            /// </summary>
            Value1 = 4
        };
        #endregion

        #region Constructor(s)

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">ID. The id belongs to either ProductTypeID or InstrumentListID depending on the context of the enum.</param>
        /// <param name="name">Name.</param>
        /// <param name="description">Description.</param>
        /// <param name="image">Instrument Image.</param>
        /// <param name="value">Value.</param>
        /// <param name="features">Features.</param>
        /// <param name="environments">Environments.</param>
        /// <param name="productAnswers">Product answers.</param>
        /// <param name="productType">Product type.</param>
        public RecommendProduct( int id, String name, String description, Image image, int value, String[] features, String[] environments, Dictionary<int, RecommendProductAnswer> productAnswers, RecommendProductType.RecommendProductTypeID productType )
        {
            _id = id;
            _name = name;
            _description = description;
            _instrumentImage = image;
            _value = value;
            _productType = productType;
            _features = features;
            _environments = environments;

            _selected = false;
            _matrixScore = 0.0;
            _memoryDevicesRecommended = 0;
            _userPreferenceNotes = string.Empty;

            // A null map becomes empty, so lookups never hit null; any scoring against it then
            // throws because no answer can be found.
            _productAnswers = ( productAnswers == null ? new Dictionary<int, RecommendProductAnswer>() : productAnswers );
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">ID.</param>
        /// <param name="name">Name.</param>
        /// <param name="description">Description.</param>
        /// <param name="image">Instrument Image.</param>
        /// <param name="value">Value.</param>
        /// <param name="features">Features.</param>
        /// <param name="environments">Environments.</param>
        /// <param name="productAnswers">Product answers.</param>
        /// <param name="selected">Selected.</param>
        /// <param name="matrixScore">Matrix score.</param>
        /// <param name="memoryDevicesRecommended">Memory devices recommended.</param>
        /// <param name="userPreferenceNotes">User preference notes.</param>
        /// <param name="productType">Product type.</param>
        public RecommendProduct( int id, String name, String description, Image image, int value, String[] features, String[] environments, Dictionary<int, RecommendProductAnswer> productAnswers, bool selected, double matrixScore, int memoryDevicesRecommended, String userPreferenceNotes, RecommendProductType.RecommendProductTypeID productType )
            : this( id, name, description, image, value, features, environments, productAnswers, productType )
        {
            // Runs after the chained constructor, so these restored values overwrite the defaults
            // it set.
            _selected = selected;
            _matrixScore = matrixScore;
            _memoryDevicesRecommended = memoryDevicesRecommended;
            // Null notes are stored as an empty string, the same rule the UserPreferenceNotes
            // setter keeps.
            _userPreferenceNotes = ( userPreferenceNotes == null ? string.Empty : userPreferenceNotes );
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
        /// Product type ID.
        /// </summary>
        public RecommendProductType.RecommendProductTypeID ProductType
        {
            get { return _productType; }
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
        /// Instrument image.
        /// </summary>
        public Image InstrumentImage
        {
            get { return _instrumentImage; }
        }

        /// <summary>
        /// Value.
        /// </summary>
        public int Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Features.
        /// </summary>
        public String[] Features
        {
            // Hands back the stored array itself, so a caller can change its elements in place.
            get { return _features; }
        }

        /// <summary>
        /// Environments.
        /// </summary>
        public String[] Environments
        {
            get { return _environments; }
        }

        /// <summary>
        /// Selected flag.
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
        /// Matrix Score.
        /// </summary>
        public double MatrixScore
        {
            get { return _matrixScore; }
        }

        /// <summary>
        /// Number of memory devices recommended for the products of this type.
        /// </summary>
        public int MemoryDevicesRecommended
        {
            get { return _memoryDevicesRecommended; }
            set
            {
                // MemoryDevicesRecommendedText is derived from this value, so both change
                // notifications are raised to keep a bound text display current.
                _memoryDevicesRecommended = value;
                OnNotifyPropertyChanged( "MemoryDevicesRecommended" );
                OnNotifyPropertyChanged( "MemoryDevicesRecommendedText" );
            }
        }

        /// <summary>
        /// Human-readable text describing the number of memory devices recommended.
        /// </summary>
        public string MemoryDevicesRecommendedText
        {
            get
            {
                // Only 0, 2 and 4 are valid, the three values CalculateMemoryDevicesRecommended
                // can produce; any other value set from outside makes this getter throw.
                if ( MemoryDevicesRecommended == 0 )
                {
                    return AudiologyTranslator.GetString( InspireStringEnums.AudiologyStringKeys.VirtualCareMemoryDevicesNone );
                }
                else if ( MemoryDevicesRecommended == 2 )
                {
                    return AudiologyTranslator.GetString( InspireStringEnums.AudiologyStringKeys.VirtualCareMemoryDevicesTwo );
                }
                else if ( MemoryDevicesRecommended == 4 )
                {
                    if ( _productType == RecommendProductType.RecommendProductTypeID.LatestWireless )
                    {
                        return AudiologyTranslator.GetString( InspireStringEnums.AudiologyStringKeys.VirtualCareMemoryDevicesAll );
                    }
                    else
                    {
                        return AudiologyTranslator.GetString( InspireStringEnums.AudiologyStringKeys.VirtualCareMemoryDevicesFour );
                    }
                }
                else
                {
                    throw new Exception( "The number of Memory Devices Recommended for this product is invalid; expecting 0, 2, or 4 but was: " + MemoryDevicesRecommended.ToString( CultureInfo.InvariantCulture ) );
                }
            }
        }

        /// <summary>
        /// User preference notes.
        /// </summary>
        public String UserPreferenceNotes
        {
            get { return _userPreferenceNotes; }
            set
            {
                // Null is turned into an empty string so that readers never see null. No change
                // notification is raised here.
                if ( value == null )
                {
                    value = string.Empty;
                }

                _userPreferenceNotes = value;
            }
        }

        /// <summary>
        /// Product answers.
        /// </summary>
        public Dictionary<int, RecommendProductAnswer> ProductAnswers
        {
            get { return _productAnswers; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Update the product matrix score based on the product answers and current question answers.
        /// </summary>
        /// <param name="questions">Questions.</param>
        public void CalculateMatrixScore( ObservableCollection<RecommendQuestion> questions )
        {
            try
            {
                // Reset first so repeated calls do not add up. If it fails partway, the score
                // holds a partial sum.
                _matrixScore = 0.0;

                foreach ( RecommendQuestion question in questions )
                {
                    RecommendProductAnswer productAnswer;

                    // Reading SelectedAnswer may fall back to the question's default and throw if
                    // that default is missing or not unique; the catch below wraps that as well.
                    if ( _productAnswers.TryGetValue( question.SelectedAnswer.ID, out productAnswer ) )
                    {
                        // The score is the sum of the weights of this product's entries for the
                        // selected answers. For example, weights 1.5, 2 and 0.5 give 4.0.
                        _matrixScore += productAnswer.AnswerWeight;
                    }
                    else
                    {
                        // Every question must have a weight for this product; a missing entry
                        // aborts scoring instead of counting as zero.
                        throw new Exception( string.Format( CultureInfo.InvariantCulture, "Could not find an answer for question ID = {0} ({1}), product ID = {2} ({3}).", question.ID.ToString( CultureInfo.InvariantCulture ), question.Name, ID.ToString( CultureInfo.InvariantCulture ), Name ) );
                    }
                }
            }
            catch ( Exception ex )
            {
                // Wraps the failure with the product ID and name and keeps the cause as the inner
                // exception.
                throw new Exception( string.Format( CultureInfo.InvariantCulture, "An exception occurred calculating the matrix score for product ID = {0} ({1}).", ID.ToString( CultureInfo.InvariantCulture ), Name ), ex );
            }
        }

        /// <summary>
        /// Calculate the number of memory devices recommended for this product based on the question set and selection status.
        /// </summary>
        /// <param name="questions">Question set.</param>
        public void CalculateMemoryDevicesRecommended( ObservableCollection<RecommendQuestion> questions )
        {
            try
            {
                // Checked before the selection state, so a LatestWireless product gets 4 even when
                // it is not selected.
                if ( _productType == RecommendProductType.RecommendProductTypeID.LatestWireless )
                {
                    MemoryDevicesRecommended = 4;
                    return;
                }

                if ( !_selected )
                {
                    MemoryDevicesRecommended = 0;
                    return;
                }

                // Answers with value 3 or 4 are the ones counted as difficulty answers.
                List<RecommendQuestion> questionResponsesThreeFour = questions.Where( item => item.SelectedAnswer.Value == 3 || item.SelectedAnswer.Value == 4 ).ToList();

                // If customer gave lots of difficulty answers, force 4 memory.
                if ( questionResponsesThreeFour.Count >= 4 )
                {
                    MemoryDevicesRecommended = 4;
                    return;
                }

                // Indexing [0] requires a ListeningToMusic question in the set; without one this
                // throws, and the catch wraps it.
                RecommendQuestion question = questions.Where( item => item.ID == (int) RecommendQuestion.RecommendQuestionID.ListeningToMusic ).ToList()[0];
                if ( question.SelectedAnswer.Value == 3 || question.SelectedAnswer.Value == 4 )
                {
                    // Both ListeningToMusic and PartiesSocialGatherings must be answered 3 or 4 to
                    // reach 4 memories. PartiesSocialGatherings is only looked up when the music
                    // test passes.
                    question = questions.Where( item => item.ID == (int) RecommendQuestion.RecommendQuestionID.PartiesSocialGatherings ).ToList()[0];
                    if ( question.SelectedAnswer.Value == 3 || question.SelectedAnswer.Value == 4 )
                    {
                        MemoryDevicesRecommended = 4;
                        return;
                    }
                }

                // A selected product that reaches no rule above gets 2.
                MemoryDevicesRecommended = 2;
            }
            catch ( Exception ex )
            {
                throw new Exception( string.Format( CultureInfo.InvariantCulture, "An exception occurred calculating the number of memory devices recommended for product ID = {0} ({1}).", ID.ToString( CultureInfo.InvariantCulture ), Name ), ex );
            }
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
        /// <param name="propertyName">The String value name of the property</param>
        private void OnNotifyPropertyChanged( string propertyName )
        {
            if ( PropertyChanged != null )
            {
                PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
            }
        }
        #endregion
    }
}
