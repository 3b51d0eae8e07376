/*
 * Exposes the wireless programmer's firmware-slot, build-date, flash, firmware-download,
 * device-path, heap-monitor, MPU-size, serial-number and calibration-block operations as explicit
 * ISharc2Programmer members. Each member follows one shape: take the shared mutex, resolve the
 * login handle to a USBProgrammer through Programmers.Get, run a freshly built command object
 * against it, and release the mutex in a finally block. A handle that resolves to null raises
 * LoginHandleException, which the method's own catch-all then wraps in a ProgrammerException, as
 * it does any other failure, after logging it and calling LogProgrammerLog. ENTER and EXIT log
 * entries bracket each call, and EXIT is written only when the call returns normally.
 */
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System;
using System.Globalization;
using System.IO;

namespace Zenrovio.Sharc2SDK
{
    public partial class Sharc2WirelessProgrammer : ISharc2Programmer, ISharc2Starcom, ISharc2WirelessDebug
    {
        /// <summary>
        /// Asks the device which firmware image slot is free and returns the IMAGE_SLOT_IDENTIFIER
        /// reported by FirmwareImageSlotCommand.GetAvailableSlot. INVALID is only the starting
        /// value, because any failure throws ProgrammerException instead of returning. A caller
        /// that receives INVALID therefore got it from GetAvailableSlot itself.
        /// </summary>
        IMAGE_SLOT_IDENTIFIER ISharc2Programmer.GetAvailableFirmwareImageSlot(uint Loginhandle)
        {
            IMAGE_SLOT_IDENTIFIER  Result = IMAGE_SLOT_IDENTIFIER.INVALID;
            USBProgrammer pgmr = null;

            Logger.Instance.Log(ClassName, "IProgrammer.GetAvailableFirmwareImageSlot", "ENTER");

            // Everything from taking the mutex to running the command sits inside this try, so the
            // finally below releases the mutex on every exit path, including the throws from
            // inside this block.
            try {
                LockMutex();

                // Null here means the handle has no registered programmer, and the else branch
                // handles only that case.
                pgmr = Programmers.Get(Loginhandle);
                if (pgmr != null)
                {
                    // A new command object is built for every call, so no instance state of the
                    // command carries over from one call to the next.
                    FirmwareImageSlotCommand fwImageSlotCommand = new FirmwareImageSlotCommand();
                    Result = fwImageSlotCommand.GetAvailableSlot(pgmr);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetAvailableFirmwareImageSlot",
                        "Unable to locate programmer: Invalid login handle -> " +
                        Loginhandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException handleException = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", Loginhandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetAvailableFirmwareImageSlot", handleException);
                    // This exception does not leave the method as it is. The catch below takes it
                    // and rethrows it as the InnerException of a ProgrammerException, so it is
                    // logged twice, once here and once wrapped.
                    throw handleException;
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the wrapped LoginHandleException, becomes a
                // ProgrammerException that holds the original as its InnerException. Callers of
                // this member only need to catch ProgrammerException.
                ProgrammerException programmerException = new ProgrammerException("Failed to get the firmwre image slot on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetAvailableFirmwareImageSlot", programmerException);
                // When the failure was an unknown handle, pgmr is still null at this point, so
                // LogProgrammerLog receives null in that case.
                LogProgrammerLog(pgmr);
                throw programmerException;
            }
            finally
            {
                // Runs on success and on every exception, so a failed command does not leave the
                // mutex held against later calls.
                UnlockMutex();
            }

            // Reached only when no exception escaped, so the log shows ENTER without a matching
            // EXIT for every failed call.
            Logger.Instance.Log(ClassName, "IProgrammer.GetAvailableFirmwareImageSlot", "EXIT");
            return Result;
        }

