using Zenrovio.WirelessProgrammerSDK.Interop;
using Zenrovio.WirelessProgrammerSDK.Logging;
using System;
using System.Globalization;
using System.Linq;

namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// This class represents the erase, program and read flash command.
    /// </summary>
    internal class FlashCommand
    {
        private const string m_myClassName = "FlashCommand";
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        private enum CommandIDs : int
        {
            EraseFlash_CommandID = 0xF100,         // Command ID of erase flash
            ProgramFlashWord_CommandID = 0xF101,   // Command ID of program word in flash
            ReadFlashWord_CommandID = 0xF102       // Command ID of read word in flash
        }

        // Parameter offsets
        private enum InputRequest : int
        {
            Offset_StartIndex = 0,                 // Input request start index in message for address offset
            Offset_Size = 4,                       // Size in bytes for address offset
            Value_StartIndex = 4,                  // Input request start index in message for value
            Value_Size = 2,                        // Size in bytes for value
            Erase_PayloadSize = 4,                 // Payload Size of the erase flash input request
            Read_PayloadSize = 4,                  // Payload Size of the read flash input request
            Program_PayloadSize = 6,               // Payload Size of the program flash input request

        }
        private enum OutputRequest : int
        {
            Value_StartIndex = 0,                  // Output response start index in message for value
            Value_Size = 2,                        // Size in bytes for value
            Read_PayloadSize = 2                   // Payload Size of the read flash output response
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public FlashCommand()
        {

        }

        /// <summary>
        /// This method erases the contents of flash.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        /// <param name="Offset">The offset into the flash.</param>
        /// <param name="Size">The size of flash to erase (1, 2 or 4 bytes).</param>
        public void EraseFlash(USBProgrammer Programmer, UInt32 Offset, FLASH_SIZE Size)
        {
            // The erase request is five bytes. Byte 0 holds the size code and bytes 1 to 4 hold
            // the offset, so its layout does not follow the InputRequest offsets.
            byte[] requestInputData = new byte[5];

            Logger.Instance.Log(ClassName, "EraseFlash", "ENTER");

            // Form command request.
            requestInputData[0] = (byte)Size;
            // The offset starts after the size byte, at index 1, and fills bytes 1 to 4.
            HelperMethods.CopyUInt32ToByteBuffer(requestInputData, 1, Offset);

            StarcomCommandResponseInfo Response = StarcomCommandRequestInfo.PerformCommand(Programmer,
                                                                          (UInt16)CommandIDs.EraseFlash_CommandID,
                                                                          Programmer.GetLoginHandle(),
                                                                          (UInt16)requestInputData.Length,
                                                                          requestInputData);

            Logger.Instance.Log(ClassName, "EraseFlash", "Performed an erase flash command");

            Logger.Instance.Log(ClassName, "EraseFlash", "EXIT");
        }

        /// <summary>
        /// This method programs a word in the flash.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        /// <param name="Offset">The offset into the flash to write</param>
        /// <param name="Value">The value to write to the flash</param>
        public void ProgramWord(USBProgrammer Programmer, UInt32 Offset, UInt16 Value)
        {
            // The program request is six bytes: offset in bytes 0 to 3, value in bytes 4 to 5.
            byte[] requestInputData = new byte[(int)InputRequest.Program_PayloadSize];

            Logger.Instance.Log(ClassName, "ProgramWord", "ENTER");

            // Form command request.
            HelperMethods.CopyUInt32ToByteBuffer(requestInputData, (int)InputRequest.Offset_StartIndex, Offset);
            // The value goes right after the four offset bytes. Value_StartIndex must stay equal
            // to Offset_Size.
            HelperMethods.CopyUInt16ToByteBuffer(requestInputData, (int)InputRequest.Value_StartIndex, Value);

            StarcomCommandResponseInfo Response = StarcomCommandRequestInfo.PerformCommand(Programmer,
                                                                          (UInt16)CommandIDs.ProgramFlashWord_CommandID,
                                                                          Programmer.GetLoginHandle(),
                                                                          (UInt16)requestInputData.Length,
                                                                          requestInputData);

            Logger.Instance.Log(ClassName, "ProgramWord", "Performed a program flash word command");

            Logger.Instance.Log(ClassName, "ProgramWord", "EXIT");
        }

        /// <summary>
        /// This method reads a word in the flash.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        /// <param name="Offset">The offset into the flash to read.</param>
        /// <returns></returns>
        public UInt16 ReadWord(USBProgrammer Programmer, UInt32 Offset)
        {
            // The read request is four bytes and holds only the offset.
            byte[] requestInputData = new byte[(int)InputRequest.Read_PayloadSize];

            Logger.Instance.Log(ClassName, "ReadWord", "ENTER");

            // Form command request.
            HelperMethods.CopyUInt32ToByteBuffer(requestInputData, (int)InputRequest.Offset_StartIndex, Offset);

            StarcomCommandResponseInfo Response = StarcomCommandRequestInfo.PerformCommand(Programmer,
                                                                          (UInt16)CommandIDs.ReadFlashWord_CommandID,
                                                                          Programmer.GetLoginHandle(),
                                                                          (UInt16)requestInputData.Length,
                                                                          requestInputData);

            Logger.Instance.Log(ClassName, "ReadWord", "Performed a read word command");

            // Only the read command parses its response. The erase and program responses are not
            // inspected.
            UInt16 Value = ProcessResponse(Response);
            Logger.Instance.Log(ClassName, "ReadWord", "EXIT");

            return Value;
        }

        /// <summary>
        /// This method processes the response of the read flash word command.
        /// </summary>
        /// <param name="response">The command response info.</param>
        private UInt16 ProcessResponse(StarcomCommandResponseInfo response)
        {
            UInt16 Value = 0;
            // The response payload must be exactly two bytes. Any other size throws.
            if (response.PayloadSize == (int)OutputRequest.Read_PayloadSize)
            {
                // The two payload bytes are decoded by the same helper used to encode words, so a
                // value read back matches how ProgramWord sent it.
                Value = HelperMethods.GetUInt16FromByteBuffer(response.Payload, (int)OutputRequest.Value_StartIndex);
                Logger.Instance.Log(ClassName, "ProcessResponse", "Value Read -> " + Value.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }

            return Value;
        }
    }

}
