/*
 * Holds the outputs of a max stable gain calculation: time-domain and sub-band filter sets, bulk
 * delay, and FBC-on and FBC-off curves for omni, directional and optionally high-frequency
 * directional paths. It also holds per-bin frequencies, validity, per-curve success flags,
 * per-frequency error levels and optional NLMS coefficients. The constructors copy every input
 * array into new arrays, so later changes to the caller's arrays do not reach the result. The
 * getters return the stored arrays themselves, so writing into one changes the result for every
 * holder. Only ResidualNlmsCoefficient can be replaced after construction, and it is kept without
 * copying.
 */
using System;

namespace Zenrovio.Hia.Engineering.Firmware
{
    public class MaxStableGainResults
    {
        #region Data Members
        private double[][] _timeDomainFilters;
        private double _bulkDelay;
        private double[][] _subBandFilters;
        /// <summary>
        /// Contains the limit feedback on curve
        /// </summary>
        private double[] _fbcOnOmniCurve;
        /// <summary>
        /// Contains the limit feedback on directional curve
        /// </summary>
        private double[] _fbcOnDirectionalCurve;
        /// <summary>
        /// Contains the HF limit feedback on directional curve
        /// </summary>
        private double[] _fbcOnHFDirectionalCurve;
        /// <summary>
        /// Contains the limit feedback off curve
        /// </summary>
        private double[] _fbcOffOmniCurve;
        /// <summary>
        /// Contains the limit feedback off directional curve
        /// </summary>
        private double[] _fbcOffDirectionalCurve;
        /// <summary>
        /// Contains the HF limit feedback off curve
        /// </summary>
        private double[] _fbcOffHFDirectionalCurve;
        /// <summary>
        /// Contains the frequency per bin
        /// </summary>
        private double[] _frequencyHz;
        /// <summary>
        /// Contains MSG validity information
        /// </summary>
        private MaxStableGainValidity _validity;
        /// <summary>
        /// Contsins MSG success values per curve
        /// </summary>
        private bool[] _successValue;
        /// <summary>
        /// Contains REM Error results
        /// </summary>
        private double[] _erledB;
        /// <summary>
        /// Contains the NLMS coefficients, if any
        /// </summary>
        private double[][] _residualNlmsCoefficient;
        #endregion
        #region Constructor

        /// <summary>
        /// Constructor for traditional noahlink MSG
        /// </summary>
        public MaxStableGainResults(double[][] timeDomainFilters,
                                    double bulkDelay,
                                    double[][] subBandFilters,
                                    double[] fbcOnOmniCurve,
                                    double[] fbcOnDirectionalCurve,
                                    double[] fbcOffOmniCurve,
                                    double[] fbcOffDirectionalCurve,
                                    double[] frequencyHz,
                                    MaxStableGainValidity validity,
                                    bool[] successValue,
                                    double[] erledB) 
        {
            // On a jagged array GetLength(0) is the row count. Every array argument and every row
            // must be non-null, or a NullReferenceException ends construction.
            uint numFilters = (uint)timeDomainFilters.GetLength(0);

            _timeDomainFilters = new double[numFilters][];

            // Each row is sized from its own source row, so ragged sets keep their shape; for
            // example, source rows of 64 and 32 taps give copied rows of 64 and 32.
            for (uint i = 0; i < numFilters; i++)
            {
                _timeDomainFilters[i] = new double[timeDomainFilters[i].Length];
            }

            uint numBands = (uint)subBandFilters.GetLength(0);
            _subBandFilters = new double[numBands][];

            // Sub-band rows are allocated the same way, one new row per source band with that
            // band's length.
            for (uint i = 0; i < numBands; i++)
            {
                _subBandFilters[i] = new double[subBandFilters[i].Length];
            }

            // This constructor leaves both high-frequency directional curves null; only the JMA
            // constructor fills them.
            _fbcOnOmniCurve = new double[fbcOnOmniCurve.Length];
            _fbcOnDirectionalCurve = new double[fbcOnDirectionalCurve.Length];
            _fbcOffOmniCurve = new double[fbcOffOmniCurve.Length];
            _fbcOffDirectionalCurve = new double[fbcOffDirectionalCurve.Length];
            _frequencyHz = new double[frequencyHz.Length];
            _erledB = new double[erledB.Length];
            _successValue = new bool[successValue.Length];
            

            _bulkDelay = bulkDelay;
            // Copying element by element into the new rows makes the filter data independent of
            // the caller's jagged arrays, not just of the outer array.
            for (uint i = 0; i < numFilters; i++)
            {
                timeDomainFilters[i].CopyTo(_timeDomainFilters[i], 0);
            }
            for (uint i = 0; i < numBands; i++)
            {
                subBandFilters[i].CopyTo(_subBandFilters[i], 0);
            }
            fbcOnOmniCurve.CopyTo(_fbcOnOmniCurve, 0);
            fbcOffOmniCurve.CopyTo(_fbcOffOmniCurve, 0);
            fbcOnDirectionalCurve.CopyTo(_fbcOnDirectionalCurve, 0);
            fbcOffDirectionalCurve.CopyTo(_fbcOffDirectionalCurve, 0);
            frequencyHz.CopyTo(_frequencyHz, 0);
            _validity = validity;
            erledB.CopyTo(_erledB, 0);
            successValue.CopyTo(_successValue, 0);
        }

