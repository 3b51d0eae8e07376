/*
 * Base for commands whose reply has no fields to parse.
 */
namespace BLEInterfaces
{
    public class CommandWithEmptyResponse : BluegigaCommandBase
    {
        protected CommandWithEmptyResponse(ClassEnum messageClassId, byte messageId, object payload1, object payload2 = null)
            : base(messageClassId, messageId, payload1, payload2)
        {
        }

        /// <summary>
        /// Deliberately does nothing, so only state set elsewhere, such as Result, reflects the
        /// reply.
        /// </summary>
        public override void SetResponse(nint pMessage)
        {
        }
    }
}
