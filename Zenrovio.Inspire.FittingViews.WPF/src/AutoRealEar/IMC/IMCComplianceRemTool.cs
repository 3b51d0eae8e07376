/*
 * Changes two behaviours of the base IMC REM tool: it overrides the launch timeout with -1, and it
 * answers the remote-left-instrument command itself.
 */
using Himsa.IMC2.DataDefinitions;
using Zenrovio.Inspire.OfficeSystem.Noah4;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.IMC
{
	internal class IMCComplianceRemTool : IMCRemTool
	{
		public IMCComplianceRemTool(IModule module)
			: base(module)
		{
		}

		protected override int LaunchTimeoutInMilliseconds => -1;

		public override IMC2RetParam ExecuteCommand(IMCCommandEnum command, int info, ref object data, IMC2RetParam[] allowedResults = null)
		{
			if (command == IMCCommandEnum.RemoteLeftInstrumentEvent)
			{
				// Replies IMC_OK at once, so the base class never sends or handles this command.
				return IMC2RetParam.IMC_OK;
			}

			return base.ExecuteCommand(command, info, ref data, allowedResults);
		}
	}
}
