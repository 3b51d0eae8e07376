/*
 * Sends command 0x0003 with the programmer's login handle and turns the reply into a Status
 * holding the handle echoed in payload bytes 0 and 1 and the logged-in flag at byte 2. LoggedIn
 * clears MyStatus and performs the command. ProcessResponse then rebuilds MyStatus from the
 * payload, so the instance field carries the result between the two calls. A payload shorter than
 * three bytes leaves MyStatus null and raises InvalidDataException.
 */
namespace Zenrovio.SpeedPortProgrammerSDK
{
  internal class LoggedInCommand
  {
    private const string m_myClassName = "LoggedInCommand";
    private Status m_status;
    /// <summary>
    /// OutputResponse_PayloadSize is derived as CmdResult_StartIndex + 1 = 3, the smallest payload
    /// that contains the flag byte.
    /// </summary>
    private enum Constants { CommandID = 0x0003, CmdResult_StartIndex = 2, OutputResponse_PayloadSize = CmdResult_StartIndex + 1, LoginHandle_StartIndex = 0 };
    private static string ClassName
    {
      get
      {
        return m_myClassName;
      }
    }
    private Status MyStatus
    {
      get
      {
        return m_status;
      }
      set
      {
        m_status = value;
      }

    }
    public LoggedInCommand()
    {
      MyStatus = new Status(0, 0, 0);
    }

    public Status LoggedIn(Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer programmer)
    {
      MyStatus = null;
      Logging.Logger.Instance.Log(ClassName, m_myClassName, "ENTER");
      CommandResponseInfo response = CommandRequestInfo.PerformCommand(programmer, (ushort)Constants.CommandID, programmer.GetLoginHandle());
      Logging.Logger.Instance.Log(ClassName, m_myClassName, "Performed a Get Status command");
      ProcessResponse(response);
      Logging.Logger.Instance.Log(ClassName, m_myClassName, "EXIT");
      return MyStatus;
    }
    private void ProcessResponse(CommandResponseInfo response)
    {
      // A fresh Status starts with every field zero, and ResultCode is not set here, so it stays
      // 0.
      MyStatus = new Status(0, 0, 0);
      // The payload must reach the logged-in flag, which is read at index 2 after the handle.
      if (response.PayloadSize >= (byte)Constants.OutputResponse_PayloadSize)
      {
        MyStatus.LoginHandle = CommandRequestInfo.GetUInt16FromByteBuffer(response.Payload, (byte)Constants.LoginHandle_StartIndex);
        MyStatus.LoggedInFlag = response.Payload[(byte)Constants.CmdResult_StartIndex];
      }
      else
      {
        MyStatus = null;
        Logging.Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
        throw new InvalidDataException("Invalid data from the USB speed port programmer");
      }
    }
  }
}
