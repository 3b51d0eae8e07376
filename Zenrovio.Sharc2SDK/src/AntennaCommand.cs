using System;
using Zenrovio.Sharc2SDK.Logging;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Class that represents the operations for the antenna
    /// </summary>
    internal class AntennaCommand
    {
        private enum Constants
        {
            // Antenna Command IDs
            SetAntenna_CommandID = 0xF003,
        } // Constants

        /// <summary>
        /// Name of this class, used when logging 
        /// </summary>
        private const string m_myClassName = "AntennaCommand";

        /// <summary>
        /// Name of this class
        /// </summary>
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public AntennaCommand()
        {

        } // Default Constructor

        /// <summary>
        /// Sets the currently selected antenna
        /// </summary>
        /// <param name="Programmer">the SHARC Programmer in which to perform the command</param>
        /// <param name="AntennaType">the desired antenna type to set</param>
        /// <param name="ForceSelection">whether to force a diversity antenna selection or not</param>
        public void SetAntenna(USBProgrammer Programmer, ANTENNA_TYPE AntennaType, bool ForceSelection)
        {
            // Two bytes: the antenna type, then the force flag.
            byte[] payload = new byte[2];

            Zenrovio.Sharc2SDK.Logging.Logger.Instance.Log(ClassName, "SetAntenna", "ENTER");

            // Now build the input payload
            payload[0] = (byte)AntennaType;

            // Determine whether performing a forced diversity selection.
            payload[1] = ForceSelection == true ? (byte)1 : (byte)0;

            // The antenna enum value is cast straight to a byte, so it must fit in 8 bits; the
            // force flag is sent as exactly 0 or 1.
            StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.SetAntenna_CommandID,
                Programmer.GetLoginHandle(), (UInt16)payload.Length, payload);

            Zenrovio.Sharc2SDK.Logging.Logger.Instance.Log(ClassName, "SetAntenna", "Performed a set antenna type command");
            Zenrovio.Sharc2SDK.Logging.Logger.Instance.Log(ClassName, "SetAntenna", "EXIT");
        } // SetAntenna
    } // Class AntennaCommand
} // Namespace
