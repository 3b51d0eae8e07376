/*
 * Sends command 0x0000 to the programmer with no login handle and no payload. The response from
 * PerformCommand is not read, so this call reports nothing back to the caller.
 */
namespace Zenrovio.SpeedPortProgrammerSDK
{
  internal class ResetCommand
  {
    private const string m_myClassName = "ResetCommand";
    private enum Constants { CommandID = 0x0000 };
    private static string ClassName
    {
      get
      {
        return m_myClassName;
      }
    }
    private ResetCommand()
    {

    }
    public static void Reset(Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer programmer)
    {
      Logging.Logger.Instance.Log(ClassName, "Reset", "ENTER");
      CommandRequestInfo.PerformCommand(programmer, (ushort)Constants.CommandID);
      Logging.Logger.Instance.Log(ClassName, "Reset", "Performed a reset command");
      Logging.Logger.Instance.Log(ClassName, "Reset", "EXIT");
    }
  }
}
