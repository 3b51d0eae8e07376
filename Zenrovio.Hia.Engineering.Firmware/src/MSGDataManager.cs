using System;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Container class for the Digital MSG Curves
    /// </summary>
    public class MSGDataManager
    {
        #region private members

        /// <summary>
        /// Stored curve for the Digital MSG ON-Omni Curve
        /// </summary>
        private double[] m_DigitalMSGOnOmniCurve;

        /// <summary>
        /// Stored curve for the Digital MSG OFF-Omni Curve
        /// </summary>
        private double[] m_DigitalMSGOffOmniCurve;

        /// <summary>
        /// Stored curve for the Digital MSG for ON-Directional
        /// </summary>
        private double[] m_DigitalMSGOnDirectionalCurve;

        /// <summary>
        /// Stored curve for the Digital MSG for OFF-Directional
        /// </summary>
        private double[] m_DigitalMSGOffDirectionalCurve;

        /// <summary>
        /// Stored curve for the Digital MSG for ON-Directional HFO_COMP
        /// </summary>
        private double[] m_DigitalMSGOnHFDirectionalCurve;

        /// <summary>
        /// Stored curve for the Digital MSG for OFF-Directional HFO_COMP
        /// </summary>
        private double[] m_DigitalMSGOffHFDirectionalCurve;

        /// <summary>
        /// Stored Frequency extent for the Digital MSG Curves in Hz.
        /// </summary>
        private int[] m_DigitalMSGFrequencyHz;

        /// <summary>
        /// Holds the Max stable gain inputs used to pass over to MSGL
        /// </summary>
        private MaxStableGainInputs _MSGInputs;

        /// <summary>
        /// Holds the results from MSGL
        /// </summary>
        private MaxStableGainResults _MSGResults;
        #endregion

        /// <summary>
        /// Standard constructor - clears all stored curves
        /// </summary>
        public MSGDataManager()
        {
            // Every curve starts out null, so each getter returns an empty ModelElements until a
            // setter stores valid data.
            this.ClearDigitalMSGCurves();
        }

        /// <summary>
        /// Gets the on-omni digital MSG curve.
        /// This is the ON-omni amplitude response from the FBC in itself.
        /// </summary>
        /// <returns>
        /// Returns a ModelElements object holding the curve and its frequencies,
        /// or an empty one if there is no curve to retrieve.
        /// </returns>
        public ModelElements GetOnOmniDigitalMSGCurve()
        {
            // Each getter copies the stored curve and frequencies into fresh arrays, so a caller
            // can change the returned data without touching what is stored here.
            ModelElements ADMctrl = new ModelElements();
            if (m_DigitalMSGOnOmniCurve != null)
            {
                var data = new double[m_DigitalMSGOnOmniCurve.Length];
                var freq = new int[m_DigitalMSGFrequencyHz.Length];
                // The loop length comes from the frequency vector, not the curve. A curve shorter
                // than the frequency vector throws IndexOutOfRangeException. A longer curve leaves
                // its trailing entries as 0 in the copy. If a curve is stored but
                // SetDigitalFrequency was never called, the frequency vector is null and this
                // throws NullReferenceException.
                for (int i = 0; i < m_DigitalMSGFrequencyHz.Length; i++)
                {
                    data[i] = m_DigitalMSGOnOmniCurve[i];
                    freq[i] = m_DigitalMSGFrequencyHz[i];
                }
                ADMctrl.MultipleInputs = data;
                ADMctrl.Frequencies = freq;
            }
            return ADMctrl;
        }

        /// <summary>
        /// Stores the curve data for the Digital MSG ON-Omni response
        /// </summary>
        /// <param name="fbcOnOmniCurveData">array of values (dB)</param>
        public void SetOnOmniDigitalMSGCurve(double[] fbcOnOmniCurveData)
        {
            // The old curve is dropped first. Passing null or an all-zero array therefore clears
            // this curve rather than leaving the previous one in place.
            m_DigitalMSGOnOmniCurve = null;
            if (IsCurveDataValid(fbcOnOmniCurveData))
            {
                // The caller's array is stored by reference. Changes the caller makes to it
                // afterwards show up in later getter results.
                m_DigitalMSGOnOmniCurve = fbcOnOmniCurveData;
            }
        }

        /// <summary>
        /// Gets the off-omni digital MSG curve.
        /// This is the OFF-omni amplitude response from the FBC in itself.
        /// </summary>
        /// <returns>
        /// Returns a ModelElements object holding the curve and its frequencies,
        /// or an empty one if there is no curve to retrieve.
        /// </returns>
        public ModelElements GetOffOmniDigitalMSGCurve()
        {
            ModelElements ADMctrl = new ModelElements();
            if (m_DigitalMSGOffOmniCurve != null)
            {
                var data = new double[m_DigitalMSGOffOmniCurve.Length];
                var freq = new int[m_DigitalMSGFrequencyHz.Length];
                for (int i = 0; i < m_DigitalMSGFrequencyHz.Length; i++)
                {
                    data[i] = m_DigitalMSGOffOmniCurve[i];
                    freq[i] = m_DigitalMSGFrequencyHz[i];
                }
                ADMctrl.MultipleInputs = data;
                ADMctrl.Frequencies = freq;
            }
            return ADMctrl;
        }

        /// <summary>
        /// Stores the curve data for the Digital MSG OFF-Omni response
        /// </summary>
        /// <param name="fbcOffOmniCurveData">array of values (dB)</param>
        public void SetOffOmniDigitalMSGCurve(double[] fbcOffOmniCurveData)
        {
            m_DigitalMSGOffOmniCurve = null;
            if (IsCurveDataValid(fbcOffOmniCurveData))
            {
                m_DigitalMSGOffOmniCurve = fbcOffOmniCurveData;
            }
        }

        /// <summary>
        /// Gets the on-directional digital MSG curve.
        /// This is the ON-directional amplitude response from the FBC in itself.
        /// </summary>
        /// <returns>
        /// Returns a ModelElements object holding the curve and its frequencies,
        /// or an empty one if there is no curve to retrieve.
        /// </returns>
        public ModelElements GetOnDirectionalDigitalMSGCurve()
        {
            ModelElements ADMctrl = new ModelElements();
            if (m_DigitalMSGOnDirectionalCurve != null)
            {
                var data = new double[m_DigitalMSGOnDirectionalCurve.Length];
                var freq = new int[m_DigitalMSGFrequencyHz.Length];
                for (int i = 0; i < m_DigitalMSGFrequencyHz.Length; i++)
                {
                    data[i] = m_DigitalMSGOnDirectionalCurve[i];
                    freq[i] = m_DigitalMSGFrequencyHz[i];
                }
                ADMctrl.MultipleInputs = data;
                ADMctrl.Frequencies = freq;
            }
            return ADMctrl;
        }

        /// <summary>
        /// Stores the curve data for the Digital MSG ON-Directional response
        /// </summary>
        /// <param name="fbcOnDirectionalCurveData">array of values (dB)</param>
        public void SetOnDirectionalDigitalMSGCurve(double[] fbcOnDirectionalCurveData)
        {
            m_DigitalMSGOnDirectionalCurve = null;
            if (IsCurveDataValid(fbcOnDirectionalCurveData))
            {
                m_DigitalMSGOnDirectionalCurve = fbcOnDirectionalCurveData;
            }
        }

        /// <summary>
        /// Gets the off-directional digital MSG curve.
        /// This is the OFF-directional amplitude response from the FBC in itself.
        /// </summary>
        /// <returns>
        /// Returns a ModelElements object holding the curve and its frequencies,
        /// or an empty one if there is no curve to retrieve.
        /// </returns>
        public ModelElements GetOffDirectionalDigitalMSGCurve()
        {
            ModelElements ADMctrl = new ModelElements();
            if (m_DigitalMSGOffDirectionalCurve != null)
            {
                var data = new double[m_DigitalMSGOffDirectionalCurve.Length];
                var freq = new int[m_DigitalMSGFrequencyHz.Length];
                for (int i = 0; i < m_DigitalMSGFrequencyHz.Length; i++)
                {
                    data[i] = m_DigitalMSGOffDirectionalCurve[i];
                    freq[i] = m_DigitalMSGFrequencyHz[i];
                }
                ADMctrl.MultipleInputs = data;
                ADMctrl.Frequencies = freq;
            }
            return ADMctrl;
        }

        /// <summary>
        /// Stores the curve data for the Digital MSG OFF-Directional response
        /// </summary>
        /// <param name="fbcOffDirectionalCurveData">array of values (dB)</param>
        public void SetOffDirectionalDigitalMSGCurve(double[] fbcOffDirectionalCurveData)
        {
            m_DigitalMSGOffDirectionalCurve = null;
            if (IsCurveDataValid(fbcOffDirectionalCurveData))
            {
                m_DigitalMSGOffDirectionalCurve = fbcOffDirectionalCurveData;
            }
        }

        /// <summary>
        /// Gets the on-HFOcomp-directional digital MSG curve.
        /// This is the ON-directional HFOcomp amplitude response from the FBC in itself.
        /// </summary>
        /// <returns>
        /// Returns a ModelElements object holding the curve and its frequencies,
        /// or an empty one if there is no curve to retrieve.
        /// </returns>
        public ModelElements GetOnHFDirectionalDigitalMSGCurve()
        {
            ModelElements ADMctrl = new ModelElements();
            if (m_DigitalMSGOnHFDirectionalCurve != null)
            {
                var data = new double[m_DigitalMSGOnHFDirectionalCurve.Length];
                var freq = new int[m_DigitalMSGFrequencyHz.Length];
                for (int i = 0; i < m_DigitalMSGFrequencyHz.Length; i++)
                {
                    data[i] = m_DigitalMSGOnHFDirectionalCurve[i];
                    freq[i] = m_DigitalMSGFrequencyHz[i];
                }
                ADMctrl.MultipleInputs = data;
                ADMctrl.Frequencies = freq;
            }
            return ADMctrl;
        }

        /// <summary>
        /// Stores the curve data for the Digital MSG ON-HFDirectional response
        /// </summary>
        /// <param name="fbcOnHFDirectionalCurveData">array of values (dB)</param>
        public void SetOnHFDirectionalDigitalMSGCurve(double[] fbcOnHFDirectionalCurveData)
        {
            m_DigitalMSGOnHFDirectionalCurve = null;
            if (IsCurveDataValid(fbcOnHFDirectionalCurveData))
            {
                m_DigitalMSGOnHFDirectionalCurve = fbcOnHFDirectionalCurveData;
            }
        }

        /// <summary>
        /// Gets the off-HFdirectional digital MSG curve.
        /// This is the OFF-directional HF response from the FBC in itself.
        /// </summary>
        /// <returns>
        /// Returns a ModelElements object holding the curve and its frequencies,
        /// or an empty one if there is no curve to retrieve.
        /// </returns>
        public ModelElements GetOffHFDirectionalDigitalMSGCurve()
        {
            ModelElements ADMctrl = new ModelElements();
            if (m_DigitalMSGOffHFDirectionalCurve != null)
            {
                var data = new double[m_DigitalMSGOffHFDirectionalCurve.Length];
                var freq = new int[m_DigitalMSGFrequencyHz.Length];
                for (int i = 0; i < m_DigitalMSGFrequencyHz.Length; i++)
                {
                    data[i] = m_DigitalMSGOffHFDirectionalCurve[i];
                    freq[i] = m_DigitalMSGFrequencyHz[i];
                }
                ADMctrl.MultipleInputs = data;
                ADMctrl.Frequencies = freq;
            }
            return ADMctrl;
        }

        /// <summary>
        /// Stores the curve data for the Digital MSG OFF-HFDirectional response
        /// </summary>
        /// <param name="fbcOffHFDirectionalCurveData">array of values (dB)</param>
        public void SetOffHFDirectionalDigitalMSGCurve(double[] fbcOffHFDirectionalCurveData)
        {
            m_DigitalMSGOffHFDirectionalCurve = null;
            if (IsCurveDataValid(fbcOffHFDirectionalCurveData))
            {
                m_DigitalMSGOffHFDirectionalCurve = fbcOffHFDirectionalCurveData;
            }
        }

        /// <summary>
        /// Stores the digital MSG frequency vector.
        /// </summary>
        /// <param name="fbcFrequencyHz">The FBC frequency in Hz.</param>
        public void SetDigitalFrequency(Double[] fbcFrequencyHz)
        {
            m_DigitalMSGFrequencyHz = null;
            // A null fbcFrequencyHz throws here, after the old vector has already been dropped. An
            // empty array stores an empty vector, and each getter then returns empty data arrays.
            m_DigitalMSGFrequencyHz = new int[fbcFrequencyHz.Length];
            for (int i = 0; i < fbcFrequencyHz.Length; i++)
            {
                // Convert.ToInt32 rounds half to even, so 1000.5 becomes 1000 and 1001.5 becomes
                // 1002. Values outside the int range throw OverflowException.
                m_DigitalMSGFrequencyHz[i] = Convert.ToInt32(fbcFrequencyHz[i]);
            }
        }

        /// <summary>
        /// empty and delete the curve data for the current model
        /// </summary>
        public void ClearDigitalMSGCurves()
        {
            // Only the curves and frequencies are cleared. The MSGL inputs, the MSGL results and
            // the diagnostics data are kept.
            m_DigitalMSGOnOmniCurve = null;
            m_DigitalMSGOffOmniCurve = null;
            m_DigitalMSGOnDirectionalCurve = null;
            m_DigitalMSGOffDirectionalCurve = null;
            m_DigitalMSGOnHFDirectionalCurve = null;
            m_DigitalMSGOffHFDirectionalCurve = null;
            m_DigitalMSGFrequencyHz = null;
        }

        /// <summary>
        /// Determines whether there are any curves stored in the Digital MSG Curve Data
        /// </summary>
        /// <param name="CurveData">Array of double's representing a response the MSG data container.</param>
        /// <returns>
        ///   <c>true</c> if the specified curve data has atleast one non-zero value; otherwise, <c>false</c>.
        /// </returns>
        private bool IsCurveDataValid(double[] CurveData)
        {
            // A curve counts as present only if at least one entry is non-zero. An all-zero curve
            // is treated the same as no curve. A NaN entry counts as non-zero, because NaN != 0 is
            // true.
            bool valid = false;
            if (CurveData != null)
            {
                for (int i = 0; i < CurveData.Length; i++)
                {
                    if (CurveData[i] != 0d)
                    {
                        valid = true;
                        break;
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// Struct containing all results from MSGL calculation.
        /// </summary>
        public MaxStableGainResults MaxStableGainResults
        {
            get { return _MSGResults; }
            set { _MSGResults = value; }
        }

        /// <summary>
        /// Struct containing all depedencies from MSGL calculation.
        /// </summary>
        public MaxStableGainInputs MaxStableGainInputs
        {
            get { return _MSGInputs; }
            set { _MSGInputs = value; }
        }

        /// <summary>
        /// Struct containing all results from AZBA CRD calculation
        /// </summary>
        public FBCDiagnosticData FBCDiagnosticsData { get; set; }
    }
}
