/*
 * Command with no behaviour of its own; both constructors only forward to CommandBase, one of them
 * with a command ID.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=false)]
	public class SSI_CMD_HA_DETECT : CommandBase
	{
		public SSI_CMD_HA_DETECT()
            : base()
		{

		}
		public SSI_CMD_HA_DETECT(int commandID)
            : base(commandID)
		{

		}
	}
}
