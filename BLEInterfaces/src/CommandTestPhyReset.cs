/*
 * Sends a header-only Test command with id 0x03 and parses no reply.
 */
namespace BLEInterfaces
{
    public class CommandTestPhyReset : CommandWithEmptyResponse
    {
        #region NET

        public CommandTestPhyReset()
            : base(ClassEnum.Test, 0x03, null)
        {

        }
        #endregion
    }
}
