/*
 * Sends command 0x0022 with the login handle and the resistance value as two bytes, and does not
 * inspect the reply.
 */
namespace Zenrovio.SpeedPortProgrammerSDK
{

  using System;

  internal class SetPullupsCommand
  {
    private const string m_myClassName = "SetPullupsCommand";
    private enum Constants { CommandID = 0x0022 };

    private static string ClassName
    {
      get
      {
        return m_myClassName;
      }
    }
    private SetPullupsCommand()
    {

    }
    public static void SetPullups(Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer programmer, ushort resistance)
    {
      Logging.Logger.Instance.Log(ClassName, "SetPullups", "ENTER");
      // The two bytes follow the machine's byte order; on a little-endian host 4700 (0x125C) is
      // sent as { 0x5C, 0x12 }.
      byte[] buf = BitConverter.GetBytes(resistance);
      CommandRequestInfo.PerformCommand(programmer, (ushort)Constants.CommandID, programmer.GetLoginHandle(), buf);
      Logging.Logger.Instance.Log(ClassName, "SetPullups", "Performed a set pullup command");
      Logging.Logger.Instance.Log(ClassName, "SetPullups", "EXIT");
    }
  }
}
