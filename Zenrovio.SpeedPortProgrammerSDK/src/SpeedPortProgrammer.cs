using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using Zenrovio.SpeedPortProgrammerSDK.Logging;
using Zenrovio.SpeedPortProgrammerSDK.Interop;
using System.Globalization;

namespace Zenrovio.SpeedPortProgrammerSDK
{
    /// <summary>
    /// The ProgrammerSDK which provides a multitude of functions to allow users to configure devices.
    /// Eg. Registers, Serial Numbers etc.
    /// </summary>
    public sealed class SpeedPortProgrammer : IProgrammer, II2CProtocol, IDisposable
    {
        private const string m_myClassName = "SpeedPortProgrammer";  // sets the text that indentifies the class name for logging purposes
        private Mutex m_ThreadAccessMutex;
        private bool m_IgnoreThreadAccessMutex;     // allows the protectiojn mutex to be ignored
        #region CONSTRUCTOR/DESTRUCTOR
        private USBProgrammers m_Programmers;       // list of usb programmers  based upon a login handle key
        private static SpeedPortProgrammer _Instance;

        /// <summary>
        /// private Constructor
        /// </summary>
        private SpeedPortProgrammer()
        {
            Logger.Instance.Log(ClassName, "Constructor", "SpeedPortProgrammer Created: " + DateTime.Now.ToString(CultureInfo.InvariantCulture));

            m_ThreadAccessMutex = new Mutex();
            m_IgnoreThreadAccessMutex = false;

            m_Programmers = new USBProgrammers();
        }
        #endregion CONSTRUCTOR/DESTRUCTOR

