using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.WirelessProgrammerSDK.Interop;
using Zenrovio.WirelessProgrammerSDK.Logging;

namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// The SDK's single entry point to the USB wireless programmers. Calls are serialised, as the
    /// driver serves one request at a time.
    /// </summary>
    public sealed class WirelessProgrammer : IProgrammer
    {
        private const string m_myClassName = "WirelessProgrammer";

        // The any-logged-in query of the Starcom command set (the same command in the Sharc2 SDK, Zenrovio.Sharc2SDK).
        private const UInt16 AnyLoggedInCommandID = 0x0203;

        private static readonly object s_InstanceLock = new object();
        private static WirelessProgrammer s_Instance;

        private readonly object m_AccessLock = new object();

        private WirelessProgrammer()
        {
        }

        public static WirelessProgrammer Instance
        {
            get
            {
                lock (s_InstanceLock)
                {
                    if (s_Instance == null)
                    {
                        s_Instance = new WirelessProgrammer();
                    }
                    return s_Instance;
                }
            }
        }

        public ArrayList GetProgrammers()
        {
            Logger.Instance.Log(m_myClassName, "GetProgrammers", "ENTER");
            ArrayList devicePaths = new ArrayList();
            lock (m_AccessLock)
            {
                try
                {
                    foreach (USBProgrammer programmer in USBProgrammer.GetDeviceList())
                    {
                        devicePaths.Add(programmer.GetDevicePath());
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(m_myClassName, "GetProgrammers", "Failure: " + ex.Message);
                    throw new WirelessProgrammerSDKException("Failure during get of the USB wireless programmer(s): " + ex.Message);
                }
            }
            Logger.Instance.Log(m_myClassName, "GetProgrammers", "EXIT - found " + devicePaths.Count.ToString(CultureInfo.InvariantCulture));
            return devicePaths;
        }

        /// <summary>
        /// The reply is one byte: 1 when a session is logged in, 0 when none is. A failure to reach
        /// the programmer, or any other reply, is a WirelessProgrammerSDKException.
        /// </summary>
        public bool AnyLoggedIn(string DevicePath)
        {
            Logger.Instance.Log(m_myClassName, "AnyLoggedIn", "ENTER - " + DevicePath);
            StarcomCommandResponseInfo response;
            lock (m_AccessLock)
            {
                try
                {
                    response = StarcomCommandRequestInfo.PerformCommand(new USBProgrammer(DevicePath), AnyLoggedInCommandID);
                }
                catch (WirelessProgrammerSDKException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(m_myClassName, "AnyLoggedIn", "Failure: " + ex.Message);
                    throw new WirelessProgrammerSDKException("Failed to get the any login status from the USB wireless programmer: " + ex.Message);
                }
            }

            if (response == null || response.PayloadSize != 1 || response.Payload[0] > 1)
            {
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid any logged in response");
            }
            Logger.Instance.Log(m_myClassName, "AnyLoggedIn", "EXIT");
            return response.Payload[0] == 1;
        }
    }
}
