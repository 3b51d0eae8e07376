using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// This class represents an ordered list of calculations used to 
    /// determine a curve. The first calculation in the list is presumed
    /// to represent the calculation as it was originally entered into this
    /// class as a target curve. This first calculation could actually be
    /// a calculation of a set of points that define the desired target
    /// condition. One of the evaluations presented to the audiologist is
    /// the movement of the target curve calculation to the top of the list
    /// presented in the EvaluationWindow. Once the target has been moved
    /// to the top of the list it represents the audiologists choice of either
    /// the desired calcuation or one of the other calclations.
    /// </summary>
    public class CurveCalculation
    {
        // We need a static variable so that we can record the pure internal calculations without
        // resorting to changing all the method signatures, moreover, this is an insider job and 
        // we don't care to set this up as an instance variable, there is not much value in that.

        /// <summary>
        /// When TrackCalculations = true, this class will record all intermediate calculations to this curve calculation.
        /// This is used as an aide in debugging, to trace to intermediate values within the instantiation and summation
        /// of the calculations.  This should be set to false for all normal programming operations.
        /// </summary>
        private static bool _TrackCalculations = false;
        /// <summary>
        /// The final calculated value of this CurveCalculation.
        /// </summary>
        private Curve m_result;
        /// <summary>
        /// This lock covers only the static flag. m_subCalculations and m_result are not locked.
        /// </summary>
        private readonly static object _TrackCalculationsLock = new object();

        /// <summary>
        /// When TrackCalculations = true, this class will record all intermediate calculations to this curve calculation.
        /// This is used as an aide in debugging, to trace to intermediate values within the instantiation and summation
        /// of the calculations.  This should be set to false for all normal programming operations.
        /// </summary>
        public static bool TrackCalculations
        {
            get { lock (_TrackCalculationsLock) { return _TrackCalculations; } }
            set { lock (_TrackCalculationsLock) { _TrackCalculations = value; } }
        }


        /// <summary>
        /// Filled only while TrackCalculations is true.
        /// </summary>
        private List<CurveCalculation> m_subCalculations = new List<CurveCalculation>();
        private int[] _outputFrequencies;

        public CurveCalculation(Curve curve, string staticDescription, string dynamicMetadata)
        {
            m_result = curve;
            StaticDescription = staticDescription;
            DynamicMetadata = dynamicMetadata;
        }

        /// <summary>
        /// Use this string to provide a brief description of this calculation. This string
        /// will be presented to the audiologist in the EvaluationWindow.
        /// </summary>
        public string StaticDescription { get; set; }

        /// <summary>
        /// A string representation of dynamic data associated with the calculation.  This means,
        /// for example, if the calculation is dependent on an input level, then the dynamic
        /// data would be a representation of the input level.
        /// </summary>
        public string DynamicMetadata { get; private set; }
        /// <summary>
        /// Use this string to provide a detailed description of this calculation.  Besides
        /// being used for debug info, it's used by the EvappImplementation to differentiate
        /// between 40 & 65dB SPL loudness calculations.
        /// </summary>
        public string DetailedDescription { get; set; }

        public virtual Curve GetResult()
        {
            // With no output frequencies set, this returns m_result itself rather than a copy, so
            // callers that change it change this calculation.
            return GetCurveInOutputFrequencies(m_result);
        }
   
        protected Curve GetCurveInOutputFrequencies(Curve curve)
        {
            Curve output = curve;
            if (output != null && _outputFrequencies != null)
            {
                // Resamples to exactly the output frequencies by interpolation into a new Curve.
                output = new Curve(_outputFrequencies, output.GetValuesForFrequencySetInterpolated(_outputFrequencies));
            }
            return output;
        }

        public IEnumerable<CurveCalculation> SubCalculations
        { get { return m_subCalculations; } }

        public virtual void CopyValuesFrom(Curve curve)
        {
            // The base class has no storage for this; only subclasses implement it.
            throw new NotImplementedException("Only subclasses have this implemented");
        }

        public virtual void SetResult(CurveCalculation calculation)
        {
            TrackCalculation(calculation);
            // Cloned because GetResult can return the source's own m_result, and later in-place
            // Add/Subtract calls would otherwise change the source.
            m_result = calculation.GetResult().CloneCurve();
        }

        public virtual void Add(CurveCalculation calculation)
        {
            TrackCalculation("Add", calculation);
            m_result.AddCurve(calculation.GetResult());
        }

        public virtual void Subtract(CurveCalculation calculation)
        {
            TrackCalculation("Subtract", calculation);
            m_result.SubtractCurve(calculation.GetResult());
        }

        /// <summary>
        /// Adds in the linear domain. With Factor 10, 60 dB plus 60 dB gives 10*log10(2e6), about
        /// 63.0 dB. With Factor 20 the result is about 66.0 dB.
        /// </summary>
        public virtual void AddLinear(CurveCalculation calculation, int Factor)
        {
            TrackCalculation("Add Linear", calculation);
            Curve otherCurve = calculation.GetResult();
            // Keys are copied because m_result is written inside the loop. otherCurve must hold
            // every frequency in m_result.
            foreach (int freq in m_result.Keys.ToArray())
            {
                // Convert from dB to linear.
                double currentLinear = DBtoLinear(m_result[freq], Factor);
                double otherLinear = DBtoLinear(otherCurve[freq], Factor);
                // Add linear values.
                double sumLinear = currentLinear + otherLinear;
                // Convert back to dB and reset values.
                m_result[freq] = LinearToDB(sumLinear, Factor);
            }
        }

        public virtual void LimitBy(CurveCalculation calculation)
        {
            TrackCalculation("Limit By", calculation);
            m_result.LimitBy(calculation.GetResult());
        }

        public void TrackCalculation(CurveCalculation calculation)
        {
            if (TrackCalculations)
            {
                // Cloning first detaches m_result from curves that earlier tracked steps recorded,
                // so the coming change does not alter them.
                CloneCurrentResult();
                // Records the calculation directly, without the named wrapper the protected
                // overload adds.
                m_subCalculations.Add(calculation);
            }
        }

        protected void TrackCalculation(string operation, CurveCalculation calculation)
        {
            if (TrackCalculations)
            {
                CloneCurrentResult();
                CurveCalculation subCalc = new CurveCalculation(
                    GetResult(), 
                    string.Format(CultureInfo.InvariantCulture, "{0} {1}", operation, calculation.StaticDescription), 
                    calculation.DynamicMetadata);
                subCalc.m_subCalculations.Add(calculation);
                m_subCalculations.Add(subCalc);
            }
        }

        protected virtual void CloneCurrentResult()
        {
            m_result = m_result.CloneCurve();
        }

        public static double LinearToDB(double linear, int factor)
        {
            // Zero or negative linear values map to 0 dB instead of negative infinity or NaN.
            if (linear <= 0.0)
                return 0.0;
            else
                return factor * Math.Log10(linear);
        }

        public static double DBtoLinear(double db, int factor)
        {
            // The dB value is divided by factor: 20 dB with factor 10 gives 100, and with factor
            // 20 gives 10.
            return Math.Pow(10.0, (db / (double)factor));
        }


        /// <summary>
        /// Use this method to create CurveCalculations that bear upon response calculations.
        /// </summary>
        public static CurveCalculation CreateResponseCalculation(int inputLevel, InputStimulus inputStimulus)
        {
            // HeadRoom input becomes "Max Output". Every other level is labelled by its
            // InputLevel.
            if (Corrections.DetermineInputLevel(inputLevel) == InputLevel.HeadRoom)
            {
                return new CurveCalculation(new Curve(),
                    "Max Output",
                    string.Format(CultureInfo.InvariantCulture, "{0} dB Sinusoid", inputLevel)
                    );
            }
            else
            {
                InputLevel level = Corrections.DetermineInputLevel(inputLevel);
                // Average is shown as "Moderate"; other levels use the enum name. The metadata
                // shows the level, not the numeric inputLevel.
                string levelString = (level == InputLevel.Average) ? "Moderate" : level.ToString();
                return new CurveCalculation(new Curve(),
                        string.Format(CultureInfo.InvariantCulture, "{0} Response", levelString),
                        string.Format(CultureInfo.InvariantCulture, "{0} dB SPL {1}", level, inputStimulus)
                        );
            }
        }

        public void SetOutputFrequencies(int[] outputFrequencies)
        {
            // Stores the array reference. Null turns resampling in GetResult off.
            _outputFrequencies = outputFrequencies;
        }
    }
}