        /// <summary>
        /// Constructor for JMA based MSG
        /// </summary>
        public MaxStableGainResults(double[][] timeDomainFilters,
                                    double bulkDelay,
                                    double[][] subBandFilters,
                                    double[] fbcOnOmniCurve,
                                    double[] fbcOnDirectionalCurve,
                                    double[] fbcOnHFDirectionalCurve,
                                    double[] fbcOffOmniCurve,
                                    double[] fbcOffDirectionalCurve,
                                    double[] fbcOffHFDirectionalCurve,
                                    double[] frequencyHz,
                                    MaxStableGainValidity validity,
                                    bool[] successValue,
                                    double[] erledB)
            : this(timeDomainFilters,
                   bulkDelay, 
                   subBandFilters, 
                   fbcOnOmniCurve, 
                   fbcOnDirectionalCurve, 
                   fbcOffOmniCurve, 
                   fbcOffDirectionalCurve, 
                   frequencyHz, 
                   validity, 
                   successValue,
                   erledB)
        {
            // Runs after the chained constructor has copied every shared field, and adds only the
            // two high-frequency curves; both must be non-null.
            _fbcOnHFDirectionalCurve = new double[fbcOnHFDirectionalCurve.Length];
            _fbcOffHFDirectionalCurve = new double[fbcOffHFDirectionalCurve.Length];

            fbcOnHFDirectionalCurve.CopyTo(_fbcOnHFDirectionalCurve, 0);
            fbcOffHFDirectionalCurve.CopyTo(_fbcOffHFDirectionalCurve, 0);
        }
        #endregion
        #region Properties
        public double BulkDelay
        {
            get { return _bulkDelay; }
        }
        public double[][] SubBandFilters
        {
            get { return _subBandFilters; }
        }
        public double[] FbcOnOmniCurve
        {
            get
            {
                return _fbcOnOmniCurve;
            }
        }
        public double[] FbcOnDirectionalCurve
        {
            get
            {
                return _fbcOnDirectionalCurve;
            }
        }
        /// <summary>
        /// Null when the traditional constructor was used.
        /// </summary>
        public double[] FbcOnHFDirectionalCurve
        {
            get
            {
                return _fbcOnHFDirectionalCurve;
            }
        }
        public double[] FbcOffOmniCurve
        {
            get
            {
                return _fbcOffOmniCurve;
            }
        }
        public double[] FbcOffDirectionalCurve
        {
            get
            {
                return _fbcOffDirectionalCurve;
            }
        }

        /// <summary>
        /// Null when the traditional constructor was used.
        /// </summary>
        public double[] FbcOffHFDirectionalCurve
        {
            get
            {
                return _fbcOffHFDirectionalCurve;
            }
        }

        public double[] FrequencyHz
        {
            get { return _frequencyHz; }
        }
        public MaxStableGainValidity Validity
        {
            get { return _validity; }
        }
        public bool[] SuccessValue
        {
            get { return _successValue; }
        }
        public double[] ErledB
        {
            get
            {
                return _erledB;
            }
        }
        /// <summary>
        /// Returns the copied rows directly; a write into a row changes this result.
        /// </summary>
        public double[][] TimeDomainFilter
        {
            get
            {
                return _timeDomainFilters;
            }
        }
        /// <summary>
        /// The only member settable after construction. It stays null unless set, and unlike the
        /// constructor arguments the assigned array is stored as given.
        /// </summary>
        public double[][] ResidualNlmsCoefficient
        {
            get
            {
                return _residualNlmsCoefficient;
            }
            set
            {
                _residualNlmsCoefficient = value;
            }
        }
        #endregion
    }
}
