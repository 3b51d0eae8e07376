using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Hia.Fitting.ProductSelection.Recommend
{
    /// <summary>
    /// Question class.
    /// </summary>
    public class RecommendQuestion : INotifyPropertyChanged, IDisposable
    {
        #region Member Variables

        /// <summary>
        /// Owns its image; Dispose releases it, so the image must not be shared with another
        /// question that outlives this one.
        /// </summary>
        private readonly int _id;
        private readonly String _name;
        private readonly String _description;
        private readonly Image _image;

        /// <summary>
        /// Left null by the short constructor; it is filled from DefaultAnswer the first time
        /// SelectedAnswer is read.
        /// </summary>
        private RecommendAnswer _selectedAnswer;
        private readonly List<RecommendAnswer> _answers;

        private bool _disposed;
        #endregion

        #region Enumerations
        /// <summary>
        /// Recommend question ID enumeration.
        /// </summary>
        public enum RecommendQuestionID
        {
            /// <summary>
            /// Reading book/magazine.
            /// </summary>
            ReadingBookMagazine = 1,

            /// <summary>
            /// One-on-one conversations.
            /// </summary>
            OneOnOneConversations = 2,

            /// <summary>
            /// Watching television.
            /// </summary>
            WatchingTelevision = 3,

            /// <summary>
            /// Outdoor activities.
            /// </summary>
            OutdoorActivities = 4,

            /// <summary>
            /// Place of worship/theater.
            /// </summary>
            PlaceOfWorshipTheater = 5,

            /// <summary>
            /// Workplace meetings.
            /// </summary>
            WorkplaceMeetings = 6,

            /// <summary>
            /// Listening to music.
            /// </summary>
            ListeningToMusic = 7,

            /// <summary>
            /// Restaurant.
            /// </summary>
            AtRestaurant = 8,

            /// <summary>
            /// Exposure to recreational (music, lawnmowers, motorcycles, power tools) noise.
            /// </summary>
            ExposureToWorkRecreationalNoise = 9,

            /// <summary>
            /// Parties social gatherings.
            /// </summary>
            PartiesSocialGatherings = 10
        };
        #endregion

        #region Constructor(s)

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">ID.</param>
        /// <param name="name">Name.</param>
        /// <param name="description">Description.</param>
        /// <param name="image">Image.</param>
        /// <param name="answers">Answers.</param>
        public RecommendQuestion( int id, String name, String description, Image image, List<RecommendAnswer> answers )
        {
            _id = id;
            _name = name;
            _description = description;
            _image = image;
            // A null list becomes empty, but then DefaultAnswer throws, and so does any read of
            // SelectedAnswer before a value has been set.
            _answers = ( answers == null ? new List<RecommendAnswer>() : answers );
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">ID.</param>
        /// <param name="name">Name.</param>
        /// <param name="description">Description.</param>
        /// <param name="image">Image.</param>
        /// <param name="selectedAnswer">SelectedAnswer.</param>
        /// <param name="answers">Answers.</param>
        public RecommendQuestion( int id, String name, String description, Image image, RecommendAnswer selectedAnswer, List<RecommendAnswer> answers )
            : this( id, name, description, image, answers )
        {
            _selectedAnswer = selectedAnswer;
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
        /// Image.
        /// </summary>
        public Image Image
        {
            get { return _image; }
        }

        /// <summary>
        /// Default answer.
        /// </summary>
        public RecommendAnswer DefaultAnswer
        {
            get
            {
                // Exactly one answer must be flagged as default; zero or several throw, so the
                // question data has to keep this rule.
                var defaultAnswers = _answers.Where( item => item.Default ).ToList();

                if ( defaultAnswers.Count == 1 )
                {
                    return defaultAnswers[0];
                }
                else if ( defaultAnswers.Count == 0 )
                {
                    throw new Exception( string.Format( CultureInfo.InvariantCulture, "No DefaultAnswer set for question ID = {0} ({1}).", ID.ToString( CultureInfo.InvariantCulture ), Name ) );
                }
                else
                {
                    throw new Exception( string.Format( CultureInfo.InvariantCulture, "More than one DefaultAnswer set for question ID = {0} ({1}).", ID.ToString( CultureInfo.InvariantCulture ), Name ) );
                }
            }
        }

        /// <summary>
        /// Currently selected answer.
        /// </summary>
        public RecommendAnswer SelectedAnswer
        {
            get 
            {
                if ( _selectedAnswer == null )
                {
                    // The default is stored here but no change notification is raised, so bound
                    // views learn of it only through this read.
                    _selectedAnswer = DefaultAnswer;
                }
                
                return _selectedAnswer;
            }
            set
            {
                _selectedAnswer = value;
                // SelectedAnswerValue is derived from this answer, so it is notified as well.
                OnNotifyPropertyChanged( "SelectedAnswer" );
                OnNotifyPropertyChanged( "SelectedAnswerValue" );
            }
        }

        /// <summary>
        /// Currently selected answer value.
        /// </summary>
        public int SelectedAnswerValue
        {
            get
            {
                // Throws if no answer is selected and no single default exists.
                return SelectedAnswer.Value;
            }
            set
            {
                // Find the correct answer and set it.
                foreach ( RecommendAnswer answer in _answers )
                {
                    // If no answer has this value, the selection stays unchanged, yet
                    // SelectedAnswerValue is still notified. If several answers match, the last
                    // one wins.
                    if (answer.Value == (int)value)
                    {
                        SelectedAnswer = answer;
                    }
                }
                OnNotifyPropertyChanged("SelectedAnswerValue");
            }
        }

        /// <summary>
        /// Possible answers.
        /// </summary>
        public List<RecommendAnswer> Answers
        {
            get { return _answers; }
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

        #region IDisposable Members

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            // The guard makes repeated Dispose calls harmless.
            if ( !_disposed )
            {
                if ( _image != null )
                {
                    _image.Dispose();
                }

                _disposed = true;
            }
        }
        #endregion
    }
}
