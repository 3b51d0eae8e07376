/*
 * Turns a raw programmer reply into its command id, result code, payload and an optional pass/fail
 * flag, and maps failing result codes to typed, logged exceptions. The constructor does all
 * parsing at once using the fixed byte layout in CommandResponseIndex. For commands listed in the
 * shared CommandAndStatusHashtable table, it also reads one extra status byte at the index the
 * table gives. The properties then expose these values read-only. CreateException works only from
 * its arguments, so a caller can use it with the Result of this object or any other code.
 */
using Zenrovio.SpeedPortProgrammerSDK.Logging;
using System;
using System.Collections;
using System.Globalization;

namespace Zenrovio.SpeedPortProgrammerSDK
{
	/// <summary>
	/// Parsed response of a programmer command.
	/// </summary>
	class CommandResponseInfo
	{
		//--------------------------------------------------------
		// Types
		//--------------------------------------------------------
		#region Types
		internal enum CommandResponseIndex
		{
			/// <summary>
			/// Byte positions in a reply: 0 holds the command id, 1 holds the result code, and the
			/// payload starts at 2.
			/// </summary>
			CommandIDByte = 0,
			ResultByte,
			Payload
		};
		#endregion

		//--------------------------------------------------------
		// Members
		//--------------------------------------------------------
		#region Members
		ushort m_CommandID;
		CommandResult m_CommandResult;
        byte[] _payload;
        Hashtable m_CommandStatusHashtable = new Hashtable();
        /// <summary>
        /// Starts as true and changes only when the constructor reads a status byte, so commands
        /// missing from the status table always report true.
        /// </summary>
        bool m_Status = true;
		#endregion

		//--------------------------------------------------------
		// Construction
		//--------------------------------------------------------
		#region Construction and Destruction
		internal CommandResponseInfo(byte[] responseData, uint numberOfBytes)
		{
            if (numberOfBytes >= 0)
            {
                // The command id is the first byte of the reply, widened to ushort.
                m_CommandID = responseData[(uint)CommandResponseIndex.CommandIDByte];
            }
            else
                m_CommandID = 0xFF;

            if (numberOfBytes >= 1)
            {
                // The second byte is cast straight to CommandResult, so it can also hold values
                // that the enum does not name.
                m_CommandResult = (CommandResult)responseData[(uint)CommandResponseIndex.ResultByte];
            }
            else
                m_CommandResult = CommandResult.USB_CMD_UNCLASSIFIED_FAILURE;

            if (numberOfBytes >= 2)
            {
                // The payload is everything after the two header bytes. For example, numberOfBytes
                // 6 copies responseData[2..5] into a 4-byte array. When fewer than two bytes are
                // reported, _payload is not assigned and stays null.
                _payload = new byte[numberOfBytes - 2];
                Array.Copy(responseData, 2, _payload, 0, numberOfBytes - 2);
            }
            // Replaces the instance created by the field initializer with a reference to the
            // static table, so all responses share one Hashtable.
            m_CommandStatusHashtable = CommandAndStatusHashtable.m_StatusByte;
            // A status byte is read only for command ids that are table keys, and only when the id
            // and result were both taken from the reply, not from the fallback values.
            if (m_CommandStatusHashtable.ContainsKey((int)m_CommandID) && m_CommandID != 0xFF && m_CommandResult != CommandResult.USB_CMD_UNCLASSIFIED_FAILURE)
            {
                // The table value is a boxed int. Its first byte from BitConverter becomes the
                // index, which on a little-endian machine equals the value for the table's small
                // entries, 2 and 4.
                var statusByteIndex = BitConverter.GetBytes((int)m_CommandStatusHashtable[(int)m_CommandID]);
                // BitConverter.ToBoolean gives true for any nonzero byte, and the result is
                // negated. For command 20 (index 4), responseData[4] == 0 makes StatusByte true,
                // and any nonzero value makes it false.
                m_Status = !BitConverter.ToBoolean(responseData, (int)statusByteIndex[0]);
            }
        }
        #endregion

        //--------------------------------------------------------
        // Properties
        //--------------------------------------------------------
        #region Properties
        public ushort CommandID
		{
			get { return m_CommandID; }
		}

		/// <summary>
		/// The raw result code from byte 1 of the reply.
		/// </summary>
		public CommandResult Result
		{
			get { return m_CommandResult; }
        }

        public int PayloadSize
        {
            // Reads the length of the array built in the constructor, so it depends on _payload
            // having been assigned.
            get { return _payload.Length; }
        }

        /// <summary>
        /// Returns the constructor's array itself, not a copy, so a caller that changes it changes
        /// what this object reports.
        /// </summary>
        public byte[] Payload
        {
            get { return _payload; }
        }

        /// <summary>
        /// True when the command has no status byte or its status byte is zero.
        /// </summary>
        public bool StatusByte
        {
            get { return m_Status; }
        }

        #endregion

