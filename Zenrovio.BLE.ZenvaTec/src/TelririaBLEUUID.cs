using System.Linq;
using BLEInterfaces;

namespace BLE.ZenvaTec
{
    public class TelririaBLEUUID : BLEUUID
    {
        #region Construction and Destruction

        public TelririaBLEUUID(BLEUUID bleuuid) : base(bleuuid.Data)
        {
        }

        /// <summary>
        /// Input bytes are taken in Telriria order and reversed, so the base always stores them in
        /// BLE order.
        /// </summary>
        public TelririaBLEUUID(byte[] byteArrayInTelririaOrder) : base(byteArrayInTelririaOrder.Reverse().ToArray())
        {
        }

        #endregion
    }
}