        #region PROPERTIES
        /// <summary>
        /// This property gets reference to the instance of the class (SINGLETON).
        /// </summary>
        public static SpeedPortProgrammer Instance
        {
            get
            {
                // The null check and the assignment are not locked. Two threads arriving together
                // can each build an instance with its own mutex and its own programmer list.
                if (_Instance == null)
                {
                    _Instance = new SpeedPortProgrammer();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// This method locks the Mutex so that access is limited to the current thread.
        /// </summary>
        private void LockMutex()
        {
            // The flag is read on both lock and unlock. Changing it between the two makes
            // ReleaseMutex run without a matching WaitOne, or leaves the mutex held.
            if (!IgnoreThreadAccessMutex)
            {
                // A Mutex has thread affinity and counts recursion, so a thread that already holds
                // it can enter again. Each WaitOne needs a ReleaseMutex on the same thread.
                ThreadAccessMutex.WaitOne();
            }
        }
        /// <summary>
        /// This method releases the Mutex so that access is opened to all threads.
        /// </summary>
        private void UnlockMutex()
        {
            if (!IgnoreThreadAccessMutex)
            {
                ThreadAccessMutex.ReleaseMutex();
            }
        }
        /// <summary>
        /// Gets class name.
        /// </summary>
        /// <returns>sets the class name into the debug output.</returns>
        private string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        /// <summary>
        /// Gets ThreadAccessMutex.
        /// </summary>
        /// <returns>The thread protection mutex.</returns>
        private Mutex ThreadAccessMutex
        {
            get
            {
                return m_ThreadAccessMutex;
            }
        }

        /// <summary>
        /// Gets IgnoreThreadAccessMutex.
        /// </summary>
        /// <returns>The flag that determines if the thread mutex is ignored or now.</returns>
        private bool IgnoreThreadAccessMutex
        {
            get
            {
                return m_IgnoreThreadAccessMutex;
            }
            set
            {
                m_IgnoreThreadAccessMutex = value;
            }
        }

        /// <summary>
        /// Gets the list of USB programmers.
        /// </summary>
        /// <returns>The list of USB programmers.</returns>
        private USBProgrammers Programmers
        {
            get
            {
                return m_Programmers;
            }
        }
        #endregion PROPERTIES

        #region METHODS
        /// <summary>
        /// This method provides cleanup of any outstanding resources associated with the thread access mutex handle
        /// </summary>
        public void Dispose()
        {
            // After Dispose the mutex is closed, but the singleton reference is kept. A later call
            // to any locked method then throws on the closed handle.
            m_ThreadAccessMutex.Close();
        }

        #region II2CPROTOCOL INTERFACE IMPLEMENTATION
        public void SetVoltageCalOffset(uint loginHandle,
                                        ushort password,
                                        sbyte voltageCalOffset)
        {
            Logger.Instance.Log(ClassName, "II2CProtocol.SetVoltageCalOffset", "ENTER");
            try
            {
                USBProgrammer usbProgrammer = null;

                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if (usbProgrammer != null)
                {
                    SetVoltageCalOffsetCommand.SetVoltageCalOffset(usbProgrammer, password, voltageCalOffset);
                    Logger.Instance.Log(ClassName, "II2CProtocol.SetVoltageCalOffset", "Performed a set voltage calibration offset command.");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "II2CProtocol.SetVoltageCalOffset", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                                                              loginHandle);
                    Logger.Instance.Log(ClassName, "II2CProtocol.SetVoltageCalOffset", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                // Every failure, including the LoginHandleException thrown above, comes out
                // wrapped in a ProgrammerException. Callers need to check InnerException to tell
                // an invalid handle apart.
                ProgrammerException ex = new ProgrammerException("Failed to set voltage on the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "II2CProtocol.SetVoltageCalOffset", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "II2CProtocol.SetVoltageCalOffset", "EXIT");
        }

        public sbyte GetVoltageCalOffset(uint loginHandle)
        {
            sbyte responseValue;
            Logger.Instance.Log(ClassName, "II2CProtocol.GetVoltageCalOffset", "ENTER");
            try
            {
                USBProgrammer usbProgrammer = null;

                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if (usbProgrammer != null)
                {
                    responseValue = GetVoltageCalOffsetCommand.GetVoltageCalOffset(usbProgrammer);
                    Logger.Instance.Log(ClassName, "II2CProtocol.GetVoltageCalOffset", "Performed a get voltage calibration offset command.");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "II2CProtocol.GetVoltageCalOffset", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                                                              loginHandle);
                    Logger.Instance.Log(ClassName, "II2CProtocol.GetVoltageCalOffset", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to get voltage cal offset on the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "II2CProtocol.GetVoltageCalOffset", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "II2CProtocol.GetVoltageCalOffset", "EXIT");
            return responseValue;
        }

        void II2CProtocol.SetVoltage(uint loginHandle,
                               ushort voltage)
        {
            USBProgrammer usbProgrammer = null;
            Logger.Instance.Log(ClassName, "II2CProtocol.SetVoltage", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if (usbProgrammer != null)
                {
                    SetVoltageCommand30.SetVoltage(usbProgrammer, voltage);
                    Logger.Instance.Log(ClassName, "II2CProtocol.SetVoltage", "Performed a set voltage command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "II2CProtocol.SetVoltage", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                                                              loginHandle);
                    Logger.Instance.Log(ClassName, "II2CProtocol.SetVoltage", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to set voltage on the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "II2CProtocol.SetVoltage", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "II2CProtocol.SetVoltage", "EXIT");
        }
        
        void II2CProtocol.SetCurrent(uint loginHandle, ushort current)
        {
            USBProgrammer usbProgrammer = null;
            Logger.Instance.Log(ClassName, "II2CProtocol.SetCurrent", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if (usbProgrammer != null)
                {
                    SetCurrentCommand.SetCurrent(usbProgrammer, current);
                    Logger.Instance.Log(ClassName, "II2CProtocol.SetCurrent", "Performed a set current command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "II2CProtocol.SetCurrent", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                                                              loginHandle);
                    Logger.Instance.Log(ClassName, "II2CProtocol.SetCurrent", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to set current on the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "II2CProtocol.SetCurrent", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "II2CProtocol.SetCurrent", "EXIT");
        }

        void II2CProtocol.SetPullups(uint loginHandle, ushort resistance)
        {
            USBProgrammer usbProgrammer = null;
            Logger.Instance.Log(ClassName, "II2CProtocol.SetPullups", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if (usbProgrammer != null)
                {
                    SetPullupsCommand.SetPullups(usbProgrammer, resistance);
                    Logger.Instance.Log(ClassName, "II2CProtocol.SetPullups", "Performed a set pullups command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "II2CProtocol.SetPullups", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                                                              loginHandle);
                    Logger.Instance.Log(ClassName, "II2CProtocol.SetPullups", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to set pullups on the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "II2CProtocol.SetPullups", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "II2CProtocol.SetPullups", "EXIT");
        }

        void II2CProtocol.I2CSetup(uint loginHandle, byte clockRate, byte writeTimeout, byte readTimeout)
        {
            USBProgrammer usbProgrammer = null;
            Logger.Instance.Log(ClassName, "II2CProtocol.I2CSetup", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if (usbProgrammer != null)
                {
                    I2CSetupCommand.SetI2C(usbProgrammer, clockRate, writeTimeout, readTimeout);
                    Logger.Instance.Log(ClassName, "II2CProtocol.I2CSetup", "Performed an I2C Setup command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "II2CProtocol.I2CSetup", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                                                              loginHandle);
                    Logger.Instance.Log(ClassName, "II2CProtocol.I2CSetup", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to set up the I2C on the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "II2CProtocol.I2CSetup", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "II2CProtocol.I2CSetup", "EXIT");
        }

        bool II2CProtocol.I2CWrite(uint loginHandle, byte channel, byte slaveAddress, bool ackFlag, byte[] data)
        {
            USBProgrammer usbProgrammer = null;
            bool processedOk = false;
            Logger.Instance.Log(ClassName, "II2CProtocol.I2CWrite", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if (usbProgrammer != null)
                {
                    // ackFlag is accepted but not passed to the write command.
                    processedOk = I2CWriteCommand.I2CWrite(usbProgrammer, channel, slaveAddress, data);
                    Logger.Instance.Log(ClassName, "II2CProtocol.I2CWrite", "Performed an I2C write command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "II2CProtocol.I2CWrite", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                                                              loginHandle);
                    Logger.Instance.Log(ClassName, "II2CProtocol.I2CWrite", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                // NOTE: Do not move I2CExceptions.  They are captured 
                // in I2COperations and must be passed along from here.
                if (exception is ProgrammerException ||
                    exception is I2CException)
                {
                    Logger.Instance.Log(ClassName, "II2CProtocol.I2CWrite", exception);
                    throw;
                }
                else
                {
                    ProgrammerException ex = new ProgrammerException("Failed to send I2C Write request via the Speed Port programmer", exception);
                    Logger.Instance.Log(ClassName, "II2CProtocol.I2CWrite", ex);
                    throw (ex);
                }
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "II2CProtocol.I2CWrite", "EXIT");
            return processedOk;
        }

        /// <summary>    
        /// Performs an I2C read using the speed port programmer
        /// </summary>
        /// <returns>Returns the bytes read from the device.</returns>         
        byte[] II2CProtocol.I2CRead(uint loginHandle,
                              byte channel,
                              byte slaveAddress,
                              bool ackFlag,
                              ushort respTimeout,
                              ushort numberOfBytesToRead)
        {
            USBProgrammer usbProgrammer = null;
            Logger.Instance.Log(ClassName, "II2CProtocol.I2CRead", "ENTER");
            byte[] responseBuffer;
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if (usbProgrammer != null)
                {
                    I2CReadCommand comm = new I2CReadCommand();
                    // ackFlag and respTimeout are accepted but not passed to the read command.
                    responseBuffer = comm.I2CRead(usbProgrammer, channel, slaveAddress, numberOfBytesToRead);
                    Logger.Instance.Log(ClassName, "II2CProtocol.I2CRead", "Performed an I2C read command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "II2CProtocol.I2CRead", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                                                              loginHandle);
                    Logger.Instance.Log(ClassName, "II2CProtocol.I2CRead", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                // NOTE: Do not move I2CExceptions.  They are captured 
                // in I2COperations and must be passed along from here.
                if (exception is ProgrammerException ||
                    exception is I2CException)
                {
                    Logger.Instance.Log(ClassName, "II2CProtocol.I2CRead", exception);
                    throw;
                }
                else
                {
                    ProgrammerException ex = new ProgrammerException("Failed to send I2C Read request via the Speed Port programmer", exception);
                    Logger.Instance.Log(ClassName, "II2CProtocol.I2CRead", ex);
                    throw (ex);
                }
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "II2CProtocol.I2CRead", "EXIT");

            return responseBuffer;
        }

        public byte[] ReadI2CLineStates(uint loginHandle, byte channelRight, byte channelLeft)
        {
            byte[] returnValue;
            USBProgrammer usbProgrammer = null;
            Logger.Instance.Log(ClassName, "II2CProtocol.ReadI2CLineStates", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if (usbProgrammer != null)
                {
                    returnValue = ReadI2CLineStatesCommand.PerformReadI2CLineStates(usbProgrammer, channelRight, channelLeft);
                    Logger.Instance.Log(ClassName, "II2CProtocol.ReadI2CLineStates", "Performed an I2C Setup command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "II2CProtocol.ReadI2CLineStates", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                                                              loginHandle);
                    Logger.Instance.Log(ClassName, "II2CProtocol.ReadI2CLineStates", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to Read I2C Line States on the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "II2CProtocol.ReadI2CLineStates", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "II2CProtocol.ReadI2CLineStates", "EXIT");
            return returnValue;
        }

        #endregion II2CPROTOCOL INTERFACE IMPLEMENTATION

        #region IPROGRAMMER INTERFACE IMPLEMENTATION
        /// <summary>
        /// Performs a Login process for the programmer (This includes creating a USBHID object, finding the programmer,
        /// opening it, performing a login command. Once all this done the programmer can have USBHID read/write requests processed
        /// on its behalf.
        /// Stores the programmer object instance in an array.
        /// </summary>
        /// <returns>Returns login handle for the programmer.</returns>
        uint IProgrammer.Login(string devicePath)
        {
            uint loginHandle = 0;
            USBProgrammer ourProgrammer = null;
            
            Logger.Instance.Log(ClassName, "IProgrammer.Login", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // try and find the programmer in our list of go/to use programmers
                ourProgrammer = Programmers.Find (devicePath);
                // Logging in twice to one device path reuses the existing entry instead of opening
                // the device a second time.
                if(ourProgrammer == null) // this programmer is not currently logged into.
                {
                    ourProgrammer = new USBProgrammer(devicePath);
                    ourProgrammer.OpenProgrammer();
                    
                    Logger.Instance.Log(ClassName, "IProgrammer.Login", "Opened the speed port programmer");
                    // perform the login operation
                    LoginCommand comm = new LoginCommand();
                    loginHandle = comm.Login(ourProgrammer);
                    Logger.Instance.Log(ClassName, "IProgrammer.Login", "Logged into the speed port programmer");

                    // get the max msg size from the device
                    GetMaxMsgSizeCommand comm2 = new GetMaxMsgSizeCommand();
                    // The response size limit is read right after login and stored on the
                    // programmer, so every later command on this handle uses the device's own
                    // maximum.
                    uint maxResponseMsgSize = comm2.GetMaxMsgSize(ourProgrammer);
                    ourProgrammer.SetMaxRespMsgSize(maxResponseMsgSize);
                    
                    // store the login handle on the programmer object
                    ourProgrammer.SetLoginHandle(loginHandle);

                    Programmers.Add (loginHandle, ourProgrammer);
                    Logger.Instance.Log(ClassName, "IProgrammer.Login", "Saved the speed port programmer");
                }
                else
                {
                    // The stored handle is narrowed to 16 bits here. On first login the full uint
                    // is returned, so a repeat login matches only while the handle fits in a
                    // ushort.
                    loginHandle = (ushort)ourProgrammer.GetLoginHandle();
                    Logger.Instance.Log (ClassName, "IProgrammer.Login", "Already logged into the programmer: login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                }
            }
            catch(Exception exception)
            {
                ProgrammerException ex = new ProgrammerException ("Failed to open the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.Login", ex);
                throw (ex);
            }
            finally
            {
                // if we did not login and we have its device then clean up our device here (if any)
                if(ourProgrammer != null && ourProgrammer.GetLoginHandle() == 0)
                {
                    ourProgrammer.Dispose();
                }

                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.Login", "EXIT");
            return loginHandle;
        }

        /// <summary>
        /// Performs a logout upon the login handle provided within the parameter.
        /// </summary>
        /// <returns>Returns true if logged out ok; false otherwise.</returns>
        bool IProgrammer.Logout(uint loginHandle)
        {
            bool loggedOutOK = false;
            USBProgrammer usbProgrammer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.Logout", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if(usbProgrammer != null)
                {
                    // The programmer is closed and removed from the list whatever the logout
                    // command reports. The handle is therefore invalid afterwards either way.
                    loggedOutOK = LogoutCommnad.Logout(usbProgrammer);
                    Logger.Instance.Log(ClassName, "IProgrammer.Logout", "Completed the logout command");
                    usbProgrammer.CloseProgrammer();
                    Programmers.Delete (loginHandle);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.Logout", "Could not find the programmer: login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    // An unknown handle counts as already logged out, so calling Logout twice does
                    // not throw.
                    loggedOutOK=true;  // we attempted to logout and we could not find a programmer by that login handle -- consider 
                    // a successful logout in this case.
                }
            }
            catch(Exception exception)
            {
                ProgrammerException ex = new ProgrammerException ("Failed to close the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.Logout", ex);
                // Even when the logout command fails, the entry is closed and removed before
                // rethrowing. This stops a dead handle from staying in the list.
                usbProgrammer.CloseProgrammer();
                Programmers.Delete (loginHandle);
                loggedOutOK=true; // even if at this point it does not close we want to destroy it anyway to allow dispose
                throw (ex);
            }
            finally
            {
                // Any programmer found by handle is disposed on every path, including the
                // not-found path, where it is null.
                if(usbProgrammer != null)
                {
                    usbProgrammer.Dispose();
                }

                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.Logout", "EXIT");
            return loggedOutOK;
        }

        /// <summary>
        /// Performs a checks to see if the login provided with the login handle is still valid.
        /// </summary>
        /// <returns>Returns a true or false provided login state. True if logged in; false otherwise.</returns>
        bool IProgrammer.LoggedIn(uint loginHandle)
        {
            bool loggedIn = false;
            USBProgrammer usbProgrammer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.LoggedIn", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if(usbProgrammer != null)
                {
                    LoggedInCommand comm = new LoggedInCommand();
                    // The flag must be exactly 1. Any other value the device reports is treated as
                    // not logged in.
                    if (comm.LoggedIn(usbProgrammer).LoggedInFlag == 1)
                    {
                        loggedIn = true;
                    }
                    Logger.Instance.Log(ClassName, "IProgrammer.LoggedIn", "Performed a logged in command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.LoggedIn", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                                                              loginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.LoggedIn", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to get the login status from the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.LoggedIn", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.LoggedIn", "EXIT");
            return loggedIn;
        }

        /// <summary>
        /// Performs a checks to see if there are any logins already in effect. This method will create a programmer locally to perform an anyLoggedIn check
        /// as specificied in the interface definition document.
        /// </summary>
        /// <returns>Returns a true or false provided any login state. True if logged in; false otherwise.</returns>
        bool IProgrammer.AnyLoggedIn(string devicePath)
        {
            bool loggedIn = false;
            USBProgrammer usbProgrammer = null;
            bool createdDevice = false;
            Logger.Instance.Log(ClassName, "IProgrammer.AnyLoggedIn", "ENTER");

            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();
                
                // find the programmer associated with this login handle
                Logger.Instance.Log(ClassName, "IProgrammer.AnyLoggedIn", "Look up programmer");
                usbProgrammer = Programmers.Find(devicePath);
                Logger.Instance.Log(ClassName, "IProgrammer.AnyLoggedIn", "Find programmer with this device path");
                // if we do not find it, then we are going to create the programmer device in this function and the device will need to be disposed
                // of prior to any return or exiting of this function.
                if (usbProgrammer == null)
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.AnyLoggedIn", "Not currently logged into this programmer.");
                    // create a new programmer
                    usbProgrammer = new USBProgrammer(devicePath);
                    usbProgrammer.OpenProgrammer();
                    createdDevice = true; // remember that we created this
                    Logger.Instance.Log(ClassName, "IProgrammer.AnyLoggedIn", "Created and opened this new programmer.");
                }

                // The check goes to the device itself, so it can report a login held by another
                // host. That is why a temporary connection is opened when this library has no
                // entry for the path.
                AnyLoggedInCommand comm = new AnyLoggedInCommand();
                if (comm.AnyLoggedIn(usbProgrammer).LoggedInFlag == 1)
                {
                    loggedIn = true;
                }
                Logger.Instance.Log(ClassName, "IProgrammer.AnyLoggedIn", "Performed anyloggedin command on the programmer.");
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to get the any login status from the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.AnyLoggedIn", ex);
                throw (ex);
            }
            finally
            {
                // dispose if we created this programmer to do the anyloggedin check and there
                // is no programmer and no login associated with it.
                if (usbProgrammer != null && createdDevice == true)
                {
                    usbProgrammer.Dispose();
                }
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.AnyLoggedIn", "EXIT");
            return loggedIn;
        }

        /// <summary>
        /// This method will execute a get status operation on the programmer identified by the login handle parameter.
        /// </summary>
        /// <returns>Returns a status object.</returns>
        Status IProgrammer.GetStatus(uint loginHandle)
        {
            USBProgrammer usbProgrammer = null;
            Status newStatus = null;
            Logger.Instance.Log(ClassName, "IProgrammer.GetStatus", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if(usbProgrammer != null)
                {
                    LoggedInCommand comm = new LoggedInCommand();
                    // The status is the same response that LoggedIn and Ping read, returned whole.
                    newStatus = comm.LoggedIn(usbProgrammer);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetStatus", "Performed a get status command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetStatus", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                                                              loginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetStatus", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to get status from the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.GetStatus", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetStatus", "EXIT");
            return newStatus;
        }

        /// <summary>
        /// This method will execute an embedded software version operation on the programmer identified.
        /// </summary>
        /// <returns>Returns the embedded software version as a string eg. 01.22.01</returns>
        string IProgrammer.GetEmbeddedSoftwareVersion(string devicePath)
        {
            Version newVersion = new Version();
            USBProgrammer usbProgrammer = null;
            bool createdDevice = false;
            Logger.Instance.Log(ClassName, "IProgrammer.GetEmbeddedSoftwareVersion", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Find(devicePath);
                Logger.Instance.Log(ClassName, "IProgrammer.GetEmbeddedSoftwareVersion", "Find programmer with this device path");
                // if we do not find it, then we are going to create the programmer device in this function and the device will need to be disposed
                // of prior to any return or exiting of this function.
                if (usbProgrammer == null)
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetEmbeddedSoftwareVersion", "Not currently logged into this programmer.");
                    // create a new programmer
                    usbProgrammer = new USBProgrammer(devicePath);
                    usbProgrammer.OpenProgrammer();
                    createdDevice = true; // remember that we created this
                    Logger.Instance.Log(ClassName, "IProgrammer.GetEmbeddedSoftwareVersion", "Created and opened this new programmer.");
                }

                GetVersionCommand comm = new GetVersionCommand();
                // This runs with or without a login. A temporary connection is disposed
                // afterwards, and a registered one is reused.
                newVersion = comm.GetVersion(usbProgrammer);
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to get the version from the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.GetEmbeddedSoftwareVersion", ex);
                throw (ex);
            }
            finally
            {
                // dispose if we created this programmer to do the version check and there
                // is no programmer and no login associated with it.
                if (usbProgrammer != null && createdDevice == true)
                {
                    usbProgrammer.Dispose();
                }
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetEmbeddedSoftwareVersion", "EXIT");
            return newVersion.GetFirmwareVersion;
        }

        /// <summary>
        /// This method will execute a get hardware version operation on the programmer identified by the device path parameter.
        /// </summary>
        /// <returns>Returns the hardware version as a string eg. 01.22.01.</returns>
        string IProgrammer.GetHardwareVersion(string devicePath)
        {
            Version newVersion = new Version();
            USBProgrammer usbProgrammer = null;
            bool createdDevice = false;

            Logger.Instance.Log(ClassName, "IProgrammer.GetHardwareVersion", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Find(devicePath);
                Logger.Instance.Log(ClassName, "IProgrammer.GetHardwareVersion", "Find programmer with this device path");
                // if we do not find it, then we are going to create the programmer device in this function and the device will need to be disposed
                // of prior to any return or exiting of this function.
                if (usbProgrammer == null)
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetHardwareVersion", "Not currently logged into this programmer.");
                    // create a new programmer
                    usbProgrammer = new USBProgrammer(devicePath);
                    usbProgrammer.OpenProgrammer();
                    createdDevice = true; // remember that we created this
                    Logger.Instance.Log(ClassName, "IProgrammer.GetHardwareVersion", "Created and opened this new programmer.");
                }

                GetVersionCommand comm = new GetVersionCommand();
                // This uses the same version command as GetEmbeddedSoftwareVersion and returns its
                // hardware field.
                newVersion = comm.GetVersion(usbProgrammer);
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to get the version from the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.GetHardwareVersion", ex);
                throw (ex);
            }
            finally
            {
                // dispose if we created this programmer to do the hardware check and there
                // is no programmer and no login associated with it.
                if (usbProgrammer != null && createdDevice == true)
                {
                    usbProgrammer.Dispose();
                }
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetEmbeddedSoftwareVersion", "EXIT");
            return newVersion.GetHardwareVersion;
        }

        /// <summary>
        /// This method will execute a getMaxMsgSize operation on the programmer identified by the device path parameter.
        /// </summary>
        /// <returns>Returns the max msg size.</returns>
        uint IProgrammer.GetMaxMsgSize(string devicePath)
        {
            USBProgrammer usbProgrammer = null;
            uint maxMsgSize = 0;
            bool createdDevice = false;
            Logger.Instance.Log(ClassName, "IProgrammer.GetMaxMsgSize", "ENTER");

            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Find(devicePath);
                Logger.Instance.Log(ClassName, "IProgrammer.GetMaxMsgSize", "Find programmer with this device path");
                // if we do not find it, then we are going to create the programmer device in this function and the device will need to be disposed
                // of prior to any return or exiting of this function.
                if (usbProgrammer == null)
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetMaxMsgSize", "Not currently logged into this programmer.");
                    // create a new programmer
                    usbProgrammer = new USBProgrammer(devicePath);
                    usbProgrammer.OpenProgrammer();
                    createdDevice = true; // remember that we created this
                    Logger.Instance.Log(ClassName, "IProgrammer.GetMaxMsgSize", "Created and opened this new programmer.");
                }

                GetMaxMsgSizeCommand comm = new GetMaxMsgSizeCommand();
                // The size is narrowed to 16 bits before being widened back, so any value above
                // 65535 wraps. Login stores the full uint without this narrowing.
                maxMsgSize = (ushort)comm.GetMaxMsgSize(usbProgrammer);
                Logger.Instance.Log(ClassName, "IProgrammer.GetMaxMsgSize", "Performed a get max msg size command");
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to get max msg size from the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.GetMaxMsgSize", ex);
                throw (ex);
            }
            finally
            {
                // dispose if we created this programmer to do the max msg size check and there
                // is no programmer and no login associated with it.
                if (usbProgrammer != null && createdDevice == true)
                {
                    usbProgrammer.Dispose();
                }
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetMaxMsgSize", "EXIT");
            return maxMsgSize;
        }

        /// <summary>
        /// This method will execute a ping operation on the programmer identified by the login handle parameter.
        /// </summary>
        /// <returns>Returns true is the programmer is still active; false otherwise. </returns>
        bool IProgrammer.Ping(uint loginHandle)
        {
            USBProgrammer usbProgrammer = null;
            bool successfulPing = false;
            Logger.Instance.Log(ClassName, "IProgrammer.Ping", "ENTER");

            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if(usbProgrammer != null)
                {
                    LoggedInCommand comm = new LoggedInCommand();
                    // A ping is the logged-in query. It is true only when the device reports flag
                    // 1, and an unknown handle throws instead of returning false.
                    if (comm.LoggedIn(usbProgrammer).LoggedInFlag == 1)
                    {
                        successfulPing = true;
                    }
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.Ping", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                                                              loginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.Ping", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to ping the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.Ping", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.Ping", "EXIT");
            return successfulPing;
        }

        /// <summary>
        /// This metod will reset the speed port programmer.
        /// </summary>
        /// <returns>Returns true if the reset was serviced; false otherwse. </returns>
        bool IProgrammer.Reset(string devicePath)
        {
            USBProgrammer usbProgrammer = null;
            bool successfulReset = true;
            Logger.Instance.Log(ClassName, "IProgrammer.Reset", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Find (devicePath);

                // A device path that is not logged in is not reset, and true is still returned.
                if (usbProgrammer != null)
                {
                    ResetCommand.Reset(usbProgrammer);
                    usbProgrammer.CloseProgrammer();
                    // The entry is removed by the programmer's own handle, because only a device
                    // path was given.
                    Programmers.Delete (usbProgrammer.GetLoginHandle());
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to reset the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.Reset", ex);
                successfulReset = false;
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.Reset", "EXIT");
            return successfulReset;
        }

        /// <summary>
        /// This method detects any attached Speed Port programmers.
        /// </summary>
        /// <returns>Returns true if a programmer is detected; false otherwise. </returns>
        bool IProgrammer.DetectProgrammer()
        {
            bool programmersDetected = false;
            Logger.Instance.Log(ClassName, "IProgrammer.DetectProgrammers", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                List<USBProgrammer> programmerList = USBProgrammer.GetDeviceList();
                // Detection only lists attached devices. Nothing is opened and the programmer list
                // is not changed.
                if (programmerList.Count != 0)
                {
                    programmersDetected = true;
                    Logger.Instance.Log(ClassName, "IProgrammer.DetectProgrammers", "Found one or more speed port programmers");
                }
            }
            catch (Exception exception)
            {
                ProgrammerDetectionException ex = new ProgrammerDetectionException("Failure during detection of the speed port programmer(s)", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.DetectProgrammers", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.DetectProgrammers", "EXIT");
            return programmersDetected;
        }


        /// <summary>
        /// This method returns an array of device paths as strings for the programmers that are currently attached.eg. {"04F30205", "04F30206"}
        /// </summary>
        /// <returns>The array of available programmers or an exception if it fails.</returns>
        System.Collections.ArrayList IProgrammer.GetProgrammers
        {
            get
            {
                ArrayList programmers = new ArrayList();
                Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammers", "ENTER");
                try
                {
                    //lock our mutex so only one thread at a time can access the DLL
                    LockMutex();

                    List<USBProgrammer> programmersFound = USBProgrammer.GetDeviceList();

                    Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammers", "Iterating over the speed port programmers found");
                    // The device path strings are copied out, so the list returned holds no live
                    // programmer objects.
                    foreach (USBProgrammer device in programmersFound)
                    {
                        USBProgrammer programmer = device;
                        Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammers", "Found speed port programmer -> " + programmer.GetDevicePath().ToString());
                        programmers.Add(programmer.GetDevicePath().ToString());
                    }
                }
                catch (Exception exception)
                {
                    ProgrammerDetectionException ex = new ProgrammerDetectionException("Failure during get of the speed port programmer(s)", exception);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammers", ex);
                    throw (ex);
                }
                finally
                {
                    //make sure to release our mutex on the way out
                    UnlockMutex();
                }
                Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammers", "EXIT");
                return programmers;
            }
        }

        /// <summary>
        /// This method performs a loop back operation. The loop back operation sends a stream of bytes specified by the user and checks the looped back response for correctness.
        /// Normally this operation is only performed in either manufacturing or factory settings, therefore a login is not needed and this operation works in either logged in or not 
        /// logged in mode of the unit. Subsequently a login to the unit is not required (however it will not hurt).
        /// </summary>
        /// <returns>Returns a byte stream containing the response. This response can be checked for correctness.</returns>
        byte[] IProgrammer.LoopBack(string devicePath, 
                                ushort payloadSize, 
                                byte[] payload)
        {
            USBProgrammer usbProgrammer = null;
            // This starting buffer is returned only if LoopBack's result is never assigned. Every
            // non-throwing path replaces it.
            byte[] responseBuffer = new byte[payload.Length]; // make this as big as the payload
            Logger.Instance.Log(ClassName, "IProgrammer.LoopBack", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                usbProgrammer = Programmers.Find (devicePath);
                // LoopBack opens its own connection and refuses a path that is already logged in.
                // The outer catch then wraps that refusal a second time.
                if(usbProgrammer == null) // this programmer is not currently logged into.
                {
                    usbProgrammer = new USBProgrammer(devicePath);
                    usbProgrammer.OpenProgrammer();
                    
                    Logger.Instance.Log(ClassName, "IProgrammer.LoopBack", "Opened the speed port programmer");
                    // perform the loop back operation and save the response vector
                    responseBuffer = LoopBackCommand.LoopBack(usbProgrammer, payloadSize, payload);
                    Logger.Instance.Log(ClassName, "IProgrammer.LoopBack", "Looped back from the speed port programmer");
                }
                else
                {
                    usbProgrammer = null; // leave the logged in programmer open for its login handle
                    ProgrammerException ex = new ProgrammerException ("Failed to get the any loop back status from the speed port programmer");
                    Logger.Instance.Log(ClassName, "IProgrammer.LoopBack", ex);
                    throw (ex);
                }
            }
            catch(Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to loop back from the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.LoopBack", ex);
                throw (ex);
            }
            finally
            {
                //dispose here
                if(usbProgrammer != null)
                {
                    // Only a connection this method created can reach the finally with a non-null
                    // programmer, because the logged-in case clears the reference before it
                    // throws. A programmer returned by Find is therefore never disposed here.
                    usbProgrammer.Dispose();
                }
        
                // make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.LoopBack", "EXIT");
            return responseBuffer;
        }

        /// <summary>
        /// This method will perform a write EEPROM operations on the device.
        /// </summary>
        void IProgrammer.WriteEeprom(uint loginHandle, 
                                ushort memoryBlock, 
                                byte[] data)
        {
            USBProgrammer usbProgrammer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.WriteEEPROM", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if(usbProgrammer != null)
                {
                    WriteEepromCommand.WriteEEPROM(usbProgrammer, memoryBlock, data);
                    Logger.Instance.Log(ClassName, "IProgrammer.WriteEEPROM", "Performed a write EEPROM command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.WriteEEPROM", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                        loginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.WriteEEPROM", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to write to EEPROM on the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.WriteEEPROM", ex);
                throw (ex);
            }
            finally 
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.WriteEEPROM", "EXIT");
        }

        /// <summary>
        /// This method will perform a read EEPROM operation on the device.
        /// </summary>
        byte[] IProgrammer.ReadEeprom(uint loginHandle, 
                                 ushort memoryBlock, 
                                 ushort numberOfBytesToRead)
        {
            USBProgrammer usbProgrammer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.ReadEEPROM", "ENTER");
            byte[] responseBuffer;
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if(usbProgrammer != null)
                {
                    ReadEepromCommand comm = new ReadEepromCommand();
                    responseBuffer = comm.ReadEeprom(usbProgrammer, memoryBlock, numberOfBytesToRead);
                    Logger.Instance.Log(ClassName, "IProgrammer.ReadEEPROM", "Performed a read EEPROM command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.ReadEEPROM", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                        loginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.ReadEEPROM", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to read from EEPROM on the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.ReadEEPROM", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.ReadEEPROM", "EXIT");
            return responseBuffer;
        }

        /// <summary>
        /// This method will set the serial number on the speed port programmer.
        /// </summary>
        void IProgrammer.SetSerialNumber(uint loginHandle, 
                                    ushort password, 
                                    byte[] serialNumber)
        {
            USBProgrammer usbProgrammer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.SetSerialNumber", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if(usbProgrammer != null)
                {
                    SetSerialNumberCommand.SetSerialNumber(usbProgrammer, password, serialNumber);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetSerialNumber", "Performed a set serial command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.SetSerialNumber", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                                                              loginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetSerialNumber", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to set the serial number on the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.SetSerialNumber", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.SetSerialNumber", "EXIT");
        }

        /// <summary>
        /// This method will set the serial number on the speed port programmer.
        /// </summary>
        void IProgrammer.SetSerialNumberForUnitTest(uint loginHandle,
                                               ushort password,
                                               byte[] serialNumber)
        {
            USBProgrammer usbProgrammer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.SetSerialNumber", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if (usbProgrammer != null)
                {
                    SetSerialNumberCommand.SetSerialNumber(usbProgrammer, password, serialNumber);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetSerialNumber", "Performed a set serial command");

                    // After the serial number is set the unit is reset, and this handle is
                    // cleared, closed and removed. The caller must log in again to use the device.
                    ResetCommand.Reset(usbProgrammer);
                    // The handle is zeroed before closing so nothing keeps treating this
                    // programmer as logged in.
                    usbProgrammer.SetLoginHandle(0);                    
                    usbProgrammer.CloseProgrammer();
                    Programmers.Delete(loginHandle);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.SetSerialNumber", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                                                              loginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetSerialNumber", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to set the serial number on the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.SetSerialNumber", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.SetSerialNumber", "EXIT");
        }

        /// <summary>
        /// This method returns the serial number of the speed port programmer and doesn't require a login prior to using this operation.
        /// </summary>
        /// <returns>Returns a hex string of the serial number (in the form of 233114565F).</returns>
        string IProgrammer.GetSerialNumber(string devicePath)
        {
            string serialNumber = null;
            USBProgrammer usbProgrammer = null;
            bool createdDevice = false;
            Logger.Instance.Log(ClassName, "IProgrammer.GetSerialNumber", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                usbProgrammer = Programmers.Find (devicePath);
                if(usbProgrammer == null) // this programmer is not currently logged into.
                {
                    usbProgrammer = new USBProgrammer(devicePath);
                    usbProgrammer.OpenProgrammer();
                    createdDevice = true;
                    Logger.Instance.Log(ClassName, "IProgrammer.GetSerialNumber", "Opened the speed port programmer");
                }

                GetSerialNumberCommand comm = new GetSerialNumberCommand();
                serialNumber = comm.GetSerialNumber(usbProgrammer);

                // save the serial number on this programmer so we can delete extra instances with this.
                usbProgrammer.SetSerialNumber (serialNumber);
                Logger.Instance.Log(ClassName, "IProgrammer.GetSerialNumber", "Retrieved the serial number of the speed port programmer");
            }
            catch(Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to open the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.GetSerialNumber", ex);
                throw (ex);
            }
            finally
            {
                // dispose if we created this programmer to do the get serial check
                if (usbProgrammer != null && createdDevice == true)
                {
                    usbProgrammer.Dispose();
                }
                // if we did not login and we have its device then clean up our device here (if any)
                else if (usbProgrammer != null && usbProgrammer.GetLoginHandle() == 0)
                {
                    usbProgrammer.Dispose();
                }

                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetSerialNumber", "EXIT");
            return serialNumber;
        }

        /// <summary>
        /// This method will copy the firmware binary from the file path specified then call the Speed Port programmer to write the binary in 256 byte
        /// chunks using the write firmware command.
        /// </summary>
        /// <returns>Returns true is successful. False otherwise.</returns>        
        bool IProgrammer.UpgradeFirmware (uint loginHandle, string binaryFileNameWithFullPath)
        {
            USBProgrammer usbProgrammer = null;
            bool processedSuccessfully = false;
            Logger.Instance.Log (ClassName, "IProgrammer.UpgradeFirmware", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if(usbProgrammer != null)
                {
                    // standard software stuff - read the whole file - get the file size
                    byte[] fileArray = File.ReadAllBytes (binaryFileNameWithFullPath);
                    ushort memoryBlock = 0;
                    byte[] dataBlock;
                    int offset = 0;
                    int fileSize = fileArray.Length;
                    // The buffer set here is always replaced inside the loop before use. Only the
                    // per-block sizing below decides what gets sent.
                    if(fileSize >= 0xF5)
                    {
                        dataBlock = new byte[0x100];
                    }
                    else
                    {
                        dataBlock = new byte[fileArray.Length];
                    }

                    // calculate the byte blocks for the file - this for statement handle up to 64k - therefore a max of 256 persistent file memory blocks (low end PIC 
                    // implementation requires it be fixed - this will accommodate binaries up to 64k) 
                    int fileSizeInBlocks;
                    // Blocks are ceil(fileSize / 256): 600 bytes gives 2.34, so 3 blocks of 256,
                    // 256 and 88 bytes. A file of 256 bytes or fewer, including an empty one,
                    // always counts as one block.
                    if (fileSize > 256)
                    {
                        // The float division feeds the ceiling test below. For example 512 / 256f
                        // is exactly 2.0, so no extra block is added.
                        float tmpSize = fileSize / 256f;
                        if (tmpSize - (int)tmpSize > 0)
                        {
                            fileSizeInBlocks = (int)tmpSize + 1;
                        }
                        else
                        {
                            fileSizeInBlocks = (int)tmpSize;
                        }
                    }
                    else
                    {
                        fileSizeInBlocks = 1;
                    }

                    for (int i = 0; i < fileSizeInBlocks; i++)
                    {
                        int arrIndex = i * 256;
                        // A block is a full 0x100 bytes only while that many bytes remain past
                        // arrIndex. The last block takes just the remainder, so the final write
                        // can be shorter than 256 bytes.
                        if (fileArray.Length >= arrIndex + 0x100)
                        {
                            dataBlock = new byte[0x100];
                            // offset moves in step with arrIndex, since both advance by 256 per
                            // pass. The copy therefore reads the same span that the length test
                            // checked.
                            Array.Copy(fileArray, offset, dataBlock, 0, 0x100);
                        }
                        else
                        {
                            dataBlock = new byte[fileArray.Length - arrIndex];
                            Array.Copy(fileArray, offset, dataBlock, 0, fileArray.Length - arrIndex);
                        }

                        WriteFirmwareCommand.WriteFirmware(usbProgrammer, memoryBlock, dataBlock);
                        Logger.Instance.Log(ClassName, "IProgrammer.UpgradeFirmware", "Performed a write firmware command");
                        
                        // memoryBlock ends as the number of blocks written. That count is what the
                        // commit below receives, so it must be incremented once per write.
                        memoryBlock++;
                        offset += 0x100;
                    }

                    // finally commit all of these datablocks to the Speed Port 
                    processedSuccessfully = CommitFirmwareCommand.Commit(usbProgrammer, memoryBlock);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.UpgradeFirmware", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                        loginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.UpgradeFirmware", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to write firmware on the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.UpgradeFirmware", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.UpgradeFirmware", "EXIT");
            
            return processedSuccessfully;
        }

        /// <summary>
        /// This method reads the latest embedded software firmware installed in the data folder.
        /// </summary>
        /// <param name="loginHandle"></param>
        /// <returns>Returns true if successful; false otherwise.</returns>
        bool IProgrammer.DownloadEmbeddedSoftware(uint loginHandle)
        {
            USBProgrammer usbProgrammer = null;
            bool processedSuccessfully = false;
            Logger.Instance.Log(ClassName, "IProgrammer.DownloadEmbeddedSoftware", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if (usbProgrammer != null)
                {
                    try
                    {
                        FirmwareXMLFile firmwareXmlFile = new FirmwareXMLFile();
                        string embeddedSoftwareVersion = firmwareXmlFile.FirmwareVersion();
                        GetVersionCommand getVersionCommand = new GetVersionCommand();
                        string deviceFirmwareVersion = getVersionCommand.GetVersion(usbProgrammer).GetFirmwareVersion;
                        // The upgrade runs only when the firmware file's version is strictly newer
                        // than the device's. An equal or older version returns false without
                        // writing anything.
                        if (CompareFirmwareVersions(embeddedSoftwareVersion, deviceFirmwareVersion) > 0)
                        {
                            // standard software stuff - read the whole file - get the file size
                            byte[] fileArray = File.ReadAllBytes(firmwareXmlFile.ReleaseBinaryFilename());
                            ushort memoryBlock = 0;
                            byte[] dataBlock;
                            int offset = 0;
                            int fileSize = fileArray.Length;
                            if (fileSize >= 0xF5)
                            {
                                dataBlock = new byte[0x100];
                            }
                            else
                            {
                                dataBlock = new byte[fileArray.Length];
                            }

                            // calculate the byte blocks for the file - this for statement handle up to 64k - therefore a max of 256 persistent file memory blocks (low end PIC 
                            // implementation requires it be fixed - this will accommodate binaries up to 64k) 
                            int fileSizeInBlocks;
                            // This ceiling calculation matches the one in UpgradeFirmware: 1000
                            // bytes gives 3.9, so 4 blocks, the last holding 232 bytes.
                            if (fileSize > 256)
                            {
                                float tmpSize = fileSize / 256f;
                                if (tmpSize - (int) tmpSize > 0)
                                {
                                    fileSizeInBlocks = (int) tmpSize + 1;
                                }
                                else
                                {
                                    fileSizeInBlocks = (int) tmpSize;
                                }
                            }
                            else
                            {
                                fileSizeInBlocks = 1;
                            }

                            for (int i = 0; i < fileSizeInBlocks; i++)
                            {
                                int arrIndex = i*256;
                                // The last block is cut to the bytes that remain, as in
                                // UpgradeFirmware, so the commit count equals the number of blocks
                                // written.
                                if (fileArray.Length >= arrIndex + 0x100)
                                {
                                    dataBlock = new byte[0x100];
                                    Array.Copy(fileArray, offset, dataBlock, 0, 0x100);
                                }
                                else
                                {
                                    dataBlock = new byte[fileArray.Length - arrIndex];
                                    Array.Copy(fileArray, offset, dataBlock, 0, fileArray.Length - arrIndex);
                                }

                                WriteFirmwareCommand.WriteFirmware(usbProgrammer, memoryBlock, dataBlock);
                                Logger.Instance.Log(ClassName, "IProgrammer.DownloadEmbeddedSoftware", "Performed a write firmware command");

                                memoryBlock++;
                                offset += 0x100;
                            }

                            // finally commit all of these datablocks to the Speed Port 
                            processedSuccessfully = CommitFirmwareCommand.Commit(usbProgrammer, memoryBlock);
                        }
                        else
                        {
                            Logger.Instance.Log(ClassName, "IProgrammer.DownloadEmbeddedSoftware", "No firmware upgrade needed");
                            processedSuccessfully = false;
                        }
                    }
                    catch (MissingFileException missingFileExcetption)
                    {
                        Logger.Instance.Log(ClassName, "IProgrammer.DownloadEmbeddedSoftware", missingFileExcetption);
                        processedSuccessfully = false;
                    }
                    
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.DownloadEmbeddedSoftware", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                        loginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.DownloadEmbeddedSoftware", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to write firmware on the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.DownloadEmbeddedSoftware", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.DownloadEmbeddedSoftware", "EXIT");

            return processedSuccessfully;
        }
        
        /// <summary>
        /// This method will commit a firmware upgrade based on the number of memory blocks that it can take.
        /// </summary>
        /// <returns>Returns true if successful; false otherwise. </returns>
        bool IProgrammer.CommitFirmware (uint loginHandle, ushort numberOfMemoryBlocks)
        {
            USBProgrammer usbProgrammer = null;
            bool processedOK = false;
            Logger.Instance.Log(ClassName, "IProgrammer.CommitFirmware", "ENTER");
            
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if(usbProgrammer != null)
                {
                    processedOK = CommitFirmwareCommand.Commit (usbProgrammer, numberOfMemoryBlocks);
                    Logger.Instance.Log(ClassName, "IProgrammer.CommitFirmware", "Performed a commit firmware command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.CommitFirmware", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                        loginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.CommitFirmware", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to commit firmware on the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.CommitFirmware", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.CommitFirmware", "EXIT");
            return processedOK;
        }

        /// <summary>
        /// This method will send the LED Control Command to perform the desired action on the specified LED.
        /// </summary>
        /// <param name="loginHandle">The login handle.</param>
        /// <param name="side">The LED to be controlled. Left, Right or Both.</param>
        /// <param name="action">The action to perform with the LED (i.e. on, off, flash)</param>
        public void LedAction (uint loginHandle, LED_SIDE side, LED_ACTIONS action)
        {
            USBProgrammer usbProgrammer = null;
            Logger.Instance.Log (ClassName, "IProgrammer.LEDAction", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if(usbProgrammer != null)
                {
                    LEDControlCommand comm = new LEDControlCommand();
                    comm.PerformLEDAction (usbProgrammer, side, action);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.LEDAction", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                        loginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.LEDAction", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to perform the LED action on the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.LEDAction", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.LEDAction", "EXIT");
        }

        /// <summary>
        /// This method sets the ports address values to the specified values. Subsequenctly the Port Expander and EEPROMS writes will
        /// then use these values as targets until changed once again.
        /// </summary>
        /// <param name="loginHandle">The login handle.</param>
        /// <param name="bootEepromAddress">The address we are going to set.</param>
        /// <param name="secondaryEepromAddress">The address value that we are setting.</param>
        /// <param name="dacAddress">The address value that we are setting </param>
        public void SetEEPROMI2CAddresses (uint loginHandle, byte bootEepromAddress, 
                                                            byte secondaryEepromAddress, 
                                                            byte dacAddress)
        {
            USBProgrammer usbProgrammer = null;
            Logger.Instance.Log (ClassName, "IProgrammer.SetEEPROMI2CAddresses", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if(usbProgrammer != null)
                {
                    SetEEPROMI2CAddressesCommand comm = new SetEEPROMI2CAddressesCommand();
                    comm.PerformSetEEPROMI2CAddresses (usbProgrammer, bootEepromAddress, secondaryEepromAddress, dacAddress);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.SetEEPROMI2CAddresses", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                        loginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetEEPROMI2CAddresses", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to perform the Set EEPROM I2C Addresses on the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.SetEEPROMI2CAddresses", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.SetEEPROMI2CAddresses", "EXIT");
        }

        string IProgrammer.GetDevicePath(uint loginHandle)
        {
            USBProgrammer usbProgrammer = null;
            string devicePath = null;
            Logger.Instance.Log(ClassName, "IProgrammer.GetDevicePath", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);

                if (usbProgrammer != null)
                {
                    devicePath = usbProgrammer.GetDevicePath();
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetDevicePath", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                                              loginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetDevicePath", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to get the device path for the USB wireless programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.GetDevicePath", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetDevicePath", "EXIT");
            return devicePath;
        }

        bool IProgrammer.InitializeEEPROM(uint loginHandle)
        {
            USBProgrammer usbProgrammer = null;
            bool processedSuccessfully = false;
            Logger.Instance.Log(ClassName, "IProgrammer.InitializeEEPROM", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if (usbProgrammer != null)
                {
                    InitializeEEPROMCommand comm = new InitializeEEPROMCommand();
                    processedSuccessfully = comm.InitializeEEPROM(usbProgrammer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.InitializeEEPROM", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                        loginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.InitializeEEPROM", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to Initialize EEPROM on the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.InitializeEEPROM", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.InitializeEEPROM", "EXIT");
            return processedSuccessfully;
        }

        public bool EnableBootloaderUpgrade(uint loginHandle)
        {
            USBProgrammer usbProgrammer = null;
            bool processedSuccessfully = false;
            Logger.Instance.Log(ClassName, "IProgrammer.EnableBootloaderUpgrade", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                // find the programmer associated with this login handle
                usbProgrammer = Programmers.Get(loginHandle);
                if (usbProgrammer != null)
                {
                    EnableBootloaderUpgradeCommand comm = new EnableBootloaderUpgradeCommand();
                    processedSuccessfully = comm.EnableBootloaderUpgrade (usbProgrammer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.EnableBootloaderUpgrade", "Unable to locate programmer: Invalid login handle -> " + loginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer",
                        loginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.EnableBootloaderUpgrade", ex);
                    throw (ex);
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to Enable Bootloader Upgrade on the speed port programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.EnableBootloaderUpgrade", ex);
                throw (ex);
            }
            finally
            {
                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.EnableBootloaderUpgrade", "EXIT");
            return processedSuccessfully;
        }

        bool IProgrammer.Flush (string devicePath)
        {
            bool processedSuccessfully = false;
            USBProgrammer usbProgrammer = null;
            bool createdDevice = false;
            Logger.Instance.Log(ClassName, "IProgrammer.Flush", "ENTER");
            try
            {
                //lock our mutex so only one thread at a time can access the DLL
                LockMutex();

                Logger.Instance.Log(ClassName, "IProgrammer.Flush", "Look up programmer");
                usbProgrammer = Programmers.Find (devicePath);
                Logger.Instance.Log(ClassName, "IProgrammer.Flush", "Find programmer with this device path");
                if(usbProgrammer == null) // this programmer is not currently logged into.
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.Flush", "Not currently logged into this programmer.");
                    usbProgrammer = new USBProgrammer(devicePath);
                    usbProgrammer.OpenProgrammer();
                    createdDevice = true;
                    Logger.Instance.Log(ClassName, "IProgrammer.Flush", "Created and opened this new programmer.");
                }

                // This works for logged-in and unknown paths alike. An unknown path gets a
                // temporary connection that is disposed in the finally.
                processedSuccessfully = usbProgrammer.Flush();
                Logger.Instance.Log(ClassName, "IProgrammer.Flush", "Performed a flush operation on the programmer.");
            }
            catch(Exception exception)
            {
                Logger.Instance.Log(ClassName, "IProgrammer.Flush", "Failed to flush the speed port programmer - " + exception.ToString());
            }
            finally
            {
                // dispose if we created this programmer to do the flush
                if (usbProgrammer != null && createdDevice == true)
                {
                    usbProgrammer.Dispose();
                }

                //make sure to release our mutex on the way out
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.Flush", "EXIT");
            return processedSuccessfully;
        }

        /// <summary>
        /// This method allows for mutex protection bypassing. This is required by the .NET integrator
        /// in order to avoid an unrestricted call unmanaged exception.
        /// </summary>
        /// <param name="bIgnore">Set to true to ignore mutex protection; false otherwise.</param>
        void IProgrammer.IgnoreThreadAccessMutex(bool bIgnore)
        {
            Logger.Instance.Log(ClassName, "IProgrammer.IgnoreThreadAccessMutex", "ENTER");
            try
            {
                // Turning this on removes all locking from every public method. Callers then have
                // to serialize access to the programmers themselves.
                IgnoreThreadAccessMutex = bIgnore;
                Logger.Instance.Log(ClassName, "IProgrammer.IgnoreThreadAccessMutex", "Saveed the ignore thread access mutex setting provided as input");
            }
            catch (Exception exception)
            {
                Logger.Instance.Log(ClassName, "IProgrammer.IgnoreThreadAccessMutex", "Failed to save the ignore thread access setting - " + exception.ToString());
            }
            Logger.Instance.Log(ClassName, "IProgrammer.IgnoreThreadAccessMutex", "EXIT");
        }
        #endregion IPROGRAMMER INTERFACE IMPLEMENTATION

        /// <summary>
        /// This method will copy the firmware file specified in the file path to a byte array then determine how many commands it will take to write the firmware to the device.
        /// </summary>
        /// <param name="binaryFileNameWithFullPath"></param>
        /// <returns>Returns the byte array consisting of a copy of the binary file provided as input.</returns>        
        private static byte[] ReadBinaryFile(string binaryFileNameWithFullPath)
        {
            FileStream firmwareFile = File.OpenRead (binaryFileNameWithFullPath);    
            int defaultCopyBufferSize = 0;

            // The buffer size starts at 32 KiB and doubles each time it fills: a 70,000-byte file
            // grows 32768, then 65536, then 131072, and is trimmed to 70,000 at the end.
            if (defaultCopyBufferSize < 1)
            {
                defaultCopyBufferSize = 32 * 1024;
            }   
            byte[] buffer = new byte[defaultCopyBufferSize];   
            int read = 0;
            int chunkLength;   
            
            while ((chunkLength = firmwareFile.Read(buffer, read, buffer.Length - read)) > 0)
            {
                read += chunkLength;

                // A full buffer does not mean the end of the file, so one more byte is read to
                // check. That byte goes into the doubled buffer at index read.
                if (read == buffer.Length)
                {
                    // can't fill the buffer, we're done
                    int nextByte = firmwareFile.ReadByte();
                    if(nextByte == -1)
                    {
                        // When the file is exactly the buffer length, the buffer is returned as it
                        // is with no trimming copy.
                        return buffer;
                    }

                    byte[] newBuffer = new byte[buffer.Length * 2];
                    Array.Copy(buffer, newBuffer, buffer.Length);
                    newBuffer[read] = (byte)nextByte;
                    buffer = newBuffer;
                    read++;
                }
            }
            // buffer is now too big. Shrink it
            byte[] ret = new byte[read];   
            Array.Copy(buffer, ret, read);
            
            return ret;
        }

        /// <summary>
        /// This method compares two byte arrays element by element.
        /// </summary>
        /// <param name="data1"></param>
        /// <param name="data2"></param>
        /// <returns>Returns true if both arrays match; false otherwise.</returns>        
        private static bool CompareByteArrays(byte[] data1, byte[] data2)
        {
            bool returnValue = false;

            // NOTE: This is a quick exit for the case where
            // both arrays are null.
            if ((data1 == null) && (data2 == null))
            {
                return (true);
            }

            // NOTE: If one of the arrays is null and the other
            // isn't then they can't be equal.
            if ((data1 == null) || (data2 == null))
            {
                return (false);
            }

            if (data1.Length != data2.Length)
            {
                return (false);
            }
            returnValue = true;
            for (int i = 0; i < data1.Length; i++)
            {
                if (data1[i] != data2[i])
                {
                    return (false);
                }
            }
            return returnValue;
        }

        #region Internal Functions

        /// <summary>
        /// This returns 1 when Version1 is newer, -1 when it is older and 0 when they are equal.
        /// Fields compare numerically, major first: "1.10.0" against "1.9.5" gives 1 because 10
        /// &gt; 9. Each string needs at least three dot-separated numeric fields, or the indexing
        /// or conversion throws.
        /// </summary>
        public static int CompareFirmwareVersions(String Version1, String Version2)
        {
            // Sample: Version1 ="1.2.19", Version2="4.8.400"

            string[] dev_firm = Version1.Split(new char[] { '.' }, 3);
            string[] emb_firm = Version2.Split(new char[] { '.' }, 3);

            uint dm = Convert.ToUInt32(dev_firm[0], CultureInfo.InvariantCulture);
            uint ds = Convert.ToUInt32(dev_firm[1], CultureInfo.InvariantCulture);
            uint db = Convert.ToUInt32(dev_firm[2], CultureInfo.InvariantCulture);

            uint em = Convert.ToUInt32(emb_firm[0], CultureInfo.InvariantCulture);
            uint es = Convert.ToUInt32(emb_firm[1], CultureInfo.InvariantCulture);
            uint eb = Convert.ToUInt32(emb_firm[2], CultureInfo.InvariantCulture);


            if (dm < em)
            {
                return -1;
            }
            if (dm > em)
            {
                return 1;
            }
            if (ds < es)
            {
                return -1;
            }
            if (ds > es)
            {
                return 1;
            }
            if (db < eb)
            {
                return -1;
            }
            if (db > eb)
            {
                return 1;
            }

            return 0;
        }
        #endregion Internal Functions
        #endregion METHODS
    }
}
