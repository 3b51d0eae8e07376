/*
 * Writes a byte array to one EEPROM memory block with command 0x0010 and reports whether the
 * programmer confirms the full length. WriteEEPROM sends the login handle, the block number, a
 * fixed 0x00, the data length and the data. ProcessResponse then compares the written count in the
 * reply with that length.
 */
namespace Zenrovio.SpeedPortProgrammerSDK
{

  using System;

  internal class WriteEepromCommand
  {
    private const string m_myClassName = "WriteEEPROMCommand";
    private enum Constants { CommandID = 0x0010, OutputResponse_PayloadSize = 9, OutputResponse_BytesWrittenStartIndex = 7 };
    private static string ClassName
    {
      get
      {
        return m_myClassName;
      }
    }
    private WriteEepromCommand()
    {

    }
    public static bool WriteEEPROM(Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer programmer, ushort memoryBlock, byte[] data)
    {
      Logging.Logger.Instance.Log(ClassName, "WriteEEPROM", "ENTER");
      CommandResponseInfo response = CommandRequestInfo.PerformCommand(programmer, (ushort)Constants.CommandID, programmer.GetLoginHandle(), memoryBlock, 0x00, (ushort)data.Length, data);
      Logging.Logger.Instance.Log(ClassName, "WriteEEPROM", "Performed a Write EEPROM command");
      bool bResult = ProcessResponse(response, (ushort)data.Length);
      Logging.Logger.Instance.Log(ClassName, "WriteEEPROM", "EXIT");
      return bResult;
    }
    private static bool ProcessResponse(CommandResponseInfo response, ushort originalNumberOfBytesToWrite)
    {
      // A reply shorter than nine bytes yields false rather than an exception.
      bool returnStatus = false;
      // Requires a nine-byte payload because the written count is read at indexes 7 and 8.
      if (response.PayloadSize >= (byte)Constants.OutputResponse_PayloadSize)
      {
        ushort numberOfBytesWritten = CommandRequestInfo.GetUInt16FromByteBuffer(response.Payload, (byte)Constants.OutputResponse_BytesWrittenStartIndex);
        // e.g. writing 64 bytes succeeds only when the reply reports 64; a partial count such as
        // 32 gives false.
        if (numberOfBytesWritten.Equals(originalNumberOfBytesToWrite))
        {
          returnStatus = true;
        }
      }
      return returnStatus;
    }
  }
}
