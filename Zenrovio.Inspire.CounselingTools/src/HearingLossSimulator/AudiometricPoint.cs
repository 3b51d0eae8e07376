/*
 * Holds one audiogram point as read-only frequency, level, type and hidden flag, all fixed at
 * construction. It derives from them how the point should be displayed.
 */
using System;
using System.Globalization;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.CounselingTools.HearingLossSimulator
{
    public class AudiometricPoint
    {
        #region Private Members

        private double _level;
        private int _frequency;
        private AudiogramPointType _audiogramPointType;
        /// <summary>
        /// Takes precedence over the point type when the display type is chosen.
        /// </summary>
        private bool _IsHidden;
        #endregion Private Members


        #region Constructor

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="frequency">the frequency.  Use the "EnumerationInfo" class to retreive the LocalizedString</param>
        /// <param name="level">the level</param>
        /// <param name="audiogramPointType">the type</param>
        public AudiometricPoint(int frequency, double level, AudiogramPointType audiogramPointType)
          : this(frequency, level, audiogramPointType, false)
        {
        }

        /// <summary>
        /// The three-argument constructor calls this one with isHidden false, so only callers using
        /// this overload can create hidden points.
        /// </summary>
        public AudiometricPoint(int frequency, double level, AudiogramPointType audiogramPointType, bool isHidden)
        {
            _frequency = frequency;
            _level = level;
            _audiogramPointType = audiogramPointType;
            _IsHidden = isHidden;
        }

        #endregion Constructor


        #region Public Properties

        /// <summary>
        /// the level
        /// </summary>
        public double Level
        {
            get { return _level; }
        }

        /// <summary>
        /// the frequency. Use the "EnumerationInfo" class to retreive the LocalizedString
        /// </summary>
        public int Frequency
        {
            get { return _frequency; }
        }

        /// <summary>
        /// The point type
        /// </summary>
        public AudiogramPointType AudiogramPointType
        {
            get { return _audiogramPointType; }
        }

        /// <summary>
        /// A hidden point displays as None whatever its type. Otherwise a NoResponse point displays
        /// as NoResponse. Every other point type falls to Normal.
        /// </summary>
        public AudiogramPointDisplayType AudiogramPointDisplayType
        {
            get
            {
                // The hidden check comes first, so a hidden NoResponse point still gives None.
                if (_IsHidden)
                {
                    return AudiogramPointDisplayType.None;
                }
                
                switch (AudiogramPointType)
                {
                    case AudiogramPointType.NoResponse: return AudiogramPointDisplayType.NoResponse;
                    default: return AudiogramPointDisplayType.Normal;
                }
            }
        }

        public bool IsHidden
        {
            get { return _IsHidden; }
        }

        #endregion Public Properties


        #region Public Methods

        /// <summary>
        /// For debugging callers
        /// </summary>
        /// <returns>String representation of this object</returns>
        public override string ToString()
        {
            // The invariant culture always writes a period as the decimal mark, so frequency 1000
            // and level 22.5 give "1000,22.5" in every locale. A comma decimal mark would clash
            // with the comma separator.
            return String.Format(CultureInfo.InvariantCulture, "{0},{1}", _frequency, _level);
        }

        #endregion Public Methods
    
    }
}
