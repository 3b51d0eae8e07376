using System;
using System.Globalization;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// This class implements the <see cref="ISharc2Programmer"/>, <see cref="ISharc2Starcom"/>, and <see cref="ISharc2WirelessDebug"/> 
    /// interfaces to support the SDK API. These methodologies are put here to allow for SDK consumers to communicate with the 
    /// wireless programmer.
    /// </summary>
    public partial class Sharc2WirelessProgrammer : ISharc2Programmer, ISharc2Starcom, ISharc2WirelessDebug
    {
        #region ISharc2Programmer

        /// <summary>
        /// This API will clear the Programmer Detected flag on the Wireless Programmer.  The first time the Wireless
        /// Programmer detected status is queried, the attached hearing aid will be located and the flag will be set.  All 
        /// subsequent queries will return that the hearing aid is detected until this function is called.  If the hearing aid 
        /// is then detected again (after the function was called) the Wireless Programmer Detected flag will be set. 
        /// </summary>
        /// <param name="LoginHandle">Login Handle that specifies the device that is to received the detected command.</param>
        /// <exception cref="LoginHandleException">
        /// Thrown if the <paramref name="LoginHandle"/> is not valid on this interface.
        /// </exception>
        /// <exception cref="ProgrammerException">
        /// Thrown if the wireless programmer detected flag cannot be cleared on the programmer.
        /// </exception>
        void ISharc2Programmer.ClearProgrammerDetected(uint LoginHandle)
        {
            Logger.Instance.Log(ClassName, "IProgrammer.ClearProgrammerDetected", "ENTER");

            // This is declared outside the try and set to null so the catch block can still pass
            // it to LogProgrammerLog.
            USBProgrammer Programmer = null;

            try
            {
                // Every SDK call takes this lock before it touches a programmer, so commands from
                // different threads cannot interleave on the USB link.
                LockMutex();

                // A null result means no programmer is registered for this handle.
                Programmer = Programmers.Get(LoginHandle);

                if (Programmer != null)
                {
                    // A new command object is built on every call, so no command state is carried
                    // over between calls.
                    ProgrammerDetectedCommand programmerDetected = new ProgrammerDetectedCommand();

                    programmerDetected.ClearProgrammerDetected(Programmer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.ClearProgrammerDetected",
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));

                    // The exception is logged here and logged again, wrapped, by the catch below,
                    // so one bad handle gives two log entries.
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.ClearProgrammerDetected", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException pe = new ProgrammerException("Failed to clear the programmer detected data on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.ClearProgrammerDetected", pe);
                // Programmer is still null here when the handle lookup failed, so LogProgrammerLog
                // is called with null in that case.
                LogProgrammerLog(Programmer);
                throw pe;
            }
            finally
            {
                // The mutex is released in finally so a failed device command never leaves the
                // lock held and blocks every later call.
                UnlockMutex();
            }

            // EXIT is logged only on success; a failed call logs the wrapped exception instead.
            Logger.Instance.Log(ClassName, "IProgrammer.ClearProgrammerDetected", "EXIT");
        }

        /// <summary>
        /// This API returns information about a specific memory that is being used in the PSR. 
        /// For example, the number of bytes that are still free in a memory. 
        /// This function returns the total size of the memory, and the number of bytes free in the memory.
        /// </summary>
        /// <param name="LoginHandle">Login Handle that specifies the device that is to executing the command.</param>
        /// <param name="MemoryType">The memory statistics that will be retrieved.</param>
        /// <returns>The <see cref="MemoryStatisticsResults"/> from the device.</returns>
        /// <exception cref="LoginHandleException">
        /// Thrown if the <paramref name="LoginHandle"/> is not valid on this interface.
        /// </exception>
        /// <exception cref="ProgrammerException">
        /// Thrown if the memory statistics failed to be retrieved from the programmer.
        /// </exception>
        MemoryStatisticsResults ISharc2Programmer.GetMemoryStatistics(uint LoginHandle, MEMORY_STATISTICS MemoryType)
        {
            Logger.Instance.Log(ClassName, "IProgrammer.GetMemoryStatistics", "ENTER");

            // This is left unassigned. The compiler accepts that because every path that reaches
            // the return either assigns it or throws.
            MemoryStatisticsResults results;

            USBProgrammer Programmer = null;

            try
            {
                LockMutex();

                Programmer = Programmers.Get(LoginHandle);

                if (Programmer != null)
                {
                    MemoryStatisticsCommand memStats = new MemoryStatisticsCommand();

                    // The result holds the total size and the free bytes of the memory chosen by
                    // MemoryType.
                    results = memStats.GetMemoryStatistics(Programmer, MemoryType);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetMemoryStatistics",
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));

                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetMemoryStatistics", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                // The ProgrammerException keeps the original error as its inner exception, so
                // callers can still inspect the device or handle failure.
                ProgrammerException pe = new ProgrammerException("Failed to get the memory statistics from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetMemoryStatistics", pe);
                LogProgrammerLog(Programmer);
                throw pe;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.GetMemoryStatistics", "EXIT");

            return results;
        }

        /// <summary>
        /// This API will generate a Sharc crash on the USB Wireless Programmer.  This should only be used by FW engineers.
        /// </summary>
        /// <param name="LoginHandle">Login Handle that specifies the device that is to executing the command.</param>
        /// <param name="crashType">The <see cref="SHARC_CRASH_TYPE"/> crashtype that will be generated in the Sharc. </param>
        /// <param name="blinkCode">A byte with the blink code that helps classify the blink code</param>
        /// <exception cref="LoginHandleException">
        /// Thrown if the <paramref name="LoginHandle"/> is not valid on this interface.
        /// </exception>
        /// <exception cref="ProgrammerException">
        /// Thrown if the Sharc crash cannot be generated on the programmer.
        /// </exception>
        void ISharc2Programmer.GenerateSharcCrash(uint LoginHandle, SHARC_CRASH_TYPE crashType, byte blinkCode)
        {
            Logger.Instance.Log(ClassName, "IProgrammer.GenerateSharcCrash", "ENTER");

            USBProgrammer Programmer = null;

            try
            {
                LockMutex();

                Programmer = Programmers.Get(LoginHandle);

                if (Programmer != null)
                {
                    // This deliberately crashes the device. The crash type and blink code are
                    // passed through without checks.
                    SharcCrashCommand sharcCrash = new SharcCrashCommand();

                    sharcCrash.GenerateCrash(Programmer, crashType, blinkCode);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GenerateSharcCrash",
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));

                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GenerateSharcCrash", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                // A failed crash request is reported the same way as any other programmer failure,
                // and the device log is dumped for diagnosis.
                ProgrammerException pe = new ProgrammerException("Failed to generate a Sharc crash on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GenerateSharcCrash", pe);
                LogProgrammerLog(Programmer);
                throw pe;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.GenerateSharcCrash", "EXIT");
        }

        /// <summary>
        /// This API will retrieve the noise levels from the programmer.
        /// </summary>
        /// <param name="LoginHandle">Login Handle that specifies the device that is to executing the command.</param>
        /// <returns>The <see cref="NoiseLevelResults"/> from the device.</returns>
        /// <exception cref="LoginHandleException">
        /// Thrown if the <paramref name="LoginHandle"/> is not valid on this interface.
        /// </exception>
        /// <exception cref="ProgrammerException">
        /// Thrown if the noise levels failed to be retrieved from the programmer.
        /// </exception>
        NoiseLevelResults ISharc2Programmer.GetNoiseLevels(uint LoginHandle)
        {
            Logger.Instance.Log(ClassName, "IProgrammer.GetNoiseLevels", "ENTER");

            USBProgrammer Programmer = null;

            // The result starts as null, but it is returned only after a successful call has
            // assigned it.
            NoiseLevelResults result = null;

            try
            {
                LockMutex();

                Programmer = Programmers.Get(LoginHandle);

                if (Programmer != null)
                {
                    NoiseLevelCommand noiseLevels = new NoiseLevelCommand();

                    // Noise levels are read under the same lock as every other command, so they
                    // are not mixed with traffic from other threads.
                    result = noiseLevels.GetNoiseLevels(Programmer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetNoiseLevels",
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));

                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetNoiseLevels", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException pe = new ProgrammerException("Failed to get the noise levels from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetNoiseLevels", pe);
                LogProgrammerLog(Programmer);
                throw pe;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.GetNoiseLevels", "EXIT");

            return result;
        }

        #endregion

        #region ISharc2Starcom

        /// <summary>
        /// This API will set the current RF profile (BTE, ITC or CIC) frequency band, which will be
        /// used by the hearing aid to properly change its impedance matching accordingly. Once the
        /// impedance matching is complete, proper transmission and reception of commands will occur.
        /// </summary>
        /// <param name="LoginHandle">Login Handle that specifies the device that is to received the command.</param>
        /// <param name="FrequencyBandID">
        /// <para>
        /// A byte value specifying the frequency band in which the hearing aid communicates wirelessly
        /// with the programmer.
        /// </para>
        /// <para>
        /// Valid values:
        /// </para>
        /// <list type="bullet">
        /// <item><description>Low</description></item>
        /// <item><description>High</description></item>
        /// <item><description>Auto</description></item>
        /// </list>
        /// </param>
        /// <exception cref="LoginHandleException">
        /// Thrown if the <paramref name="LoginHandle"/> is not valid on this interface.
        /// </exception>
        /// <exception cref="ParameterOutOfRangeException">
        /// Thrown if the <paramref name="FrequencyBandID"/> is not valid.
        /// </exception>
        /// <exception cref="UnsupportedRFProfileException">
        /// Thrown if the current RF profile of the hearing aid does not support this operation.
        /// </exception>
        /// <exception cref="ProgrammerException">
        /// Thrown if the frequency band cannot be set on the programmer.
        /// </exception>
        void ISharc2Starcom.SetFrequencyBand(uint LoginHandle, byte FrequencyBandID)
        {
            Logger.Instance.Log(ClassName, "IStarcom.SetFrequencyBand", "ENTER");

            USBProgrammer Programmer = null;

            try
            {
                LockMutex();

                Programmer = Programmers.Get(LoginHandle);

                if (Programmer != null)
                {
                    // The band byte is passed through unchanged; the command object decides
                    // whether it is valid and whether the current RF profile allows it.
                    FreqBandCommand freqBand = new FreqBandCommand();

                    freqBand.SetFrequencyBand(Programmer, FrequencyBandID);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.SetFrequencyBand",
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));

                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.SetFrequencyBand", ex);
                    throw ex;
                }
            }
            catch (ParameterOutOfRangeException ex)
            {
                Logger.Instance.Log(ClassName, "IStarcom.SetFrequencyBand", ex);
                throw;
            }
            catch (UnsupportedRFProfileException ex)
            {
                Logger.Instance.Log(ClassName, "IStarcom.SetFrequencyBand", ex);
                throw;
            }
            catch (Exception ex)
            {
                ProgrammerException pe = new ProgrammerException("Failed to set the frequency band on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.SetFrequencyBand", pe);
                LogProgrammerLog(Programmer);
                throw pe;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.SetFrequencyBand", "EXIT");
        }

        /// <summary>
        /// This API will return the frequency band that is currently associated with the current RF profile
        /// for hearing aid.
        /// </summary>
        /// <param name="LoginHandle">Login Handle that specifies the device that is to received the command.</param>
        /// <returns>The frequency band that is associated with the RF profile of the hearing aid.</returns>
        /// <exception cref="LoginHandleException">
        /// Thrown if the <paramref name="LoginHandle"/> is not valid on this interface.
        /// </exception>
        /// <exception cref="ProgrammerException">
        /// Thrown if the frequency band of the programmer cannot be retrieved.
        /// </exception>
        byte ISharc2Starcom.GetFrequencyBand(uint LoginHandle)
        {
            // Explicit interface members cannot be called through this directly, so the cast is
            // needed to reach the two-argument overload; this overload always reads the CURRENT
            // profile.
            return ((ISharc2Starcom)this).GetFrequencyBand(LoginHandle, RF_PROFILE.Current);
        }

        /// <summary>
        /// This API will return the frequency band that is currently associated with the current RF profile
        /// for hearing aid.
        /// </summary>
        /// <param name="LoginHandle">Login Handle that specifies the device that is to received the command.</param>
        /// <param name="profile">
        /// One of the <see cref="RF_PROFILE"/> configurations to use the frequency band from.
        /// </param>
        /// <returns>The frequency band that is associated with the RF profile of the hearing aid.</returns>
        /// <exception cref="LoginHandleException">
        /// Thrown if the <paramref name="LoginHandle" /> is not valid on this interface.
        /// </exception>
        /// <exception cref="ProgrammerException">
        /// Thrown if the frequency band of the programmer cannot be retrieved.
        /// </exception>
        byte ISharc2Starcom.GetFrequencyBand(uint LoginHandle, RF_PROFILE profile)
        {
            // The band starts at 0 only to satisfy definite assignment; a failed read throws and
            // never returns this value.
            byte FrequencyBand = 0;

            Logger.Instance.Log(ClassName, "IStarcom.GetFrequencyBand", "ENTER");

            USBProgrammer Programmer = null;

            try
            {
                LockMutex();

                Programmer = Programmers.Get(LoginHandle);

                if (Programmer != null)
                {
                    FreqBandCommand freqBand = new FreqBandCommand();

                    // The profile selects which RF profile's band is read; the one-argument
                    // overload always passes CURRENT.
                    FrequencyBand = freqBand.GetFrequencyBand(Programmer, profile);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.GetFrequencyBand",
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));

                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.GetFrequencyBand", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                // A failed read is always wrapped. This getter passes no exception type through
                // unchanged, unlike SetFrequencyBand.
                ProgrammerException pe = new ProgrammerException("Failed to get the frequency band on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.GetFrequencyBand", pe);
                LogProgrammerLog(Programmer);
                throw pe;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.GetFrequencyBand", "EXIT");

            return FrequencyBand;
        }

        /// <summary>
        /// This API will set the frequency band that will be used to communicate with a hearing
        /// aid one time in the current power cycle. On power down, the frequency band will be set
        /// back to the current permanent frequency band as set earlier in this power cycle.
        /// </summary>
        /// <param name="LoginHandle">Login Handle that specifies the device that is to received the command.</param>
        /// <param name="TemporaryFrequencyBandID">
        /// <para>
        /// A byte value specifying the frequency band in which the hearing aid communicates wirelessly
        /// with the programmer.
        /// </para>
        /// <para>
        /// Valid values:
        /// </para>
        /// <list type="bullet">
        /// <item><description>Low</description></item>
        /// <item><description>High</description></item>
        /// <item><description>Auto</description></item>
        /// </list>
        /// </param>
        /// <exception cref="LoginHandleException">
        /// Thrown if the <paramref name="LoginHandle" /> is not valid on this interface.
        /// </exception>
        /// <exception cref="UnsupportedRFProfileException">
        /// Thrown if the current RF profile of the hearing aid does not support this operation.
        /// </exception>
        /// <exception cref="ProgrammerException">
        /// Thrown if the temporary frequency band cannot be set on the programmer.
        /// </exception>
        void ISharc2Starcom.SetTemporaryFrequencyBand(uint LoginHandle, byte TemporaryFrequencyBandID)
        {
            Logger.Instance.Log(ClassName, "IStarcom.SetTemporaryFrequencyBand", "ENTER");

            USBProgrammer Programmer = null;

            try
            {
                LockMutex();

                Programmer = Programmers.Get(LoginHandle);

                if (Programmer != null)
                {
                    FreqBandTemporaryCommand freqBandTmp = new FreqBandTemporaryCommand();

                    // The temporary band lasts only for the current power cycle, as described
                    // above; the permanent band is not changed.
                    freqBandTmp.SetTemporaryFrequencyBand(Programmer, TemporaryFrequencyBandID);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.SetTemporaryFrequencyBand",
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));

                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.SetTemporaryFrequencyBand", ex);
                    throw ex;
                }
            }
            catch (UnsupportedRFProfileException ex)
            {
                Logger.Instance.Log(ClassName, "IStarcom.SetTemporaryFrequencyBand", ex);
                throw;
            }
            catch (Exception ex)
            {
                ProgrammerException pe = new ProgrammerException("Failed to set the temporary frequency band on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.SetTemporaryFrequencyBand", pe);
                LogProgrammerLog(Programmer);
                throw pe;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.SetTemporaryFrequencyBand", "EXIT");
        }

        /// <summary>
        /// This API will return the temporary frequency band that is currently being used to communicate
        /// with the hearing aid. This value is cleared on power down and is returned to the permanent
        /// frequency band on next power up.
        /// </summary>
        /// <param name="LoginHandle">Login Handle that specifies the device that is to received the command.</param>
        /// <returns>The temporary frequency band that is associated with the hearing aid profile.</returns>
        /// <exception cref="LoginHandleException">
        /// Thrown if the <paramref name="LoginHandle" /> is not valid on this interface.
        /// </exception>
        /// <exception cref="ProgrammerException">
        /// Thrown if the temporary frequency band of the programmer cannot be retrieved.
        /// </exception>
        byte ISharc2Starcom.GetTemporaryFrequencyBand(uint LoginHandle)
        {
            // The starting 0 is never returned on failure, because every failure path throws.
            byte TemporaryFrequencyBand = 0;

            Logger.Instance.Log(ClassName, "IStarcom.GetTemporaryFrequencyBand", "ENTER");

            USBProgrammer Programmer = null;

            try
            {
                LockMutex();

                Programmer = Programmers.Get(LoginHandle);

                if (Programmer != null)
                {
                    FreqBandTemporaryCommand freqBandTmp = new FreqBandTemporaryCommand();

                    // This reads the temporary band, which the device drops on power down.
                    TemporaryFrequencyBand = freqBandTmp.GetTemporaryFrequencyBand(Programmer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.GetTemporaryFrequencyBand",
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));

                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.GetTemporaryFrequencyBand", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException pe = new ProgrammerException("Failed to get the temporary frequency band on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.GetTemporaryFrequencyBand", pe);
                LogProgrammerLog(Programmer);
                throw pe;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.GetTemporaryFrequencyBand", "EXIT");

            return TemporaryFrequencyBand;
        }

        /// <summary>
        /// This API will set the permanent Zenrovio network address of the hearing aid or if this
        /// hearing aid is a member of the stream link. The stream link network will be set, temporarily
        /// until the next power cycle.
        /// </summary>
        /// <param name="LoginHandle">Login Handle that specifies the device that is to received the command.</param>
        /// <param name="Address">The network address to use when communicating with the hearing aid.</param>
        /// <exception cref="LoginHandleException">
        /// Thrown if the <paramref name="LoginHandle" /> is not valid on this interface.
        /// </exception>
        /// <exception cref="ProgrammerException">
        /// Thrown if the new network address cannot be set on the programmer.
        /// </exception>
        void ISharc2Starcom.SetAddress(uint LoginHandle, uint Address)
        {
            Logger.Instance.Log(ClassName, "IStarcom.SetAddress", "ENTER");

            USBProgrammer Programmer = null;

            try
            {
                LockMutex();

                Programmer = Programmers.Get(LoginHandle);

                if (Programmer != null)
                {
                    StarcomAddressCommand starcomNetAddr = new StarcomAddressCommand();

                    // This sets the permanent address; SetTempAddress below uses the same command
                    // object with its temporary setter.
                    starcomNetAddr.SetAddress(Programmer, Address);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.SetAddress",
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));

                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.SetAddress", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException pe = new ProgrammerException("Failed to set the Starcom address on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.SetAddress", pe);
                LogProgrammerLog(Programmer);
                throw pe;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.SetAddress", "EXIT");
        }

        /// <summary>
        /// This API will set the temporary Zenrovio network address of the hearing aid, or if this
        /// hearing aid is a member of the stream link. The stream link network will be set, temporarily
        /// until the next power cycle.
        /// </summary>
        /// <param name="LoginHandle">Login Handle that specifies the device that is to received the command.</param>
        /// <param name="Address">The network address to use when communicating with the hearing aid.</param>
        /// <exception cref="LoginHandleException">
        /// Thrown if the <paramref name="LoginHandle" /> is not valid on this interface.
        /// </exception>
        /// <exception cref="ProgrammerException">
        /// Thrown if the new network address cannot be set on the programmer.
        /// </exception>
        void ISharc2Starcom.SetTempAddress(uint LoginHandle, uint Address)
        {
            Logger.Instance.Log(ClassName, "IStarcom.SetTempAddress", "ENTER");

            USBProgrammer Programmer = null;

            try
            {
                LockMutex();

                Programmer = Programmers.Get(LoginHandle);

                if (Programmer != null)
                {
                    StarcomAddressCommand starcomNetAddr = new StarcomAddressCommand();

                    // The temporary address lasts only until the next power cycle, as described
                    // above.
                    starcomNetAddr.SetTempAddress(Programmer, Address);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.SetTempAddress",
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));

                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.SetTempAddress", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException pe = new ProgrammerException("Failed to set the Starcom temp address on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.SetTempAddress", pe);
                LogProgrammerLog(Programmer);
                throw pe;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.SetTempAddress", "EXIT");
        }

        /// <summary>
        /// This API will return the current permanent network address of the hearing aid or if ths hearing
        /// aid is a member of the stream link.
        /// </summary>
        /// <param name="LoginHandle">Login Handle that specifies the device that is to received the command.</param>
        /// <returns>The hearing aid current network address or stream link network address.</returns>
        /// <exception cref="LoginHandleException">
        /// Thrown if the <paramref name="LoginHandle" /> is not valid on this interface.
        /// </exception>
        /// <exception cref="ProgrammerException">
        /// Thrown if the network address cannot be retrieved from the programmer.
        /// </exception>
        uint ISharc2Starcom.GetAddress(uint LoginHandle)
        {
            // This is left unassigned; the compiler accepts that because the only path that skips
            // the assignment throws.
            uint Address;

            Logger.Instance.Log(ClassName, "IStarcom.GetAddress", "ENTER");

            USBProgrammer Programmer = null;

            try
            {
                LockMutex();

                Programmer = Programmers.Get(LoginHandle);

                if (Programmer != null)
                {
                    // There is no separate address command for reading. The address is read as a
                    // generic Starcom parameter.
                    STARCOM_PARAMETER starcomParam = STARCOM_PARAMETER.PERMANENT_NETWORK_ADDRESS;

                    StarcomParameterCommand param = new StarcomParameterCommand();

                    // The parameter value is cast straight to uint, so the caller gets the
                    // permanent network address as the device reports it, with no range check
                    // here.
                    Address = (uint)param.GetStarcomParameter(Programmer, starcomParam);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.GetAddress",
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));

                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.GetAddress", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException pe = new ProgrammerException("Failed to get the Starcom address on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.GetAddress", pe);
                LogProgrammerLog(Programmer);
                throw pe;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.GetAddress", "EXIT");

            return Address;
        }

        /// <summary>
        /// This API will set the maximum number of times a message will be retransmitted on a command
        /// that has an acknowledgement.
        /// Applies To:  All Radio Hearing Aids
        /// </summary>
        /// <param name="LoginHandle">Login Handle that specifies the device that is to received the command.</param>
        /// <param name="MaxRetrans">The maximum number of retransmissions.</param>
        /// <exception cref="LoginHandleException">
        /// Thrown if the <paramref name="LoginHandle" /> is not valid on this interface.
        /// </exception>
        /// <exception cref="ProgrammerException">
        /// Thrown if the max retrans of the programmer cannot be set.
        /// </exception>
        void ISharc2Starcom.SetMaxRetransmissions(uint LoginHandle, STARCOM_MAX_RETRANS_RANGE MaxRetrans)
        {
            Logger.Instance.Log(ClassName, "IStarcom.SetMaxRetransmissions", "ENTER");

            USBProgrammer Programmer = null;

            try
            {
                LockMutex();

                Programmer = Programmers.Get(LoginHandle);

                if (Programmer != null)
                {
                    // Max retransmissions is stored as a generic Starcom parameter and read back
                    // by GetMaxRetransmissions through the same parameter ID.
                    STARCOM_PARAMETER starcomMaxRetrans = STARCOM_PARAMETER.MAX_RETRANSMISSIONS;

                    StarcomParameterCommand param = new StarcomParameterCommand();

                    // The enum is narrowed to byte for the wire, so its underlying value must fit
                    // in 0 to 255 or the high bits are lost.
                    param.SetStarcomParameter(Programmer, starcomMaxRetrans, (byte)MaxRetrans);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.SetMaxRetransmissions",
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));

                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.SetMaxRetransmissions", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException pe = new ProgrammerException("Failed to set the max retrans on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.SetMaxRetransmissions", pe);
                LogProgrammerLog(Programmer);
                throw pe;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.SetMaxRetransmissions", "EXIT");
        }

        /// <summary>
        /// This API will return the maximum number of transmissions that will occur.
        /// </summary>
        /// <param name="LoginHandle">Login Handle that specifies the device that is to received the command.</param>
        /// <returns>The hearing aid maximum number of times a message will be retransmitted by itself.</returns>
        /// <exception cref="LoginHandleException">
        /// Thrown if the <paramref name="LoginHandle" /> is not valid on this interface.
        /// </exception>
        /// <exception cref="ProgrammerException">
        /// Thrown if the max retrans count cannot be retrieved from the programmer.
        /// </exception>
        STARCOM_MAX_RETRANS_RANGE ISharc2Starcom.GetMaxRetransmissions(uint LoginHandle)
        {
            // This is left unassigned; every path that skips the assignment throws before the
            // return.
            STARCOM_MAX_RETRANS_RANGE MaxRetrans;

            Logger.Instance.Log(ClassName, "IStarcom.GetMaxRetransmissions", "ENTER");

            USBProgrammer Programmer = null;

            try
            {
                LockMutex();

                Programmer = Programmers.Get(LoginHandle);

                if (Programmer != null)
                {
                    // This must be the same parameter ID that SetMaxRetransmissions writes, or the
                    // value read back would not match the value set.
                    STARCOM_PARAMETER starcomMaxRetrans = STARCOM_PARAMETER.MAX_RETRANSMISSIONS;

                    StarcomParameterCommand param = new StarcomParameterCommand();

                    // The parameter value is narrowed to byte before the enum cast, so only its
                    // low 8 bits survive, e.g. 0x0103 becomes 3. The enum cast does not check that
                    // the result is a defined member.
                    MaxRetrans = (STARCOM_MAX_RETRANS_RANGE)(byte)param.GetStarcomParameter(Programmer, starcomMaxRetrans);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.GetMaxRetransmissions",
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));

                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.GetMaxRetransmissions", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException pe = new ProgrammerException("Failed to get the max retrans count on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.GetMaxRetransmissions", pe);
                LogProgrammerLog(Programmer);
                throw pe;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.GetMaxRetransmissions", "EXIT");

            return MaxRetrans;
        }

        /// <summary>
        /// This API will set the ack wait maximum value. This is the amount of time in 100ms units a device
        /// waits after a command transmission before timing out waiting for an acknowledge.
        /// </summary>
        /// <param name="LoginHandle">Login Handle that specifies the device that is to received the command.</param>
        /// <param name="Timer">The ack wait timeout value.</param>
        /// <exception cref="LoginHandleException">
        /// Thrown if the <paramref name="LoginHandle" /> is not valid on this interface.
        /// </exception>
        /// <exception cref="ProgrammerException">
        /// Thrown if the ack wait on the programmer cannot be set.
        /// </exception>
        void ISharc2Starcom.SetAckWaitTimer(uint LoginHandle, byte Timer)
        {
            Logger.Instance.Log(ClassName, "IStarcom.SetAckWaitTimer", "ENTER");

            USBProgrammer Programmer = null;

            try
            {
                LockMutex();

                Programmer = Programmers.Get(LoginHandle);

                if (Programmer != null)
                {
                    // The ack wait timer shares the generic parameter command with the other
                    // Starcom settings; only the ID differs.
                    STARCOM_PARAMETER starcomAckWaitTimer = STARCOM_PARAMETER.ACK_WAIT_TIMER;

                    StarcomParameterCommand param = new StarcomParameterCommand();

                    // The timer is sent as a raw byte in 100 ms units, e.g. 10 asks for a 1 s ack
                    // wait. This layer does no range check.
                    param.SetStarcomParameter(Programmer, starcomAckWaitTimer, Timer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.SetAckWaitTimer",
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));

                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.SetAckWaitTimer", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException pe = new ProgrammerException("Failed to set the ack wait on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.SetAckWaitTimer", pe);
                LogProgrammerLog(Programmer);
                throw pe;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.SetAckWaitTimer", "EXIT");
        }

        /// <summary>
        /// This API will return the ack wait maximum value in 100ms units. This is the amount of time a
        /// device waits after a command transmission before timing out waiting for an acknowledge.
        /// </summary>
        /// <param name="LoginHandle">Login Handle that specifies the device that is to received the command.</param>
        /// <returns>The ack wait timeout value in 100 millisecond units.</returns>
        /// <exception cref="LoginHandleException">
        /// Thrown if the <paramref name="LoginHandle" /> is not valid on this interface.
        /// </exception>
        /// <exception cref="ProgrammerException">
        /// Thrown if the ack wait timer cannot be retrieved from the programmer.
        /// </exception>
        byte ISharc2Starcom.GetAckWaitTimer(uint LoginHandle)
        {
            // This is left unassigned; every path that skips the assignment throws.
            byte AckWaitTimer;

            Logger.Instance.Log(ClassName, "IStarcom.GetAckWaitTimer", "ENTER");

            USBProgrammer Programmer = null;

            try
            {
                LockMutex();

                Programmer = Programmers.Get(LoginHandle);

                if (Programmer != null)
                {
                    // This must match the ID used by SetAckWaitTimer so the same value is read
                    // back.
                    STARCOM_PARAMETER starcomAckWaitTimer = STARCOM_PARAMETER.ACK_WAIT_TIMER;

                    StarcomParameterCommand param = new StarcomParameterCommand();

                    // The value is narrowed to byte, so only the low 8 bits are kept. The unit is
                    // 100 ms, e.g. 5 means 500 ms and the largest byte, 255, means 25.5 s.
                    AckWaitTimer = (byte)param.GetStarcomParameter(Programmer, starcomAckWaitTimer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.GetAckWaitTimer",
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));

                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.GetAckWaitTimer", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException pe = new ProgrammerException("Failed to get the ack wait timeout on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.GetAckWaitTimer", pe);
                LogProgrammerLog(Programmer);
                throw pe;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.GetAckWaitTimer", "EXIT");

            return AckWaitTimer;
        }

        /// <summary>
        /// This API is used to set the CSMA sniff timeout value. This is the amount of time in 10ms units that the device will sniff
        /// the network to see if the RF Channel is open before transmitting. If the Starcom parameters are read before the CSMA time
        /// out is set, this command will return an invalid message response in the "ALP Results".  Have the programmer set the
        /// "Software Generation" to "GEN_1" to write this value and try again.
        /// </summary>
        /// <param name="LoginHandle">Login Handle that specifies the device that is to received the command.</param>
        /// <param name="Timeout">The CSMA sniff timeout value in 10 millisecond units.</param>
        /// <exception cref="LoginHandleException">
        /// Thrown if the <paramref name="LoginHandle"/> is not valid on this interface.
        /// </exception>
        /// <exception cref="ProgrammerException">
        /// Thrown if the CSMA sniff timeout cannot be set on the programmer.
        /// </exception>
        void ISharc2Starcom.SetCSMASniffTimeout(uint LoginHandle, ushort Timeout)
        {
            Logger.Instance.Log(ClassName, "IStarcom.SetCSMASniffTimeout", "ENTER");

            USBProgrammer Programmer = null;

            try
            {
                LockMutex();

                Programmer = Programmers.Get(LoginHandle);

                if (Programmer != null)
                {
                    // The CSMA sniff timeout is the only parameter here passed as a ushort; the
                    // other settings go through as byte or uint.
                    STARCOM_PARAMETER starcomCSMASniff = STARCOM_PARAMETER.CSMA_SNIFF_TIMEOUT;

                    StarcomParameterCommand param = new StarcomParameterCommand();

                    // The timeout is sent in 10 ms units, e.g. 50 asks for a 500 ms sniff before
                    // transmitting. This layer does no range check.
                    param.SetStarcomParameter(Programmer, starcomCSMASniff, Timeout);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.SetCSMASniffTimeout",
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));

                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.SetCSMASniffTimeout", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException pe = new ProgrammerException("Failed to set the CSMA sniff timeout on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.SetCSMASniffTimeout", pe);
                LogProgrammerLog(Programmer);
                throw pe;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.SetCSMASniffTimeout", "EXIT");
        }

        /// <summary>
        /// This API will return the CSMA sniff timeout. This is the amount of time in 10ms units that the device will sniff the network
        /// to see if the RF Channel is open before transmitting.
        /// </summary>
        /// <param name="LoginHandle">Login Handle that specifies the device that is to received the command.</param>
        /// <returns>The CSMA sniff timeout value in 10 millisecond units.</returns>
        /// <exception cref="LoginHandleException">
        /// Thrown if the <paramref name="LoginHandle" /> is not valid on this interface.
        /// </exception>
        /// <exception cref="ProgrammerException">
        /// Thrown if the CSMA sniff timeout cannot be retrieved from the programmer.
        /// </exception>
        ushort ISharc2Starcom.GetCSMASniffTimeout(uint LoginHandle)
        {
            // This is left unassigned; every path that skips the assignment throws.
            ushort CSMASniffTimeout;

            Logger.Instance.Log(ClassName, "IStarcom.GetCSMASniffTimeout", "ENTER");

            USBProgrammer Programmer = null;

            try
            {
                LockMutex();

                Programmer = Programmers.Get(LoginHandle);

                if (Programmer != null)
                {
                    // This must match the ID used by SetCSMASniffTimeout.
                    STARCOM_PARAMETER starcomCSMASniff = STARCOM_PARAMETER.CSMA_SNIFF_TIMEOUT;

                    StarcomParameterCommand param = new StarcomParameterCommand();

                    // The value is narrowed to ushort. The unit is 10 ms, e.g. 30 means 300 ms and
                    // 65535 means about 655 s.
                    CSMASniffTimeout = (ushort)param.GetStarcomParameter(Programmer, starcomCSMASniff);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.GetCSMASniffTimeout",
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));

                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.GetCSMASniffTimeout", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                // A failure here is reported as a ProgrammerException with the original error as
                // its inner exception.
                ProgrammerException pe = new ProgrammerException("Failed to get the CSMA sniff timeout on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.GetCSMASniffTimeout", pe);
                LogProgrammerLog(Programmer);
                throw pe;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.GetCSMASniffTimeout", "EXIT");

            return CSMASniffTimeout;
        }

        #endregion

    }
}
