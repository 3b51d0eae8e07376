namespace Zenrovio.Sharc2SDK
{
    using Zenrovio.Sharc2SDK.Logging;
    using System;
    using System.Collections.Generic;
    using Zenrovio.Sharc2SDK.Interop;
    using System.IO;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Static helpers for byte decoding, firmware download, version comparison and battery
    /// estimates; the private constructor prevents instances.
    /// </summary>
    internal class HelperMethods
    {
        #region Class Fields
        private const string m_myClassName = "HelperMethods";
        #endregion

        #region Class Properties
        private static string ClassName 
        {
            get
            {
                return m_myClassName;
            }
        }
        #endregion

        #region BatteryConstants
        /// <summary>
        /// Voltage treated as 25 percent charge in CalculatePercentBasedOnVolts, not 0 percent.
        /// </summary>
        private static readonly double BatteryZeroStateVoltage = 1.074;
        /// <summary>
        /// At or below this voltage the charge is reported as 0 percent. The hours formula
        /// subtracts it, so it is also the zero point of that curve.
        /// </summary>
        private static readonly double MinimumVoltage = 0.896324043966807;
        private static readonly double MaximumOperatingVoltage = 1.25;
        #endregion BatteryConstants

        #region Image Constraints
        /// <summary>
        /// Upper bound on the data bytes sent in one firmware record.
        /// </summary>
        private const int MaximumFirmwareImageBlockSize = 2048;
        #endregion Image Constraints

        #region Connection Status
        /// <summary>
        /// Connection status byte of the connection status response; the codes follow
        /// CONNECTION_STATE.
        /// </summary>
        internal enum CONNECTION_STATUS : byte
        {
            CONN_STATUS_NO_CONNECTION = 0,
            CONN_STATUS_ACTIVE = 1,
            CONN_STATUS_RECOVERY = 2,
            CONN_STATUS_RESYNCHRONIZE = 3
        }
        #endregion Connection Status

        #region Public Class Static helper methods

        /// <summary>
        /// Supress public constructors
        /// </summary>
        private HelperMethods()
        {

        }
        /// <summary>
        /// Fetches an unsigned integer from a buffer at a specified location
        /// </summary>
        /// <param name="data">Byte buffer</param>
        /// <param name="dataStartIndex">zero based index of where the 4 byte unsigned 
        /// integer begins in the buffer</param>
        /// <returns></returns>
        internal static uint GetUInt32FromByteBuffer(byte[] data, int dataStartIndex)
        {
            // Big-endian read: bytes 12 34 56 78 give 0x12345678. The buffer must hold 4 bytes
            // from dataStartIndex or an IndexOutOfRangeException is thrown.
            return ((((uint)data[dataStartIndex] << 24) | ((uint)data[dataStartIndex + 1] << 16) | ((uint)data[dataStartIndex + 2] << 8) | (uint)data[dataStartIndex + 3]));
        }

        /// <summary>
        /// Copies an unsigned integer to a byte array buffer at a specified location
        /// </summary>
        /// <param name="data">Byte buffer</param>
        /// <param name="dataStartIndex">zero based index of where the 4 byte unsigned 
        /// integer begins in the buffer</param>
        /// <param name="inputValue">Valeu to copy to buffer</param>
        internal static void CopyUInt32ToByteBuffer(byte[] data, int dataStartIndex, uint inputValue)
        {
            // Big-endian write, mirroring GetUInt32FromByteBuffer: 0x12345678 is stored as 12 34
            // 56 78.
            data[dataStartIndex] = (byte)((inputValue >> 24) & 0xFF);
            data[dataStartIndex + 1] = (byte)((inputValue >> 16) & 0xFF);
            data[dataStartIndex + 2] = (byte)((inputValue >> 8) & 0xFF);
            data[dataStartIndex + 3] = (byte)(inputValue & 0xFF);
        }

        /// <summary>
        /// Fetches an unsigned short from a buffer at a specified location
        /// </summary>
        /// <param name="data">Byte buffer</param>
        /// <param name="dataStartIndex">zero based index of where the 2 byte unsigned 
        /// integer begins in the buffer</param>
        /// <returns></returns>
        internal static ushort GetUInt16FromByteBuffer(byte[] data, int dataStartIndex)
        {
            // Big-endian read: bytes 0x01 0x02 give 0x0102 = 258.
            return ((ushort)((data[dataStartIndex] << 8) | data[dataStartIndex + 1]));
        }

        /// <summary>
        /// Copies an unsigned short to a byte array buffer at a specified location
        /// </summary>
        /// <param name="data">Byte buffer</param>
        /// <param name="dataStartIndex">zero based index of where the 2 byte unsigned 
        /// integer begins in the buffer</param>
        /// <param name="InputValue">Value to copy to buffer</param>
        internal static void CopyUInt16ToByteBuffer(byte[] data, int dataStartIndex, ushort InputValue)
        {
            data[dataStartIndex] = (byte)((InputValue >> 8) & 0xFF);
            data[dataStartIndex + 1] = (byte)(InputValue & 0xFF);
        }

        /// <summary>
        /// Parses a buffer to get a list of unsigned shorts
        /// </summary>
        /// <param name="data">Byte buffer</param>
        /// <param name="bufferOffset">zero based location of where the first unsigned short
        /// is located in the buffer</param>
        /// <param name="NumberOfValues">number of unsigned shorts located in the buffer</param>
        /// <returns></returns>
        internal static List<ushort> GetUInt16sFromByteBuffer(byte[] data, int bufferOffset, int NumberOfValues)
        {
            List<ushort> lst = new List<ushort>();
            for (int i = 0; i < NumberOfValues; i++)
            {
                // Values are read 2 bytes apart, so the buffer needs bufferOffset + 2 *
                // NumberOfValues bytes. A count of zero or less returns an empty list.
                lst.Add(GetUInt16FromByteBuffer(data, bufferOffset + (i * 2)));
            }
            return lst;
        }

        // For decoding our ADC values. Returns a list of byte values
        /// <summary>
        /// Parses a buffer to get a list of 8 MSB bit byte values
        /// </summary>
        /// <param name="data">Byte buffer</param>
        /// <param name="bufferOffset">zero based location of where the first MSB byte
        /// is located in the buffer</param>
        /// <param name="NumberOfValues">number of bytes located in the buffer</param>
        /// <returns></returns>
        internal static List<byte> GetBytesFromByteBuffer(byte[] data, int bufferOffset, int NumberOfValues)
        {
            List<byte> lst = new List<byte>();
            for (int i = 0; i < NumberOfValues; i++)
            {
                lst.Add(data[bufferOffset + i]);
            }
            return lst;
        }

        /// <summary>
        /// Downloads the firmware to the SURF device.
        /// </summary>
        /// <param name="Programmer">Programmer instance</param>
        /// <param name="FileName">Path to firmware used to download to SURF device.</param>
        internal static void DownloadImage(USBProgrammer Programmer, string FileName)
        {
            // Reserves 8 bytes of the maximum response size for record overhead. If the reported
            // size is 8 or less, the block size is zero or negative and the byte array creation or
            // ReadBytes fails.
            int BytesToRead = (int)Programmer.GetMaxRespMsgSize() - 8;

            //up to 2k to fit in to a single firmware record
            BytesToRead = Math.Min(BytesToRead, MaximumFirmwareImageBlockSize);
            byte[] svalue = new byte[BytesToRead];
            System.Diagnostics.Stopwatch sw = new Stopwatch();

            FirmwareRecordCommand FWRec = new FirmwareRecordCommand();
            
            sw.Start();

            try
            {
                using (BinaryReader b = new BinaryReader(File.Open(FileName, FileMode.Open, FileAccess.Read)))
                {
                    // Position to beginning of file
                    b.BaseStream.Position = 0;

                    // ReadBytes returns fewer bytes at the end of the file and an empty array
                    // after it, so the last record may be short and an empty file sends no
                    // records.
                    svalue = b.ReadBytes(BytesToRead);

                    while (svalue.Length != 0)
                    {
                        FWRec.WriteRecord(Programmer, svalue);

                        svalue = b.ReadBytes(BytesToRead); //Read the next Record
                    }
                }
            }
            catch (Exception InnerException)
            {
                // Any failure, including a missing file or a failed record write, reaches the
                // caller as DownloadException, and records already sent are not rolled back.
                throw new DownloadException("Download Error", InnerException);
            }
            sw.Stop();
            Logger.Instance.Log(ClassName, "DownloadImage", "DownloadImage Time -> " + sw.ElapsedMilliseconds + " ms");
        }

        /// <summary>
        /// Copies the fields of one byte array to another starting at a given array index
        /// </summary>
        /// <param name="DestArray">The destination array</param>
        /// <param name="DestIndex">the starting array index</param>
        /// <param name="SourceArray">The source array</param>
        internal static void MyArrayCopy(ref byte[] DestArray, int DestIndex, byte[] SourceArray)
        {
            // Copies the whole source; the destination needs DestIndex + SourceArray.Length
            // elements or the copy throws part way through.
            for (int SourceArrayIndex = 0; SourceArrayIndex < SourceArray.Length; SourceArrayIndex++)
            {
                DestArray[DestIndex + SourceArrayIndex] = SourceArray[SourceArrayIndex];
            }
        }

        /// <summary>
        /// Compares two firmware versions of a SURF device together.  The input parameters to this method uses the Sharc2FirmwareVersion class.
        /// </summary>
        /// <param name="Version1">This string has the format: MajorVersion.MinorVersion.PatchNumber.BuildNumber.  These values are the current version present in the SURF device.</param>
        /// <param name="Version2">This string has the format: MajorVersion.MinorVersion.PatchNumber.BuildNumber.  These values are the candidate version for a firmware download. </param>
        /// <returns>An integer within the set (-1, 0, 1).  The __-1__ integer means that the upgrade is going forward (i.e., Version1 comes before Version2).  The __0__ integer means that there is no difference (i.e., a version of 5.7.2.4 is equivalent to 5.7.2.4).  The __1__ integer means that the upgrade is going backward (i.e., Version 2 comes before version 1).
        /// </returns>
        public static int CompareFirmwareVersions(string Version1, string Version2)
        {
            // Both strings need all four dot-separated parts. Three-part strings like "5.7.2" make
            // the index [3] throw IndexOutOfRangeException, and non-numeric parts make Convert
            // throw FormatException.
            string[] tempVersion1 = Version1.Split(new Char[] { '.' }, 4);
            string[] tempVersion2 = Version2.Split(new Char[] { '.' }, 4);

            UInt32 TempValue1 = System.Convert.ToUInt32(tempVersion1[0], CultureInfo.InvariantCulture);
            UInt32 TempValue2 = System.Convert.ToUInt32(tempVersion1[1], CultureInfo.InvariantCulture);
            UInt32 TempValue3 = System.Convert.ToUInt32(tempVersion1[2], CultureInfo.InvariantCulture);
            UInt32 TempValue3optional = System.Convert.ToUInt32(tempVersion1[3], CultureInfo.InvariantCulture);

            UInt32 CompareValue1 = System.Convert.ToUInt32(tempVersion2[0], CultureInfo.InvariantCulture);
            UInt32 CompareValue2 = System.Convert.ToUInt32(tempVersion2[1], CultureInfo.InvariantCulture);
            UInt32 CompareValue3 = System.Convert.ToUInt32(tempVersion2[2], CultureInfo.InvariantCulture);
            UInt32 CompareValue3optional = System.Convert.ToUInt32(tempVersion2[3], CultureInfo.InvariantCulture);

            if (TempValue1 < CompareValue1)
            {
                return (-1);
            }
            else if (TempValue1 > CompareValue1)
            {
                return (1);
            }

            if (TempValue2 < CompareValue2)
            {
                return (-1);
            }
            else if (TempValue2 > CompareValue2)
            {
                return (1);
            }

            if (TempValue3 < CompareValue3)
            {
                return (-1);
            }
            else if (TempValue3 > CompareValue3)
            {
                return (1);
            }

            if (TempValue3optional < CompareValue3optional) // to match a ver w/4 values
            {
                return (-1);
            }
            else if (TempValue3optional > CompareValue3optional) // to match a ver w/4 values
            {
                return (1);
            }

                return (0);
            }

        /// <summary>
        /// Logs out, then logs Back into the USB Wireless Programmer.
        /// </summary>
        /// <param name="Programmer">A </see>Zenrovio.Sharc2SDK.Interop.USBProgrammer</see> instance.</param>
        /// <remarks>If this function is called after the logout function was successfully called, the USB Wireless Programmer will give an error since one has to log into the USB Wireless Programmer instance, before it accepts any commands.</remarks>
        public static void ReLoginInToProgrammer(USBProgrammer Programmer)
        {
            // uint.MaxValue is set as the handle between logout and login so the old handle is not
            // reused. If Login throws, the programmer is left holding this value.
            uint PassedLogoutHandle = uint.MaxValue;
            
            //
            // Logout the programmer...lets get dirty!
            //
            var Logout = new LogoutCommnad();
            Logout.Logout(Programmer);       
            Programmer.SetLoginHandle(PassedLogoutHandle);
            Logger.Instance.Log(ClassName, "HelperMethods.ReLoginInToProgrammer", "Completed the logout command");
            var Login = new LoginCommand();
            PassedLogoutHandle = Login.Login(Programmer);
            Programmer.SetLoginHandle(PassedLogoutHandle);
            Logger.Instance.Log(ClassName, "HelperMethods.ReLoginInToProgrammer", "Logged into the USB wireless programmer");
        }

        /// <summary>
        /// Calcuates the channel id from the value of the M Register and A Register the hardware returns
        /// </summary>
        /// <param name="mVal">M Register</param>
        /// <param name="aVal">A Register</param>
        /// <returns><see cref="ChannelID" />Zenrovio.Sharc2SDK.ChannelID</returns>
        internal static ChannelID GetChannelFromMAValues(byte mVal, byte aVal)
        {
            // Uses the low 7 bits of aVal; wraps into ushort when the sum is below 2622. Example:
            // mVal 160, aVal 6 gives 2560 + 102 - 2622 = 40.
            ushort cid = (ushort)(16 * mVal + 17 * (aVal & 0x7F) - 2622);
            // The top bit of aVal is copied into bit 7 of the channel id. It is OR-ed in, so a
            // calculated id that already has bit 7 set keeps it either way.
            if ((byte)(aVal & 0x80) == (byte)0x80)
            {
                cid |= (ushort)0x80;
            }

            return new ChannelID(cid);
        }
        #endregion

        #region Battery Helper Methods

        #region Battery Calculation Methods

        /// <summary>
        /// Calculates the SURF battery voltage based on the reported battery Level
        /// </summary>
        /// <param name="BatteryLevel"> Reported level of battery (8 bits) MSB</param>
        /// <returns>Battery voltage, ranging from 1.25 to 0.89</returns>
        /// <remarks>
        /// Conversion assumptions:
        ///     -Reference voltage 2.56 VREF on SoC
        ///     -resolution of 256 (8 bits)
        ///     -voltage divider pf 8m/15mohm    
        /// </remarks>
        internal static double CalculateVolts(byte BatteryLevel)
        {
            // The level is scaled to volts as level * 2 / 256, so 0 gives 0 V, 128 gives 1.0 V and
            // 255 about 1.99 V.
            return (double)((BatteryLevel * 2.0) / 256.0);
        }

        /// <summary>
        /// Calculates remaining time for the battery for the current voltage.
        /// </summary>
        /// <param name="Volts">Battery voltage to be used in calculation</param>
        /// <returns>remaining time for battery, to exhaust at the current battery supply</returns>
        internal static double CalculateHoursRemainingFromVoltage(double Volts)
        {
            // Both terms are zero at MinimumVoltage, which gives -1/0 there. The caller only uses
            // voltages above that minimum.
            double denominator = ((Volts - HelperMethods.MinimumVoltage) / 10.0691428352742); 
            double numerator = (Volts - HelperMethods.MinimumVoltage) / 0.305155417522496;
            double power = Math.Pow(numerator, 2.0);
            double result = -1.0 / (denominator + power) + 174.0249786339;
            return (result);
        }

        /// <summary>
        /// Calculates remaining battery life in percent based on Volts compared to
        /// zero percent capacity and full capacity battery voltages.
        /// </summary>
        /// <param name="Volts">Supplied battery voltage</param>
        /// <returns>calculated percentage</returns>
        internal static byte CalculatePercentBasedOnVolts(double Volts)
        {
            int percent = 0;
            // Voltages at or below MinimumVoltage give 0 without calling the curve, which avoids
            // the division by zero at that point.
            if (Volts > HelperMethods.MinimumVoltage)
            {
                double currentVoltage = CalculateHoursRemainingFromVoltage(Volts);
                double zeroStateVoltage = CalculateHoursRemainingFromVoltage(BatteryZeroStateVoltage);
                double fullStateVoltage = CalculateHoursRemainingFromVoltage(MaximumOperatingVoltage);
                // Maps BatteryZeroStateVoltage to 25 percent and MaximumOperatingVoltage to 100
                // percent on the hours curve. Voltages between the minimum and the zero-state
                // voltage give less than 25 percent, and results are clamped to 0 through 100.
                percent = Convert.ToInt32(25 + ((currentVoltage - zeroStateVoltage) * 75) / (fullStateVoltage - zeroStateVoltage));
                if (percent < 0)
                {
                    percent = 0;
                }
                else if (percent > 100)
                {
                    percent = 100;
                }
            }
            return (byte)percent;
        }
        #endregion
        #endregion
    }
}
