using System;
using System.Globalization;
using System.Threading;

using log4net;

using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;

using Tatra = Zenrovio.Hia.Engineering.Firmware.Tatra;
using ParameterID = Zenrovio.Hia.Engineering.Firmware.ParamIdentifier;

namespace Zenrovio.Hia.Engineering.Firmware.Tatra1
{
    /// <summary>
    /// This is the primary application interface to the Real Ear Measurement (REM) API.  
    /// There are a number of helper methods that the application can use to verify 
    /// Real Ear response propties.
    /// </summary>
    public partial class TatraREMDataManager : IREMDataManager
    {  
        /// <summary>
        /// Log
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(TatraREMDataManager));

        private HiPerfTimer m_Timer = new HiPerfTimer();
        private Tatra.Rem m_REM = new Zenrovio.Hia.Engineering.Firmware.Tatra.Rem();
        private int m_FailedTestCount;
        
        private int m_PassedTestCount;
        
        /// <summary>
        /// Frequencies, REMResponse, Measured_RECD and Reference2cc all use this 81-point, index *
        /// 100 Hz layout.
        /// </summary>
        private int[]  m_Frequencies = new int[81];
        private double[] m_InputWave = new double[DataPointCount];
        private double[] m_OutputWave = new double[DataPointCount];
        private double[] m_ScaledOutputWave = new double[DataPointCount];
        private double[] m_FrequencyVector = new double[80];
        private double m_ScaleFactor = 1.0;
        private double m_OutputLevel;                                   // in dB
        private string m_Stimulus = "Version01";
        private int m_Iterations;

        private double[] m_Measured_RECD = new double[81];
        private double[] m_REMResponse = new double[81];
        private double[] m_Reference2cc = new double[81];
        
        private int m_StyleCode;
        private bool m_RECDAvailable;
       
        private bool m_REMResponseAvailable;
        
        /// <summary>
        /// The value is -1 until TestSpectrum runs or a value is assigned.
        /// </summary>
        private int m_REMResponseQuality = -1;
        private int m_TotalTestCount;
        
        private bool m_Reference2ccAvailable;
        private int m_SampleFrequency = 16000;

        private bool? m_forcedRECDAvailable = null;
        private int? m_forcedREMResponseQuality = null;

        private REMTolerance m_REMTolerance = null;
        private REMCorrection m_REMCorrection = null;

        /// <summary>
        /// Constructor for REMDataManager class
        /// </summary>
        public TatraREMDataManager()
        {
            for (int i = 0; i < 81; i++)
            {
                // This builds 81 points from 0 Hz to 8000 Hz in 100 Hz steps. Index 40 is 4000 Hz.
                m_Frequencies[i] = (i * 100);                // frequency of each point
            }
        }

        private string getThreadName()
        {
            Thread theThread = Thread.CurrentThread;

            return theThread.Name;
        }

        private string getPreamble()
        {
            // A thread with no name gives just " - ", because concatenating null in C# adds
            // nothing.
            string sPreamble = getThreadName() + " - ";

            return sPreamble;
        }

