using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    /// <summary>
    /// Holds raw captures for one side and derives min, mean and max curves from them. The instance
    /// is not synchronized, so calls must come from one thread.
    /// </summary>
    internal class UIRealTimeCapturePoints
    {
        enum Extent
        {
            Unknown,
            Min,
            Mean,
            Max
        }

        private Zenrovio.Hia.Audiology.Side _side;
        private StringBuilder _loggingStringBuilder;

        public UIRealTimeCapturePoints(Zenrovio.Hia.Audiology.Side side)
        {
            _side = side;
            _YInputDataPointsList = new List<double[]>(12);
            _YOutputDataPointsList = new List<double[]>(12);
            _YInputDataPointsListCorrected = new List<double[]>(12);
            _YOutputDataPointsListCorrected = new List<double[]>(12);
        }

        /// <summary>
        /// This method clears any captured points internally in this instance of Capture Points. If the tool is already experiencing capture data and has points here, they will be cleared out so that fresh data is collected.
        /// </summary>
        public void Clear()
        {
            _YInputDataPointsList.Clear();
            _YOutputDataPointsList.Clear();
            _YInputDataPointsListCorrected.Clear();
            _YOutputDataPointsListCorrected.Clear();
        }



        /// <summary>
        /// This variable is for the list of captured RAW INPUT points
        /// </summary>
        public List<double[]> _YInputDataPointsList; //Double [] of Y values for the input points captured
        /// <summary>
        /// This variable is for the list of captured RAW OUTPUT points
        /// </summary>
        public List<double[]> _YOutputDataPointsList; //Double [] of Y values for the output points captured

        /// <summary>
        /// This variable is for the list of captured CORRECTED INPUT points. The first value in the list is the raw input level, the second is the average level, and the third is max. Standard correction just corrects by band levels, while the other corrections correct the whole list (min,max, and mean)
        /// </summary>
        public List<double[]> _YInputDataPointsListCorrected;
        /// <summary>
        /// This variable is for the list of captured CORRECTED Output points
        /// </summary>
        public List<double[]> _YOutputDataPointsListCorrected;

        /// <summary>
        /// This method is used to check if a certain list of points has points, allows us to check if we have anything displayed in the Immediate Input/Output mode
        /// </summary>
        /// <param name="realTimeDataType"></param>
        /// <returns></returns>
        public bool HasCapturedPoints(RealTimeDataType realTimeDataType)
        {
            bool hasPoints = false;

            switch (realTimeDataType)
            {
                case RealTimeDataType.Input:
                    hasPoints = _YInputDataPointsList.Count > 0;
                    break;

                case RealTimeDataType.Output:
                    hasPoints = _YOutputDataPointsList.Count > 0;
                    break;

                default:
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "No handling for real time data type {0}", realTimeDataType));
            }

            return hasPoints;
        }

        /// <summary>
        /// This method is used to get a single list of points for a certain mode. For the input mode, it returns the list of the RAW INPUT points, while the output mode returns RAW OUTPUT points.
        /// </summary>
        /// <param name="realTimeDataType"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public List<double[]> GetSingleCapturePointList(RealTimeDataType realTimeDataType)
        {
            List<double[]> pointsList;

            switch (realTimeDataType)
            {
                case RealTimeDataType.Input:
                    pointsList = _YInputDataPointsList;
                    break;

                case RealTimeDataType.Output:
                    pointsList = _YOutputDataPointsList;
                    break;

                default:
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "No handling for real time data type {0}", realTimeDataType));
            }

            return pointsList;
        }

        /// <summary>
        /// This method is to get the singular CORRECTED point list for either a single input collection or a output collection, and will return the three corrected lists of points. For input mode, that means raw input levels, expected input levels, and high input levels, while output mode means the same thing, but for the output mode.
        /// </summary>
        /// <param name="realTimeDataType"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public List<double[]> GetSingleCorrectedCapturePointList(RealTimeDataType realTimeDataType)
        {
            List<double[]> pointsList;

            switch (realTimeDataType)
            {
                case RealTimeDataType.Input:
                    pointsList = _YInputDataPointsListCorrected;
                    break;

                case RealTimeDataType.Output:
                    pointsList = _YOutputDataPointsListCorrected;
                    break;

                default:
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "No handling for real time data type {0}", realTimeDataType));
            }

            // We added in one more point quantity that shows the input levels captured (not the target of the input level, which would be standard corrrection in other words), and because we need to not break compatibility with past data captures (not that they matter anymore since this is in its infancy), but outside areas of the code may use this singelListOfCorrectedPoints methods to access point counts and other things. This will allow for us to log properly. If you get the error below, you'll need to rewrite something or a logging call, etc. It's bad code practice to assume a certain number of values, and especially interior correction call usage.
            if (pointsList.Count != 3)
            {
                throw new Exception("Invalid number of curves in a corrected point list, should be 3 for min, max, and mean");
            }

            return pointsList;
        }



        /// <summary>
        /// This method is used if we're standard correcting. It's also the parent method of all other method's data capturing input, since the only adjustments that handle the changing of the inputs is the final correction, done after this method is run.
        /// </summary>
        /// <param name="data"></param>
        public void LogRealTimeData(IRealTimeData data)
        {
            double[] dataPoints = null;
            double[] inputDataPoints = null;

            // A null data object or null BandLevels adds no entry to either list, so
            // output captures contain no nulls. Input levels are added only for IRealTimeData_v2,
            // so the input list can end up shorter than the output list.
            if (data != null && data.BandLevels != null)
            {
                // The band levels are copied into new arrays so that later changes to the source
                // buffers do not change captures already stored.
                dataPoints = new double[data.BandLevels.Length];
                data.BandLevels.CopyTo(dataPoints, 0);
                if (data is IRealTimeData_v2)
                {
                    inputDataPoints = new double[((IRealTimeData_v2)data).EstimatedInputLevel.Length];
                    ((IRealTimeData_v2)data).EstimatedInputLevel.CopyTo(inputDataPoints, 0);
                }
            }

            if (inputDataPoints != null)
            {
                _YInputDataPointsList.Add(inputDataPoints);
            }
            if (dataPoints != null)
            {
                _YOutputDataPointsList.Add(dataPoints);
            }
        }

        /// <summary>
        /// Pass through method that handles getting min,mean,and max coordinates from the master list of points, the _YDataPointsList.
        /// </summary>
        /// <param name="realTimeDataType">What point list are we correcting? Options are input, where we take the input levels to correct, or Output which will take the captured output levels and find the mean to correct. One thing to note: Just because we're correcting an input point list doesn't mean this method doesn't need the in loop band cleaning algorithm. it treats all points independently, and should be treated as such. Historically, the raw input levels require the in loop changes for cleaning, so they do have that protection. The point list of corrected input levels is just turned into a mean, and min, and max of the _YInputDataPointsList, and those numbers are the difference between them that just represent how much deviation the inputs had in their capture. It's different for output, since the mean, the expected output, is how we determine if we're inside tolerance, or outside tolerance for gain relative to the mean that we have.</param>
        /// <param name="rtdBands">a pass through list of the rtd bands our hearing aid has. This is here for the loggin capability, just so we can keep track of the rtd bands we're using in case something goes wrong, so we can identify the issue. Not used anywhere else.</param>
        private void CorrectAllGatheredPoints(RealTimeDataType realTimeDataType, IEnumerable<RealTimeDataBand> rtdBands)
        {
            ApplyCorrectionToGatheredPoints(realTimeDataType, rtdBands);
        }

        double numberStandardDeviationsMin = 2;
        double numberStandardDeviationsMax = 2;
        /// <summary>
        /// This method handles going through the stored points list and correcting the values in each of the bands across all stored points. This method needs to correct the input _YDataPointsList point list and the Output_YDataPointsList, that is captured by default, and just needs to be correct properly.
        /// </summary>
        /// <param name="realTimeDataType">The most important option, since it determines what point list is going to be displayed and thus corrected. We need to process the inputs and outputs differently.</param>
        /// <param name="rtdBands">A List of the specific bands the system is reading those values from. This is important to determine band indexes when one is needed for each RTD band. Everything else is corrected with a constant.</param>
        private void ApplyCorrectionToGatheredPoints(RealTimeDataType realTimeDataType, IEnumerable<RealTimeDataBand> rtdBands)
        {
            List<double[]> pointsList = GetSingleCapturePointList(realTimeDataType);

            // These defaults are set on every call, so an app setting removed between calls no
            // longer applies. Configured values are clamped to at least 0. A value that does not
            // parse leaves the defaults in place, but if the Min value parses and the Max value
            // fails, only the Min value is applied.
            numberStandardDeviationsMin = .3;
            numberStandardDeviationsMax = .5;
            try
            {
                string appSetting = ConfigurationManager.AppSettings["NumberStandardDeviationsMin"];
                if (appSetting != null && appSetting != string.Empty)
                {
                    numberStandardDeviationsMin = Math.Max(0, Convert.ToDouble(appSetting, CultureInfo.InvariantCulture));
                }

                appSetting = ConfigurationManager.AppSettings["NumberStandardDeviationsMax"];
                if (appSetting != null && appSetting != string.Empty)
                {
                    numberStandardDeviationsMax = Math.Max(0, Convert.ToDouble(appSetting, CultureInfo.InvariantCulture));
                }
            }
            catch (Exception)
            {
                // Ignored, use the default numberStandardDeviationsMax if it does not exist or fails for some reason.
            }

            // With no captures there is no mean, so this throws before any array is sized.
            if (pointsList.Count == 0)
            {
                throw new ArgumentOutOfRangeException("pointsList");
            }

            // Setup arrays that we're going to need before we put them anywhere else. We expect this object API to only have this run once before destroying it, so we can clearout the point lists before we start again.
            int m = pointsList.Count;
            // Every capture is assumed to have the column count of the first one. A shorter row
            // throws IndexOutOfRangeException, and a null row throws NullReferenceException.
            int n = pointsList[0].Length;
            double[] mu = new double[n];
            double[] sigma = new double[n];
            double[] tempMin = new double[n];
            double[] tempMax = new double[n];
            double[] muDb = new double[n];
            double[] minMinusSigmaDb = new double[n];
            double[] maxPlusSigmaDb = new double[n];

            for (int i = 0; i < n; i++)
            {
                tempMin[i] = Double.MaxValue;
                tempMax[i] = Double.MinValue;
            }

            // Find Mean for each column and also find minimum and maximum and display in dB SPL
            for (int j = 0; j < n; j++)
            {
                double temp = 0;
                for (int i = 0; i < m; i++)
                {
                    // Each capture is converted from dB to linear amplitude (10^(dB/20)) before
                    // averaging, so the mean is an amplitude mean, not a dB mean. Example:
                    // captures of 60 and 80 dB give 1000 and 10000, a mean of 5500, and muDb of
                    // about 74.8 dB rather than 70.
                    double dbSPLValue = Math.Pow(10, (pointsList[i][j]) / 20.0);
                    temp += dbSPLValue;
                    if (dbSPLValue < tempMin[j])
                    {
                        tempMin[j] = dbSPLValue;
                    }
                    if (dbSPLValue > tempMax[j])
                    {
                        tempMax[j] = dbSPLValue;
                    }
                }
                mu[j] = temp / m;
                muDb[j] = 20 * Math.Log10(mu[j]);
            }

            // Find Std Dev for each column. 
            for (int j = 0; j < n; j++)
            {
                double temp = 0;
                for (int i = 0; i < m; i++)
                {
                    double dbSPLValue = Math.Pow(10, (pointsList[i][j]) / 20.0);
                    double dbSPLValueTemp = Math.Pow((dbSPLValue - mu[j]), 2);
                    temp += dbSPLValueTemp;
                }
                // This is the population standard deviation, dividing by m and not by m - 1, so a
                // single capture gives sigma 0 and all three curves equal that capture.
                sigma[j] = Math.Sqrt(temp / m);
            }

            for (int j = 0; j < n; j++)
            {
                // The lower curve is the mean minus a fraction of sigma in linear units, but never
                // below the smallest capture. Example: mu 5500, sigma 4500, factor 0.3 gives 4150,
                // which is above the minimum of 1000, so 4150 (about 72.4 dB) is used. If the
                // clamped value is zero or negative, Log10 returns negative infinity or NaN.
                minMinusSigmaDb[j] = 20 * Math.Log10(Math.Max(tempMin[j], (mu[j] - numberStandardDeviationsMin * sigma[j])));
                // The upper curve is the mean plus a fraction of sigma, capped at the largest
                // capture. With the same numbers and factor 0.5, 7750 (about 77.8 dB) stays under
                // the maximum of 10000.
                maxPlusSigmaDb[j] = 20 * Math.Log10(Math.Min(tempMax[j], (mu[j] + numberStandardDeviationsMax * sigma[j])));
            }

            // The corrected list is rebuilt from scratch in min, mean, max order.
            // GetCorrectedValue and GetPointDataType index into it by that order (0, 1, 2), so the
            // order must not change.
            switch (realTimeDataType)
            {
                case RealTimeDataType.Input:
                    _YInputDataPointsListCorrected.Clear();
                    _YInputDataPointsListCorrected.Add(minMinusSigmaDb);
                    _YInputDataPointsListCorrected.Add(muDb);
                    _YInputDataPointsListCorrected.Add(maxPlusSigmaDb);

                    WriteLogPointsListCorrected(realTimeDataType, _YInputDataPointsListCorrected, rtdBands);
                    break;
                case RealTimeDataType.Output:
                    _YOutputDataPointsListCorrected.Clear();
                    _YOutputDataPointsListCorrected.Add(minMinusSigmaDb);
                    _YOutputDataPointsListCorrected.Add(muDb);
                    _YOutputDataPointsListCorrected.Add(maxPlusSigmaDb);

                    WriteLogPointsListCorrected(realTimeDataType, _YOutputDataPointsListCorrected, rtdBands);
                    break;
                default:
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "Unhandled realtime data type {0}", realTimeDataType));
            }


        }


        /// <summary>
        /// This method handles returning the min, max, and mean corrected graph locations, for a the singular bands RTD band index we equate to it.
        /// </summary>
        /// <param name="bandIndex">The point we're trying to find.</param>
        /// <param name="realTimeDataType">What point list are we correcting? Options are input, where we take the input levels to correct, or Output which will take the captured output levels and find the mean to correct</param>
        /// <param name="extent">What point type do we want, min, max, and so forth</param>
        /// <returns></returns>
        private double GetCorrectedValue(int bandIndex, RealTimeDataType realTimeDataType, Extent extent)
        {
            List<double[]> pointsList = GetSingleCorrectedCapturePointList(realTimeDataType);

            switch (extent)
            {
                case Extent.Min:
                    return pointsList[0][bandIndex];

                case Extent.Mean:
                    return pointsList[1][bandIndex];

                case Extent.Max:
                    return pointsList[2][bandIndex];

                default:
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "GetCorrectedValue - Unhandled Extent {0}", extent));
            }
        }

        //Loogging methods.
        /// <summary>
        /// Loggin turns on if the string builder variable _loggingStringBuilder isn't null, so we use this to turn it on if the appSettings lets us.
        /// </summary>
        private void StartLogging()
        {
            string logRealTimeOverTime = ConfigurationManager.AppSettings["LogRealTimeOverTimeCaptures"];
            // Logging is turned on only when the app setting is "true", in any letter case.
            // Otherwise the builder is null, and every WriteLog method returns early.
            if (logRealTimeOverTime != null && logRealTimeOverTime != string.Empty && logRealTimeOverTime.ToLowerInvariant() == "true")
            {
                _loggingStringBuilder = new StringBuilder(1500);
            }
            else
            {
                _loggingStringBuilder = null;
            }
        }

        /// <summary>
        /// Just writes the string builder out at the end of the method, and sets the variable to null that enables logging.
        /// </summary>
        private void StopLogging()
        {
            if (_loggingStringBuilder != null)
            {
                WriteLogFile(_loggingStringBuilder);
            }
            _loggingStringBuilder = null;
        }

        /// <summary>
        /// This method handles writing the log file at the end of the corrections method. Some logs are a little on the large side of things (depends on how many speech bands we use, some users use up to 23, but only about 13 are relevent, so we may need to trim that down) and some are still small. We write out our logging string builder to the file and then close it.
        /// </summary>
        /// <param name="sb"></param>
        private void WriteLogFile(StringBuilder sb)
        {
            // CreateNew throws if the file already exists, so the dump path must be unique for
            // each write. The stream is not in a using block, so a failed Write leaves it open
            // until it is finalized.
            FileStream fs = new FileStream(AppSettings.GetNextDumpPath(string.Format(CultureInfo.InvariantCulture, "RealTimeCorrectedPoints{0}", _side), "csv"), FileMode.CreateNew, FileAccess.Write, FileShare.None);
            byte[] outStr = Encoding.UTF8.GetBytes(sb.ToString());
            fs.Write(outStr, 0, outStr.Length);
            fs.Close();
        }

        /// <summary>
        /// Very good method, handles logging the headers.
        /// </summary>
        /// <param name="headerString"></param>
        private void WriteLogHeader(string headerString)
        {
            if (_loggingStringBuilder == null) return;

            _loggingStringBuilder.Append(headerString);
            _loggingStringBuilder.Append(",");
            _loggingStringBuilder.Append(Environment.NewLine);
        }

        /// <summary>
        /// We save the newly corrected input or output list's, since there's always three options (min,mean,max), and the general idea of the corrected low, middle, and high possible captured poitns. We use this when we have more than two points in memory, but not if we're solely just dealing with the captured uncorrected output or input point lists.
        /// </summary>
        /// <param name="correctedPoints">THe corrected point list. This is, once again, very important. This lists need to be either the _YInputDataPointsListCorrected or _YOutputDataPointsListCorrected, which holds the cleaned captured input levels, or the expected output levels. The combination of the two points lists is what allows the user to know if they're inside or outside tolerance, even though this method doesn't handle that work, and we cannot display it.</param>
        private void WriteLogPointsListCorrected(RealTimeDataType realTimeDataType, List<double[]> correctedPoints, IEnumerable<RealTimeDataBand> rtdBands)
        {
            if (_loggingStringBuilder == null) return;

            _loggingStringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "Corrected Points for {0}:", realTimeDataType));
            _loggingStringBuilder.Append(",");
            _loggingStringBuilder.Append(Environment.NewLine);

            WriteLogRTDBandHeader(rtdBands);

            int curveIndex = 0;
            foreach (double[] curveData in correctedPoints)
            {

                _loggingStringBuilder.Append(GetPointDataType(curveIndex));
                _loggingStringBuilder.Append(",");
                foreach (double d in curveData)
                {

                    // Doubles are appended using the current culture. Where the decimal separator
                    // is a comma, this breaks the CSV columns.
                    _loggingStringBuilder.Append(d);
                    _loggingStringBuilder.Append(",");

                }
                _loggingStringBuilder.Append(Environment.NewLine);
                curveIndex++;
            }
        }

        /// <summary>
        /// This method writes to the StringBuilder the current levels of the min, mean, and max point display levels corrections. Very useful for seeing in each method of correction what's happening to the input and output levels, and a very important method to use to debug if needed.
        /// </summary>
        /// <param name="realTimeDataType">The input or output type of data that we're looking at</param>
        /// <param name="min">the min point corrections array</param>
        /// <param name="mean">the mean point corretions array</param>
        /// <param name="max">the max point corrections array</param>
        private void WriteLogDisplayLevels(RealTimeDataType realTimeDataType, double[] min, double[] mean, double[] max)
        {
            if (_loggingStringBuilder == null) return;

            WriteLogDoubleArray(realTimeDataType, Extent.Min, min);
            WriteLogDoubleArray(realTimeDataType, Extent.Mean, mean);
            WriteLogDoubleArray(realTimeDataType, Extent.Max, max);
        }

        /// <summary>
        /// A method to log a string with a array of doubles
        /// </summary>
        /// <param name="header">The string header of the data</param>
        /// <param name="values">the double array values associated with the header.</param>
        private void WriteLogDoubleArray(string header, double[] values)
        {
            if (_loggingStringBuilder == null) return;

            _loggingStringBuilder.Append(header);
            _loggingStringBuilder.Append(",");

            foreach (double d in values)
            {
                _loggingStringBuilder.Append(d);
                _loggingStringBuilder.Append(",");
            }

            _loggingStringBuilder.Append(Environment.NewLine);
        }

        /// <summary>
        /// This will log a Real Time Data type, one of the core ways we plot corrections, and we separate them here for easy readablity and aid the debugging process by separating them. We separate them in the WriteLogDisplayLevels method first.
        /// </summary>
        /// <param name="realTimeDataType">Input or Output</param>
        /// <param name="extent">Min,Mean, or Max</param>
        /// <param name="values">the double[] that are the actual bands.</param>
        private void WriteLogDoubleArray(RealTimeDataType realTimeDataType, Extent extent, double[] values)
        {
            if (_loggingStringBuilder == null) return;

            _loggingStringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0} - {1}", realTimeDataType, extent));
            _loggingStringBuilder.Append(",");

            foreach (double d in values)
            {
                _loggingStringBuilder.Append(d);
                _loggingStringBuilder.Append(",");
            }

            _loggingStringBuilder.Append(Environment.NewLine);
        }

        /// <summary>
        /// This method writes to the String Builder any constants used in any of corrections method. Since logging never goes to user, or other places really, and it is very useful for the team to have the constants defined if they need to debug something. Many corrections use these constants, so logging them every run is useful. We log them here first internally in the method, and then log them by calling the previous methods to write them out. I use StringBuilders To limit the amount of allocations and increase performance, since many logging systems have this limit placed.
        /// </summary>
        /// <param name="rtdBands">the list of bands we're using in the referance hearing aid. We just need the indivdual indexes to calculate the RTD band, or 3rd octave conversion factor, and pull all the constants.</param>
        private void WriteLogConstants(IEnumerable<RealTimeDataBand> rtdBands)
        {
            if (_loggingStringBuilder == null) return;

            WriteLogRTDBandHeader(rtdBands);

            _loggingStringBuilder.Append("Delta500HzToThirdOctave");
            _loggingStringBuilder.Append(",");

            foreach (RealTimeDataBand band in rtdBands)
            {
                _loggingStringBuilder.Append(band.ThirdOctaveConversionFactor);
                _loggingStringBuilder.Append(",");
            }

            _loggingStringBuilder.Append(Environment.NewLine);

            _loggingStringBuilder.Append("DeltaSpeechBand - LTASSByrneFemaleOffsets");
            _loggingStringBuilder.Append(",");

            foreach (RealTimeDataBand band in rtdBands)
            {

                _loggingStringBuilder.Append(GetLTASSByrneFemaleOffsets(band.BandIndex));
                _loggingStringBuilder.Append(",");
            }

            _loggingStringBuilder.Append(Environment.NewLine);
        }

        /// <summary>
        /// Almost all the corrections methods differ a little bit in the data approct, but not in the header approach, so we can set it here and just call it everytime to set the header. We grap the band frequency, and log it as a full list here, and it usually will always come first.
        /// </summary>
        /// <param name="rtdBands">List of RTD bands we're processing the correction, in this case, it's 13 bands.</param>
        private void WriteLogRTDBandHeader(IEnumerable<RealTimeDataBand> rtdBands)
        {
            if (_loggingStringBuilder == null) return;

            _loggingStringBuilder.Append("RTDBandFreq");
            _loggingStringBuilder.Append(",");

            foreach (RealTimeDataBand band in rtdBands)
            {
                _loggingStringBuilder.Append(band.CenterFrequency);
                _loggingStringBuilder.Append(",");
            }

            _loggingStringBuilder.Append(Environment.NewLine);
        }

        /// <summary>
        /// This method writes out a name  and a single double value, and is used for writing out the ISTS targets. 
        /// </summary>
        /// <param name="name">THe name of the variable b eing var</param>
        /// <param name="value">The value of the variable to log.</param>
        private void WriteLogDoubleValue(string name, double value)
        {
            if (_loggingStringBuilder == null) return;

            _loggingStringBuilder.Append(name);
            _loggingStringBuilder.Append(",");
            _loggingStringBuilder.Append(value);
            _loggingStringBuilder.Append(",");

            _loggingStringBuilder.Append(Environment.NewLine);
        }

        /// <summary>
        /// This is the main entry to write the first important captured data, the raw uncorrected input points list and the raw uncorror output points lists. This is just a pass through method to orgnize which list is going to be written, and passes it to the static helper methods.
        /// </summary>
        private void WriteLogUncorrectedPoints()
        {
            if (_loggingStringBuilder == null) return;

            WriteLogUncorrectedPointList(_YOutputDataPointsList, RealTimeDataType.Output);
            WriteLogUncorrectedPointList(_YInputDataPointsList, RealTimeDataType.Input);
        }

        /// <summary>
        /// This is the helper method that passes off to another method, and checks if we have valid dat ato be passed along too.
        /// </summary>
        /// <param name="dataPointContainer">Double Array of bands</param>
        /// <param name="realTimeDataType">Input or Output</param>
        private void WriteLogUncorrectedPointList(List<double[]> dataPointContainer, RealTimeDataType realTimeDataType)
        {
            // An empty list, or one whose first entry is null, is skipped. Null entries after the
            // first still reach BuildLogDataPoints and throw when enumerated.
            if (dataPointContainer == null || dataPointContainer.Count == 0 || dataPointContainer[0] == null) return;

            // Track logging
            WriteLogUncorrectedHeader(_loggingStringBuilder, dataPointContainer[0].Length, realTimeDataType);

            int counter = 0;
            foreach (double[] dataPoints in dataPointContainer)
            {
                //Track Logging
                BuildLogDataPoints(_loggingStringBuilder, dataPoints, counter);

                counter++;
            }
        }

        /// <summary>
        /// This method handles writing a custom header for the uncorrected point list that we get from the real tiem calls. We get a comma seperated list of all the calls, and it's only for visual logging purposes, since we don't use this anywhere.
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="columnCount"></param>
        /// <param name="realTimeDataType"></param>
        private void WriteLogUncorrectedHeader(StringBuilder sb, int columnCount, RealTimeDataType realTimeDataType)
        {
            sb.Append(string.Format(CultureInfo.InvariantCulture, "Capture Values for the {0} side. {1} captures", _side, realTimeDataType));
            sb.Append("\r\n");

            sb.Append("CaptureIndex");
            sb.Append(",");

            for (int i = 0; i < columnCount; i++)
            {
                sb.Append(string.Format(CultureInfo.InvariantCulture, "RealTimePoint{0}", i));
                sb.Append(",");
            }

            sb.Append("\r\n");
        }

        /// <summary>
        /// This method handles writing out the slice of bands of points from the uncorrected point list, and is called by the logging count loop.
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="dataPoints">a double array, an indivdual band sliced from an outer loop of captures, a double</param>
        /// <param name="counter"></param>
        private void BuildLogDataPoints(StringBuilder sb, double[] dataPoints, int counter)
        {
            sb.Append(counter);
            sb.Append(",");

            foreach (double point in dataPoints)
            {
                sb.Append(point);
                sb.Append(",");
            }

            sb.Append("\r\n");
        }

        /// <summary>
        /// This method handles determining if the index number going through methods is min, mean, or max point, and passing it a enum for ease of legibility.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private Extent GetPointDataType(int index)
        {
            switch (index)
            {
                case 0:
                    return Extent.Min;

                case 1:
                    return Extent.Mean;

                case 2:
                    return Extent.Max;

                default:
                    // Any curve beyond the third is labelled Unknown instead of throwing.
                    return Extent.Unknown;
            }
        }





        /// <summary>
        /// This corrects the uncorrected input or output list's by the standard deviation, and is the same as the old standard correction. We log the correction, and then returns a transport for the band levels and min and max points.
        /// </summary>
        /// <param name="realTimeDataType"></param>
        /// <param name="rtdBands"></param>
        /// <returns></returns>
        public RealTimeCaptureYDataPoints StandardCorrection(RealTimeDataType realTimeDataType, IEnumerable<RealTimeDataBand> rtdBands)
        {
            RealTimeCaptureYDataPoints ydata;

            try
            {
                StartLogging();
                WriteLogHeader("Standard Correction");
                WriteLogUncorrectedPoints();

                CorrectAllGatheredPoints(realTimeDataType, rtdBands);

                int rtdBandCount = rtdBands.Count();
                double[] minY = new double[rtdBandCount];
                double[] meanY = new double[rtdBandCount];
                double[] maxY = new double[rtdBandCount];

                WriteLogConstants(rtdBands);

                foreach (RealTimeDataBand rtdBand in rtdBands)
                {
                    double ThirdOctaveConversionFactor = rtdBand.ThirdOctaveConversionFactor;
                    // BandIndex is used directly as the array position, so band indexes must be
                    // below the band count and unique. Otherwise values are overwritten or an
                    // index error is thrown.
                    meanY[rtdBand.BandIndex] = GetCorrectedValue(rtdBand.BandIndex, realTimeDataType, Extent.Mean) + ThirdOctaveConversionFactor;
                    minY[rtdBand.BandIndex] = GetCorrectedValue(rtdBand.BandIndex, realTimeDataType, Extent.Min) + ThirdOctaveConversionFactor;
                    maxY[rtdBand.BandIndex] = GetCorrectedValue(rtdBand.BandIndex, realTimeDataType, Extent.Max) + ThirdOctaveConversionFactor;
                }

                WriteLogHeader("Full Standard Correction Data:");
                WriteLogDisplayLevels(realTimeDataType, minY, meanY, maxY);

                ydata = new RealTimeCaptureYDataPoints(meanY, minY, maxY);
            }
            finally
            {
                // StopLogging runs in finally, so a dump is written even when a correction throws,
                // and it holds whatever was logged before the failure.
                StopLogging();
            }

            return ydata;
        }

        /// <summary>
        /// This method handles correcting the captured real time ISTS data. So it handles both input and output, and then does the expected level correctiosn we need. The in-loop correction isn't clean, so we need to use a few forns of corrections to get it usable to the user. The only reason in loop operates incorrectly is due to the lack of information about compression ratio, which we have, since we're correcting this after the fact, and we have access to the average input levels across all RTD bands. Without those inputs, the full band capture isn't possible.
        /// </summary>
        /// <param name="rtdBands"></param>
        /// <returns></returns>
        public RealTimeCaptureYDataPoints CorrectForISTSSignal(RealTimeDataType realTimeDataType, double statisticalAverageInputLevel, IMemory currentMemory, IEnumerable<RealTimeDataBand> rtdBands)
        {
            RealTimeCaptureYDataPoints ydata;

            try
            {
                StartLogging();
                WriteLogHeader("ISTS Correction");
                WriteLogUncorrectedPoints();
                // Both input and output must be corrected here, whatever type is requested,
                // because the output correction depends on the input error. A missing input
                // capture makes this throw.
                CorrectAllGatheredPoints(RealTimeDataType.Input, rtdBands);
                CorrectAllGatheredPoints(RealTimeDataType.Output, rtdBands);

                int rtdBandCount = rtdBands.Count();
                double[] outputMinY = new double[rtdBandCount];
                double[] outputMeanY = new double[rtdBandCount];
                double[] outputMaxY = new double[rtdBandCount];
                double[] inputMinY = new double[rtdBandCount];
                double[] inputMeanY = new double[rtdBandCount];
                double[] inputMaxY = new double[rtdBandCount];

                WriteLogConstants(rtdBands);
                WriteLogDoubleValue("StatisticalAverageInputLevel", statisticalAverageInputLevel);

                double[] errorInBand = new double[rtdBandCount];
                double[] inputAverageExpBand = new double[rtdBandCount];
                double[] cRPerRTDBand = new double[rtdBandCount];
                foreach (RealTimeDataBand rtdBand in rtdBands)
                {
                    double ThirdOctaveConversionFactor = rtdBand.ThirdOctaveConversionFactor;
                    double averageExpBand = statisticalAverageInputLevel + GetLTASSByrneFemaleOffsets(rtdBand.BandIndex);
                    // The input error is the measured mean input level plus the third-octave
                    // factor, minus the expected ISTS band level (the statistical average plus the
                    // LTASS offset). Example: a measured value of 62, a factor of 3, an average of
                    // 65 and an offset of -7.8 give 65 - 57.2 = 7.8 dB.
                    double iSTSCompensation = GetCorrectedValue(rtdBand.BandIndex, RealTimeDataType.Input, UIRealTimeCapturePoints.Extent.Mean) + ThirdOctaveConversionFactor - averageExpBand;
                    errorInBand[rtdBand.BandIndex] = iSTSCompensation;
                    inputAverageExpBand[rtdBand.BandIndex] = averageExpBand;
                    cRPerRTDBand[rtdBand.BandIndex] = GetChannelCompressionRatioFromRTDBandIndex(rtdBand, currentMemory);

                    inputMinY[rtdBand.BandIndex] = GetCorrectedValue(rtdBand.BandIndex, RealTimeDataType.Input, UIRealTimeCapturePoints.Extent.Min) + ThirdOctaveConversionFactor - iSTSCompensation;
                    // The displayed input mean is pinned to the expected level. Min and max are
                    // shifted by the same error, so they keep their spread around it.
                    inputMeanY[rtdBand.BandIndex] = averageExpBand;
                    inputMaxY[rtdBand.BandIndex] = GetCorrectedValue(rtdBand.BandIndex, RealTimeDataType.Input, UIRealTimeCapturePoints.Extent.Max) + ThirdOctaveConversionFactor - iSTSCompensation;

                    // The compression ratio is probably only a first order effect on tinnitus signal. Should get more truth. Expected output will need to be unified with the expected input for more informing discussion.
                    outputMinY[rtdBand.BandIndex] = GetCorrectedValue(rtdBand.BandIndex, RealTimeDataType.Output, UIRealTimeCapturePoints.Extent.Min) + ThirdOctaveConversionFactor - ((1 / GetChannelCompressionRatioFromRTDBandIndex(rtdBand, currentMemory)) * iSTSCompensation);
                    outputMeanY[rtdBand.BandIndex] = GetCorrectedValue(rtdBand.BandIndex, RealTimeDataType.Output, UIRealTimeCapturePoints.Extent.Mean) + ThirdOctaveConversionFactor - ((1 / GetChannelCompressionRatioFromRTDBandIndex(rtdBand, currentMemory)) * iSTSCompensation);
                    outputMaxY[rtdBand.BandIndex] = GetCorrectedValue(rtdBand.BandIndex, RealTimeDataType.Output, UIRealTimeCapturePoints.Extent.Max) + ThirdOctaveConversionFactor - ((1 / GetChannelCompressionRatioFromRTDBandIndex(rtdBand, currentMemory)) * iSTSCompensation);
                }

                WriteLogHeader("Full ISTS Display Data:");
                WriteLogRTDBandHeader(rtdBands);
                WriteLogDoubleArray("ErrorInBand", errorInBand);
                WriteLogDoubleArray("InputAverageExpBand", inputAverageExpBand);
                WriteLogDoubleArray("CompressionRatioPerRTDBand", cRPerRTDBand);
                switch (realTimeDataType)
                {
                    case RealTimeDataType.Input:
                        WriteLogDisplayLevels(RealTimeDataType.Output, outputMinY, outputMeanY, outputMaxY);
                        WriteLogDisplayLevels(realTimeDataType, inputMinY, inputMeanY, inputMaxY);
                        ydata = new RealTimeCaptureYDataPoints(inputMeanY, inputMinY, inputMaxY);
                        break;
                    case RealTimeDataType.Output:
                        WriteLogDisplayLevels(realTimeDataType, outputMinY, outputMeanY, outputMaxY);
                        WriteLogDisplayLevels(RealTimeDataType.Input, inputMinY, inputMeanY, inputMaxY);
                        ydata = new RealTimeCaptureYDataPoints(outputMeanY, outputMinY, outputMaxY);
                        break;
                    default:
                        throw new Exception(string.Format(CultureInfo.InvariantCulture, "RealTimeDataType not handled: {0}", realTimeDataType));
                }
            }
            finally
            {
                StopLogging();
            }

            return ydata;
        }

        /// <summary>
        /// Method that handles going through a memory rtd band and returning the current compression ratio based on that band. We return the compression ratio to be used, and it's helpful for all three of our methods that support a memory, so we can consolidate the work, and realizing we'll always pass a memory into the correction method.
        /// </summary>
        /// <param name="band">Which band?</param>
        /// <param name="memory">the memory to get the info from</param>
        /// <returns></returns>
        private double GetChannelCompressionRatioFromRTDBandIndex(RealTimeDataBand band, IMemory memory)
        {
            // Determine the current third octave frequency being assessed at the current band index.
            double currentThirdOctaveFrequency = band.CenterFrequency;

            foreach (IChannel channel in memory.Channels)
            {
                // The first channel whose inclusive range holds the band centre frequency wins. If
                // channels share an edge, the channel listed first is used. A frequency outside
                // every channel throws.
                if (currentThirdOctaveFrequency <= channel.HighFrequency && currentThirdOctaveFrequency >= channel.LowFrequency)
                {
                    return channel.CompressionRatio;
                }
            }

            throw new Exception(string.Format(CultureInfo.InvariantCulture, "Could not get the compression ratio for RTD Band Index: {0} and Memory Index: {1}", band.BandIndex, memory.MemoryIndex));
        }

        /// <summary>
        /// This method returns the offset for each band we want. The values come from LTASSbyrnefemaleoffsets, and just need to be added to the statsticisans input average equation to get the normalize loudness level the variance should optimize to.
        /// </summary>
        /// <param name="bandIndex">the bandIndex of the data we're trying to retrieve, it's an index from 0 to 22</param>
        /// <returns></returns>
        private double GetLTASSByrneFemaleOffsets(int bandIndex)
        {
            // Only band indexes 0 to 22 have an offset; any other index throws. The values are
            // float literals widened to double, so they carry float rounding, for example -7.8F is
            // not exactly -7.8.
            switch (bandIndex)
            {
                case 0:
                    return -7.8F;
                case 1:
                    return -12.5F;
                case 2:
                    return -16.2F;
                case 3:
                    return -17.7F;
                case 4:
                    return -19.5F;
                case 5:
                    return -21.3F;
                case 6:
                    return -22.2F;
                case 7:
                    return -22.8F;
                case 8:
                    return -23.1F;
                case 9:
                    return -23.6F;
                case 10:
                    return -24.0F;
                case 11:
                    return -24.5F;
                case 12:
                    return -24.9F;
                case 13:
                    return -25.1F;
                case 14:
                    return -25.3F;
                case 15:
                    return -25.5F;
                case 16:
                    return -25.8F;
                case 17:
                    return -26.3F;
                case 18:
                    return -26.7F;
                case 19:
                    return -27.2F;
                case 20:
                    return -27.6F;
                case 21:
                    return -28.0F;
                case 22:
                    return -28.5F;
                default:
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "Unable to get LTASS offset for band index {0}", bandIndex));
            }
        }
    }
}
