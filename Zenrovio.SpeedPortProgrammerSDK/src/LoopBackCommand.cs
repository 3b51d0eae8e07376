/*
 * Sends command 0x0001 carrying a caller-supplied payload and returns payloadSize bytes copied out
 * of the reply. LoopBack passes the size and buffer to PerformCommand. ProcessResponse then
 * allocates a result array of exactly payloadSize bytes and fills it from the response payload.
 */
namespace Zenrovio.SpeedPortProgrammerSDK
{

  using System;

  internal class LoopBackCommand
  {
    private const string m_myClassName = "LoopBackCommand";
    private enum Constants { CommandID = 0x0001, OutputResponse_StartIndex = 2 };
    private static string ClassName
    {
      get
      {
        return m_myClassName;
      }
    }

    private LoopBackCommand()
    {

    }

    public static byte[] LoopBack(Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer programmer, ushort payloadSize, byte[] payload)
    {
      Logging.Logger.Instance.Log(ClassName, "LoopBack", "ENTER");
      CommandResponseInfo response = CommandRequestInfo.PerformCommand(programmer, (ushort)Constants.CommandID, (uint)payloadSize, payload);
      Logging.Logger.Instance.Log(ClassName, "LoopBack", "Performed a loopback command");
      byte[] returnData = ProcessResponse(response, payloadSize);
      Logging.Logger.Instance.Log(ClassName, "LoopBack", "EXIT");
      return returnData;
    }
    private static byte[] ProcessResponse(CommandResponseInfo response, ushort payloadLength)
    {
      byte[] returnPayload = new byte[payloadLength];
      // The reply is accepted when its PayloadSize is at least the requested length; a smaller one
      // raises InvalidDataException.
      if (response.PayloadSize >= payloadLength)
      {
        // Copying starts at payload index 2, not 0; e.g. payloadSize 4 takes payload bytes 2
        // through 5 into result indexes 0 through 3.
        Array.Copy(response.Payload, (int)Constants.OutputResponse_StartIndex, returnPayload, 0, (int)payloadLength);
      }
      else
      {
        Logging.Logger.Instance.Log(ClassName, "LoopBack", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
        throw new InvalidDataException("Invalid data from the USB speed port programmer");
      }
      return returnPayload;
    }
  }
}
