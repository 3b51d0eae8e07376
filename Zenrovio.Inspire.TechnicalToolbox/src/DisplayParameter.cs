using System;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    /// <summary>
    /// Plain row for the technical display. Index holds the parameter's channel as an int, and
    /// AcousticValue is null when the identifier has no acoustic counterpart.
    /// </summary>
    public class DisplayParameter
    {
        /// <summary>
        /// a digital parameter ID as found in the data 
        /// </summary>
        public string ParameterIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// Channel number of this parameter
        /// </summary>
        public int Index
        {
            get;
            set;
        }

        /// <summary>
        /// Parameter digital value
        /// </summary>
        public double DigitalValue
        {
            get;
            set;
        }

        /// <summary>
        /// the parameter acoustic value IF it exists
        /// </summary>
        public double? AcousticValue
        {
            get;
            set;
        }

        /// <summary>
        /// the desired parameter description
        /// </summary>
        public string ParameterDescription
        {
            get;
            set;
        }
    }
}