        /// <summary>
        /// Commits the device's firmware image slot through FirmwareImageSlotCommand.CommitSlot. No
        /// slot argument is passed, so which slot gets committed is decided inside CommitSlot.
        /// DownloadEmbeddedSoftware performs this same commit itself right after a successful image
        /// download.
        /// </summary>
        void ISharc2Programmer.CommitFirmwareImageSlot(uint Loginhandle)
        {
            USBProgrammer pgmr = null;

            Logger.Instance.Log(ClassName, "IProgrammer.CommitFirmwareImageSlot", "ENTER");

            try {
                LockMutex();

                pgmr = Programmers.Get(Loginhandle);
                if (pgmr != null)
                {
                    FirmwareImageSlotCommand fwImageSlotCommand = new FirmwareImageSlotCommand();
                    fwImageSlotCommand.CommitSlot(pgmr);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.CommitFirmwareImageSlot",
                        "Unable to locate programmer: Invalid login handle -> " +
                        Loginhandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException handleException = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", Loginhandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.CommitFirmwareImageSlot", handleException);
                    throw handleException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programmerException = new ProgrammerException("Failed to commit the firmwre image slot on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.CommitFirmwareImageSlot", programmerException);
                LogProgrammerLog(pgmr);
                throw programmerException;
            }
            finally
            {
                // The this. prefix makes no difference; this is the same UnlockMutex call the
                // other members make.
                this.UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.CommitFirmwareImageSlot", "EXIT");
        }

        /// <summary>
        /// Returns the firmware build date exactly as the string GetFwBuildDateCommand.GetBuildDate
        /// produces it. Nothing here parses or checks that text, so its format is whatever the
        /// command returns. The null starting value reaches the caller only if the command itself
        /// returns null, since every failure throws.
        /// </summary>
        string ISharc2Programmer.GetFwBuildDate(uint Loginhandle)
        {
            string Result = null;
            USBProgrammer pgmr = null;

            Logger.Instance.Log(ClassName, "IProgrammer.GetFwBuildDate", "ENTER");

            try {
                LockMutex();

                pgmr = Programmers.Get(Loginhandle);
                if (pgmr != null)
                {
                    GetFwBuildDateCommand getFwBuildDateCommand = new GetFwBuildDateCommand();
                    Result = getFwBuildDateCommand.GetBuildDate(pgmr);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetFwBuildDate",
                        "Unable to locate programmer: Invalid login handle -> " +
                        Loginhandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException handleException = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", Loginhandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetFwBuildDate", handleException);
                    throw handleException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programmerException = new ProgrammerException("Failed to get the firmwre build date from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetFwBuildDate", programmerException);
                LogProgrammerLog(pgmr);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.GetFwBuildDate", "EXIT");
            return Result;
        }

        /// <summary>
        /// Erases flash from Offset over the region described by the FLASH_SIZE value, leaving the
        /// whole job to FlashCommand.EraseFlash. Neither argument is range-checked here. An
        /// out-of-range offset therefore surfaces only as whatever the command throws, wrapped in
        /// ProgrammerException.
        /// </summary>
        void ISharc2Programmer.EraseFlash(uint Loginhandle, uint Offset, FLASH_SIZE Size)
        {
            USBProgrammer pgmr = null;

            Logger.Instance.Log(ClassName, "IProgrammer.EraseFlash", "ENTER");

            try {
                LockMutex();

                pgmr = Programmers.Get(Loginhandle);
                if (pgmr != null)
                {
                    FlashCommand flashCommand = new FlashCommand();
                    flashCommand.EraseFlash(pgmr, Offset, Size);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.EraseFlash",
                        "Unable to locate programmer: Invalid login handle -> " +
                        Loginhandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException handleException = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", Loginhandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.EraseFlash", handleException);
                    throw handleException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programmerException = new ProgrammerException("Failed to erase flash on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.EraseFlash", programmerException);
                LogProgrammerLog(pgmr);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.EraseFlash", "EXIT");
        }

        /// <summary>
        /// Writes one 16-bit word at Offset through FlashCommand.ProgramWord. Nothing here erases
        /// the region first; that happens only through the separate EraseFlash member.
        /// </summary>
        void ISharc2Programmer.ProgramFlashWord(uint Loginhandle, uint Offset, ushort Data)
        {
            USBProgrammer pgmr = null;

            Logger.Instance.Log(ClassName, "IProgrammer.ProgramFlashWord", "ENTER");

            try {
                LockMutex();

                pgmr = Programmers.Get(Loginhandle);
                if (pgmr != null)
                {
                    FlashCommand flashCommand = new FlashCommand();
                    flashCommand.ProgramWord(pgmr, Offset, Data);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.ProgramFlashWord",
                        "Unable to locate programmer: Invalid login handle -> " +
                        Loginhandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException handleException = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", Loginhandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.ProgramFlashWord", handleException);
                    throw handleException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programmerException = new ProgrammerException("Failed to program a flash word on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.ProgramFlashWord", programmerException);
                LogProgrammerLog(pgmr);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.ProgramFlashWord", "EXIT");
        }

        /// <summary>
        /// Reads one 16-bit word at Offset through FlashCommand.ReadWord. Every failure path
        /// throws, so the 0 starting value is never returned on failure, and a returned 0 is the
        /// word actually read.
        /// </summary>
        ushort ISharc2Programmer.ReadFlashWord(uint Loginhandle, uint Offset)
        {
            ushort Result = 0;
            USBProgrammer pgmr = null;

            Logger.Instance.Log(ClassName, "IProgrammer.ReadFlashWord", "ENTER");

            try {
                LockMutex();

                pgmr = Programmers.Get(Loginhandle);
                if (pgmr != null)
                {
                    FlashCommand flashCommand = new FlashCommand();
                    Result = flashCommand.ReadWord(pgmr, Offset);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.ReadFlashWord",
                        "Unable to locate programmer: Invalid login handle -> " +
                        Loginhandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException handleException = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", Loginhandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.ReadFlashWord", handleException);
                    throw handleException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programmerException = new ProgrammerException("Failed to read a flash word on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.ReadFlashWord", programmerException);
                LogProgrammerLog(pgmr);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.ReadFlashWord", "EXIT");
            return Result;
        }

        /// <summary>
        /// Upgrades the device firmware only when the version from FirmwareXMLFile is strictly
        /// newer than the one the device reports; it then downloads the image file chosen for
        /// OpenSlot and commits the slot. The bool says whether an upgrade ran to completion. False
        /// means either that no upgrade was needed or that one of three expected exception types
        /// was logged and swallowed. Any other exception, and an unknown login handle, still comes
        /// out as ProgrammerException.
        /// </summary>
        bool ISharc2Programmer.DownloadEmbeddedSoftware(uint Loginhandle, IMAGE_SLOT_IDENTIFIER OpenSlot)
        {
            bool Result = false;
            USBProgrammer pgmr = null;

            Logger.Instance.Log(ClassName, "IProgrammer.DownloadEmbeddedSoftware", "ENTER");

            try {
                LockMutex();

                pgmr = Programmers.Get(Loginhandle);
                if (pgmr != null)
                {
                    // This inner try catches only MissingFileException, IOException and
                    // DownloadException and turns each into a false result. Every other exception
                    // skips these handlers and reaches the outer catch, which wraps it in
                    // ProgrammerException.
                    try
                    {
                        FirmwareXMLFile fwXMLfile = new FirmwareXMLFile();
                        Version newVersion = fwXMLfile.FirmwareVersion();

                        GetFwVersionCommand getFwVersion = new GetFwVersionCommand();
                        // The device's version is read while the mutex is held, so no other call
                        // that takes this mutex can act on the device between this read and the
                        // commit below.
                        Version currentVersion = getFwVersion.GetVersionAsVersionNumber(pgmr);
                        // System.Version compares major, minor, build and revision in turn and
                        // treats an unset component as lower than 0. So 2.1 > 2.0.5 is true, 2.1 >
                        // 2.1 is false, and 2.1.0 > 2.1 is true. An equal or older version from
                        // FirmwareXMLFile therefore never triggers a download.
                        if (newVersion > currentVersion)
                        {
                            // The image filename is looked up per slot, so OpenSlot decides which
                            // image is sent. GetAvailableFirmwareImageSlot returns a value of this
                            // same IMAGE_SLOT_IDENTIFIER type.
                            string pathAndFilename = fwXMLfile.ImageFilename(OpenSlot);
                            HelperMethods.DownloadImage(pgmr, pathAndFilename);
                            FirmwareImageSlotCommand fWImageSlotCommand = new FirmwareImageSlotCommand();
                            // The commit follows DownloadImage, so it runs only after the download
                            // returned without throwing; a download that throws never reaches the
                            // commit. A commit that throws IOException or DownloadException also
                            // ends in a false result through the handlers below.
                            fWImageSlotCommand.CommitSlot(pgmr);
                            Result = true;
                        }
                        else
                        {
                            // A device already running the same or a newer version lands here.
                            // This is logged as a normal outcome and returns false, the same value
                            // a swallowed download failure returns, so only the log tells the two
                            // apart.
                            Logger.Instance.Log(ClassName, "IProgrammer.DownloadEmbeddedSoftware",
                                "No firmware upgrade needed");
                            Result = false;
                        }
                    }
                    catch (MissingFileException missingException)
                    {
                        // MissingFileException is logged and reported as false rather than wrapped
                        // in ProgrammerException, and the mutex is still released by the outer
                        // finally.
                        Logger.Instance.Log(ClassName, "IProgrammer.DownloadEmbeddedSoftware", missingException);
                        Result = false;
                    }
                    catch (IOException ioEx)
                    {
                        // IOException also covers derived types such as FileNotFoundException and
                        // DirectoryNotFoundException, so path problems that do not surface as
                        // MissingFileException still produce false.
                        Logger.Instance.Log(ClassName, "IProgrammer.DownloadEmbeddedSoftware", ioEx);
                        Result = false;
                    }
                    catch (DownloadException downloadEx)
                    {
                        // Because the commit comes after DownloadImage, a DownloadException raised
                        // by the download leaves the slot uncommitted.
                        Logger.Instance.Log(ClassName, "IProgrammer.DownloadEmbeddedSoftware", downloadEx);
                        Result = false;
                    }

                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.DownloadEmbeddedSoftware",
                        "Unable to locate programmer: Invalid login handle -> " +
                        Loginhandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException handleException = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", Loginhandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.DownloadEmbeddedSoftware", handleException);
                    throw handleException;
                }

            }
            catch (Exception ex)
            {
                ProgrammerException programmerException = new ProgrammerException("Failed to download the firmware to the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.DownloadEmbeddedSoftware", programmerException);
                LogProgrammerLog(pgmr);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.DownloadEmbeddedSoftware", "EXIT");
            return Result;
        }

        /// <summary>
        /// Returns the device path straight from USBProgrammer.GetDevicePath. Unlike the other
        /// members it builds no command object, but it uses the same mutex and handle lookup.
        /// </summary>
        string ISharc2Programmer.GetDevicePath(uint Loginhandle)
        {
            string Result = null;
            USBProgrammer pgmr = null;

            Logger.Instance.Log(ClassName, "IProgrammer.GetDevicePath", "ENTER");

            try {
                LockMutex();

                pgmr = Programmers.Get(Loginhandle);
                if (pgmr != null)
                {
                    Result = pgmr.GetDevicePath();
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetDevicePath",
                        "Unable to locate programmer: Invalid login handle -> " +
                        Loginhandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException handleException = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", Loginhandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetDevicePath", handleException);
                    throw handleException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programmerException = new ProgrammerException("Failed to get the device path for the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetDevicePath", programmerException);
                LogProgrammerLog(pgmr);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.GetDevicePath", "EXIT");
            return Result;
        }

        /// <summary>
        /// Passes the requested HEAP_MONITOR_STATE to the device through
        /// HeapMonitorCommand.SetHeapMonitorState, with no check of the value here. Unlike the
        /// other members, this one names its handle parameter LoginHandle; the behaviour is the
        /// same.
        /// </summary>
        void ISharc2Programmer.SetHeapMonitorState(uint LoginHandle, HEAP_MONITOR_STATE State)
        {
            USBProgrammer pgmr = null;

            Logger.Instance.Log(ClassName, "IProgrammer.SetHeapMonitorState", "ENTER");

            try {
                LockMutex();

                pgmr = Programmers.Get(LoginHandle);
                if (pgmr != null)
                {
                    HeapMonitorCommand heapMonitorCommand = new HeapMonitorCommand();
                    heapMonitorCommand.SetHeapMonitorState(pgmr, State);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.SetHeapMonitorState",
                        "Unable to locate programmer: Invalid login handle -> " +
                        LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException handleException = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetHeapMonitorState", handleException);
                    throw handleException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programmerException = new ProgrammerException("Failed to set the heap monitor state on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.SetHeapMonitorState", programmerException);
                LogProgrammerLog(pgmr);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.SetHeapMonitorState", "EXIT");
        }

        /// <summary>
        /// Stores MPUSize in Starcom parameter 22 through StarcomParameterCommand. GetMPUSize reads
        /// the same parameter id, so the two literals must stay equal or a set value will not read
        /// back.
        /// </summary>
        void ISharc2Programmer.SetMPUSize(uint Loginhandle, ushort MPUSize)
        {
            USBProgrammer pgmr = null;

            Logger.Instance.Log(ClassName, "IProgrammer.SetMPUSize", "ENTER");

            try {
                LockMutex();

                pgmr = Programmers.Get(Loginhandle);
                if (pgmr != null)
                {
                    StarcomParameterCommand paramCommand = new StarcomParameterCommand();
                    // Widening ushort to uint loses nothing, so every value from 0 to 65535 is
                    // sent unchanged.
                    paramCommand.SetStarcomParameter(pgmr, 22, (uint)MPUSize); //0x16
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.SetMPUSize",
                        "Unable to locate programmer: Invalid login handle -> " +
                        Loginhandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException handleException = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", Loginhandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetMPUSize", handleException);
                    throw handleException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programmerException = new ProgrammerException("Failed to set the MPU size on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.SetMPUSize", programmerException);
                LogProgrammerLog(pgmr);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.SetMPUSize", "EXIT");
        }

        /// <summary>
        /// Reads Starcom parameter 22, the one SetMPUSize writes, and narrows the 32-bit reply to
        /// ushort only at return time.
        /// </summary>
        ushort ISharc2Programmer.GetMPUSize(uint Loginhandle)
        {
            USBProgrammer pgmr = null;
            uint Result = 0;

            Logger.Instance.Log(ClassName, "IProgrammer.GetMPUSize", "ENTER");

            try {
                LockMutex();

                pgmr = Programmers.Get(Loginhandle);
                if (pgmr != null)
                {
                    StarcomParameterCommand paramCommand = new StarcomParameterCommand();
                    Result = paramCommand.GetStarcomParameter(pgmr, 22); //0x16
                    Logger.Instance.Log(ClassName, "IProgrammer.GetMPUSize", "Performed a get MPU size command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetMPUSize",
                        "Unable to locate programmer: Invalid login handle -> " +
                        Loginhandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException handleException = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", Loginhandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetMPUSize", handleException);
                    throw handleException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programmerException = new ProgrammerException("Failed to get the MPU size from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetMPUSize", programmerException);
                LogProgrammerLog(pgmr);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.GetMPUSize", "EXIT");
            // In an unchecked context this cast keeps only the low 16 bits, so a reply of 70000
            // comes back as 4464. Replies up to 65535 pass through unchanged.
            return (ushort)Result;
        }

        /// <summary>
        /// Sends SerialNumber to the device through SerialNumberCommand exactly as given. Any
        /// handling or rejection of null, empty or over-long strings happens only inside that
        /// command, and a rejection reaches the caller as ProgrammerException.
        /// </summary>
        void ISharc2Programmer.SetSerialNumber(uint LoginHandle, string SerialNumber)
        {
            USBProgrammer pgmr = null;

            Logger.Instance.Log(ClassName, "IProgrammer.SetSerialNumber", "ENTER");

            try {
                LockMutex();

                pgmr = Programmers.Get(LoginHandle);
                if (pgmr != null)
                {
                    SerialNumberCommand serialNumberCommand = new SerialNumberCommand();
                    serialNumberCommand.SetSerialNumber(pgmr, SerialNumber);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.SetSerialNumber",
                        "Unable to locate programmer: Invalid login handle -> " +
                        LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException handleException = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetSerialNumber", handleException);
                    throw handleException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programmerException = new ProgrammerException("Failed to set the serial number on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.SetSerialNumber", programmerException);
                LogProgrammerLog(pgmr);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.SetSerialNumber", "EXIT");

        }

        /// <summary>
        /// Reads the serial number through SerialNumberCommand.GetSerialNumber. string.Empty is
        /// only the starting value; failures throw ProgrammerException instead of returning it.
        /// </summary>
        string ISharc2Programmer.GetSerialNumber(uint LoginHandle)
        {
            USBProgrammer pgmr = null;
            string result = string.Empty;

            Logger.Instance.Log(ClassName, "IProgrammer.GetSerialNumber", "ENTER");

            try {
                LockMutex();

                pgmr = Programmers.Get(LoginHandle);
                if (pgmr != null)
                {
                    SerialNumberCommand serialNumberCommand = new SerialNumberCommand();
                    result = serialNumberCommand.GetSerialNumber(pgmr);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetSerialNumber", "Performed a get MTU size command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetSerialNumber",
                        "Unable to locate programmer: Invalid login handle -> " +
                        LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException handleException = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetSerialNumber", handleException);
                    throw handleException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programmerException = new ProgrammerException("Failed to get the serial number from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetSerialNumber", programmerException);
                LogProgrammerLog(pgmr);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.GetSerialNumber", "EXIT");
            return result;
        }

        /// <summary>
        /// Writes an RF profile calibration block for the given CALIBRATION_DATA_TYPE through
        /// CalibrationBlockCommand.SetCalibrationBlocks. Its log entries use the same method name
        /// as the generic overload below, so the log alone does not show which overload ran.
        /// </summary>
        void ISharc2Programmer.SetCalibrationBlock(uint LoginHandle, CALIBRATION_DATA_TYPE CalDataType, RFProfileCalibrationBlock RF_Profile_CalibrationBlock)
        {
            USBProgrammer pgmr = null;


            Logger.Instance.Log(ClassName, "IProgrammer.SetCalibrationBlock", "ENTER");

            try {
                LockMutex();

                pgmr = Programmers.Get(LoginHandle);
                if (pgmr != null)
                {
                    CalibrationBlockCommand calibrationBlockCommand = new CalibrationBlockCommand();
                    calibrationBlockCommand.SetCalibrationBlocks(pgmr, CalDataType, RF_Profile_CalibrationBlock);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.SetCalibrationBlock",
                        "Unable to locate programmer: Invalid login handle -> " +
                        LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException handleException = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetCalibrationBlock", handleException);
                    throw handleException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programmerException = new ProgrammerException("Failed to set the configuration block on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.SetCalibrationBlock", programmerException);
                LogProgrammerLog(pgmr);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.SetCalibrationBlock", "EXIT");

        }

        /// <summary>
        /// Writes a GenericCalibrationBlock, which comes with no CALIBRATION_DATA_TYPE argument,
        /// through the SetCalibrationBlocks overload that takes only the programmer and the block.
        /// It is paired with the handle-only GetCalibrationBlock for reading back.
        /// </summary>
        void ISharc2Programmer.SetCalibrationBlock(uint LoginHandle, GenericCalibrationBlock Generic_CalibrationBlock)
        {
            USBProgrammer pgmr = null;


            Logger.Instance.Log(ClassName, "IProgrammer.SetCalibrationBlock", "ENTER");

            try {
                LockMutex();

                pgmr = Programmers.Get(LoginHandle);
                if (pgmr != null)
                {
                    CalibrationBlockCommand calibrationBlockCommand = new CalibrationBlockCommand();
                    calibrationBlockCommand.SetCalibrationBlocks(pgmr, Generic_CalibrationBlock);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.SetCalibrationBlock",
                        "Unable to locate programmer: Invalid login handle -> " +
                        LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException handleException = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetCalibrationBlock", handleException);
                    throw handleException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programmerException = new ProgrammerException("Failed to set the configuration block on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.SetCalibrationBlock", programmerException);
                LogProgrammerLog(pgmr);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.SetCalibrationBlock", "EXIT");

        }

        /// <summary>
        /// Reads back the RF profile calibration block for CalDataType, the counterpart of the
        /// RF-profile SetCalibrationBlock overload. The null starting value reaches the caller only
        /// if GetCalibrationBlock itself returns null.
        /// </summary>
        RFProfileCalibrationBlock ISharc2Programmer.GetCalibrationBlock(uint LoginHandle, CALIBRATION_DATA_TYPE CalDataType)
        {
            USBProgrammer pgmr = null;
            RFProfileCalibrationBlock result = null;

            Logger.Instance.Log(ClassName, "IProgrammer.GetCalibrationBlock", "ENTER");

            try {
                LockMutex();

                pgmr = Programmers.Get(LoginHandle);
                if (pgmr != null)
                {
                    CalibrationBlockCommand calibrationBlockCommand = new CalibrationBlockCommand();
                    result = calibrationBlockCommand.GetCalibrationBlock(pgmr, CalDataType);

                    // Logged only after the command returned, so this entry's presence in the log
                    // means the read completed.
                    Logger.Instance.Log(ClassName, "IProgrammer.GetCalibrationBlock", "Performed a get calibration block command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetCalibrationBlock",
                        "Unable to locate programmer: Invalid login handle -> " +
                        LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException handleException = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetCalibrationBlock", handleException);
                    throw handleException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programmerException = new ProgrammerException("Failed to get the calibration block from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetCalibrationBlock", programmerException);
                LogProgrammerLog(pgmr);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.GetCalibrationBlock", "EXIT");
            return result;
        }

        /// <summary>
        /// Reads the generic calibration block. The overload is chosen by parameter list, so
        /// calling GetCalibrationBlock with only a handle selects this one rather than the
        /// RF-profile version. As with the other getters, null is returned only if the command
        /// returns it, because failures throw.
        /// </summary>
        GenericCalibrationBlock ISharc2Programmer.GetCalibrationBlock(uint LoginHandle)
        {
            USBProgrammer pgmr = null;
            GenericCalibrationBlock result = null;

            Logger.Instance.Log(ClassName, "IProgrammer.GetCalibrationBlock", "ENTER");

            try {
                LockMutex();

                pgmr = Programmers.Get(LoginHandle);
                if (pgmr != null)
                {
                    CalibrationBlockCommand calibrationBlockCommand = new CalibrationBlockCommand();
                    result = calibrationBlockCommand.GetCalibrationBlock(pgmr);

                    // As in the RF-profile getter, this entry is written only after a successful
                    // read, under the same method name, so it does not show which overload ran.
                    Logger.Instance.Log(ClassName, "IProgrammer.GetCalibrationBlock", "Performed a get calibration block command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetCalibrationBlock",
                        "Unable to locate programmer: Invalid login handle -> " +
                        LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException handleException = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetCalibrationBlock", handleException);
                    throw handleException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programmerException = new ProgrammerException("Failed to get the calibration block from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetCalibrationBlock", programmerException);
                LogProgrammerLog(pgmr);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.GetCalibrationBlock", "EXIT");
            return result;
        }
    }

}
