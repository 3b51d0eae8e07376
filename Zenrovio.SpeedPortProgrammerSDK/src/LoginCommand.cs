/*
 * Performs command 0x0004 and returns the handle the programmer hands back. Login sends the
 * request, and ProcessResponse stores the 16-bit value from payload bytes 0 and 1 in
 * MyLoginHandle. Login then returns that value widened to uint, so it never exceeds 65535. A
 * payload shorter than two bytes raises InvalidDataException instead of returning.
 */
namespace Zenrovio.SpeedPortProgrammerSDK
{
  internal class LoginCommand
  {
    private const string m_myClassName = "LoginCommand";
    private uint m_loginHandle;
    private enum Constants { CommandID = 0x0004, LoginHandle_StartIndex = 0, LoginHandle_Size = 2, OutputResponse_PayloadSize = 2 };

    private static string ClassName
    {
      get
      {
        return m_myClassName;
      }
    }
    private uint MyLoginHandle
    {
      get
      {
        return m_loginHandle;
      }
      set
      {
        m_loginHandle = value;
      }

    }
    public LoginCommand()
    {

    }

    public uint Login(Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer Programmer)
    {
      Logging.Logger.Instance.Log(ClassName, "Login", "ENTER");
      // No login handle is passed with this request.
      CommandResponseInfo response = CommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.CommandID);
      Logging.Logger.Instance.Log(ClassName, "Login", "Performed a login command");
      ProcessResponse(response);
      Logging.Logger.Instance.Log(ClassName, "Login", "EXIT");
      return MyLoginHandle;
    }

    private void ProcessResponse(CommandResponseInfo response)
    {
      // Reset first so a reused instance never carries an earlier handle into this reply; on the
      // throwing path the field stays 0.
      MyLoginHandle = 0;
      if (response.PayloadSize >= (byte)Constants.OutputResponse_PayloadSize)
      {
        MyLoginHandle = (uint)CommandRequestInfo.GetUInt16FromByteBuffer(response.Payload, (byte)Constants.LoginHandle_StartIndex);
        Logging.Logger.Instance.Log(ClassName, "Login", "Login handle -> " + MyLoginHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
      }
      else
      {
        Logging.Logger.Instance.Log(ClassName, "Login", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
        throw new InvalidDataException("Invalid data from the USB speed port programmer");
      }
    }
  }
}
