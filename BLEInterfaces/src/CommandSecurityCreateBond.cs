/*
 * Starts encryption on a connection with bonding turned on.
 */
namespace BLEInterfaces
{
    public class CommandSecurityCreateBond : CommandSecurityEncryptStart
    {
        #region NET

        /// <summary>
        /// Passing true makes the bonding byte of the payload 1.
        /// </summary>
        public CommandSecurityCreateBond(byte connectionHandle)
            : base(connectionHandle, true)
        {
        }

        #endregion
    }
}