        /// <summary>
        /// Builds, logs and returns (does not throw) an exception for a result code. Each case logs
        /// under the caller's className with the method name "ProcessResponse". Codes 0x1–0x6 and
        /// 0x10 produce I2C exceptions, 0x7–0xA and 0xC produce programmer exceptions, and 0xB
        /// produces InvalidPasswordException. Any other code, including 0xD–0xF, falls to default.
        /// </summary>
        public Exception CreateException(int cmdResult, string className)
        {
            switch (cmdResult)
            {
                case 0x1:
                    {
                        I2CNoAckException i2cNoAckException = new I2CNoAckException("I2C write received a NACK from a hearing aid device.");
                        Logger.Instance.Log(className, "ProcessResponse", i2cNoAckException);
                        return i2cNoAckException;
                    }
                case 0x2:
                    {
                        I2CBusErrorException i2cBusErrorException = new I2CBusErrorException("Contention on the bus from another bus master.");
                        Logger.Instance.Log(className, "ProcessResponse", i2cBusErrorException);
                        return i2cBusErrorException;
                    }
                case 0x3:
                    {
                        I2CNotDoneException i2cNotDoneException = new I2CNotDoneException("I2C byte-write never signaled as complete.");
                        Logger.Instance.Log(className, "ProcessResponse", i2cNotDoneException);
                        return i2cNotDoneException;
                    }
                case 0x4:
                    {
                        I2CPageErrorException i2cPageErrorException = new I2CPageErrorException("I2C max page error.");
                        Logger.Instance.Log(className, "ProcessResponse", i2cPageErrorException);
                        return i2cPageErrorException;
                    }
                case 0x5:
                    {
                        I2CWriteTimeoutException i2cWriteTimeoutException = new I2CWriteTimeoutException("The maximum time allowed for an I2C write was exceeded.");
                        Logger.Instance.Log(className, "ProcessResponse", i2cWriteTimeoutException);
                        return i2cWriteTimeoutException;
                    }
                case 0x6:
                    {
                        I2CReadTimeoutException i2cReadTimeoutException = new I2CReadTimeoutException("The maximum time allowed for an I2C read was exceeded.");
                        Logger.Instance.Log(className, "ProcessResponse", i2cReadTimeoutException);
                        return i2cReadTimeoutException;
                    }
                case 0x7:
                    {
                        EEPROMWriteException eepromWriteException = new EEPROMWriteException("Not all bytes successfully written to EEPROM.");
                        Logger.Instance.Log(className, "ProcessResponse", eepromWriteException);
                        return eepromWriteException;
                    }
                case 0x8:
                    {
                        EEPROMReadException eepromReadException = new EEPROMReadException("Not all bytes successfully read from EEPROM.");
                        Logger.Instance.Log(className, "ProcessResponse", eepromReadException);
                        return eepromReadException;
                    }
                case 0x9:
                    {
                        EEPROMCompareException eepromCompareException = new EEPROMCompareException("Bytes read from EEPROM don’t match what was written.");
                        Logger.Instance.Log(className, "ProcessResponse", eepromCompareException);
                        return eepromCompareException;
                    }
                case 0xA:
                    {
                        FirmwareLoadPreserveException firmwareLoadPreserveException = new FirmwareLoadPreserveException("During the commit command, the backup of the current firmware load failed.");
                        Logger.Instance.Log(className, "ProcessResponse", firmwareLoadPreserveException);
                        return firmwareLoadPreserveException;
                    }
                case 0xB:
                    {
                        InvalidPasswordException invalidPasswordException = new InvalidPasswordException("The password to set/clear the serial number is invalid.");
                        Logger.Instance.Log(className, "ProcessResponse", invalidPasswordException);
                        return invalidPasswordException;
                    }
                case 0xC:
                    {
                        NoValidRollbackException noValidRollbackException = new NoValidRollbackException("The maximum time allowed for an I2C read was exceeded.");
                        Logger.Instance.Log(className, "ProcessResponse", noValidRollbackException);
                        return noValidRollbackException;
                    }
                case 0x10:
                    {
                        // 0x48 not allowed slave address
                        I2CException i2cInvalidSlaveAdd = new I2CInvalidSlaveAddressException("Slave address of 48h is not allowed on speed port.");
                        Logger.Instance.Log(className, "ProcessResponse", i2cInvalidSlaveAdd);
                        return i2cInvalidSlaveAdd;
                    }
                default:
                    {
                        // Keeps the numeric code both in the message and as the error value. For
                        // example, cmdResult 13 gives "Request failure result from programmer:
                        // 13", formatted with the invariant culture so the digits do not depend on
                        // the locale.
                        ProgrammerCommunicationException programmerCommunicationException = new ProgrammerCommunicationException("Request failure result from programmer: " + cmdResult.ToString(CultureInfo.InvariantCulture), cmdResult);
                        Logger.Instance.Log(className, "ProcessResponse", programmerCommunicationException);
                        return programmerCommunicationException;
                    }
            }
        }
    }
}
