/*
 * Sends command 0x0020 with the login handle and the voltage as two bytes, without reading the
 * reply.
 */
namespace Zenrovio.SpeedPortProgrammerSDK
{

  using System;

  internal class SetVoltageCommand
  {

    private const string m_myClassName = "SetVoltageCommand";
    private enum Constants { CommandID = 0x0020 };
    private static string ClassName
    {
      get
      {
        return m_myClassName;
      }
    }
    private SetVoltageCommand()
    {

    }
    public static void SetVoltage(Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer programmer, ushort voltage)
    {
      Logging.Logger.Instance.Log(ClassName, "SetVoltage", "ENTER");
      // Byte order follows the host; on a little-endian machine 3300 (0x0CE4) goes out as { 0xE4,
      // 0x0C }.
      byte[] buf = BitConverter.GetBytes(voltage);
      CommandRequestInfo.PerformCommand(programmer, (ushort)Constants.CommandID, programmer.GetLoginHandle(), buf);
      Logging.Logger.Instance.Log(ClassName, "SetVoltage", "Performed a set voltage command");
      Logging.Logger.Instance.Log(ClassName, "SetVoltage", "EXIT");
    }
  }
}
