/*
 * Writes a serial number through command 0x0014, sending the login handle, a password, the serial
 * number's length and its bytes. SetSerialNumber performs the command and then runs
 * ProcessResponse. ProcessResponse checks the reply size and returns the response's StatusByte.
 */
namespace Zenrovio.SpeedPortProgrammerSDK
{
  internal class SetSerialNumberCommand
  {
    private const string m_myClassName = "SetSerialNumberCommand";
    private enum Constants { CommandID = 0x0014, OutputResponse_PayloadSize = 3 }
    private static string ClassName
    {
      get
      {
        return m_myClassName;
      }
    }
    private SetSerialNumberCommand()
    {

    }

    public static void SetSerialNumber(Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer programmer, ushort password, byte[] serialNumber)
    {
      Logging.Logger.Instance.Log(ClassName, "SetSerialNumber", "ENTER");
      // serialNumber must be non-null, because its Length is read while building the request,
      // before anything is sent.
      CommandResponseInfo response = CommandRequestInfo.PerformCommand(programmer, (ushort)Constants.CommandID, programmer.GetLoginHandle(), password, (ushort)serialNumber.Length, serialNumber);
      Logging.Logger.Instance.Log(ClassName, "SetSerialNumber", "Performed a Set Serial Number command");
      ProcessResponse(response);
      Logging.Logger.Instance.Log(ClassName, "SetSerialNumber", "EXIT");
    }
    private static bool ProcessResponse(CommandResponseInfo response)
    {
      bool bResult = false;
      // Three bytes are the minimum accepted; a shorter reply raises InvalidDataException instead
      // of yielding a flag.
      if (response.PayloadSize >= (byte)Constants.OutputResponse_PayloadSize)
      {
        bResult = response.StatusByte;
      }
      else
      {
        Logging.Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
        throw new InvalidDataException("Invalid data from the USB speed port programmer");
      }
      return bResult;
    }
  }
}
