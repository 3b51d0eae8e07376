/*
 * Sends command 0x0005 with the current login handle and reports whether the programmer accepted
 * it. The class has only static members and a private constructor. Logout performs the command,
 * and ProcessResponse maps the response Result to a bool.
 */
namespace Zenrovio.SpeedPortProgrammerSDK
{
  internal class LogoutCommnad
  {
    private const string m_myClassName = "LogoutCommnad";
    private enum Constants { CommandID = 0x0005 };
    private static string ClassName
    {
      get
      {
        return m_myClassName;
      }
    }
    private LogoutCommnad()
    {

    }
    public static bool Logout(Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer programmer)
    {
      Logging.Logger.Instance.Log(ClassName, "Logout", "ENTER");
      CommandResponseInfo response = CommandRequestInfo.PerformCommand(programmer, (ushort)Constants.CommandID, programmer.GetLoginHandle());
      Logging.Logger.Instance.Log(ClassName, "Logout", "Performed a logout command");
      bool bResult = ProcessResponse(response);
      Logging.Logger.Instance.Log(ClassName, "Logout", "EXIT");
      return bResult;
    }
    private static bool ProcessResponse(CommandResponseInfo response)
    {
      bool bResult = false;
      // Only a Result of 0 counts as success; any other value yields false rather than an
      // exception, and the payload is not inspected.
      if (0 == response.Result)
      {
        bResult = true;
      }
      return bResult;
    }
  }
}
