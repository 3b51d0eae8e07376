using System;
using System.Globalization;
using System.Threading;

namespace Zenrovio.Hia.HardwareProgrammer.HiPro4Transactional
{
    /// <summary>
    /// Class to handle logging for the HI-PRO programmer.
    /// </summary>
    internal class HiProLogger
    {
        /// <summary>
        /// The logger is named after HiProProgrammer rather than this class, so log4net
        /// configuration for that type controls these entries.
        /// </summary>
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(HiProProgrammer));
  
        /// <summary>
        /// Method to return the name of the current thread.
        /// </summary>
        /// <returns>The name of the current thread.</returns>
        private static string getThreadName()
        {
            // A thread that was never named returns null. The preamble then falls back to just " -
            // ", because string concatenation treats null as empty.
            return Thread.CurrentThread.Name;
        }

        /// <summary>
        /// Method to return the preamble for the log entry.
        /// </summary>
        /// <returns>The thread name followed by a separator.</returns>
        private static string getPreamble()
        {
            return getThreadName() + " - ";
        }


        /// <summary>
        /// Method to validate if info verbosity is enabled and log the input
        /// message as Info.
        /// </summary>
        /// <param name="message">The message to be logged.</param>
        public static void LogInfoEntry(string message)
        {
            // Checking the level first skips building the preamble string when Info entries are
            // off.
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message);
            }
        }


        /// <summary>
        /// Method to validate if info verbosity is enabled and log the input
        /// message as Info.
        /// Also log the corresponding exception
        /// </summary>
        /// <param name="message">The message to be logged.</param>
        public static void LogInfoEntry(string message, Exception e)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message, e);

            }
        }

        /// <summary>
        /// Method to validate if info verbosity is enabled and log the input
        /// data array as Info.
        /// </summary>
        /// <param name="sText">The text to be logged before the data.</param>
        public static void LogInfoArray(string sText, int dataLength, byte[] theArray)
        {
            // The hex string is built only after the level check, so nothing is formatted when
            // Info is off. The string grows by concatenation on each byte, which costs time in
            // proportion to the square of the length for large buffers.
            if (m_log.IsInfoEnabled == true)
            {
                string sOut = "";

                // Only the first dataLength bytes are written, so the buffer may be longer than
                // the data. A dataLength larger than theArray.Length throws
                // IndexOutOfRangeException, and a null array throws once dataLength is above zero.
                for (int index = 0; index < dataLength; index++)
                {
                    sOut += theArray[index].ToString("X2", CultureInfo.InvariantCulture);
                    // This puts a comma between bytes but none after the last one.
                    if (index != (dataLength - 1))
                    {
                        sOut += ",";
                    }
                }
                // Example: dataLength 3 with bytes 0x0A, 0xFF, 0x01 gives "Length -> 3 Data ->
                // 0x0A,FF,01". When dataLength is 0 the line still appears, ending in a bare "0x".
                m_log.Info(getPreamble() + sText + " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + " Data -> 0x" + sOut);
            }
        }



        /// <summary>
        /// Method to validate if Debug verbosity is enabled and log the input
        /// message as Debug.
        /// </summary>
        /// <param name="message">The message to be logged.</param>
        public static void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
            {
                // Send the Debug message to the log4net log.
                m_log.Debug(getPreamble() + message);
            }
        }

        /// <summary>
        /// Method to validate if Debug verbosity is enabled and log the input
        /// message as Debug.
        /// Also log the corresponding exception
        /// </summary>
        /// <param name="message">The message to be logged.</param>
        public static void LogDebugEntry(string message, Exception e)
        {
            if (m_log.IsDebugEnabled)
            {
                // Send the Debug message to the log4net log.
                m_log.Debug(getPreamble() + message, e);

            }
        }

        /// <summary>
        /// Method to validate if Debug verbosity is enabled and log the input
        /// data array as Debug.
        /// </summary>
        /// <param name="sText">The text to be logged before the data.</param>
        public static void LogDebugArray(string sText, int dataLength, byte[] theArray)
        {
            if (m_log.IsDebugEnabled == true)
            {
                string sOut = "";

                for (int index = 0; index < dataLength; index++)
                {
                    // This formats the byte the same way as LogInfoArray, so the Info and Debug
                    // dumps read alike.
                    sOut += theArray[index].ToString("X2", CultureInfo.InvariantCulture);
                    if (index != (dataLength - 1))
                    {
                        sOut += ",";
                    }
                }
                m_log.Debug(getPreamble() + sText + " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + " Data -> 0x" + sOut);
            }
        }

        /// <summary>
        /// Method to validate if Error verbosity is enabled and log the input
        /// message as Error.
        /// </summary>
        /// <param name="message">The message to be logged.</param>
        public static void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled)
            {
                // Send the error message to the log4net log.
                m_log.Error(getPreamble() + message);
            }
        }


        /// <summary>
        /// Method to validate if Error verbosity is enabled and log the input
        /// message as Error. Also log the corresponding exception
        /// </summary>
        /// <param name="message">The message to be logged.</param>
        public static void LogErrorEntry(string message, Exception e)
        {
            if (m_log.IsErrorEnabled)
            {
                // Send the error message to the log4net log.
                m_log.Error(getPreamble() + message, e);
            }
        }


        /// <summary>
        /// Method to log the login status of the HI-PRO as Debug.
        /// </summary>
        public static void LogLoginStatus(string sText, bool areWeLoggedIn)
        {
            // All login status entries go to Debug, so nothing appears unless Debug is enabled.
            if (areWeLoggedIn)
            {
                LogDebugEntry(sText + " - We are still logged into the HI-PRO.");
            }
            else
            {
                LogDebugEntry(sText + " - We are no longer logged into the HI-PRO.");
            }

            // This is a second Debug entry for the same flag, so every call writes two lines, both
            // worded from areWeLoggedIn.
            if (areWeLoggedIn)
            {
                LogDebugEntry(sText + " - Somebody is logged into the HI-PRO.");
            }
            else
            {
                LogDebugEntry(sText + " - Nobody is logged into the HI-PRO.");
            }
        }


    }
}
