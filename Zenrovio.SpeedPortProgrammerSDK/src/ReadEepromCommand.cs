/*
 * Reads a run of bytes from one EEPROM memory block through command 0x0011. ReadEeprom sends the
 * login handle, the block number, a fixed 0x00 and the byte count. ProcessResponse then copies the
 * data from the reply into the DataRead field, which ReadEeprom returns. Because the result
 * travels through that field, an instance holds the last successful read until the next call.
 */
namespace Zenrovio.SpeedPortProgrammerSDK
{

  using System;

  internal class ReadEepromCommand
  {
    private const string m_myClassName = "ReadEEPROMCommand";
    private byte[] m_DataRead;
    private enum Constants { CommandID = 0x0011, OutputResponse_StartIndex = 9, OutputResponse_PayloadSize = 9 };

    private static string ClassName
    {
      get
      {
        return m_myClassName;
      }
    }
    private byte[] DataRead
    {
      get
      {
        return m_DataRead;
      }
      set
      {
        m_DataRead = value;
      }
    }

    public ReadEepromCommand()
    {

    }

    public byte[] ReadEeprom(Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer programmer, ushort memoryBlock, ushort numberOfBytesToRead)
    {
      Logging.Logger.Instance.Log(ClassName, "ReadEEPROM", "ENTER");
      CommandResponseInfo response = CommandRequestInfo.PerformCommand(programmer, (ushort)Constants.CommandID, programmer.GetLoginHandle(), memoryBlock, 0x00, numberOfBytesToRead);
      Logging.Logger.Instance.Log(ClassName, "ReadEEPROM", "Performed a Read EEPROM command");
      ProcessResponse(response, numberOfBytesToRead);
      Logging.Logger.Instance.Log(ClassName, "ReadEEPROM", "EXIT");
      return DataRead;
    }
    private void ProcessResponse(CommandResponseInfo response, ushort numberOfBytesToRead)
    {
      byte[] byteDataRead = new byte[numberOfBytesToRead];
      // A payload of at least nine bytes is required; shorter replies raise InvalidDataException
      // and leave DataRead unchanged.
      if (response.PayloadSize >= (byte)Constants.OutputResponse_PayloadSize)
      {
        // The data begins at payload index 9; e.g. a 16-byte read takes payload bytes 9 through 24
        // into result indexes 0 through 15.
        Array.Copy(response.Payload, (int)Constants.OutputResponse_StartIndex, byteDataRead, 0, (int)numberOfBytesToRead);
        Logging.Logger.Instance.Log(ClassName, "ProcessResponse", "Data read -> " + byteDataRead.ToString());
      }
      else
      {
        Logging.Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
        throw new InvalidDataException("Invalid data from the USB speed port programmer");
      }
      DataRead = byteDataRead;
    }
  }
}
