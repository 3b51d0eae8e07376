using System;
using System.Globalization;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using ParameterIdentifier = Zenrovio.Hia.Engineering.Firmware.ParamIdentifier;

namespace Zenrovio.Hia.Engineering.Firmware.Roxo
{
    public class RoxoREMDataManager : IREMDataManager
    {
        /// <summary>
        /// Get the name of the current thread.
        /// </summary>
        /// <returns>Name of the current thread.</returns>
        private string getThreadName()
        {
            // Thread names are optional in .NET, so this can be null. String concatenation then
            // turns it into an empty string, and the preamble becomes just " - ".
            System.Threading.Thread t = System.Threading.Thread.CurrentThread;
            return t.Name;
        }

        /// <summary>
        /// Builds a standard logging string.
        /// </summary>
        /// <returns>Standard logging string.</returns>
        private string getPreamble()
        {
            string sPre = getThreadName() + " - ";
            return sPre;
        }

        /// <summary>
        /// Writes a standard logging string with the specific message passed to the log 
        /// if Info level logging is activated.
        /// </summary>
        /// <param name="message">Message to write to the log.</param>
        private void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message);
            }
        }

        /// <summary>
        /// Writes a standard logging string with the specific message passed to the log 
        /// if Info level logging is activated.
        /// </summary>
        /// <param name="message">Message to write to the log.</param>
        private void LogInfoEntry(string message, System.Exception e)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message, e);
            }
        }

        /// <summary>
        /// Writes a specific message passed to the log at the Info level.
        /// </summary>
        /// <param name="message">Message to write to the log.</param>
        private void LogInfoEntryNoPreamble(string message)
        {
                // Unlike LogInfoEntry, this checks no level and adds no thread preamble. That
                // suits LogDebugArray, which already checked the level and logs its header line
                // separately.
                m_log.Info(message);
        }

        /// <summary>
        /// Writes a standard logging string with the specific message passed to the log 
        /// if Debug level logging is activated.
        /// </summary>
        /// <param name="message">Message to write to the log.</param>
       private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message);
            }
        }

        /// <summary>
        /// Writes a standard logging string with the specific message passed to the log 
        /// if Debug level logging is activated.
        /// </summary>
        /// <param name="message">Message to write to the log.</param>
       private void LogDebugEntry(string message, System.Exception e)
       {
           if (m_log.IsDebugEnabled)
           {
               m_log.Debug(getPreamble() + message, e);
           }
       }

        /// <summary>
        /// Writes a specific message passed to the log at the Debug level.
        /// </summary>
        /// <param name="message">Message to write to the log.</param>
       private void LogDebugEntryNoPreamble(string message)
       {
            // No level check here, because the callers in this class call it only after
            // IsDebugEnabled has been tested.
            m_log.Debug(message);
       }

        /// <summary>
        /// Writes contents of a byte array to the log file at the debug
        /// level using the Log4Net logging utility.  The log messages
        /// will include the thread of execution.
        /// </summary>
        /// <param name="sText">A displayable string the logging output.</param>
        /// <param name="dataLength">Number of valid data elements.</param>
        /// <param name="theArray">The byte array to be traversed.</param>
        private void LogDebugArray(string sText, int dataLength, byte[] theArray)
        {
            // The hex string is built only when debug is enabled, so the concatenation loop costs
            // nothing in normal runs.
            if (m_log.IsDebugEnabled)
            {
                string hexBytes = "";
                // dataLength must not exceed theArray.Length, or indexing throws. With a
                // dataLength of zero the output is "Data -> 0x" with nothing after it.
                for (int i = 0; i < dataLength; i++)
                {
                    hexBytes = hexBytes +
                        theArray[i].ToString("X2", CultureInfo.InvariantCulture);

                    // The trailing comma is skipped on the last byte, so bytes 0x0A and 0xFF are
                    // written as "0x0A,FF".
                    if (i != dataLength - 1)
                    {
                        hexBytes = hexBytes + ",";
                    }
                } //for
                m_log.Debug(getPreamble() + sText +
                    " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) +
                    " Data -> 0x" + hexBytes);
            }
        }

        /// <summary>
        /// Writes contents of a double array to the log file at the DEBUG
        /// level using the Log4Net logging utility.
        /// </summary>
        /// <param name="sText">A displayable string the logging output.</param>
        /// <param name="dataLength">Number of valid data elements.</param>
        /// <param name="theArray">The double array to be traversed.</param>
        private void LogDebugArray(string sText, int dataLength, double[] theArray)
        {
            if (m_log.IsDebugEnabled)
            {
                // The header line goes out without the thread preamble, and each element follows
                // on its own line. An 81-point curve therefore produces 82 log entries.
                m_log.Debug(sText);
                for (int i = 0; i < dataLength; i++)
                {
                    LogDebugEntryNoPreamble("Array Index - " + i.ToString(CultureInfo.InvariantCulture) + " - Value - " + theArray[i].ToString(CultureInfo.InvariantCulture));
                } //for
            }
        }

        /// <summary>
        /// Writes contents of a double array to the log file at the DEBUG
        /// level using the Log4Net logging utility.
        /// </summary>
        /// <param name="sText">A displayable string the logging output.</param>
        /// <param name="theArray">The double array to be traversed.</param>
        private void LogDebugArray(string sText, double[] theArray)
        {
            // theArray must not be null, because Length is read before the level check.
            LogDebugArray(sText, theArray.Length, theArray);
        }

        /// <summary>
        /// Writes a standard logging string with the specific message passed to the log 
        /// if Error level logging is activated.
        /// </summary>
        /// <param name="message">Message to write to the log.</param>
        private void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message);
            }
        }

        /// <summary>
        /// Writes a standard logging string with the specific message passed to the log 
        /// if Error level logging is activated.
        /// </summary>
        /// <param name="message">Message to write to the log.</param>
       private void LogErrorEntry(string message, System.Exception e)
       {
           if (m_log.IsErrorEnabled)
           {
               m_log.Error(getPreamble() + message, e);
           }
       }


        /// <summary>
        /// High-resolution timer.
        /// </summary>
        private HiPerfTimer m_Timer =
            new HiPerfTimer();

        /// <summary>
        /// REM class - one per USB connection.
        /// </summary>
        /// <remarks>
        /// NOTE - This class must be instantiated once per USB port because the
        /// underlying code contains mostly non-static values.
        /// </remarks>
        private Rem m_REM = new Rem();

        /// <summary>
        /// Frequency vector containing 81 Frequency values, from 0 - 8000 Hz.
        /// </summary>
        private int[] m_Frequencies = new int[81];

        /// <summary>
        /// Frequency vector containing 80 Frequency double values, from 100 - 8000 Hz.
        /// </summary>
        /// <remarks>
        /// The DC value is excluded.  The REM library requires that arrays be one
        /// consecutive memory region.
        /// </remarks>
        private double[] m_FrequencyVector = new double[80];

        /// <summary>
        /// Contains input (known) stimulus waveform.
        /// </summary>
        private double[] m_InputWave = new double[DataPointCount];

        /// <summary>
        /// Contains output (actual) waveform.
        /// </summary>
        private double[] m_OutputWave = new double[DataPointCount];

        /// <summary>
        /// Test sequence will scale the preset output waveform
        /// various values to bracket the acceptable response range.
        /// This is applied to m_OutputWave so it does not need to be
        /// recalculated during each trip through TestSpectrum.
        /// </summary>
        private double[] m_ScaledOutputWave = new double[DataPointCount];


        /// <summary>
        /// Weighting to apply to m_OutputWave.
        /// </summary>
        private double m_ScaleFactor = 1.0;

        /// <summary>
        /// Result RECD frequency vector - 81 points.
        /// </summary>
        private double[] m_Measured_RECD = new double[81];

        /// <summary>
        /// REM response frequency vector - 81 points.
        /// </summary>
        private double[] m_REMResponse = new double[81];

        /// <summary>
        /// Reference 2cc frequency vector - 81 points.
        /// </summary>
        private double[] m_Reference2cc = new double[81];

        /// <summary>
        /// Current response quality.  0=Fail, 1=Marginal, 2=Pass, 3=Unchecked.
        /// </summary>
        private int m_REMResponseQuality = -1;

        /// <summary>
        /// Instrument sample frequency.
        /// </summary>
        private int m_SampleFrequency = 16000;

        /// <summary>
        /// Initializes the Standard REM data manager.
        /// </summary>
        public RoxoREMDataManager()
        {
            for (int i = 0; i < 81; ++i)
            {
                // Index i stands for i * 100 Hz, so index 0 is DC and index 80 is 8000 Hz. All
                // 81-point curves in this class (RECD, response, 2cc reference) are indexed the
                // same way.
                m_Frequencies[i] = i * 100;
            }
        }

        /// <summary>
        /// Calculates RECD after measurement data has been supplied.
        /// </summary>
        public void CalcRECD()
        {
            // This starts true and is passed by ref through each REM call. A call can clear it,
            // and a cleared flag stops the later steps.
            bool bOkay = true;

            LogDebugArray("CalcRECD - REM response data...", m_REMResponse);
            LogDebugArray("CalcRECD - REM 2cc reference data...", m_Reference2cc);

            // Determine which 2cc array to use in the calculations, if we use a calibration override
            // file then it should be m_CalOverride2cc[] instead of m_Reference2cc[]
            double[] reference2cc;

            // A non-null override replaces the stored reference for this calculation only.
            // m_Reference2cc itself is never changed, so UpdateCalData still writes the stored
            // reference.
            if (m_CalOverride2cc == null)
            {
                reference2cc = m_Reference2cc;
            }
            else
            {
                reference2cc = m_CalOverride2cc;
                LogDebugArray("CalcRECD - REM 2cc calibration override data...", m_CalOverride2cc);
            }

            // With no correction object, the correction type is ignored and the plain
            // response-minus-reference path is used.
            if (REMCorrection == null)
            {
                m_REM.CalculateRECD(m_REMResponse, reference2cc, ref m_Measured_RECD, ref bOkay);
            }
            else if (REMCorrection != null && m_REMCorrectionType == REMCorrectionType.DirectUsing_2cc_minus_Correction)
            {
                LogDebugArray("CalcRECD - REM correction data...", REMCorrection.Correction);
                // This holds the reference less the correction. It is a new 81-point buffer on
                // each call, so the stored reference is not modified in place.
                double[] temp_RECD = new double[81];
                m_REM.CalculateRECD(reference2cc, REMCorrection.Correction, ref temp_RECD, ref bOkay);
                if (bOkay == true)
                {
                    LogDebugArray("CalcRECD - [2cc data - correction data] temporary data...", temp_RECD);
                    // This second call runs only if the first succeeded. It measures the response
                    // against the corrected reference in place of the raw one.
                    m_REM.CalculateRECD(m_REMResponse, temp_RECD, ref m_Measured_RECD, ref bOkay);
                }
            }
            else if (REMCorrection != null && m_REMCorrectionType == REMCorrectionType.DirectUsing_2cc_plus_Correction)
            {
                LogDebugArray("CalcRECD - REM correction data...", REMCorrection.Correction);
                double[] temp_RECD = new double[81];
                // This is the additive variant: reference plus correction, followed by the same
                // response-versus-reference step.
                m_REM.AddOffset(reference2cc, REMCorrection.Correction, ref temp_RECD, ref bOkay);
                if (bOkay == true)
                {
                    LogDebugArray("CalcRECD - [2cc data + correction data] temporary data...", temp_RECD);
                    m_REM.CalculateRECD(m_REMResponse, temp_RECD, ref m_Measured_RECD, ref bOkay);
                }
            }
            else
            {
                // An unrecognised correction type leaves m_Measured_RECD untouched and does not
                // set the availability flag.
                LogInfoEntry("CalcRECD - Invalid REMCorrectionType - NO RECD DATA CALCULATED");
                bOkay = false;
            }

            // On failure m_RECDAvailable is not cleared. A flag set earlier, for example by
            // InitFromCalData, stays true over the old RECD values.
            if (bOkay == true)
            {
                m_RECDAvailable = true;
                LogDebugArray("CalcRECD - RECD data...", m_Measured_RECD);
            }
        }

        /// <summary>
        /// Calculates the REM response after successful measurement.
        /// </summary>
        public void CalcSpectrum()
        {
            // This starts false, so the response is marked available only if the REM call reports
            // success.
            bool bOkay = false;
            double[] vecout = new double[80];

            // assumption is that OutputWave is scaled by default and will be
            // solely sent to the instrument being measured.
            ScaleOutputWave();

            for (int i = 0; i < 80; ++i)
            {
                // The 80 points are 100 to 8000 Hz with DC left out; for example i = 0 gives 100
                // Hz and i = 79 gives 8000 Hz.
                m_FrequencyVector[i] = Convert.ToDouble(i + 1) * 100.0;
            }

            m_REM.CalculateRealEarResponse(m_ScaledOutputWave, m_FrequencyVector,
                m_InputWave, 16000.0, ref vecout, ref bOkay);
            if (bOkay)
            {
                for (int i = 0; i < 80; ++i)
                {
                    // vecout[i] belongs to (i + 1) * 100 Hz, so it shifts up by one into the
                    // 81-point layout. m_REMResponse[0] (DC) is never written here.
                    m_REMResponse[i + 1] = vecout[i];
                }
                // On failure the flag keeps its previous value and m_REMResponse keeps its
                // previous contents.
                m_REMResponseAvailable = true;
            }
        }

        /// <summary>
        /// Initializes 2cc reference values from instrument memory block.
        /// This perhaps should be part of the TestSequence, but it will remain here
        /// for the present time, such that the TestSequence is not making direct changes
        /// to the object variables.
        /// </summary>
        /// <param name="settings">List of parameter settings to transfer.</param>
        public void InitFromCalData(IParameterSettings settings)
        {
            // A null list is a no-op, and the fields keep their current values.
            if (settings != null)
            {
                foreach (IParameterSetting setting in settings)
                {
                    if ((int)setting.ParamIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_2CC_REFERENCE)
                    {
                        // setting.Channel is used directly as an index into an 81-entry array. A
                        // channel outside 0 to 80 throws IndexOutOfRangeException.
                        m_Reference2cc[setting.Channel] = setting.Value;
                    }
                    else if ((int)setting.ParamIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_RECD)
                    {
                        m_Measured_RECD[setting.Channel] = setting.Value;
                    }
                    else if ((int)setting.ParamIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_2CC_REFERENCE_AVAILABLE)
                    {
                        // Any non-zero stored value counts as available, matching the 1.0/0.0 that
                        // UpdateCalData writes.
                        m_Reference2ccAvailable = !(setting.Value == 0.0);
                    }
                    else if ((int)setting.ParamIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_RECD_AVAILABLE)
                    {
                        m_RECDAvailable = !(setting.Value == 0.0);
                    }
                    else if ((int)setting.ParamIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_NUMBER_OF_TEST_RUN)
                    {
                        // Convert.ToInt32 rounds a double to the nearest integer, with ties going
                        // to the even value (2.5 becomes 2). A value outside the int range throws
                        // OverflowException.
                        m_TotalTestCount = Convert.ToInt32(setting.Value);
                    }
                    else if ((int)setting.ParamIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_NUMBER_OF_PASS)
                    {
                        m_PassedTestCount = Convert.ToInt32(setting.Value);
                    }
                    else if ((int)setting.ParamIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_NUMBER_OF_FAIL)
                    {
                        m_FailedTestCount = Convert.ToInt32(setting.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Initializes 2cc reference values from instrument memory block.
        /// </summary>
        /// <param name="paramCollection">Parameter definitions to initialize from.</param>
        /// <param name="memType">Memory type to read.</param>
        /// <param name="paramValues">Parameter values to read from.</param>
        public void InitFromCalData(IParameterCollection paramCollection,
            MemoryTypeID memType, IParameterValues paramValues)
        {
            // Only paramCollection is null-checked. paramValues must be non-null whenever the
            // collection lists any of the parameters handled below.
            if (paramCollection != null)
            {
                foreach (Firmware.Interfaces.IParamDefinition item in
                    paramCollection.ParameterDefinitionList)
                {
                    if ((int)item.ParameterIdentifier == (int)ParameterIdentifier.VOLUME_CONTROL_2CC_REFERENCE)
                    {
                        // The channel is cast to int and used as an index into the 81-point
                        // arrays, as in the other overload.
                        m_Reference2cc[(int)item.Channel] = paramValues.GetParamValue(memType,
                            item.ParameterIdentifier, (int)item.Channel);
                    }
                    else if ((int)item.ParameterIdentifier == (int)ParameterIdentifier.VOLUME_CONTROL_RECD)
                    {
                        m_Measured_RECD[(int)item.Channel] = paramValues.GetParamValue(memType,
                            item.ParameterIdentifier, (int)item.Channel);
                    }
                    else if ((int)item.ParameterIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_2CC_REFERENCE_AVAILABLE)
                    {
                        // Availability is read as any value other than exactly 0.0.
                        m_Reference2ccAvailable =
                            !(paramValues.GetParamValue(memType, item.ParameterIdentifier, 
                            (int)item.Channel) == 0.0);
                    }
                    else if ((int)item.ParameterIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_RECD_AVAILABLE)
                    {
                        m_RECDAvailable = !(paramValues.GetParamValue(memType, 
                            item.ParameterIdentifier, (int)item.Channel) == 0.0);
                    }
                    else if ((int)item.ParameterIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_NUMBER_OF_TEST_RUN)
                    {
                        m_TotalTestCount = Convert.ToInt32(paramValues.GetParamValue(
                            memType, item.ParameterIdentifier, (int)item.Channel));
                    }
                    else if ((int)item.ParameterIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_NUMBER_OF_PASS)
                    {
                        m_PassedTestCount = Convert.ToInt32(paramValues.GetParamValue(
                            memType, item.ParameterIdentifier, (int)item.Channel));
                    }
                    else if ((int)item.ParameterIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_NUMBER_OF_FAIL)
                    {
                        m_FailedTestCount = Convert.ToInt32(paramValues.GetParamValue(
                            memType, item.ParameterIdentifier, (int)item.Channel));
                    }
                }
            }
        }

        /// <summary>
        /// Tests the acceptability of the specific of the measurement value
        /// versus preset limits previously imposed on it.
        /// </summary>
        /// <remarks>
        /// This test CANNOT be cumulative, as the pass/fail status CANNOT carry
        /// over from run to run in a given test sequence, so the quality is reset
        /// to 3 (Unchecked) at the start of each test.
        /// </remarks>
        /// <returns>
        /// Quality state of request, i.e., Fail, Marginal, Pass, Unchecked.
        /// </returns>
        public int TestSpectrum()
        {
            // The grade is reset on each call, so an earlier run's result cannot carry into this
            // one.
            m_REMResponseQuality = 3;
            // The loop starts at 1 because index 0 (DC) is never filled by CalcSpectrum.
            // REMTolerance must be set, and each limit array needs at least 81 entries.
            for (int i = 1; i < 81; ++i)
            {
                // Only bins below the high limit can change the grade. A run where every bin is at
                // or above it returns 3.
                if (m_REMResponse[i] < REMTolerance.HighLimitInvalidResponse[i])
                {
                    if (m_REMResponse[i] < REMTolerance.MarginalLimitInvalidResponse[i])
                    {
                        if (m_REMResponse[i] < REMTolerance.LowLimitInvalidResponse[i])
                        {
                            // Fail is assigned outright, and the later branches only ever lower
                            // the value, so once 0 is reached it stays 0.
                            m_REMResponseQuality = 0;
                        }
                        else
                        {
                            // Marginal lowers the grade only. Bins graded pass, marginal, pass
                            // give 1, and a later pass bin cannot raise it back to 2.
                            if (m_REMResponseQuality > 1)
                            {
                                m_REMResponseQuality = 1;
                            }
                        }
                    }
                    else
                    {
                        // A bin between the marginal and high limits moves the grade from 3 to 2
                        // only.
                        if (m_REMResponseQuality > 2)
                        {
                            m_REMResponseQuality = 2;
                        }
                    }
                }
            }
            // The value is returned through the property, so a forced quality set by
            // ForceResponseQualityAndAvailability is returned in place of the computed one.
            return REMResponseQuality;
        }

        /// <summary>
        /// Updates memory value list that will eventually be finalized
        /// to instrument memory.
        /// </summary>
        /// <param name="settings">Memory value list to receive RECD, etc.</param>
        public void UpdateCalData(IParameterSettings settings)
        {
            // This is the inverse of InitFromCalData. It writes the same seven parameters, so a
            // read followed by a write preserves them.
            if (settings != null)
            {
                foreach (IParameterSetting setting in settings)
                {
                    if ((int)setting.ParamIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_2CC_REFERENCE)
                    {
                        setting.Value = m_Reference2cc[setting.Channel];
                    }
                    else if ((int)setting.ParamIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_RECD)
                    {
                        setting.Value = m_Measured_RECD[setting.Channel];
                    }
                    else if ((int)setting.ParamIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_2CC_REFERENCE_AVAILABLE)
                    {
                        // Flags are stored as 1.0 or 0.0, which InitFromCalData reads back as any
                        // non-zero value meaning true.
                        setting.Value = m_Reference2ccAvailable ? 1.0 : 0.0;
                    }
                    else if ((int)setting.ParamIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_RECD_AVAILABLE)
                    {
                        setting.Value = m_RECDAvailable ? 1.0 : 0.0;
                    }
                    else if ((int)setting.ParamIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_NUMBER_OF_TEST_RUN)
                    {
                        setting.Value = Convert.ToDouble(m_TotalTestCount);
                    }
                    else if ((int)setting.ParamIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_NUMBER_OF_PASS)
                    {
                        setting.Value = Convert.ToDouble(m_PassedTestCount);
                    }
                    else if ((int)setting.ParamIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_NUMBER_OF_FAIL)
                    {
                        setting.Value = Convert.ToDouble(m_FailedTestCount);
                    }
                }
            }
        }

        /// <summary>
        /// Updates memory value list that will eventually be finalized
        /// to instrument memory.
        /// </summary>
        /// <param name="paramCollection">Parameter definitions to update.</param>
        /// <param name="memType">Memory type to write.</param>
        /// <param name="paramValues">Parameter values to receive RECD, etc.</param>
        public void UpdateCalData(IParameterCollection paramCollection, MemoryTypeID memType,
            IParameterValues paramValues)
        {
            // As when reading, paramValues is used unchecked whenever a matching definition is
            // present.
            if (paramCollection != null)
            {
                foreach (IParamDefinition item in paramCollection.ParameterDefinitionList)
                {
                    if ((int)item.ParameterIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_2CC_REFERENCE)
                    {
                        // Channel values outside 0 to 80 throw here before anything is written for
                        // that item.
                        paramValues.SetParamValue(memType, item.ParameterIdentifier, 
                            (int)item.Channel, m_Reference2cc[(int)item.Channel]);
                    }
                    else if ((int)item.ParameterIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_RECD)
                    {
                        paramValues.SetParamValue(memType, item.ParameterIdentifier, 
                            (int)item.Channel, m_Measured_RECD[(int)item.Channel]);
                    }
                    else if ((int)item.ParameterIdentifier == 
                        (int)ParameterIdentifier.VOLUME_CONTROL_2CC_REFERENCE_AVAILABLE)
                    {
                        paramValues.SetParamValue(memType, item.ParameterIdentifier, 
                            (int)item.Channel, m_Reference2ccAvailable ? 1.0 : 0.0);
                    }
                    else if ((int)item.ParameterIdentifier ==
                        (int)ParameterIdentifier.VOLUME_CONTROL_RECD_AVAILABLE)
                    {
                        paramValues.SetParamValue(memType, item.ParameterIdentifier, 
                            (int)item.Channel, m_RECDAvailable ? 1.0 : 0.0);
                    }
                    else if ((int)item.ParameterIdentifier == 
                        (int)ParameterIdentifier.VOLUME_CONTROL_NUMBER_OF_TEST_RUN)
                    {
                        paramValues.SetParamValue(memType, item.ParameterIdentifier, 
                            (int)item.Channel, Convert.ToDouble(m_TotalTestCount));
                    }
                    else if ((int)item.ParameterIdentifier == 
                        (int)ParameterIdentifier.VOLUME_CONTROL_NUMBER_OF_PASS)
                    {
                        paramValues.SetParamValue(memType, item.ParameterIdentifier, 
                            (int)item.Channel, Convert.ToDouble(m_PassedTestCount));
                    }
                    else if ((int)item.ParameterIdentifier == 
                        (int)ParameterIdentifier.VOLUME_CONTROL_NUMBER_OF_FAIL)
                    {
                        paramValues.SetParamValue(memType, item.ParameterIdentifier, 
                            (int)item.Channel, Convert.ToDouble(m_FailedTestCount));
                    }
                }
            }
        }

        /// <summary>
        /// Replaces Measured_RECD data in the object with given values.
        /// </summary>
        /// <param name="Measured_RECD">Data to put in the _RECD array.</param>
        /// <param name="frequencies">Frequency array associated with _RECD array.</param>
        /// <remarks>
        /// Assumption:  frequencies[i] is an increment of 100 Hz.
        /// </remarks>
        public void ReplaceMeasured_RECD(double[] Measured_RECD, int[] frequencies)
        {
            // Neither argument is null-checked. Only indices where both frequency arrays agree are
            // copied, and the rest keep their previous RECD values.
            for (int i = 0; i < Measured_RECD.Length; i++)
            {
                // The length checks let shorter or longer input arrays pass without an index
                // error. Entries beyond 80 are skipped, because Frequencies has only 81 values.
                if ((i < frequencies.Length) && (i < Frequencies.Length) &&
                    (Frequencies[i] == frequencies[i]))
                {
                    m_Measured_RECD[i] = Measured_RECD[i];
                }
            }
            // RECD is marked available even when no index matched and nothing was copied.
            m_RECDAvailable = true;
        }

        /// <summary>
        /// Marks the RECD data as not available.
        /// </summary>
        public void ClearMeasured_RECD()
        {
            // Only the flag is cleared. m_Measured_RECD keeps its values and is still written by
            // UpdateCalData.
            m_RECDAvailable = false;
        }

        /// <summary>
        /// Overrides the reported response quality and RECD availability,
        /// e.g. for use in a mocked object.
        /// </summary>
        /// <param name="desiredResponseQuality">
        /// Nullable, useful for testing REM Response testing protocols.
        /// </param>
        /// <param name="curvesAvailable">
        /// Nullable, useful for reporting 'Pass/Fail' prior to integration with the rest
        /// of the smart volume control protocol. 
        /// </param>
        public void ForceResponseQualityAndAvailability(
            Nullable<int> desiredResponseQuality,
            Nullable<bool> curvesAvailable)
        {
            // Passing null removes an override, and the property then reports the computed value
            // again. Only the quality and RECD availability can be forced, not
            // REMResponseAvailable.
            m_forcedREMResponseQuality = desiredResponseQuality;
            m_forcedRECDAvailable = curvesAvailable;
        }

        // properties below
        private int m_FailedTestCount;
        private int m_PassedTestCount;
        private int m_TotalTestCount;

        /// <summary>
        /// OutputLevel is in dB. Its setter recomputes m_ScaleFactor, so whichever of the two
        /// properties is set last decides the scaling.
        /// </summary>
        private double m_OutputLevel;
        private int m_Iterations;
        private int m_StyleCode;

        private bool m_RECDAvailable;
        private bool m_REMResponseAvailable;
        private bool m_Reference2ccAvailable;

        /// <summary>
        /// Transient data - memory only.  Provide calibration override capability.
        /// </summary>
        private double[] m_CalOverride2cc;

        private Nullable<bool> m_forcedRECDAvailable;
        private Nullable<int> m_forcedREMResponseQuality;
        /// <summary>
        /// REMTolerance is null until it is assigned, and TestSpectrum dereferences it without a
        /// check.
        /// </summary>
        private REMTolerance m_REMTolerance;
        private REMCorrection m_REMCorrection;
        /// <summary>
        /// This defaults to the enum's zero value. That value is used only when REMCorrection is
        /// non-null.
        /// </summary>
        private REMCorrectionType m_REMCorrectionType;

        /// <summary>
        /// Number of data points (160).
        /// </summary>
        public const int DataPointCount =  160;

        /// <summary>
        /// Count of failed tests.
        /// </summary>
        public int FailedTestCount
        {
            get { return m_FailedTestCount;  }
            set { m_FailedTestCount = value; }
        }

        /// <summary>
        /// Array of 81 integer valued frequencies.
        /// </summary>
        public int[] Frequencies
        {
            get { return m_Frequencies; }
        }

        /// <summary>
        /// Pre-selected value for REM stimulus, in the form of a digitized waveform.
        /// </summary>
        public double[] InputWave
        {
            get { return m_InputWave; }
            set { m_InputWave = value; }
        }

        /// <summary>
        /// Result digitized waveform after stimulus application.
        /// </summary>
        public double[] OutputWave
        {
            get { return m_OutputWave; }
            // A replacement array of a length other than DataPointCount is not scaled by
            // ScaleOutputWave, which keeps the previous scaled samples.
            set { m_OutputWave = value; }
        }

        /// <summary>
        /// Count of passed tests.
        /// </summary>
        public int PassedTestCount 
        {
            get { return m_PassedTestCount;  }
            set { m_PassedTestCount = value; }
        }

        /// <summary>
        /// Indicates whether RECD curve was available.
        /// </summary>  
        public bool RECDAvailable
        {
            get
            {
                // A forced value takes precedence over the computed flag until it is reset to
                // null.
                if (m_forcedRECDAvailable.HasValue)
                {
                    return m_forcedRECDAvailable.Value;
                }
                else
                {
                    return m_RECDAvailable;
                }
            }
        }

        /// <summary>
        /// Result frequency vector - 81 points.
        /// </summary>
        public double[] Measured_RECD
        {
            // The internal array is returned, not a copy, so writes by a caller change the stored
            // RECD directly.
            get { return m_Measured_RECD; }
        }

        /// <summary>
        /// REM response frequency vector - 81 points.
        /// </summary>
        public double[] REMResponse
        {
            get { return m_REMResponse; }
        }

        /// <summary>
        /// True when REMResponse is available, false otherwise.
        /// </summary>
        public bool REMResponseAvailable
        {
            get { return m_REMResponseAvailable;  }
        }


        /// <summary>
        /// Indicates results of REM test - 0=Fail, 1=Marginal, 2=Pass, 3=Unchecked.
        /// </summary>
        public int REMResponseQuality
        {
            get
            {
                if (m_forcedREMResponseQuality.HasValue)
                {
                    return m_forcedREMResponseQuality.Value;
                }
                else
                {
                    return m_REMResponseQuality;
                }
            }
            // The setter writes the computed field. While a forced value is set, the getter still
            // returns the forced value.
            set { m_REMResponseQuality = value; }
        }

        /// <summary>
        /// Tolerance values for upper and lower limits imposed on REM test.
        /// </summary>
        public REMTolerance REMTolerance
        {
            get { return m_REMTolerance; }
            set { m_REMTolerance = value; }
        }

        // Targeted Frequency Correction values
        public REMCorrection REMCorrection
        {
            get { return m_REMCorrection; }
            set { m_REMCorrection = value; }
        }

        public REMCorrectionType REMCorrectionType
        {
            get { return m_REMCorrectionType; }
            set { m_REMCorrectionType = value; }
        }

        public double[] CalOverride2cc
        {
            // The array reference is stored as given, so later changes by the caller affect the
            // next CalcRECD. It is held in memory only and is never written by UpdateCalData.
            set { m_CalOverride2cc = value; }
        }


        /// <summary>
        /// Filter data from preselected 2cc device (i.e., coupler or whatever, not an ear).
        /// </summary>
        public double[] Reference2cc
        {
            get { return m_Reference2cc; }
        }

        /// <summary>
        /// True when Reference2cc is available, false otherwise.
        /// </summary>
        public bool Reference2ccAvailable
        {
            get { return m_Reference2ccAvailable; }
        }

        /// <summary>
        /// Instrument sample frequency.
        /// </summary>
        public int SampleFrequency
        {
            get { return m_SampleFrequency; }
        }

        /// <summary>
        /// Scaling factor to adjust REM stimulus levels.
        /// </summary>
        public double ScaleFactor
        {
            get { return m_ScaleFactor;  }
            set { m_ScaleFactor = value; }
        }

        /// <summary>
        /// Level to be passed to instrument coil for REM testing.
        /// </summary>
        public double OutputLevel
        {
            get { return m_OutputLevel;  }
            set
            {
                m_OutputLevel = value;
                // This converts dB to a linear amplitude factor: 0 dB gives 1.0, 20 dB gives 10.0,
                // 6 dB gives about 1.995, and -20 dB gives 0.1.
                m_ScaleFactor = Math.Pow(10.0, value / 20.0);
            }
        }

        /// <summary>
        /// The style code for the desired test sequence.
        /// </summary>
        public int StyleCode
        {
            get { return m_StyleCode;  }
            set { m_StyleCode = value; }
        }

        /// <summary>
        /// Count of total tests performed.
        /// </summary>
        public int TotalTestCount
        {
            get { return m_TotalTestCount;  }
            set { m_TotalTestCount = value; }
        }

        /// <summary>
        /// Length of input waveform in digitized samples.  In Roxo, this
        /// is 160 total points.
        /// </summary>
        public int WaveformLength
        {
            get { return DataPointCount; }
        }

        /// <summary>
        /// Number of REM iterations.
        /// </summary>
        public int Iterations
        {
            get { return m_Iterations;  }
            set { m_Iterations = value; }
        }

        /// <summary>
        /// Desired REM stimulus type.
        /// </summary>
        public string Stimulus
        {
            get { return m_Stimulus;  }
            set { m_Stimulus = value; }
        }

        // privates

        /// <summary>
        /// Stimulus type for REM measurements.
        /// </summary>
        private string m_Stimulus = "Version01";

        /// <summary>
        /// Scale m_OutputWave by m_ScaleFactor.
        /// </summary>
        private void ScaleOutputWave()
        {
            // Scaling is skipped when either wave is null or the lengths differ.
            // m_ScaledOutputWave then keeps whatever it held before.
            if (m_OutputWave != null && m_ScaledOutputWave != null &&
                m_ScaledOutputWave.Length == m_OutputWave.Length)
            {
                for (int i = 0; i < m_OutputWave.Length; i++)
                {
                    m_ScaledOutputWave[i] = m_OutputWave[i] * m_ScaleFactor;
                }
            }
        }

        // Instantiate a class-specific logger
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(RoxoREMDataManager));
    }
}