        private void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message);
            }
        }

        private void LogInfoEntry(string message, Exception e)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message, e);
            }
        }

        private void LogInfoEntryNoPreamble(string message)
        {
            m_log.Info(message);
        }

        private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message);
            }
        }

        private void LogDebugEntry(string message, Exception e)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message, e);
            }
        }

        private void LogDebugEntryNoPreamble(string message)
        {
            m_log.Debug(message);
        }

        private void LogDebugArray(string sText, int dataLength, byte[] theArray)
        {
            if (m_log.IsDebugEnabled)
            {
                // The hex text is built by repeated concatenation, and only when debug logging is
                // on.
                string sData = "";

                for (int j = 0; j < dataLength; j++)
                {
                    sData += (theArray[j].ToString("X2", CultureInfo.InvariantCulture));

                    if (j != (dataLength - 1))
                    {
                        sData += ",";
                    }
                }

                m_log.Debug(getPreamble() + sText + " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + " Data -> 0x" + sData);
            }
        }

        private void LogDebugArray(string sText, int dataLength, double[] theArray)
        {
            if (m_log.IsDebugEnabled)
            {
                // Each element goes on its own log line, so an 81-point curve writes 82 lines.
                m_log.Debug(sText);

                for (int j = 0; j < dataLength; j++)
                {
                    LogDebugEntryNoPreamble("Array Index - " + j.ToString(CultureInfo.InvariantCulture) + " - Value - " + theArray[j].ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        private void LogDebugArray(string sText, double[] theArray)
        {
            LogDebugArray(sText, theArray.Length, theArray);
        }

        private void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message);
            }
        }

        private void LogErrorEntry(string message, Exception e)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message, e);
            }
        }

        /// <summary>
        /// This class calculates the RECD from the current test case data.  It will use 
        /// sensor correction data if it is available.
        /// </summary>
        public void CalcRECD()
        {
            bool isValid = true;

            LogDebugArray("CalcRECD - REM response data...", m_REMResponse);

            LogDebugArray("CalcRECD - REM 2cc couple response data...", m_Reference2cc);

            if (m_REMCorrection == null)
            {
                // The out parameters replace m_Measured_RECD with whatever array CalculateRECD
                // returns. References callers took earlier from Measured_RECD keep pointing at the
                // old array.
                m_REM.CalculateRECD(m_REMResponse, m_Reference2cc, ref m_Measured_RECD, ref isValid);
            }
            else
            {
                LogDebugArray("CalcRECD - REM correction data...", m_REMCorrection.Correction);

                double[] tmpData = new double[81];

                // When a correction is present, the 2cc reference is first combined with the
                // correction, and the response is then combined with that result. If the first
                // step is invalid, the second is skipped.
                m_REM.CalculateRECD(m_Reference2cc, m_REMCorrection.Correction, ref tmpData, ref isValid);          

                if (isValid)
                {
                    LogDebugArray("CalcRECD - [2cc data - correction data] temporary data...", tmpData);

                    m_REM.CalculateRECD(m_REMResponse, tmpData, ref m_Measured_RECD, ref isValid);
                }
            }
            
            // When the result is invalid, m_RECDAvailable keeps its previous value and is not
            // cleared.
            if (isValid)
            {
                m_RECDAvailable = true;

                LogDebugArray("CalcRECD - RECD data...", m_Measured_RECD);
            }
        }

        /// <summary>
        /// This class computes the Real Ear frequency spectrum from the current test case data.
        /// </summary>
        public void CalcSpectrum()
        {
            bool isValid = false;

            double[] responses = new double[80];

            // Scaling has to happen before the response calculation, because the calculation reads
            // m_ScaledOutputWave and not m_OutputWave.
            ScaleOutputWave();

            for (int i = 0; i < 80; i++) // 80 = 8k
            {
                // The frequency vector runs from 100 Hz to 8000 Hz in 100 Hz steps: element 0 is
                // 100 Hz and element 79 is 8000 Hz. It leaves out 0 Hz.
                m_FrequencyVector[i] = (Convert.ToDouble(i + 1) * 100.0); 
            }

            m_REM.CalculateRealEarResponse(m_ScaledOutputWave, m_FrequencyVector,
                m_InputWave,  m_SampleFrequency, ref responses, ref isValid); 

            if (isValid)
            {
                for (int ctr = 0; ctr < 80; ctr++)
                {
                    // Each result is shifted up by one slot so that m_REMResponse[i] lines up with
                    // Frequencies[i] = i * 100. For example, responses[0] (100 Hz) lands in slot
                    // 1. Slot 0 (0 Hz) is never written here.
                    m_REMResponse[ctr + 1] = responses[ctr];
                }

                // The availability flag is only ever set to true here. A later invalid calculation
                // leaves it true and keeps the previous response values.
                m_REMResponseAvailable = true;
            }

        }

        /// <summary>
        /// This method will initialize the REMDataManager data from the calibration parameter settings.
        /// </summary>
        /// <param name="settings"></param>
        public void InitFromCalData(IParameterSettings settings)
        {           
            if (settings != null)
            {
                foreach (IParameterSetting setting in settings)
                {
                    // Each Channel value indexes an 81-element array directly, so it must be
                    // between 0 and 80.
                    if (setting.ParamIdentifier == ParameterID.REM_Reference2cc)
                    {
                        m_Reference2cc[setting.Channel] = setting.Value;
                    }
                    else if (setting.ParamIdentifier == ParameterID.REMResponse)
                    {
                        m_Measured_RECD[setting.Channel] = setting.Value;
                    }
                    else if (setting.ParamIdentifier == ParameterID.REM2ccAvail)
                    {
                        // Any nonzero stored value counts as available.
                        m_Reference2ccAvailable = (setting.Value != 0);
                    }
                    else if (setting.ParamIdentifier == ParameterID.RECDAvail)
                    {
                        m_RECDAvailable = (setting.Value != 0);
                    }
                    else if (setting.ParamIdentifier == ParameterID.TotalTestCount)
                    {
                        // Convert.ToInt32 rounds a fractional stored value to the nearest integer,
                        // with halves going to the even integer. For example, 2.5 becomes 2.
                        m_TotalTestCount = Convert.ToInt32(setting.Value);
                    }
                    else if (setting.ParamIdentifier == ParameterID.PassedTestCount)
                    {
                        m_PassedTestCount = Convert.ToInt32(setting.Value);
                    }
                    else if (setting.ParamIdentifier == ParameterID.FailedTestCount)
                    {
                        m_FailedTestCount = Convert.ToInt32(setting.Value);
                    }
                }
            }
        }

        /// <summary>
        /// This method will initialize the REMDataManager data from the calibration parameter values.
        /// </summary>
        /// <param name="paramCollection"></param>
        /// <param name="memType"></param>
        /// <param name="paramValues"></param>
        public void InitFromCalData(IParameterCollection paramCollection, MemoryTypeID memType, IParameterValues paramValues)
        {
            // Only paramCollection is checked. A null paramValues throws once the collection has
            // any definitions.
            if (paramCollection != null)
            {
                foreach (IParamDefinition paramDefinition in paramCollection.ParameterDefinitionList)
                {
                    // The value is read for every definition, including ones that none of the
                    // branches below use.
                    double paramValue = paramValues.GetParamValue(memType, paramDefinition.ParameterIdentifier, (int)paramDefinition.Channel);

                    if (paramDefinition.ParameterIdentifier == ParameterID.REM_Reference2cc)
                    {
                        m_Reference2cc[(int)paramDefinition.Channel] = paramValue;
                    }
                    else if (paramDefinition.ParameterIdentifier == ParameterID.REMResponse)
                    {
                        m_Measured_RECD[(int)paramDefinition.Channel] = paramValue;
                    }
                    else if (paramDefinition.ParameterIdentifier == ParameterID.REM2ccAvail)
                    {
                        m_Reference2ccAvailable = (paramValue != 0);
                    }
                    else if (paramDefinition.ParameterIdentifier == ParameterID.RECDAvail)
                    {
                        m_RECDAvailable = (paramValue != 0);
                    }
                    else if (paramDefinition.ParameterIdentifier == ParameterID.TotalTestCount)
                    {
                        m_TotalTestCount = Convert.ToInt32(paramValue);
                    }
                    else if (paramDefinition.ParameterIdentifier == ParameterID.PassedTestCount)
                    {
                        m_PassedTestCount = Convert.ToInt32(paramValue);
                    }
                    else if (paramDefinition.ParameterIdentifier == ParameterID.FailedTestCount)
                    {
                        m_FailedTestCount = Convert.ToInt32(paramValue);
                    }
                }
            }
        }

        /// <summary>
        /// This method will test the spectrum against the REM tolerances.  
        /// </summary>
        /// <returns></returns>
        public int TestSpectrum()
        {
            // The grade starts at PASSED and is then lowered point by point. Only the marginal and
            // poor grades are compared before they are assigned, so neither replaces a grade that
            // is already lower. FAILED is assigned whenever a point falls below the low limit.
            m_REMResponseQuality = (int)Tatra.ValidationResponse.PASSED;

            // Slot 0 (0 Hz) is skipped because CalcSpectrum never fills it. REMTolerance must be
            // set, and each limit array needs at least 81 entries, or the lookups here throw.
            for (int i = 1; i < 81; i++)
            {
                // A point at or above the high limit leaves the grade unchanged. Only points below
                // it are checked against the marginal and low limits.
                if (m_REMResponse[i] < REMTolerance.HighLimitInvalidResponse[i])
                {
                    if (m_REMResponse[i] < REMTolerance.MarginalLimitInvalidResponse[i])
                    {
                        if (m_REMResponse[i] < REMTolerance.LowLimitInvalidResponse[i])
                        {
                            m_REMResponseQuality = (int)Tatra.ValidationResponse.FAILED;
                        }
                        else
                        {
                            if(m_REMResponseQuality > (int)Tatra.ValidationResponse.FAILED_POOR_RESPONSE)
                                m_REMResponseQuality = (int)Tatra.ValidationResponse.FAILED_POOR_RESPONSE;
                        }
                    }
                    else
                    {
                        if(m_REMResponseQuality > (int)Tatra.ValidationResponse.FAILED_MARGINAL_RESPONSE)
                            m_REMResponseQuality = (int)Tatra.ValidationResponse.FAILED_MARGINAL_RESPONSE;
                    }
                }
            }
            // The result is returned through the property, so a forced quality from
            // ForceResponseQualityAndAvailability replaces the computed grade. The computed grade
            // is still stored in m_REMResponseQuality.
            return REMResponseQuality;
        }

        /// <summary>
        /// This method will transfer the REMDataManager data to the calibration parameter values.
        /// </summary>
        /// <param name="paramCollection"></param>
        /// <param name="memType"></param>
        /// <param name="paramValues"></param>
        public void UpdateCalData(IParameterCollection paramCollection, MemoryTypeID memType, IParameterValues paramValues)
        {
            if (paramCollection != null)
            {
                foreach (IParamDefinition paramDefinition in paramCollection.ParameterDefinitionList)
                {
                    if (paramDefinition.ParameterIdentifier == ParameterID.REM_Reference2cc)
                    {
                        // These writes mirror InitFromCalData, field for field, so a saved set
                        // loads back into the same fields.
                        paramValues.SetParamValue(memType, paramDefinition.ParameterIdentifier, (int)paramDefinition.Channel, m_Reference2cc[(int)paramDefinition.Channel]);
                    }
                    else if (paramDefinition.ParameterIdentifier == ParameterID.REMResponse)
                    {
                        paramValues.SetParamValue(memType, paramDefinition.ParameterIdentifier, (int)paramDefinition.Channel, m_Measured_RECD[(int)paramDefinition.Channel]);
                    }
                    else if (paramDefinition.ParameterIdentifier == ParameterID.REM2ccAvail)
                    {
                        // Flags are saved as 1.0 or 0.0, which InitFromCalData reads back as
                        // nonzero/zero.
                        paramValues.SetParamValue(memType, paramDefinition.ParameterIdentifier, (int)paramDefinition.Channel, (m_Reference2ccAvailable ? 1.0 : 0.0));
                    }
                    else if (paramDefinition.ParameterIdentifier == ParameterID.RECDAvail)
                    {
                        paramValues.SetParamValue(memType, paramDefinition.ParameterIdentifier, (int)paramDefinition.Channel, (m_RECDAvailable ? 1.0 : 0.0));
                    }
                    else if (paramDefinition.ParameterIdentifier == ParameterID.TotalTestCount)
                    {
                        paramValues.SetParamValue(memType, paramDefinition.ParameterIdentifier, (int)paramDefinition.Channel, Convert.ToDouble(m_TotalTestCount));
                    }
                    else if (paramDefinition.ParameterIdentifier == ParameterID.PassedTestCount)
                    {
                        paramValues.SetParamValue(memType, paramDefinition.ParameterIdentifier, (int)paramDefinition.Channel, Convert.ToDouble(m_PassedTestCount));
                    }
                    else if (paramDefinition.ParameterIdentifier == ParameterID.FailedTestCount)
                    {
                        paramValues.SetParamValue(memType, paramDefinition.ParameterIdentifier, (int)paramDefinition.Channel, Convert.ToDouble(m_FailedTestCount));
                    }
                }
            }
        }

        /// <summary>
        /// This method will transfer the REMDataManager data to the calibration parameter settings.
        /// </summary>
        /// <param name="settings"></param>
        public void UpdateCalData(IParameterSettings settings)
        {
            if (settings != null)
            {
                foreach (IParameterSetting setting in settings)
                {
                    if (setting.ParamIdentifier == ParameterID.REM_Reference2cc)
                    {
                        setting.Value = m_Reference2cc[setting.Channel];
                    }
                    else if (setting.ParamIdentifier == ParameterID.REMResponse)
                    {
                        setting.Value = m_Measured_RECD[setting.Channel];
                    }
                    else if (setting.ParamIdentifier == ParameterID.REM2ccAvail)
                    {
                        setting.Value = (m_Reference2ccAvailable ? 1.0 : 0.0);
                    }
                    else if (setting.ParamIdentifier == ParameterID.RECDAvail)
                    {
                        setting.Value = (m_RECDAvailable ? 1.0 : 0.0);
                    }
                    else if (setting.ParamIdentifier == ParameterID.TotalTestCount)
                    {
                        setting.Value = Convert.ToDouble(m_TotalTestCount);
                    }
                    else if (setting.ParamIdentifier == ParameterID.PassedTestCount)
                    {
                        setting.Value = Convert.ToDouble(m_PassedTestCount);
                    }
                    else if (setting.ParamIdentifier == ParameterID.FailedTestCount)
                    {
                        setting.Value = Convert.ToDouble(m_FailedTestCount);
                    }
                }
            }
        }

        /// <summary>
        /// This method will allow an application to utilize RECD data that has been stored 
        /// from previous tests.  Only points whose frequencies match are replaced.
        /// </summary>
        /// <param name="Measured_RECD"></param>
        /// <param name="frequencies"></param>
        public void ReplaceMeasured_RECD(double[] Measured_RECD, int[] frequencies)
        {
            // Points are matched by index position. A point is copied only when the caller's
            // frequency at the same index equals the local grid value (index * 100 Hz). Neither
            // array may be null.
            for (int i = 0; i < Measured_RECD.Length; i++)
            {
                if (i < frequencies.Length && i < Frequencies.Length && Frequencies[i] == frequencies[i])
                {
                    m_Measured_RECD[i] = Measured_RECD[i];             
                }
            }

            // The RECD is marked available even when no point matched and nothing was copied.
            m_RECDAvailable = true;
        }

        /// <summary>
        /// This method will mark the RECD data as not available.
        /// </summary>
        public void ClearMeasured_RECD()
        {
            // Only the flag is cleared. The RECD values stay in place and are still written out by
            // UpdateCalData.
            m_RECDAvailable = false;
        }

        /// <summary>
        /// Allows the REM data management to force the availability of REMResponse and RECD
        /// </summary>
        /// <param name="desiredResponseQuality"></param>
        /// <param name="curvesAvailable"></param>
        public void ForceResponseQualityAndAvailability(Nullable<int> desiredResponseQuality, Nullable<bool> curvesAvailable)
        {
            // Passing null for either argument removes that override and restores the computed
            // value. The overrides affect only the RECDAvailable and REMResponseQuality getters,
            // not the stored fields.
            m_forcedREMResponseQuality = desiredResponseQuality;
            m_forcedRECDAvailable = curvesAvailable;
        }

        /// <summary>
        /// This property allows an application to get and /or set a failed count of REM response test cases.
        /// </summary>
        public int FailedTestCount
        {
            get { return m_FailedTestCount; }
            set { m_FailedTestCount = value; }
        }

        /// <summary>
        /// This property allows an application to get the frequency vector that is being 
        /// used for an entire Real Ear response: 81 points from 0 Hz to 8000 Hz.
        /// </summary>
        public int[] Frequencies
        {
            get { return m_Frequencies; }
        }

        /// <summary>
        /// This property allows the application to get and set the input signal wave form
        /// </summary>
        public double[] InputWave
        {
            // The getter hands out the live array, so changes a caller makes to it change the data
            // used in CalcSpectrum.
            get { return m_InputWave; }
            set { m_InputWave = value; }
        }

        /// <summary>
        /// This property allows the application to get and set the output signal wave form
        /// </summary>
        public double[] OutputWave
        {
            get { return m_OutputWave; }
            // A replacement array must have DataPointCount samples for ScaleOutputWave to scale
            // it.
            set { m_OutputWave = value; }
        }

        /// <summary>
        /// This property allows an application to get and /or set passed count of REM response test cases.
        /// </summary>
        public int PassedTestCount
        {
            get { return m_PassedTestCount; }
            set { m_PassedTestCount = value; }
        }

        /// <summary>
        /// This property allows the application to get the availability of the REM data management 
        /// RECD response.
        /// </summary>
        public bool RECDAvailable
        {
            get
            {
                // A forced value takes priority over the value computed or loaded.
                if (m_forcedRECDAvailable.HasValue)
                    return m_forcedRECDAvailable.Value;
                return m_RECDAvailable;
            }
        }

        /// <summary>
        /// This property allows an application to receive the REM data management RECD response
        /// </summary>
        public double[] Measured_RECD
        {
            get { return m_Measured_RECD; }
        }

        /// <summary>
        /// This property allows an application to receive the REM data management REM response
        /// </summary>
        public double[] REMResponse
        {
            get { return m_REMResponse; }
        }

        /// <summary>
        /// This property tells the application whether the spectrum that has been 
        /// computed in the CalcSpectrum method is available for analysis.
        /// </summary>
        public bool REMResponseAvailable
        {
            get { return m_REMResponseAvailable; }
        }

        /// <summary>
        /// This property allows the application to get and set the REM response quality
        /// </summary>
        public int REMResponseQuality
        {
            get
            {
                if (m_forcedREMResponseQuality.HasValue)
                    return m_forcedREMResponseQuality.Value;
                return m_REMResponseQuality;
            }
            // The setter writes the stored grade, but reads keep returning the forced value for as
            // long as one is set.
            set { m_REMResponseQuality = value; }
        }

        /// <summary>
        /// This property allows an application to get and /or set the REM tolerances.
        /// </summary>
        public REMTolerance REMTolerance
        {
            get { return m_REMTolerance; }
            set { m_REMTolerance = value; }
        }

        /// <summary>
        /// This property allows an application to get and /or set the REM correction.  
        /// </summary>
        public REMCorrection REMCorrection
        {
            get { return m_REMCorrection; }
            set { m_REMCorrection = value; }
        }

        /// <summary>
        /// This property allows an application to receive measured reference 
        /// 2cc response from the HI device in audio and digital word units
        /// </summary>
        public double[] Reference2cc
        {
            get { return m_Reference2cc; }
        }

        /// <summary>
        /// This property allows an application to determine if the Reference2cc 
        /// variable contains the default data or data that has been collected from 
        /// an actual device or test case.
        /// </summary>
        public bool Reference2ccAvailable
        {
            get { return m_Reference2ccAvailable; }
        }

        public int SampleFrequency
        {
            get { return m_SampleFrequency; }
        }

        public double ScaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = value; }
        }

        public double OutputLevel
        {
            get { return m_OutputLevel; }
            set
            {
                m_OutputLevel = value;
                // This converts a dB level to a linear amplitude factor, 10^(dB/20). For example,
                // 20 dB gives 10, 6 dB gives about 1.995, and -20 dB gives 0.1. Setting
                // ScaleFactor directly afterwards does not update OutputLevel.
                m_ScaleFactor = Math.Pow(10.0, value / 20.0);
            }
        }

        public int StyleCode
        {
            get { return m_StyleCode; }
            set { m_StyleCode = value; }
        }

        public int TotalTestCount
        {
            get { return m_TotalTestCount; }
            set { m_TotalTestCount = value; }
        }

        public int WaveformLength
        {
            get { return DataPointCount; }
        }

        public Int32 Iterations
        {
            get { return m_Iterations; }
            set { m_Iterations = value; }
        }

        public string Stimulus
        {
            get { return m_Stimulus; }
            set { m_Stimulus = value; }
        }

        public double[] CalOverride2cc
        {
            set
            {
                // Assigning this property always throws.
                throw new EngineeringException("Calibration Override 2cc Data is not supported");
            }
        }

        public const int DataPointCount = 160;

        private void ScaleOutputWave()
        {
            // Scaling runs only when both arrays exist and have the same length. If OutputWave is
            // given an array of another length, m_ScaledOutputWave keeps its earlier contents.
            if (m_OutputWave != null && m_ScaledOutputWave != null && m_ScaledOutputWave.Length == m_OutputWave.Length)
            {
                // Each sample is multiplied by the linear scale factor. With ScaleFactor 10, a
                // sample of 0.05 becomes 0.5.
                for (int i = 0; i < m_OutputWave.Length; i++)
                {
                    m_ScaledOutputWave[i] = m_OutputWave[i] * m_ScaleFactor;
                }
            }
        }
    }
}
