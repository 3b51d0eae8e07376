/*
 * Sends a signed voltage calibration offset through command 0x0019 with the login handle and a
 * password, then checks the result code in the reply. The offset is encoded as a sign byte
 * followed by a magnitude byte before sending. ProcessResponse throws when the reply is too short
 * or carries one of the rejected codes.
 */
namespace Zenrovio.SpeedPortProgrammerSDK
{

  using System.Globalization;

  internal class SetVoltageCalOffsetCommand
  {
    private const string m_myClassName = "SetVoltageCalOffsetCommand";
    private enum Constants { CommandID = 0x0019, OutputResponse_PayloadSize = 3, OutputResponse_ResultCodeIndex = 2 };
    private static string ClassName
    {
      get
      {
        return m_myClassName;
      }
    }
    private SetVoltageCalOffsetCommand()
    {

    }

    public static void SetVoltageCalOffset(Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer programmer, ushort password, sbyte voltageCalOffset)
    {
      Logging.Logger.Instance.Log(ClassName, "SetVoltageCalOffset", "ENTER");
      byte[] voltageCalOffsetBytes;
      // e.g. -5 is sent as { 0x00, 5 } and 5 as { 0x01, 5 }; 0 takes the positive branch as {
      // 0x01, 0 }. For -128, Math.Abs on an sbyte throws OverflowException before anything is
      // sent.
      if (voltageCalOffset < 0)
      {
        //0x00 = negative, 0x01 = positive.
        voltageCalOffsetBytes = new byte[] { 0x00, (byte)System.Math.Abs(voltageCalOffset) };
      }
      else
      {
        voltageCalOffsetBytes = new byte[] { 0x01, (byte)voltageCalOffset };
      }
      CommandResponseInfo response = CommandRequestInfo.PerformCommand(programmer, (ushort)Constants.CommandID, programmer.GetLoginHandle(), password, voltageCalOffsetBytes);
      ProcessResponse(response);
      Logging.Logger.Instance.Log(ClassName, "SetVoltageCalOffset", "Performed a set voltage calibration offset command");
      Logging.Logger.Instance.Log(ClassName, "SetVoltageCalOffset", "EXIT");
    }
    private static void ProcessResponse(CommandResponseInfo response)
    {
      if (response.PayloadSize >= (byte)Constants.OutputResponse_PayloadSize)
      {
        // The result code sits at payload index 2, so the three-byte minimum checked above is what
        // keeps this read in range.
        byte statusCode = response.Payload[(byte)Constants.OutputResponse_ResultCodeIndex];

        // Only codes 7, 8 and 9 raise ProgrammerException; 0 and every other code return normally.
        switch (statusCode)
        {
          case 0:
            //'No error.
            break;
          case 7:
          case 8:
          case 9:
            {
              string msg = string.Format(CultureInfo.InvariantCulture, "Invalid status code: Code is :{0}",
              statusCode);
              Logging.Logger.Instance.Log(ClassName, "ProcessResponse", msg);
              throw new ProgrammerException("Invalid data from the USB speed port programmer");
            }
        }
      }
      else
      {
        Logging.Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize);
        throw new InvalidDataException("Invalid data from the USB speed port programmer");
      }
    }
  }
}
