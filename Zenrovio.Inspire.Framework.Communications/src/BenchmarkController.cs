using System;
using System.IO;
using System.Globalization;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Static-only benchmark state shared across the process. Every public entry point is gated by
    /// CheckRunBenchmarks, so nothing is logged unless MeasureBenchmarks is true.
    /// </summary>
    public class BenchmarkController
    {
        private enum FittingMode
        {
            NONE,
            LIVE,
            SIMULATED
        }

        /// <summary>
        /// The log goes to the user's personal folder and is appended to across runs, never
        /// truncated.
        /// </summary>
        private static string OutputFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "BenchmarkTimes.csv");

        // Flags, keeps track of whether benchmark for event has been recorded
        private static bool CheckReadLeft = false;
        private static bool CheckReadRight = false;

        private static bool CheckLeftReadComplete = false;
        private static bool CheckRightReadComplete = false;

        private static bool CheckLaunchToQuickFitComplete = false;

        // Times in between events
        private static DateTime LaunchTime;
        private static DateTime SimulateStartTime;
        private static DateTime SimulateToQuickFitTime;
        private static DateTime LaunchToQuickFitTime;
        private static DateTime FullReadTime;

        // Simulation information
        private static IAudiologyInstrument SimulatedLeftInstrument; 
        private static IAudiologyInstrument SimulatedRightInstrument;

        private static FittingMode FitMode;

        private static object writeLock = new object();

        /// <summary>
        /// The invariant culture keeps the launch timestamp format stable whatever the machine
        /// locale is.
        /// </summary>
        private static string DatePattern = "M/d/yyyy hh:mm:ss tt";
        private static bool? CheckDoBenchmarking = null;
        public static int NumAids; 
        private static string ProgrammerName;
        private static string[] SerialNum = new string[2];

        private static int MatchedAids = 0;
        private static bool LaunchTimeLogged = false;

        public BenchmarkController() { }

        /// <summary>
        /// Called when the application is first launched.  Launch Time is used to start the timer for benchmarks and
        /// the FittingMode is initialized to Live.
        /// </summary>
        public static void OnLaunch()
        {
            // The launch time is taken before the benchmark setting is checked. The line is
            // written only if the log file already exists; otherwise OnQuickFitLoaded writes it
            // later.
            LaunchTime = DateTime.Now;
            FitMode = FittingMode.LIVE;
            if (CheckLogFileExists())
            {
                try
                {
                    File.AppendAllText(OutputFile, "\r\n\r\nLaunchTime, " + LaunchTime.ToString(DatePattern, CultureInfo.InvariantCulture));
                    LaunchTimeLogged = true;
                }
                catch (IOException) { } // Suppress exception for thread being used by another process
            }
        }

        /*  The preset load is the earliest point where we can estimate and automate the selection of the patient profile.
         *  If we are on the simulation path, we check that we have already read in the simulated instruments. Otherwise,
         *  we are on the live path and exit this function.
         *
         *  We need to call the Quick Fit load as this is when the Preset is set to meet minimum processing requirements 
         *  for the bench to run.  Currently we are using the Quick Fit OnLoad() function.
         */
        public static void OnQuickFitLoaded(string programmerHandle)
        {
            if (!CheckRunBenchmarks())
                return;
            
            // FitMode returns to NONE after either path, so only the first Quick Fit load after
            // launch or simulate is timed.
            if (FitMode == FittingMode.SIMULATED)
            {
                // Simulation can be started before the launch log has been created, so check if the launch time has been logged and do so if not
                if (!LaunchTimeLogged)
                {
                    LaunchTimeLogged = true;
                    WriteToLog("\r\nLaunchTime, " + LaunchTime.ToString(DatePattern, CultureInfo.InvariantCulture));
                }
                OnQuickFitLoadedFromSimulate();
                FitMode = FittingMode.NONE;
            }
            else if (FitMode == FittingMode.LIVE)
            {
                // Wired detections can happen before the application is launched, so check if the launch time has been logged and do so if not
                if (!LaunchTimeLogged)
                {
                    LaunchTimeLogged = true;
                    WriteToLog("\r\nLaunchTime, " + LaunchTime.ToString(DatePattern, CultureInfo.InvariantCulture));
                }
                OnQuickFitLoadedFromLaunch(programmerHandle);
                FitMode = FittingMode.NONE;
            }
        }

        /*  We need to delay this timer until EITHER we are on the patient selection page OR we record the instrument finish time.
         *  The QuickFit load should be the earliest point where we can estimate and automate the selection of the patient profile. 
         *  We set a max of two instruments to be read in before we start up, but we will only load from the max time if the second instrument
         *  is a wireless programmer.  While waiting for a read to complete, we won't automate the patient selection page and thus record the
         *  finish time allowing us to have an accurate estimate of that read.
         *  If we are on the simulation path, we check that we have already read in the simulated instruments. Otherwise we
         *  are on the live path and exit this function.
         */
        private static void OnQuickFitLoadedFromLaunch(string programmerHandle)
        {
            // Returns early until MatchedAids reaches NumAids; with NumAids 2 and one matched aid,
            // nothing is recorded.
            if (!CheckRunBenchmarks() || FitMode != FittingMode.LIVE || !AutomaticallyLaunchToQuickFit())
                return;
            
            // If we have already recorded the finish time, we are done.
            if (LaunchToQuickFitTime != DateTime.MinValue)
                return;

            LaunchToQuickFitTime = DateTime.Now;
            CheckLaunchToQuickFitComplete = true;

            // If the instrument read has finished before this event has been hit, calculate regardless.  
            // If the finish time still hasn't been recorded we will record when it's done and output to the log then.
            if (FullReadTime != DateTime.MinValue)
            {
                // Instrument details
                string instrumentDetails = string.Empty;
                instrumentDetails += "Reading , , ";
                if (CheckReadLeft && CheckLeftReadComplete)
                    instrumentDetails += GetConnectedInstrumentDescription(Side.Left);
               
                instrumentDetails += " , ";
                
                if (CheckReadRight && CheckRightReadComplete)
                    instrumentDetails += GetConnectedInstrumentDescription(Side.Right);
                
                WriteToLog(instrumentDetails);

                // Example: launch at 10:00:00 and Quick Fit at 10:00:42 logs 42.
                TimeSpan LaunchToQuickFit = LaunchToQuickFitTime - LaunchTime;
                WriteToLog("LaunchToQuickFit, " + LaunchToQuickFit.TotalSeconds);

                TimeSpan launchToFullRead = FullReadTime - LaunchTime;
                WriteToLog("LaunchToFullRead , " + launchToFullRead.TotalSeconds);

                // Reset flags
                CheckReadLeft = false;
                CheckReadRight = false;
                CheckLeftReadComplete = false;
                CheckRightReadComplete = false;
            } 
        }

        /*  We need to call the Quick Fit load explicitly as this is when the Preset is set. 
         *  Currently we are using the Quick Fit OnLoad() function.
         */
        private static void OnQuickFitLoadedFromSimulate()
        {
            // The simulate interval starts at StartSimulationTimer, not at launch.
            if (!CheckRunBenchmarks() || FitMode != FittingMode.SIMULATED)
                return;

            // Instrument details
            string instrumentDetails = string.Empty;
            instrumentDetails += "Simulating , ,";
            if (SimulatedLeftInstrument != null) 
                instrumentDetails += GetSimulatedInstrumentDescription(Side.Left, SimulatedLeftInstrument) + " ";
            
            instrumentDetails += " , ";
            
            if (SimulatedRightInstrument != null) 
                instrumentDetails += GetSimulatedInstrumentDescription(Side.Right, SimulatedRightInstrument) + " ";
            
            WriteToLog(instrumentDetails);

            SimulateToQuickFitTime = DateTime.Now;
            // If StartSimulationTimer never ran, SimulateStartTime is MinValue, so this span is
            // huge.
            TimeSpan timeSpan = SimulateToQuickFitTime - SimulateStartTime;
            WriteToLog("SimulateToQuickFit, " + timeSpan.TotalSeconds);
        }

        /// <summary>
        /// Called when simulate button is clicked, sets the SImStart time and the FittingMode to Simulated.
        /// </summary>
        public static void StartSimulationTimer()
        {
            if (!CheckRunBenchmarks())
                return;

            SimulateStartTime = DateTime.Now;
            FitMode = FittingMode.SIMULATED;
        }

        /// <summary>
        /// Called when simulation begins. If it's the Simulated fitting path, set the desired instruments.
        /// </summary>
        public static void OnSimulationStarted(IAudiologyInstrument left, IAudiologyInstrument right)
        {
            // Instruments are kept only after the simulate button has switched the mode to
            // SIMULATED.
            if (!CheckRunBenchmarks() || FitMode != FittingMode.SIMULATED) return;

            SimulatedLeftInstrument = left;
            SimulatedRightInstrument = right;
        }

        /// <summary>
        /// Called when an instrument begins it's read, sets the corresponding read to true
        /// </summary>
        public static void OnInstrumentReadBegin(Side side)
        {
            if (!CheckRunBenchmarks()) return;
            
            if (side == Side.Right)
                CheckReadRight = true;
            else if (side == Side.Left)
                CheckReadLeft = true;
        }

        /// <summary>
        /// Called when an instrument is finished reading, setting the corresponding read to true.  
        /// If the instruments being read in are finished before Quick Fit, it records the read time
        /// and logs the values.  Otherwise, we wait until the timer is ended at Quick Fit load   
        /// </summary>
        public static void OnInstrumentReadComplete(Side side)
        {
            // Once the full read time is set, later completions are ignored until the process
            // restarts.
            if (!CheckRunBenchmarks())
                return;

            // If the full read time has already been recorded, we are done.
            if (FullReadTime != DateTime.MinValue)
                return;

            if (side == Side.Right)
                CheckRightReadComplete = true;
            else if (side == Side.Left)
                CheckLeftReadComplete = true;

            //Check if both instruments have been read in, if they have, record the finish time.  If the timer has already been stopped, log the report.
            if ((CheckReadRight && !CheckRightReadComplete) || (CheckReadLeft && !CheckLeftReadComplete))
                return; 

            FullReadTime = DateTime.Now;

            if (CheckLaunchToQuickFitComplete)
            {
                // Instrument details
                string instrumentDetails = string.Empty;
                instrumentDetails += "Reading , , ";
                if (CheckReadLeft && CheckLeftReadComplete)
                    instrumentDetails +=  GetConnectedInstrumentDescription(Side.Left) + " ";

                instrumentDetails += " , ";

                if (CheckReadRight && CheckRightReadComplete)
                    instrumentDetails += GetConnectedInstrumentDescription(Side.Right) + " ";

                WriteToLog(instrumentDetails);

                TimeSpan LaunchToQuickFit = LaunchToQuickFitTime - LaunchTime;
                WriteToLog("LaunchToQuickFit, " + LaunchToQuickFit.TotalSeconds);

                TimeSpan launchToFullRead = FullReadTime - LaunchTime;
                WriteToLog("LaunchToFullRead , " + launchToFullRead.TotalSeconds);

                // Reset flags
                CheckReadLeft = false;
                CheckReadRight = false;
                CheckLeftReadComplete = false;
                CheckRightReadComplete = false;
            }
        }

        /// <summary>
        /// Checks if the desired amount of devices have been read in, and if we are using the Live fitting path.
        /// </summary>
        public static bool AutomaticallyLaunchToQuickFit()
        {
            // With NumAids 0, any live start qualifies immediately.
            return ((MatchedAids >= NumAids) && (FitMode == FittingMode.LIVE));
        }

        /// <summary>
        /// Called when a wired device is detected.  If the programmer types match, we increment the Matched Aid count.
        /// </summary>
        public static bool IsValidWiredDevice(ProgrammerType programmer)
        {
            if (!CheckRunBenchmarks()) return false;  
            // Matching compares the enum name with the configured name, case-sensitive. Each call
            // counts again, so the same device detected twice counts twice.
            if (programmer.ToString().Equals(ProgrammerName))
            {
                MatchedAids++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called when a wireless devices is detected.  If the programmer types match, we increment the Matched Aid count.
        /// If the desired serial numbers are present, we increment the Matched Aid count.
        /// </summary>
        public static bool IsValidWirelessDevice(ProgrammerType programmer, string serialNum)
        {
            if (!CheckRunBenchmarks()) return false;

            if (!programmer.ToString().Equals(ProgrammerName))
                return false;
            else
            {
                // An unset SerialNum slot is null and never equals a string. A null serialNum
                // throws here.
                if ((serialNum.Equals(SerialNum[0])) || serialNum.Equals(SerialNum[1]))
                {
                    MatchedAids++;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks if Benchmarking is desired.  If so, we skip the patient selection page as defined in the web.config.
        /// Otherwise happens once the max number of instruments are read in.
        /// </summary>
        public static bool CheckSkipPatientSelection()
        {
            // Skipping stops once the Quick Fit time has been recorded.
            return CheckRunBenchmarks() && !CheckLaunchToQuickFitComplete;
        }
        
        /// <summary>
        /// Returns the instrument description for output
        /// </summary>
        private static string GetConnectedInstrumentDescription(Side side)
        {
            string connectedInstrumentInformation = string.Empty;
            string divider = " - ";

            ConnectedInstrument connectedInstrument = CommunicationsMgr.CurrentManagerInstance.GetInstrument(side);
            AudiologyInstrumentConfig instrumentConfig = connectedInstrument.InstrumentConfig;
            // The cast assumes the connected identity implements IAudiologyIdentityMdaV1; any
            // other type throws InvalidCastException.
            IAudiologyIdentityMdaV1 instrumentIdentity = (IAudiologyIdentityMdaV1)connectedInstrument.Identity;

            connectedInstrumentInformation += side + divider;
            connectedInstrumentInformation += Naming.GetProductFamilyName(instrumentConfig.ProductFamilyID) + divider;
            connectedInstrumentInformation += Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(
                instrumentConfig.StyleID, instrumentConfig.ProductLineIncludeID, instrumentConfig.CircuitFeaturePackageID) + divider;
            // Example output piece: peak output 120 and gain 50 gives "120/50 - ".
            connectedInstrumentInformation += instrumentIdentity.MatrixPeakOutput + "/" + instrumentIdentity.MatrixGain + divider;
            connectedInstrumentInformation += instrumentIdentity.SerialNumber;

            return connectedInstrumentInformation;
        }

        /// <summary>
        /// Returns the simulated instrument description for output
        /// </summary>
        private static string GetSimulatedInstrumentDescription(Side side, IAudiologyInstrument instrument)
        {
            string simulatedInstrumentInformation = string.Empty;

            AudiologyInstrumentConfig instrumentConfig = instrument.Definition.AudiologyInstrumentConfig;
            
            simulatedInstrumentInformation += side + " - ";
            simulatedInstrumentInformation += Naming.GetProductFamilyName(instrumentConfig.ProductFamilyID) + " ";
            simulatedInstrumentInformation += Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(
                instrumentConfig.StyleID, instrumentConfig.ProductLineIncludeID, instrumentConfig.CircuitFeaturePackageID) + " ";
            simulatedInstrumentInformation += instrumentConfig.Matrix;

            return simulatedInstrumentInformation;
        }

        /// <summary>
        /// Reads in the benchmark configuration in web.config, splits value to identify the desired programmer type, 
        /// number of aids, and serial numbers to check.  Sets class local variables to the corresponding data.  
        /// </summary>
        private static void ParseBenchmarkConfiguration()
        {
            // The setting value is comma-separated: programmer name, aid count, then up to two
            // serial numbers. More than four parts falls back to the defaults.
            if (SDKAppSettings.GetAppSettingFromAnywhere("BenchmarkConfiguration") == null)
            {
                // Default, solves no config or if no serial number are given
                ProgrammerName = "SpeedPortProgrammer";
                NumAids = 2;
            }
            else
            {
                string BenchmarkConfiguration = SDKAppSettings.GetAppSettingFromAnywhere("BenchmarkConfiguration");
                string[] words = BenchmarkConfiguration.Split(',');

                switch (words.Length)
                {
                    case 0:
                    case 1:
                    {
                        ProgrammerName = "SpeedPortProgrammer";
                        NumAids = 2;
                        break;
                    }

                    case 2:
                    {
                        ProgrammerName = words[0];
                        // A non-numeric count throws FormatException from here, through
                        // CheckRunBenchmarks, to the caller.
                        NumAids = Convert.ToInt32(words[1], CultureInfo.InvariantCulture);
                        break;
                    }

                    case 3:
                    {
                        ProgrammerName = words[0];
                        NumAids = Convert.ToInt32(words[1], CultureInfo.InvariantCulture);
                        SerialNum[0] = words[2];
                        break;
                    }

                    case 4:
                    {
                        ProgrammerName = words[0];
                        NumAids = Convert.ToInt32(words[1], CultureInfo.InvariantCulture);
                        SerialNum[0] = words[2];
                        SerialNum[1] = words[3];
                        break;
                    }

                    default:
                    {
                        ProgrammerName = "SpeedPortProgrammer";
                        NumAids = 2;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Write a string entry to the benchmark log
        /// </summary>
        private static void WriteToLog(string message)
        {
            if (!CheckLogFileExists())
                CreateLogFile();

            // The lock serialises writes within this process only; contention from other processes
            // surfaces as an IOException, which is dropped.
            lock (writeLock)
            {
                try
                {
                    File.AppendAllText(OutputFile, "\r\n" + message);
                }
                catch (IOException)
                {
                    // Suppress exception for thread being used by another process
                }
            }
        }

        /*  Benchmarking logic is contained here.  Checks if the web.config parameters are configured correctly for benchmarking.
         *  This includes parsing the benchmark configuration to check how many and what kind of instruments will we be reading in
         *  from the CommunicationMgr, and checking to see if the benchmark log file can be written to  
         */
        public static bool CheckRunBenchmarks()
        {
            // CheckDoBenchmarking is never assigned, so the setting is re-read, parsing repeats
            // and MatchedAids-related config resets on every call.
            if (CheckDoBenchmarking == null)
            {
                bool CheckDo = CheckMeasureBenchmarksProperty();
                if (CheckDo)
                {
                    // Parsing happens whenever benchmarking is on, even before anything is logged.
                    ParseBenchmarkConfiguration(); // Parsing happens here so the module isn't dependent on the logging being enabled
                    if (!CheckLogFileExists())
                        CreateLogFile();
                }
                return CheckDo;
            }
            return (bool)CheckDoBenchmarking;
        }

        /// <summary>
        /// Create the benchmark log file location file
        /// </summary>
        private static void CreateLogFile()
        {
            // Dispose releases the handle at once so that AppendAllText can open the file.
            File.Create(OutputFile).Dispose();
        }
        
        /// <summary>
        /// Check to see if the benchmark log file is created
        /// </summary>
        private static bool CheckLogFileExists()
        {
            return File.Exists(OutputFile);
        }

        /// <summary>
        /// Checks if the relevant bench mark parameter is available and well-written.
        /// </summary>
        private static bool CheckMeasureBenchmarksProperty()
        {
            // A missing or unparsable setting means benchmarking is off.
            if (SDKAppSettings.GetAppSettingBool("MeasureBenchmarks").HasValue)
                return (bool)SDKAppSettings.GetAppSettingBool("MeasureBenchmarks");
            else
                return false;
        }
    }
}
