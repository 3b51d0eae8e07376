/*
 * Issues command 0x0018 with the login handle and a count of memory blocks, and reports whether
 * the programmer confirms that same count. Rollback sends the request, and ProcessResponse
 * compares the 16-bit value at payload bytes 2 and 3 with the requested number.
 */
namespace Zenrovio.SpeedPortProgrammerSDK
{

  using System;

  internal class RollbackFirmwareCommand
  {
    private const string m_myClassName = "RollbackFirmwareCommand";
    private enum Constants { CommandID = 0x0018, OutputResponse_PayloadSize = 4, OutputResponse_BlocksWrittenStartIndex = 2 };
    private static string ClassName
    {
      get
      {
        return m_myClassName;
      }
    }
    public RollbackFirmwareCommand()
    {

    }

    public bool Rollback(Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer programmer, ushort numberOfMemoryBlocks)
    {
      Logging.Logger.Instance.Log(ClassName, "Rollback", "ENTER");
      CommandResponseInfo response = CommandRequestInfo.PerformCommand(programmer, (ushort)Constants.CommandID, programmer.GetLoginHandle(), numberOfMemoryBlocks);
      Logging.Logger.Instance.Log(ClassName, "Rollback", "Performed a logout command");
      bool bResult = ProcessResponse(response, numberOfMemoryBlocks);
      Logging.Logger.Instance.Log(ClassName, "Rollback", "EXIT");
      return bResult;
    }
    private bool ProcessResponse(CommandResponseInfo response, ushort originalNumberOfMemoryBlocks)
    {
      bool bResult = false;
      // A payload under four bytes is not an error here: it simply yields false, whereas
      // LoginCommand raises InvalidDataException in the same situation.
      if (response.PayloadSize >= (byte)Constants.OutputResponse_PayloadSize)
      {
        ushort numberOfMemoryBlocksWritten = CommandRequestInfo.GetUInt16FromByteBuffer(response.Payload, (byte)Constants.OutputResponse_BlocksWrittenStartIndex);
        // e.g. requesting 12 blocks returns true only when the reply reports 12; 11 or 13 gives
        // false.
        if (numberOfMemoryBlocksWritten.Equals(originalNumberOfMemoryBlocks))
        {
          bResult = true;
        }
      }
      return bResult;
    }
  }
}
