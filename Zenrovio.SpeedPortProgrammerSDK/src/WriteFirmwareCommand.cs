/*
 * Sends one block of firmware data with command 0x0012, passing the login handle, the block
 * number, a fixed 0x00, the data length and the bytes. The reply is not read, so the call returns
 * nothing about whether the write was accepted.
 */
namespace Zenrovio.SpeedPortProgrammerSDK
{
  internal class WriteFirmwareCommand
  {
    private const string m_myClassName = "WriteFirmwareCommand";
    private enum Constants { CommandID = 0x0012 };
    private static string ClassName
    {
      get
      {
        return m_myClassName;
      }
    }
    private WriteFirmwareCommand()
    {

    }

    public static void WriteFirmware(Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer programmer, ushort memoryBlock, byte[] data)
    {
      Logging.Logger.Instance.Log(ClassName, "WriteFirmware", "ENTER");
      CommandRequestInfo.PerformCommand(programmer, (ushort)Constants.CommandID, programmer.GetLoginHandle(), memoryBlock, 0x00, (ushort)data.Length, data);
      Logging.Logger.Instance.Log(ClassName, "WriteFirmware", "Performed a Write firmware command");
      Logging.Logger.Instance.Log(ClassName, "WriteFirmware", "EXIT");
    }
  }
}
