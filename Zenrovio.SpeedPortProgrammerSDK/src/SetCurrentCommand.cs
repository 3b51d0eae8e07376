/*
 * Sends command 0x0021 with the login handle and the current value as two bytes, and does not read
 * the reply.
 */
namespace Zenrovio.SpeedPortProgrammerSDK
{

  using System;

  internal class SetCurrentCommand
  {
    private const string m_myClassName = "SetCurrentCommand";
    private enum Constants { CommandID = 0x0021 };

    private static string ClassName
    {
      get
      {
        return m_myClassName;
      }
    }
    private SetCurrentCommand()
    {

    }
    public static void SetCurrent(Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer programmer, ushort current)
    {
      Logging.Logger.Instance.Log(ClassName, "SetCurrent", "ENTER");
      // BitConverter.GetBytes uses the machine's byte order; on a little-endian host 500 (0x01F4)
      // becomes { 0xF4, 0x01 }.
      byte[] buf = BitConverter.GetBytes(current);
      CommandRequestInfo.PerformCommand(programmer, (ushort)Constants.CommandID, programmer.GetLoginHandle(), buf);
      Logging.Logger.Instance.Log(ClassName, "SetCurrent", "Performed a set current command");
      Logging.Logger.Instance.Log(ClassName, "SetCurrent", "EXIT");
    }
  }
}
