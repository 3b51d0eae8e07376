/*
 * Sends command 0x0033 with the login handle and a two-byte request, the right channel byte
 * followed by the left, and hands back the reply payload as it arrives.
 */
namespace Zenrovio.SpeedPortProgrammerSDK
{
  internal class ReadI2CLineStatesCommand
  {

    private const string m_myClassName = "ReadI2CLineStatesCommand";
    private enum Constants { CommandID = 0x0033 };
    private static string ClassName
    {
      get
      {
        return m_myClassName;
      }
    }

    public ReadI2CLineStatesCommand()
    {
    }

    public static byte[] PerformReadI2CLineStates(Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer programmer, byte channelRight, byte channelLeft)
    {
      Logging.Logger.Instance.Log(ClassName, "PerformReadI2CLineStates", "ENTER");
      byte[] byteLineStates = new byte[2];
      byteLineStates[0] = channelRight;
      byteLineStates[1] = channelLeft;
      CommandResponseInfo commandResponse = CommandRequestInfo.PerformCommand(programmer, (ushort)Constants.CommandID, programmer.GetLoginHandle(), byteLineStates);
      Logging.Logger.Instance.Log(ClassName, "PerformReadI2CLineStates", "Performed Read I2C Line States  command");
      Logging.Logger.Instance.Log(ClassName, "PerformReadI2CLineStates", "EXIT");
      // The payload array is returned without any size check, so its length is whatever the
      // response carries.
      return commandResponse.Payload;
    }
  }
}
