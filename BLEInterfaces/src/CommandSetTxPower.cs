namespace BLEInterfaces
{
    public class CommandSetTxPower : CommandWithEmptyResponse
    {
        #region NET

        /// <summary>
        /// The power level is sent as its single byte.
        /// </summary>
        public CommandSetTxPower(sbyte power)
            : base(ClassEnum.Hardware, 0x0C, power)
        {
        }

        #endregion
    }
}
