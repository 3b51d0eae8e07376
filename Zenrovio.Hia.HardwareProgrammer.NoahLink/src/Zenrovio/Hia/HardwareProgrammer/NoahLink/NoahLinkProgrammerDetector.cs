/*
 * Finds NOAHlink channels through the driver's COM objects and turns the usable ones into
 * NoahLinkProgrammerHandle instances. IsProgrammerInstalled only checks that the COM objects can
 * be created. Detect() rescans and lists channels, and Detect(handle) checks one handle by its
 * serial number. Any failure inside either Detect method surfaces as
 * ProgrammerNotInstalledException with the original exception inside.
 */
using System;
using System.Collections.Generic;
using DGA_BT_DRVLib;
using NOAHlinkDRVLib;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.HardwareProgrammer.NoahLink
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class NoahLinkProgrammerDetector : IProgrammerDetector
    {
        public bool IsProgrammerInstalled()
        {
            // Creating both objects is the whole test: if either COM class cannot be instantiated,
            // the exception is logged at debug level and false is returned.
            try
            {
                INOAHlink noahLink = new NOAHlink();
                var i2c2 = new HI_I2C2Lib.I2C2();
                return true;
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
                return false;
            }
        }

        public ProgrammerHandle[] Detect()
        {
            try
            {
                List<ProgrammerHandle> handles = new List<ProgrammerHandle>();
                INOAHlink HnoahlinkDevice = new NOAHlink();
                // Rescan runs before enumeration so that the foreach walks the channels after a
                // fresh scan.
                HnoahlinkDevice.Rescan();
                foreach (INOAHlink_Ch o in HnoahlinkDevice)
                {
                    var connetionStatus = (ConnectStatusEnum)o.ConnectStatus;
                    Console.WriteLine("{0}: {1}: {2}: {3}", o.Name, o.BD_ADDR, o.SerialNo, connetionStatus);
                    // Connected and available channels are both listed; known, unavailable and
                    // in-range channels are skipped.
                    if (connetionStatus == ConnectStatusEnum.csAvailable || connetionStatus == ConnectStatusEnum.csConnected)
                    {
                        NoahLinkProgrammerHandle handle = new NoahLinkProgrammerHandle();
                        handle.Name = o.Name;
                        // ComPort holds the channel's BD_ADDR value.
                        handle.ComPort = o.BD_ADDR;
                        handle.SerialNumber = o.SerialNo;

                        // Contains relies on the handle type's equality, so whether duplicates are
                        // dropped depends on how ProgrammerHandle compares instances.
                        if (!handles.Contains(handle))
                            handles.Add(handle);
                    }
                }
                return handles.ToArray();
            }
            catch (Exception e)
            {
                ProgrammerNotInstalledException ex = new ProgrammerNotInstalledException("The HIMSA NOAHLink driver is not installed or a version is installed that is not supported.", e);
                throw ex;
            }
        }

        public bool Detect(ProgrammerHandle programmerHandle)
        {
            try
            {
                INOAHlink HnoahlinkDevice = new NOAHlink();
                bool found = false;
                foreach (INOAHlink_Ch noahlinkCh in HnoahlinkDevice)
                {
                    // Compares against the "SerialNumber" value that the handle's SerialNumber
                    // setter stores. No Rescan is done first, and only csAvailable counts here,
                    // unlike the listing overload, which also accepts csConnected.
                    if (noahlinkCh.SerialNo == programmerHandle.Properties["SerialNumber"])
                    {
                        if (noahlinkCh.ConnectStatus == (int)ConnectStatusEnum.csAvailable)
                        {
                            found = true;
                        }
                    }

                }
                return found;
            }
            catch (Exception e)
            {
                ProgrammerNotInstalledException ex = new ProgrammerNotInstalledException(
                    "The HIMSA NOAHLink driver is not installed or a version is installed that is not supported.", e);
                throw ex;
            }

        }

    }
}
