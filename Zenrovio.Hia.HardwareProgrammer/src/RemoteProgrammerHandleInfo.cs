/*
 * Extends ProgrammerHandleInfo with the status text of a remote programmer handle, which
 * ProgrammerHandleParser passes in when the handle's type is RemoteProgrammer.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    public class RemoteProgrammerHandleInfo : ProgrammerHandleInfo
    {
        /// <summary>
        /// Overload without isHiPro2; it forwards false for that flag to the full constructor.
        /// </summary>
        public RemoteProgrammerHandleInfo(
            string customName,
            ProgrammerType programmerType,
            string invariantName,
            string serialNumber,
            string comPort,
            string handle,
            bool isHiPro,
            bool isWireless,
            bool isRemote,
            string status)
            : this(customName, programmerType, invariantName, serialNumber, comPort, handle, isHiPro, false, isWireless, isRemote, status)
        {
        }

        public RemoteProgrammerHandleInfo(
            string customName,
            ProgrammerType programmerType,
            string invariantName,
            string serialNumber,
            string comPort,
            string handle,
            bool isHiPro,
            bool isHiPro2,
            bool isWireless,
            bool isRemote,
            string status)
            : base(customName, programmerType, invariantName, serialNumber, comPort, handle, isHiPro, isHiPro2, isWireless, isRemote)
        {
            Status = status;
        }

        public string Status { get; private set; }
    }
}
