/*
 * Turns bondable mode on or off with a one-byte flag and expects no reply fields.
 */
namespace BLEInterfaces
{
    public class CommandSecuritySetBondableMode : CommandWithEmptyResponse
    {
        #region NET

        /// <summary>
        /// The boxed byte 1 or 0 itself is the fixed payload, with no wrapper struct.
        /// </summary>
        public CommandSecuritySetBondableMode(bool bondable)
            : base(ClassEnum.SM, 0x01, (byte)(bondable ? 0x1 : 0x0))
        {
        }

        #endregion
    }
}
