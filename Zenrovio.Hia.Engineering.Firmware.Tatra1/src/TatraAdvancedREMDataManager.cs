/*
 * Keeps a set of response curves in two forms at once and moves them between the two: a display
 * form on an 80-point grid from 100 to 8000 Hz, and an Aid form of 64 entries whose index 0 is
 * held apart and whose other 63 entries follow a 125 to 7875 Hz grid. Writing either form through
 * its property rebuilds the other by resampling with SpectralConverter and applying fixed dB
 * offsets. The Update methods copy Aid values, flags and test counters out to parameter settings
 * by numeric parameter ID. The InitFromCalData methods read them back and assign the Aid arrays
 * through their properties so the display arrays follow. TestResults grades the real-ear curve
 * against tolerance limits.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Zenrovio.Framework;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;

namespace Zenrovio.Hia.Engineering.Firmware.Tatra1
{
    /// <summary>
    /// Both forms of each curve stay in step only while they are written through the properties;
    /// writing a backing field directly leaves its partner stale.
    /// </summary>
    public class TatraAdvancedREMDataManager : IAdvancedREMDataManager
    {
        /// <summary>
        /// Added to every point on the Aid-to-display path and subtracted on the display-to-Aid
        /// path, so the two shifts cancel over a round trip.
        /// </summary>
        private const double InterpolationScaleFactor = -0.969;
        /// <summary>
        /// Subtracted from the three measured-level Aid arrays after conversion and added back
        /// before they are converted to display form; the real-ear and model-error curves skip this
        /// shift.
        /// </summary>
        private const double FFTtodBFSConversionValue = 6.0;

        private static readonly ILog m_log = LogManager.GetLogger(typeof(TatraAdvancedREMDataManager));

        /// <summary>
        /// Test counters, written to parameters 1196, 1197 and 1198 by the Update methods and read
        /// from them by InitFromCalData.
        /// </summary>
        private int m_TotalTestCount;
        private int m_FailedTestCount;
        private int m_AbortedTestCount;
        /// <summary>
        /// Display grid built by the constructor: 80 points from 100 Hz to 8000 Hz in 100 Hz steps.
        /// </summary>
        private int[] m_Frequencies;
        private const int m_FrequencyCount = 80;
        private const int m_FrequencyStep = 100;
        /// <summary>
        /// Aid grid: 63 points from 125 Hz to 7875 Hz in 125 Hz steps; Aid arrays carry one extra
        /// leading entry, which makes 64.
        /// </summary>
        private int[] m_AidFrequencies;
        private const int m_AidFrequencyCount = 63;
        private const int m_AidFrequencyStep = 125;
        private HiPerfTimer m_Timer = new HiPerfTimer();

        /// <summary>
        /// Each display array pairs with an _Aid array of 64 entries, indexed by parameter channel
        /// in the Update and InitFromCalData methods.
        /// </summary>
        private double[] m_MeasuredResponse_SoftLevel;
        private double[] m_MeasuredResponse_SoftLevel_Aid;
        private double[] m_MeasuredResponse_MediumLevel;
        private double[] m_MeasuredResponse_MediumLevel_Aid;
        private double[] m_MeasuredResponse_LoudLevel;
        private double[] m_MeasuredResponse_LoudLevel_Aid;
        private double[] m_RealEarResponse;
        private double[] m_RealEarResponse_Aid;
        private double[] m_ModelErrorResponseMedium;
        private double[] m_ModelErrorResponseMedium_Aid;
        /// <summary>
        /// Availability flags, written as 1.0 or 0.0 to parameters 1193 to 1195 and read back with
        /// any nonzero value meaning true.
        /// </summary>
        private bool m_SoftLevelAvailableFlag;
        private bool m_MediumLevelAvailableFlag;
        private bool m_LoudLevelAvailableFlag;
        /// <summary>
        /// Stays -1 until TestResults grades the real-ear curve to a value from 0 to 3.
        /// </summary>
        private int m_AdvancedREMResponseQuality = -1;
        private REMTolerance m_AdvancedREMTolerance;
        private REMCorrection m_REMCorrection;
        private REMCorrectionType m_REMCorrectionType;
        private SortedList<int, double> m_MLE_Data;
        private SortedList<int, double> m_MicCalExtResp_Data;
        private SortedList<int, double> m_MicPlusElectInputGain_Data;

        private string getThreadName()
        {
            Thread thread = Thread.CurrentThread;

            return thread.Name;
        }

        /// <summary>
        /// An unnamed thread has a null name, which string concatenation treats as empty, so the
        /// preamble is then just " - ".
        /// </summary>
        private string getPreamble()
        {
            string preamble = getThreadName() + " - ";

            return preamble;
        }

        /// <summary>
        /// Each Log*Entry helper checks the level first, so the preamble is built only when the
        /// message will be written.
        /// </summary>
        private void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled)
            {
                string preamble = this.getPreamble();
                m_log.Info(preamble + message);
            }
        }

        private void LogInfoEntry(string message, Exception e)
        {
            if (m_log.IsInfoEnabled)
            {
                string preamble = this.getPreamble();
                m_log.Info(preamble + message, e);
            }
        }

        /// <summary>
        /// No preamble and no level check here; the message goes straight to log4net.
        /// </summary>
        private void LogInfoEntryNoPreamble(string message)
        {
            m_log.Info(message);
        }

        private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
            {
                string preamble = this.getPreamble();
                m_log.Debug(preamble + message);
            }
        }

        private void LogDebugEntry(string message, Exception e)
        {
            if (m_log.IsDebugEnabled)
            {
                string preamble = this.getPreamble();
                m_log.Debug(preamble + message, e);
            }
        }

        private void LogDebugEntryNoPreamble(string message)
        {
            m_log.Debug(message);
        }

        /// <summary>
        /// Writes the first dataLength bytes as two-digit uppercase hex values, separated by
        /// commas, on a single debug line; dataLength must not exceed the array length.
        /// </summary>
        private void LogDebugArray(string sText, int dataLength, byte[] theArray)
        {
            if (m_log.IsDebugEnabled)
            {
                string sData = "";

                for (int index = 0; index < dataLength; index++)
                {
                    // format would look like 0x12,0x34,0x55, etc.
                    // note theArray[index] will get back an 8 bit unsigned int in decimal, so can use format specifier
                    // X2 to get back a hex string instead
                    sData = sData + theArray[index].ToString("X2", CultureInfo.InvariantCulture);

                    if (index != (dataLength - 1))
                    {
                        // only add a comma if this is not the last value
                        sData = sData + ",";
                    }
                }

                // write the log message
                m_log.Debug(getPreamble() + sText + " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture)
                    + " Data -> 0x" + sData);
            }
        }

        /// <summary>
        /// Writes the header line, then one debug line per element with its index, neither with a
        /// preamble; dataLength must not exceed the array length.
        /// </summary>
        private void LogDebugArray(string sText, int dataLength, double[] theArray)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(sText);                

                for (int index = 0; index < dataLength; index++)
                {
                    LogDebugEntryNoPreamble("Array Index - " + index.ToString(CultureInfo.InvariantCulture) + " - Value - "
                        + theArray[index].ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// Logs every element of theArray, so theArray must not be null.
        /// </summary>
        private void LogDebugArray(string sText, double[] theArray)
        {
            LogDebugArray(sText, theArray.Length, theArray);
        }

        private void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled)
            {
                string preamble = this.getPreamble();
                m_log.Error(preamble + message);
            }
        }

        private void LogErrorEntry(string message, Exception e)
        {
            if (m_log.IsErrorEnabled)
            {
                string preamble = this.getPreamble();
                m_log.Error(preamble + message, e);
            }
        }

        /// <summary>
        /// Builds the two frequency grids only and creates no response arrays, so the display-side
        /// setters that read an existing Aid entry need that Aid array assigned first.
        /// </summary>
        public TatraAdvancedREMDataManager()
        {
            // Default Frequencies
            int[] Freqs = new int[m_FrequencyCount];
            for (int tmp_index = 1; tmp_index <= m_FrequencyCount; tmp_index++)
            {
                // The stored value is the step times tmp_index, so tmp_index 1 gives 100 Hz and
                // tmp_index 80 gives 8000 Hz.
                Freqs[tmp_index - 1] = tmp_index * m_FrequencyStep;
            }
            this.Frequencies = Freqs;

            // Aid Frequencies
            Freqs = new int[m_AidFrequencyCount];
            for (int tmp_index = 1; tmp_index <= m_AidFrequencyCount; tmp_index++)
            {
                // tmp_index 1 gives 125 Hz and tmp_index 63 gives 7875 Hz.
                Freqs[tmp_index - 1] = tmp_index * m_AidFrequencyStep;
            }
            this.AidFrequencies = Freqs;
        }

        /// <summary>
        /// Copies this object's state into matching settings. For IDs 1170 to 1172 and 1200, the
        /// setting's Channel picks the Aid array element, which is range-checked before it is
        /// stored. Flags and counters are written as doubles. Settings with any other ID are left
        /// untouched, and a null collection does nothing.
        /// </summary>
        public void UpdateAdvancedREMData(IParameterSettings settings)
        {
            if (null != settings)
            {
                foreach (IParameterSetting setting in settings)
                {
                    // Channel must be between 0 and 63 and the Aid array must already exist, or
                    // the index access throws.
                    if (1170 == (int)setting.ParamIdentifier)
                    {
                        this.ValidateAndSaveValue(setting, m_MeasuredResponse_SoftLevel_Aid[setting.Channel]);
                    }
                    else if (1171 == (int)setting.ParamIdentifier)
                    {
                        this.ValidateAndSaveValue(setting, m_MeasuredResponse_MediumLevel_Aid[setting.Channel]);
                    }
                    else if (1172 == (int)setting.ParamIdentifier)
                    {
                        this.ValidateAndSaveValue(setting, m_MeasuredResponse_LoudLevel_Aid[setting.Channel]);
                    }
                    else if (1200 == (int)setting.ParamIdentifier)
                    {
                        this.ValidateAndSaveValue(setting, m_ModelErrorResponseMedium_Aid[setting.Channel]);
                    }
                    else if (1193 == (int)setting.ParamIdentifier)   //AdvancedREMSoftLevelDataAvailable
                    {
                        setting.Value = (this.m_SoftLevelAvailableFlag ? 1.0 : 0.0);
                    }
                    else if (1194 == (int)setting.ParamIdentifier)   //AdvancedREMMediumLevelDataAvailable
                    {
                        setting.Value = (this.m_MediumLevelAvailableFlag ? 1.0 : 0.0);
                    }
                    else if (1195 == (int)setting.ParamIdentifier)   //AdvancedREMLoudLevelDataAvailable
                    {
                        setting.Value = (this.m_LoudLevelAvailableFlag ? 1.0 : 0.0);
                    }
                    else if (1196 == (int)setting.ParamIdentifier)   //AdvancedREMTotalTestCount
                    {
                        setting.Value = Convert.ToDouble(this.m_TotalTestCount);
                    }
                    else if (1197 == (int)setting.ParamIdentifier)   //AdvancedREMFailedTestCount
                    {
                        setting.Value = Convert.ToDouble(this.m_FailedTestCount);
                    }
                    else if (1198 == (int)setting.ParamIdentifier)   //AdvancedREMAbortedTestCount
                    {
                        setting.Value = Convert.ToDouble(this.m_AbortedTestCount);
                    }
                } // foreach (IParameterSetting setting in settings)
            }
        }

        /// <summary>
        /// Follows the same ID mapping as the settings overload, but writes through paramValues
        /// keyed by memType, parameter ID and channel; paramValues must be non-null whenever
        /// parameterCollection is.
        /// </summary>
        public void UpdateAdvancedREMData(IParameterCollection parameterCollection, MemoryTypeID memType, IParameterValues paramValues)
        {
            if (null != parameterCollection)
            {
                foreach (IParamDefinition param in parameterCollection.ParameterDefinitionList)
                {
                    if (1170 == (int)param.ParameterIdentifier)
                    {
                        // (int)param.Channel picks the Aid element, and ValidateAndSaveValue
                        // stores it in paramValues, clamped if it is out of range.
                        this.ValidateAndSaveValue(paramValues, param, memType, m_MeasuredResponse_SoftLevel_Aid[(int)param.Channel]);
                    }
                    else if (1171 == (int)param.ParameterIdentifier)
                    {
                        this.ValidateAndSaveValue(paramValues, param, memType, m_MeasuredResponse_MediumLevel_Aid[(int)param.Channel]);
                    }
                    else if (1172 == (int)param.ParameterIdentifier)
                    {
                        this.ValidateAndSaveValue(paramValues, param, memType, m_MeasuredResponse_LoudLevel_Aid[(int)param.Channel]);
                    }
                    else if (1200 == (int)param.ParameterIdentifier)
                    {
                        this.ValidateAndSaveValue(paramValues, param, memType, m_ModelErrorResponseMedium_Aid[(int)param.Channel]);
                    }
                    else if (1193 == (int)param.ParameterIdentifier)   //AdvancedREMSoftLevelDataAvailable
                    {
                        // Flags become 1.0 or 0.0 so that they fit a numeric parameter value.
                        paramValues.SetParamValue(memType, param.ParameterIdentifier, (int)param.Channel, (this.m_SoftLevelAvailableFlag ? 1.0 : 0.0));
                    }
                    else if (1194 == (int)param.ParameterIdentifier)   //AdvancedREMMediumLevelDataAvailable
                    {
                        paramValues.SetParamValue(memType, param.ParameterIdentifier, (int)param.Channel, (this.m_MediumLevelAvailableFlag ? 1.0 : 0.0));
                    }
                    else if (1195 == (int)param.ParameterIdentifier)   //AdvancedREMLoudLevelDataAvailable
                    {
                        paramValues.SetParamValue(memType, param.ParameterIdentifier, (int)param.Channel, (this.m_LoudLevelAvailableFlag ? 1.0 : 0.0));
                    }
                    else if (1196 == (int)param.ParameterIdentifier)   //AdvancedREMTotalTestCount
                    {
                        paramValues.SetParamValue(memType, param.ParameterIdentifier, (int)param.Channel, Convert.ToDouble(this.m_TotalTestCount));
                    }
                    else if (1197 == (int)param.ParameterIdentifier)   //AdvancedREMFailedTestCount
                    {
                        paramValues.SetParamValue(memType, param.ParameterIdentifier, (int)param.Channel, Convert.ToDouble(this.m_FailedTestCount));
                    }
                    else if (1198 == (int)param.ParameterIdentifier)   //AdvancedREMAbortedTestCount
                    {
                        paramValues.SetParamValue(memType, param.ParameterIdentifier, (int)param.Channel, Convert.ToDouble(this.m_AbortedTestCount));
                    }
                }
            }
        }        

        /// <summary>
        /// Grades RealEarResponse against three tolerance curves and keeps the worst grade found.
        /// It gives 3 when every point is at or above the high limit, 2 when some point is below
        /// high but not below marginal, 1 when below marginal but not below low, and 0 when below
        /// low. RealEarResponse and AdvancedREMTolerance must both be set before the call.
        /// </summary>
        public void TestResults()
        {
            int length = this.RealEarResponse.Length;
            // Starts from the best grade; the checks below only ever lower it, so the result is
            // the minimum over all points, and an empty curve stays at 3.
            this.AdvancedREMResponseQuality = 3;
            // Tolerance entry i is i * 100 Hz (entry 0 is 0 Hz) while response point i is
            // (i + 1) * 100 Hz, so each response value is compared with the tolerance entry one
            // position later, up to the last point. Each tolerance array must be one longer than
            // RealEarResponse.
            for (int index = 1; index <= length; index++)
            {
                // Example: a point at 5 with high 10, marginal 6 and low 2 is below high and below
                // marginal but not below low, so the grade becomes 1 unless it is already 1 or 0.
                if (this.RealEarResponse[index - 1] < this.AdvancedREMTolerance.HighLimitInvalidResponse[index])
                {
                    if (this.RealEarResponse[index - 1] < this.AdvancedREMTolerance.MarginalLimitInvalidResponse[index])
                    {
                        if (this.RealEarResponse[index - 1] < this.AdvancedREMTolerance.LowLimitInvalidResponse[index])
                        {
                            // Set without a guard because no lower grade exists.
                            this.AdvancedREMResponseQuality = 0;
                        }
                        else if (this.AdvancedREMResponseQuality > 1)
                        {
                            this.AdvancedREMResponseQuality = 1;
                        }
                    }
                    else if (this.AdvancedREMResponseQuality > 2)
                    {
                        this.AdvancedREMResponseQuality = 2;
                    }
                }
            }
        }

        /// <summary>
        /// Loads state from calibration settings. Aid values are gathered into fresh 64-entry
        /// arrays indexed by Channel, and flags and counters are taken directly. After the loop the
        /// arrays are assigned through the Aid properties, so the display arrays are recomputed
        /// from them. A null collection changes nothing.
        /// </summary>
        public void InitFromCalData(IParameterSettings settings)
        {
            if (null != settings)
            {
                // Fresh arrays mean the stored Aid data is replaced as a whole rather than merged;
                // any channel missing from settings becomes 0.0.
                double[] cal_MeasuredResponse_SoftLevel_Aid = new double[64];
                double[] cal_MeasuredResponse_MediumLevel_Aid = new double[64];
                double[] cal_MeasuredResponse_LoudLevel_Aid = new double[64];
                double[] cal_ModelErrorResponseMedium_Aid = new double[64];
                foreach (IParameterSetting setting in settings)
                {
                    if (1170 == (int)setting.ParamIdentifier)
                    {
                        // Channel must be between 0 and 63, or the write throws
                        // IndexOutOfRangeException.
                        cal_MeasuredResponse_SoftLevel_Aid[setting.Channel] = setting.Value;
                    }
                    else if (1171 == (int)setting.ParamIdentifier)
                    {
                        cal_MeasuredResponse_MediumLevel_Aid[setting.Channel] = setting.Value;
                    }
                    else if (1172 == (int)setting.ParamIdentifier)
                    {
                        cal_MeasuredResponse_LoudLevel_Aid[setting.Channel] = setting.Value;
                    }
                    else if (1200 == (int)setting.ParamIdentifier)
                    {
                        cal_ModelErrorResponseMedium_Aid[setting.Channel] = setting.Value;
                    }
                    else if (1193 == (int)setting.ParamIdentifier)   //AdvancedREMSoftLevelDataAvailable
                    {
                        // Any nonzero value counts as available; for example, 0.5 gives true.
                        this.m_SoftLevelAvailableFlag = setting.Value != 0;
                    }
                    else if (1194 == (int)setting.ParamIdentifier)   //AdvancedREMMediumLevelDataAvailable
                    {
                        this.m_MediumLevelAvailableFlag = setting.Value != 0;
                    }
                    else if (1195 == (int)setting.ParamIdentifier)   //AdvancedREMLoudLevelDataAvailable
                    {
                        this.m_LoudLevelAvailableFlag = setting.Value != 0;
                    }
                    else if (1196 == (int)setting.ParamIdentifier)   //AdvancedREMTotalTestCount
                    {
                        // Convert.ToInt32 rounds to the nearest integer with ties going to the
                        // even one, so 2.5 becomes 2 and 3.5 becomes 4; values outside the int
                        // range throw OverflowException.
                        this.m_TotalTestCount = Convert.ToInt32(setting.Value);
                    }
                    else if (1197 == (int)setting.ParamIdentifier)   //AdvancedREMFailedTestCount
                    {
                        this.m_FailedTestCount = Convert.ToInt32(setting.Value);
                    }
                    else if (1198 == (int)setting.ParamIdentifier)   //AdvancedREMAbortedTestCount
                    {
                        this.m_AbortedTestCount = Convert.ToInt32(setting.Value);
                    }
                }

                // Assigning through the Aid properties rebuilds the soft, medium, loud and
                // model-error display arrays. Those setters read no earlier state, so this also
                // provides the Aid arrays that the display-side setters later rely on.
                MeasuredResponse_SoftLevel_Aid =  cal_MeasuredResponse_SoftLevel_Aid;
                MeasuredResponse_MediumLevel_Aid =  cal_MeasuredResponse_MediumLevel_Aid;
                MeasuredResponse_LoudLevel_Aid =  cal_MeasuredResponse_LoudLevel_Aid;
                ModelErrorResponseMedium_Aid =  cal_ModelErrorResponseMedium_Aid;
            }
        }

        /// <summary>
        /// Same as the settings overload, but each value is fetched from paramValues by memType, ID
        /// and channel before the ID is examined. A read therefore happens for every definition in
        /// the collection, including IDs this method then ignores.
        /// </summary>
        public void InitFromCalData(IParameterCollection parameterCollection, MemoryTypeID memType, IParameterValues paramValues)
        {
            if (null != parameterCollection)
            {
                double[] cal_MeasuredResponse_SoftLevel_Aid = new double[64];
                double[] cal_MeasuredResponse_MediumLevel_Aid = new double[64];
                double[] cal_MeasuredResponse_LoudLevel_Aid = new double[64];
                double[] cal_ModelErrorResponseMedium_Aid = new double[64];
                foreach (IParamDefinition param in parameterCollection.ParameterDefinitionList)
                {
                    double retVal = paramValues.GetParamValue(memType, param.ParameterIdentifier, (int)param.Channel);
                    if (1170 == (int)param.ParameterIdentifier)
                    {
                        cal_MeasuredResponse_SoftLevel_Aid[(int)param.Channel] = retVal;
                    }
                    else if (1171 == (int)param.ParameterIdentifier)
                    {
                        cal_MeasuredResponse_MediumLevel_Aid[(int)param.Channel] = retVal;
                    }
                    else if (1172 == (int)param.ParameterIdentifier)
                    {
                        cal_MeasuredResponse_LoudLevel_Aid[(int)param.Channel] = retVal;
                    }
                    else if (1200 == (int)param.ParameterIdentifier)
                    {
                        cal_ModelErrorResponseMedium_Aid[(int)param.Channel] = retVal;
                    }
                    else if (1193 == (int)param.ParameterIdentifier) //AdvancedREMSoftLevelDataAvailable
                    {
                        this.m_SoftLevelAvailableFlag = retVal != 0;
                    }
                    else if (1194 == (int)param.ParameterIdentifier) //AdvancedREMMediumLevelDataAvailable
                    {
                        this.m_MediumLevelAvailableFlag = retVal != 0;
                    }
                    else if (1195 == (int)param.ParameterIdentifier)                      //AdvancedREMLoudLevelDataAvailable
                    {
                        this.m_LoudLevelAvailableFlag = retVal != 0;
                    }
                    else if (1196 == (int)param.ParameterIdentifier)                      //AdvancedREMTotalTestCount
                    {
                        this.m_TotalTestCount = Convert.ToInt32(retVal);
                    }
                    else if (1197 == (int)param.ParameterIdentifier)                      //AdvancedREMFailedTestCount
                    {
                        this.m_FailedTestCount = Convert.ToInt32(retVal);
                    }
                    else if (1198 == (int)param.ParameterIdentifier)                     //AdvancedREMAbortedTestCount
                    {
                        this.m_AbortedTestCount = Convert.ToInt32(retVal);
                    }
                }

                MeasuredResponse_SoftLevel_Aid = cal_MeasuredResponse_SoftLevel_Aid;
                MeasuredResponse_MediumLevel_Aid = cal_MeasuredResponse_MediumLevel_Aid;
                MeasuredResponse_LoudLevel_Aid = cal_MeasuredResponse_LoudLevel_Aid;
                ModelErrorResponseMedium_Aid = cal_ModelErrorResponseMedium_Aid;
            }
        }

        /// <summary>
        /// Replaces the soft, medium, loud and model-error display curves with a new measurement.
        /// If the five arrays differ in length, nothing changes and no error is raised. If any
        /// supplied frequency differs from the display grid entry at the same index,
        /// ArgumentException is thrown before anything is stored. Entries beyond the 80-point grid
        /// are not compared.
        /// </summary>
        public void ReplaceAdvancedREMMeasuredData(double[] softLevelData, double[] mediumLevelData, double[] loudLevelData, double[] modelErrorLevelData, int[] frequencies)
        {
            bool isValid = true;
            if ((softLevelData.Length == mediumLevelData.Length)
                && (mediumLevelData.Length == loudLevelData.Length)
                && (loudLevelData.Length == modelErrorLevelData.Length)
                && (modelErrorLevelData.Length == frequencies.Length))
            {
                for (int i = 0; i < frequencies.Length; i++)
                {
                    // Example: frequencies starting 100, 200, 300 pass, while a first entry of 125
                    // throws.
                    if ((i < frequencies.Length) && (i < this.Frequencies.Length) &&
                        (this.Frequencies[i] != frequencies[i]))
                    {
                        isValid = false;
                        throw new ArgumentException("Invalid frequency encountered");
                    }
                }

                if (isValid)
                {
                    // Each measured-level setter keeps its existing Aid index 0 while rebuilding
                    // the rest, so the three measured-level Aid arrays must already exist, for
                    // example from InitFromCalData.
                    this.MeasuredResponse_SoftLevel = softLevelData;
                    this.SoftLevelAvailableFlag = true;
        
                    this.MeasuredResponse_MediumLevel = mediumLevelData;
                    this.MediumLevelAvailableFlag = true;
        
                    this.MeasuredResponse_LoudLevel = loudLevelData;
                    this.LoudLevelAvailableFlag = true;
        
                    // Model error has no availability flag, and its Aid index 0 is taken from the
                    // first value of modelErrorLevelData.
                    this.ModelErrorResponseMedium = modelErrorLevelData;
                }
            }
        }

        #region Properties
        public int TotalTestCount
        {
            get { return this.m_TotalTestCount; }
            set { this.m_TotalTestCount = value; }
        }

        public int AbortedTestCount
        {
            get { return this.m_AbortedTestCount; }
            set { this.m_AbortedTestCount = value; }
        }

        public int FailedTestCount
        {
            get { return this.m_FailedTestCount; }
            set { this.m_FailedTestCount = value; }
        }

        public int[] Frequencies
        {
            get { return this.m_Frequencies; }
            set { this.m_Frequencies = value; }
        }

        public int[] AidFrequencies
        {
            get { return this.m_AidFrequencies; }
            set { this.m_AidFrequencies = value; }
        }

        /// <summary>
        /// Reads and writes the same field as MediumLevelAvailableFlag, and that field also drives
        /// parameter 1194.
        /// </summary>
        public bool AdvancedREMResponseDataAvailable
        {
            get { return this.m_MediumLevelAvailableFlag; }
            set { this.m_MediumLevelAvailableFlag = value; }
        }

        public int AdvancedREMResponseQuality
        {
            get { return this.m_AdvancedREMResponseQuality; }
            set { this.m_AdvancedREMResponseQuality = value; }
        }

        public REMTolerance AdvancedREMTolerance
        {
            get { return this.m_AdvancedREMTolerance; }
            set { this.m_AdvancedREMTolerance = value; }
        }

        public REMCorrection REMCorrection
        {
            get { return this.m_REMCorrection; }
            set { this.m_REMCorrection = value; }
        }

        public REMCorrectionType REMCorrectionType
        {
            get { return this.m_REMCorrectionType; }
            set { this.m_REMCorrectionType = value; }
        }

        public double[] MeasuredResponse_SoftLevel
        {
            get
            {
                return this.m_MeasuredResponse_SoftLevel;
            }
            set
            {
                // The caller's array is stored by reference, so later changes to it are not
                // carried into the Aid array.
                this.m_MeasuredResponse_SoftLevel = value;
                // Passing the old Aid index 0 plus 6 means that, once 6 is subtracted below, index
                // 0 keeps its value: -20 becomes -14, then -20 again. Apart from interpolation,
                // every other point moves from a display value of 10 to 10 + 0.969 - 6 = 4.969.
                this.m_MeasuredResponse_SoftLevel_Aid = this.CovertDisplayFormattedDataToAidFormattedData(this.m_MeasuredResponse_SoftLevel, this.m_MeasuredResponse_SoftLevel_Aid[0] + FFTtodBFSConversionValue);
                this.m_MeasuredResponse_SoftLevel_Aid = SubtractFFTtodBFSConversionValue(this.m_MeasuredResponse_SoftLevel_Aid);
            }
        }

        public double[] MeasuredResponse_SoftLevel_Aid
        {
            get
            {
                return this.m_MeasuredResponse_SoftLevel_Aid;
            }
            set
            {
                // Adds 6 to all 64 entries; the converter then drops index 0 and applies -0.969
                // after resampling, so 4.969 returns to 10 apart from interpolation. The array
                // needs at least 64 entries.
                this.m_MeasuredResponse_SoftLevel_Aid = value;
                double[] newArray = AddFFTtodBFSConversionValue(this.m_MeasuredResponse_SoftLevel_Aid);
                this.m_MeasuredResponse_SoftLevel = this.CovertAidFormattedDataToDisplayFormattedData(newArray);
            }
        }

        public double[] MeasuredResponse_MediumLevel
        {
            get
            {
                return this.m_MeasuredResponse_MediumLevel;
            }
            set
            {
                this.m_MeasuredResponse_MediumLevel = value;
                // Same conversion as the soft level: Aid index 0 is preserved and the other points
                // shift by +0.969 and then by -6.
                this.m_MeasuredResponse_MediumLevel_Aid = this.CovertDisplayFormattedDataToAidFormattedData(this.m_MeasuredResponse_MediumLevel, this.m_MeasuredResponse_MediumLevel_Aid[0] + FFTtodBFSConversionValue);
                this.m_MeasuredResponse_MediumLevel_Aid = SubtractFFTtodBFSConversionValue(this.m_MeasuredResponse_MediumLevel_Aid);
            }
        }

        public double[] MeasuredResponse_MediumLevel_Aid
        {
            get
            {
                return this.m_MeasuredResponse_MediumLevel_Aid;
            }
            set
            {
                this.m_MeasuredResponse_MediumLevel_Aid = value;
                // Inverse of the medium-level display setter: add 6, drop index 0, resample, then
                // apply -0.969.
                double[] newArray = AddFFTtodBFSConversionValue(this.m_MeasuredResponse_MediumLevel_Aid);
                this.m_MeasuredResponse_MediumLevel = this.CovertAidFormattedDataToDisplayFormattedData(newArray);
            }
        }

        public double[] MeasuredResponse_LoudLevel
        {
            get
            {
                return this.m_MeasuredResponse_LoudLevel;
            }
            set
            {
                this.m_MeasuredResponse_LoudLevel = value;
                // Same conversion as the soft level, preserving the loud-level Aid index 0.
                this.m_MeasuredResponse_LoudLevel_Aid = this.CovertDisplayFormattedDataToAidFormattedData(this.m_MeasuredResponse_LoudLevel, this.m_MeasuredResponse_LoudLevel_Aid[0] + FFTtodBFSConversionValue);
                this.m_MeasuredResponse_LoudLevel_Aid = SubtractFFTtodBFSConversionValue(this.m_MeasuredResponse_LoudLevel_Aid);
            }
        }

        public double[] MeasuredResponse_LoudLevel_Aid
        {
            get
            {
                return this.m_MeasuredResponse_LoudLevel_Aid;
            }
            set
            {
                this.m_MeasuredResponse_LoudLevel_Aid = value;
                // Inverse of the loud-level display setter, with the same steps as the medium
                // level.
                double[] newArray = AddFFTtodBFSConversionValue(this.m_MeasuredResponse_LoudLevel_Aid);
                this.m_MeasuredResponse_LoudLevel = this.CovertAidFormattedDataToDisplayFormattedData(newArray);
            }
        }

        public double[] RealEarResponse
        {
            get
            {
                return this.m_RealEarResponse;
            }
            set
            {
                this.m_RealEarResponse = value;
                // Real-ear data uses only the interpolation offset, with no 6 shift, and keeps the
                // existing Aid index 0, so RealEarResponse_Aid must be assigned before this setter
                // is used.
                this.m_RealEarResponse_Aid = this.CovertDisplayFormattedDataToAidFormattedData(this.m_RealEarResponse, this.m_RealEarResponse_Aid[0]);
            }
        }

        public double[] RealEarResponse_Aid
        {
            get
            {
                return this.m_RealEarResponse_Aid;
            }
            set
            {
                this.m_RealEarResponse_Aid = value;
                // Aid index 0 does not reach the display array, and no 6 shift is reversed here.
                this.m_RealEarResponse = this.CovertAidFormattedDataToDisplayFormattedData(this.m_RealEarResponse_Aid);
            }
        }

        public double[] ModelErrorResponseMedium
        {
            get
            {
                return this.m_ModelErrorResponseMedium;
            }
            set
            {
                this.m_ModelErrorResponseMedium = value;
                // Aid index 0 comes from the first display value, so this setter needs no earlier
                // Aid data; no 6 shift is applied.
                this.m_ModelErrorResponseMedium_Aid = CovertDisplayFormattedDataToAidFormattedData(this.m_ModelErrorResponseMedium, this.m_ModelErrorResponseMedium[0]);
            }
        }

        public double[] ModelErrorResponseMedium_Aid
        {
            get
            {
                return this.m_ModelErrorResponseMedium_Aid;
            }
            set
            {
                this.m_ModelErrorResponseMedium_Aid = value;
                // Only the interpolation offset is reversed here.
                this.m_ModelErrorResponseMedium = CovertAidFormattedDataToDisplayFormattedData(this.m_ModelErrorResponseMedium_Aid);
            }
        }

        public bool SoftLevelAvailableFlag
        {
            get
            {
                return this.m_SoftLevelAvailableFlag;
            }
            set
            {
                this.m_SoftLevelAvailableFlag = value;
            }
        }

        public bool MediumLevelAvailableFlag
        {
            get
            {
                return this.m_MediumLevelAvailableFlag;
            }
            set
            {
                this.m_MediumLevelAvailableFlag = value;
            }
        }

        public bool LoudLevelAvailableFlag
        {
            get
            {
                return this.m_LoudLevelAvailableFlag;
            }
            set
            {
                this.m_LoudLevelAvailableFlag = value;
            }
        }

        public SortedList<int, double> MLE_Data
        {
            get
            {
                return this.m_MLE_Data;
            }
            set
            {
                this.m_MLE_Data = value;
            }
        }

        public SortedList<int, double> MicCalExtResp_Data
        {
            get 
            {
                return this.m_MicCalExtResp_Data;
            }
            set
            {
                this.m_MicCalExtResp_Data = value;
            }
        }

        public SortedList<int, double> MicPlusElectInputGain_Data
        {
            get
            {
                return this.m_MicPlusElectInputGain_Data;
            }
            set
            {
                this.m_MicPlusElectInputGain_Data = value;
            }
        }

        public Dictionary<string, SortedList<int, double>> InputStimulusCurveTracker { get; set; }

        #endregion Properties

        /// <summary>
        /// Converts display-format data to a 64-length hardware-format array
        /// </summary>
        /// <param name="displayFormattedData"></param>
        /// <param name="ZeroValue"></param>
        /// <returns>64-length array with inserted notch value at the beginning of the array</returns>
        private double[] CovertDisplayFormattedDataToAidFormattedData(double[] displayFormattedData, double ZeroValue)
        {
            // remove the interpolation scale factor before we convert
            double[] tmpData1 = SubtractInterpolationScaleFactor(displayFormattedData);
            // The Aid targets from 125 to 7875 Hz all lie within the 100 to 8000 Hz display range.
            double[] tmpData = SpectralConverter.ConvertFrequencySet(Frequencies, tmpData1, AidFrequencies, ExtensionMethod.HorizontalExtension, ExtensionMethod.HorizontalExtension);
            // Index 0 is reserved for ZeroValue, and the resampled values follow from index 1 in
            // Aid-grid order.
            double[] tmpData2 = new double[64];
            tmpData2[0] = ZeroValue;
            // With one value per Aid frequency, 63 values fill indices 1 to 63.
            Array.Copy(tmpData, 0, tmpData2, 1, tmpData.Length);
            return tmpData2;
        }

        /// <summary>
        /// Converts a 64-length hardware-format array to display-format data
        /// </summary>
        /// <param name="aidFormattedData"></param>
        /// <returns>Display-format array built AFTER REMOVING 1st element from input array</returns>
        private double[] CovertAidFormattedDataToDisplayFormattedData(double[] aidFormattedData)
        {
            // Skips index 0 and takes the next 63 entries, so the input must have at least 64
            // entries or Array.Copy throws.
            double[] tmpData1 = new double[m_AidFrequencyCount];
            Array.Copy(aidFormattedData, 1, tmpData1, 0, tmpData1.Length);
            // The display points at 100 Hz and 8000 Hz lie outside the 125 to 7875 Hz Aid grid, so
            // their values depend on the end extension passed here.
            double[] tmpData = SpectralConverter.ConvertFrequencySet(AidFrequencies, tmpData1, Frequencies, ExtensionMethod.HorizontalExtension, ExtensionMethod.HorizontalExtension);
            double[] tmpData2 = AddInterpolationScaleFactor(tmpData);

            return tmpData2;
        }

        /// <summary>
        /// Stores value in paramValues when the definition accepts it. Otherwise it writes the
        /// limit that was crossed, MaxValue when above and MinValue when below, and logs the
        /// original value at info level; for example, 35 with a maximum of 30 stores 30. If
        /// IsValidValue rejects a value lying within Min..Max, neither branch applies and nothing
        /// is written.
        /// </summary>
        private void ValidateAndSaveValue(IParameterValues paramValues, IParamDefinition paramDef, MemoryTypeID memType, double value)
        {
            if (false == paramDef.IsValidValue(value))
            {
                if (value > paramDef.MaxValue)
                {
                    paramValues.SetParamValue(memType, paramDef.ParameterIdentifier, (int)paramDef.Channel, paramDef.MaxValue);
                    this.LogInfoEntry("TatraAdvancedREMDataManager::ValidateAndSaveValue - Parameter ID " + paramDef.ParameterIdentifier.ToString() + 
                                        " Channel: " + paramDef.Channel.ToString(CultureInfo.InvariantCulture) + " value: " + value.ToString(CultureInfo.InvariantCulture) + 
                                        " greater than max value: " + paramDef.MaxValue.ToString(CultureInfo.InvariantCulture));
                }
                else if (value < paramDef.MinValue)
                {
                    paramValues.SetParamValue(memType, paramDef.ParameterIdentifier, (int)paramDef.Channel, paramDef.MinValue);
                    this.LogInfoEntry("TatraAdvancedREMDataManager::ValidateAndSaveValue - Parameter ID " + paramDef.ParameterIdentifier.ToString() +
                                        " Channel: " + paramDef.Channel.ToString(CultureInfo.InvariantCulture) + " value: " + value.ToString(CultureInfo.InvariantCulture) +
                                        " less than min value: " + paramDef.MinValue.ToString(CultureInfo.InvariantCulture));
                }
            }
            else
            {
                paramValues.SetParamValue(memType, paramDef.ParameterIdentifier, (int)paramDef.Channel, value);
            }
        }

        /// <summary>
        /// Works like the overload above but writes to paramSetting.Value with the same clamping;
        /// for example, -5 with a MinValue of 0 stores 0.
        /// </summary>
        private void ValidateAndSaveValue(IParameterSetting paramSetting, double value)
        {
            if (false == paramSetting.IsValidValue(value))
            {
                if (value > paramSetting.MaxValue)
                {
                    paramSetting.Value = paramSetting.MaxValue;
                    this.LogInfoEntry("TatraAdvancedREMDataManager::ValidateAndSaveValue - Parameter ID " + paramSetting.ParamIdentifier.ToString() + 
                        " Channel: " + paramSetting.Channel.ToString(CultureInfo.InvariantCulture) + " value: " + value.ToString(CultureInfo.InvariantCulture) + 
                        " greater than max value: " + paramSetting.MaxValue.ToString(CultureInfo.InvariantCulture));
                }
                else if (value < paramSetting.MinValue)
                {
                    paramSetting.Value = paramSetting.MinValue;
                    this.LogInfoEntry("TatraAdvancedREMDataManager::ValidateAndSaveValue - Parameter ID " + paramSetting.ParamIdentifier.ToString() +
                        " Channel: " + paramSetting.Channel.ToString(CultureInfo.InvariantCulture) + " value: " + value.ToString(CultureInfo.InvariantCulture) +
                        " less than min value: " + paramSetting.MinValue.ToString(CultureInfo.InvariantCulture));
                }
            }
            else
            {
                paramSetting.Value = value;
            }
        }

        private double[] AddInterpolationScaleFactor(double[] inputData)
        {
            // Returns a new array and leaves inputData unchanged.
            double[] outputData = new double[inputData.Length];

            // Plus the InterpolationScaleFactor because 
            // a negative value needs to bring the curve down.  This will bring the curve
            // up into line with Freestyle Rem.  The FreestyleRem curve is displaying a 
            // slope that is off from UFF by 0.969 at 1k and progressively deviating lower
            // down to 6k where it is off by 1.93 dB
            for (int i = 0; i < inputData.Length; i++)
            {
                outputData[i] = inputData[i] + InterpolationScaleFactor;
            }

            return outputData;
        }

        private double[] SubtractInterpolationScaleFactor(double[] inputData)
        {
            // Adds 0.969 to each entry in a new array, the inverse of AddInterpolationScaleFactor;
            // for example, 10 becomes 10.969.
            double[] outputData = new double[inputData.Length];

            // Minus the InterpolationScaleFactor because 
            // a negative value needs to bring the curve down.  This will bring the curve
            // up into line with Freestyle Rem.  The FreestyleRem curve is displaying a 
            // slope that is off from UFF by 0.969 at 1k and progressively deviating lower
            // down to 6k where it is off by 1.93 dB
            for (int i = 0; i < inputData.Length; i++)
            {
                outputData[i] = inputData[i] - InterpolationScaleFactor;
            }

            return outputData;
        }

        private double[] AddFFTtodBFSConversionValue(double[] inputData)
        {
            // Adds 6 to each entry, index 0 included, in a new array.
            double[] outputData = new double[inputData.Length];

            for (int i = 0; i < inputData.Length; i++)
            {
                outputData[i] = inputData[i] + FFTtodBFSConversionValue;
            }

            return outputData;
        }

        private double[] SubtractFFTtodBFSConversionValue(double[] inputData)
        {
            // Subtracts 6 from each entry, index 0 included, which is why callers pass the old
            // index 0 plus 6 as ZeroValue.
            double[] outputData = new double[inputData.Length];

            for (int i = 0; i < inputData.Length; i++)
            {
                outputData[i] = inputData[i] - FFTtodBFSConversionValue;
            }

            return outputData;
        }
    }
}
