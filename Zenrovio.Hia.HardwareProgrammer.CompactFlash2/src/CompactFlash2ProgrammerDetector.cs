/*
 * Finds a CompactFlash2 box by asking CFII_Interop.CFII_Detect for a port number, where 0 means
 * none was found. Detect() turns a found port into a new handle, and Detect(handle) checks whether
 * the current port is the one a handle already stores. Both catch ProgrammerException, log it, and
 * report nothing found; for communication errors they also log the CFII text from
 * CompactFlash2Programmer.TranslateCFIIError. No state carries over between calls, so each call
 * asks the interop layer again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.HardwareProgrammer.HardwareProgrammerCompactFlash2Interop;

namespace Zenrovio.Hia.HardwareProgrammer.CompactFlash2
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class CompactFlash2ProgrammerDetector : IProgrammerDetector
    {
        private HiPerfTimer m_Timer = new HiPerfTimer();


        /// <summary>
        /// One static logger serves every detector instance. Each helper checks the level before
        /// adding the preamble, so that text is built only when the level is enabled.
        /// </summary>
        private readonly static log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(CompactFlash2ProgrammerDetector));


        #region Private Windoze Methods
        /// <summary>
        /// For an unnamed thread Name is null, and C# concatenation treats null as empty, so the
        /// preamble becomes just " - ".
        /// </summary>
        string getThreadName()
        {
            Thread thread = Thread.CurrentThread;
            return thread.Name;
        }

        string getPreamble()
        {
            string preamble = getThreadName() + " - ";
            return preamble;
        }

        private void LogInfoEntry(string message)
        {
            if(m_log.IsInfoEnabled) m_log.Info( getPreamble() + message);
        }

        private void LogInfoEntry(string message, System.Exception e)
        {
            if(m_log.IsInfoEnabled) m_log.Info( getPreamble() + message,e);
        }

        private void LogDebugEntry(string message)
        {
            if(m_log.IsDebugEnabled) m_log.Debug( getPreamble() + message);
        }

        private void LogDebugEntry(string message, System.Exception e)
        {
            if(m_log.IsDebugEnabled) m_log.Debug( getPreamble() + message,e);
        }

        private void LogErrorEntry(string message)
        {
            if(m_log.IsErrorEnabled) m_log.Error( getPreamble() + message);
        }

        private void LogErrorEntry(string message, System.Exception e)
        {
            if(m_log.IsErrorEnabled) m_log.Error( getPreamble() + message,e);
        }
        #endregion
        #region Public Interface
        public CompactFlash2ProgrammerDetector()
        {
        }

        #region IProgrammerDetector Members

        /// <summary>
        /// Returns true without touching the interop layer. Whether a box is actually present is
        /// decided only by Detect.
        /// </summary>
        public bool IsProgrammerInstalled()
        {
            return (true);
        }

        /// <summary>
        /// Finds at most one box, because CFII_Detect reports a single port. Interop errors are
        /// logged and swallowed, so a failure gives an empty array instead of an exception.
        /// </summary>
        public ProgrammerHandle[] Detect()
        {
            // Starts at the same "not found" value that CFII_Detect returns, so the port stays 0
            // if the call throws.
            int aComPort = 0;
            List<ProgrammerHandle> programmersFound = new List<ProgrammerHandle>();

            LogDebugEntry("CompactFlash2ProgrammerDetector::Detect - ENTER");
            try
            {
                aComPort = CFII_Interop.CFII_Detect(); // 0 means not found, otherwise it is the CommPort number (EG 2 = COM2).
                if (aComPort != 0)
                {
                    CompactFlash2ProgrammerHandle handle = new CompactFlash2ProgrammerHandle();
                    // The port is stored as a decimal string, for example "2", which
                    // Detect(handle) compares against. The log line shows it in hex, so port 10
                    // appears as 0x0A.
                    handle.ComPort = aComPort.ToString(CultureInfo.InvariantCulture);
                    programmersFound.Add(handle);
                    LogDebugEntry("CompactFlash2ProgrammerDetector::Detect - Found CFII on COM Port" + " -> 0x" + aComPort.ToString("X2", CultureInfo.InvariantCulture));
                }
            }
            catch (ProgrammerException ex)
            {
                // Only ProgrammerException is caught here; any other exception type reaches the
                // caller. Because the handle is added only after a non-zero port, a throw from
                // CFII_Detect leaves the list empty.
                LogErrorEntry("CompactFlash2ProgrammerDetector::Detect - Exception", ex);
                if (ex is ProgrammerCommunicationException)
                {
                    ProgrammerCommunicationException ce = (ProgrammerCommunicationException)ex;
                    // TranslateCFIIError falls back to a fixed text for unknown codes, so any code
                    // can be logged without throwing.
                    LogErrorEntry("CompactFlash2ProgrammerDetector::Detect - ProgrammerCommunicationException Error Code" + " -> " + CompactFlash2Programmer.TranslateCFIIError(ce.ProgrammerCommunicationError));
                }
            }
            LogDebugEntry("CompactFlash2ProgrammerDetector::Detect - EXIT");
            return programmersFound.ToArray(); // programmers found
        }

        /// <summary>
        /// Only reports true when the detected port matches the handle's "ComPort" text. The key
        /// must exist in Properties, and errors give false.
        /// </summary>
        public bool Detect(ProgrammerHandle programmerHandle)
        {
            int aComPort = 0;
            Boolean programmerFound = false;
            LogDebugEntry("CompactFlash2ProgrammerDetector::Detect(Handle) - ENTER");

            try
            {
                aComPort = CFII_Interop.CFII_Detect(); // 0 means not found, otherwise it is the CommPort number (EG 2 = COM2).
                // Both sides are decimal text, so port 2 gives "2" and matches a stored "2", while
                // "02" or "COM2" would not. Because of the short-circuit, the handle is read only
                // when a port was found, so a null handle throws NullReferenceException only in
                // that case, and this catch does not stop it.
                if (aComPort != 0 && aComPort.ToString(CultureInfo.InvariantCulture) == programmerHandle.Properties["ComPort"])
                {
                    programmerFound = true;
                    LogDebugEntry("CompactFlash2ProgrammerDetector::Detect(Handle) - CFII programmer available.");
                }  
            }
            catch (ProgrammerException ex)
            {
                // As in Detect(), errors are logged and the method returns false instead of
                // throwing, so callers cannot tell "no box" apart from "interop failure".
                LogErrorEntry("CompactFlash2ProgrammerDetector::Detect(Handle) - Exception", ex);
                if (ex is ProgrammerCommunicationException)
                {
                    ProgrammerCommunicationException ce = (ProgrammerCommunicationException)ex;
                    LogErrorEntry("CompactFlash2ProgrammerDetector::Detect(Handle) - ProgrammerCommunicationException Error Code" + " -> " + CompactFlash2Programmer.TranslateCFIIError(ce.ProgrammerCommunicationError));
                }
            }

            LogDebugEntry("CompactFlash2ProgrammerDetector::Detect(Handle) - EXIT");
            return (programmerFound);
        }

        #endregion
        #endregion

       
    }
}
